/*
 * Acts as a touch scroll button for a horizontally scrolling panel. While a collider tagged
 * PlayerHand stays in its trigger, it calls Scroll with its direction on each physics step. Each
 * frame it greys itself out and disables its collider when there is nothing to scroll or the view
 * is already at that end.
 */
using UnityEngine;
using UnityEngine.UI;

public class VRScrollButton : MonoBehaviour
{
    [SerializeField] private GameObject panel;
    [SerializeField] private int direction;

    private Color active = Color.black;
    private Color inactive = Color.gray;

    private IPanel panelScript;
    private Image imageScript;
    private BoxCollider boxCollider;
    
    private void Start()
    {
        panelScript = panel.GetComponent<IPanel>();
        imageScript = GetComponent<Image>();
        boxCollider = GetComponent<BoxCollider>();
    }

    private void Update()
    {
        // Compares the diagonal lengths of the content and viewport sizes; content smaller than
        // the viewport leaves nothing to scroll.
        if (panelScript.Rect.content.sizeDelta.magnitude < panelScript.Rect.viewport.sizeDelta.magnitude)
        {
            imageScript.color = inactive;
            boxCollider.enabled = false;
        }
        else if (direction == -1 && panelScript.Rect.horizontalNormalizedPosition < 0.01f)
        {
            imageScript.color = inactive;
            boxCollider.enabled = false;
        }
        else if (direction == 1 && panelScript.Rect.horizontalNormalizedPosition > 0.99f)
        {
            imageScript.color = inactive;
            boxCollider.enabled = false;
        }
        else
        {
            imageScript.color = active;
            boxCollider.enabled = true;
        }
    }

    private void OnTriggerStay(Collider other)
    {
        // Disabling the collider in Update also stops these trigger callbacks, so a greyed-out
        // button cannot scroll.
        if (other.tag == "PlayerHand")
        {
            panelScript.Scroll(direction);
        }
    }
}
