/*
 * Touch toggle for a panel group. Each PlayerHand entry flips the group between active and
 * inactive, and colours the child TextMesh blue when on and black when off.
 */
using UnityEngine;
using UnityEngine.UI;

public class PanelActivator : MonoBehaviour
{
    [SerializeField] private GameObject panelGroup;

    /// <summary>
    /// Starts false whatever the group's initial state, so the first touch always shows the group.
    /// </summary>
    private bool panelOn;
    private TextMesh textComponent;
    
    
    // Start is called before the first frame update
    void Start()
    {
        textComponent = GetComponentInChildren<TextMesh>();
    }

    private void Toggle()
    {
        if (panelOn == false)
        {
            // Reading material gives this renderer its own material copy, so only this text
            // changes colour.
            textComponent.GetComponent<Renderer>().material.color = Color.blue;
            panelGroup.SetActive(true);
            panelOn = true;
        }
        else
        {
            textComponent.GetComponent<Renderer>().material.color = Color.black;
            panelGroup.SetActive(false);
            panelOn = false;
        }
    }

    private void OnTriggerEnter(Collider other)
    {
        if (other.tag == "PlayerHand")
        {
            Toggle();
        }
    }

}
