using UnityEngine;
using RootMotion.FinalIK;
using UnityEngine.SceneManagement;

/// <summary>
/// The attached object's main VRIK system. This is its core movement handler.
/// </summary>
public class VRIKActivator : MonoBehaviour
{
    VRIK copIK;

    [SerializeField]
    bool usingUMA;

    public bool UsingUMA
    {
        get { return usingUMA; }
    }

    // Start is called before the first frame update
    void Start()
    {
        copIK = GetComponent<VRIK>();

        // IK stays off in the start menu.
        if (SceneManager.GetActiveScene().name != "StartMenu")
        {
            copIK.enabled = true;

            FindIKGoals();
        }
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    void FindIKGoals()
    {
        // UMA avatars take the UMA head and controller targets from the manager.
        if (usingUMA)
        {
            copIK.solver.spine.headTarget = VRIKHandlerManager.Instance.UMA_Head;
            copIK.solver.rightArm.target = VRIKHandlerManager.Instance.UMA_RightHandController;
            copIK.solver.leftArm.target = VRIKHandlerManager.Instance.UMA_LeftHandController;
        }
        else
        {
            copIK.solver.spine.headTarget = VRIKHandlerManager.Instance.HeadTarget;
            copIK.solver.rightArm.target = VRIKHandlerManager.Instance.RightArmControllerTarget;
            copIK.solver.leftArm.target = VRIKHandlerManager.Instance.LeftArmControllerTarget;
        }
    }

    void OnEnable()
    {
        // Start is also called on enable, so goals are found twice on first activation.
        if (VRIKHandlerManager.Instance != null)
            Start();
    }
}
