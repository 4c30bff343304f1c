/*
 * A touchable tab for a parent PanelGroup: when a collider tagged PlayerHand enters its trigger,
 * it asks the group to toggle to its index, and the group can tint it blue or restore its starting
 * color.
 */
using UnityEngine;

public class PanelSwitcher : MonoBehaviour
{
    [SerializeField]
    private int index;

    private PanelGroup parent;

    private Color original;

    void Start()
    {
        parent = GetComponentInParent<PanelGroup>();
        // The starting color is saved here so that Deactivate can restore it.
        original = GetComponent<Renderer>().material.color;
    }

    private void SendToggleMessage()
    {
        parent.TogglePanels(index, this);
    }

    public void Activate()
    {
        GetComponent<Renderer>().material.color = Color.blue;
    }

    public void Deactivate()
    {
        GetComponent<Renderer>().material.color = original;
    }

    private void OnTriggerEnter(Collider other)
    {
        if (other.tag == "PlayerHand")
        {
            SendToggleMessage();
        }
    }
}
