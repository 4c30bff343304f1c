/*
 * Base for hand-touched UI buttons. A collider tagged PlayerHand entering runs the subclass's
 * Activate and turns the image blue, and leaving turns it black.
 */
using UnityEngine;
using UnityEngine.UI;

public class EventButton : MonoBehaviour
{
    /// <summary>
    /// Subclasses override this; the base does nothing.
    /// </summary>
    protected virtual void Activate()
    {

    }

    private void OnTriggerEnter(Collider other)
    {
        if (other.tag == "PlayerHand")
        {
            Activate();
            GetComponent<Image>().color = Color.blue;
        }
    }

    private void OnTriggerExit(Collider other)
    {
        if (other.tag == "PlayerHand")
        {
            GetComponent<Image>().color = Color.black;
        }
    }
}
