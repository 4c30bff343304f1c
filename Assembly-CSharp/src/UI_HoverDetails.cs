/*
 * Shows a details object and tints an optional Image while the pointer is over this element, then
 * hides the object and makes the Image fully transparent when the pointer leaves.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class UI_HoverDetails : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
    public GameObject detailsToShow;
    public Color color = new Color32(0,255,0,255);
    public Image onHoverTarget;

    public void OnPointerEnter(PointerEventData eventData)
    {
        HoverOn();
        HighlightOn();
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        HoverOff();
        HighlightOff();
    }

    public void HoverOn()
    {
        detailsToShow.SetActive(true);
    }

    public void HoverOff()
    {
        detailsToShow.SetActive(false);
    }

    /// <summary>
    /// Skips tinting when no target Image is assigned. detailsToShow has no such check and must be
    /// set.
    /// </summary>
    public void HighlightOn()
    {
        if (onHoverTarget != null)
        {
            onHoverTarget.color = color;
        }
        else 
        {
            return;
        }
    }

    public void HighlightOff()
    {
        if (onHoverTarget != null)
        {
            onHoverTarget.color = new Color32(0,0, 0, 0);
        }
        else
        {
            return;
        }
    }
}
