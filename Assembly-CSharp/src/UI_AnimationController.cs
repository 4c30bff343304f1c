/*
 * Hides any open menu panel by reading the animator's show flags and calling the matching toggle
 * on UI_ButtonHelper for each flag that is set.
 */
using UnityEngine;

public class UI_AnimationController : MonoBehaviour
{
    [SerializeField] private Animator uiAnimator;

    [SerializeField] private UI_ButtonHelper uiButtonHelper;

    private void Start()
    {
        // Start replaces references set in the inspector with components on this same GameObject.
        uiAnimator = GetComponent<Animator>();
        uiButtonHelper = GetComponent<UI_ButtonHelper>();
    }

    public void CheckOpenMenus()
    {
        // Panels whose flag is false are left alone.
        if (uiAnimator.GetBool("isBottomShowing") == true)
        {
            uiButtonHelper.OnToggleBottomClicked();
        }
        if (uiAnimator.GetBool("isLeftShowing") == true)
        {
            uiButtonHelper.OnToggleLeftClicked();
        }
        if (uiAnimator.GetBool("isAdminShowing") == true)
        {
            uiButtonHelper.OnToggleAdminClicked();
        }
    }
}
