using UnityEngine;
using Valve.VR;

/// <summary>
/// Will initiate a gradual fade to the grid in the player's vision as they reach a boundary between the real world and VR.
/// </summary>
public class HeadTrigger : MonoBehaviour
{
    private void OnTriggerEnter(Collider other)
    {
        // At health 2 or below, head contact causes no grid fade in either direction.
        if (Global.CurHealth <= 2) return;
        // Objects with these tags are the player's own or ones meant to be handled, so they never
        // trigger the fade.
        if (other.tag != "Interactable" && other.tag != "Player" && other.tag != "PlayerHand")
        {
            Debug.Log(other.name + " touched my head");
            OpenVR.Compositor.FadeGrid(0.5f, true);
        }
    }

    private void OnTriggerExit(Collider other)
    {
        if (Global.CurHealth <= 2) return;
        if (other.tag != "Interactable" && other.tag != "Player" && other.tag != "PlayerHand")
        {
            OpenVR.Compositor.FadeGrid(0.5f, false);
        }
    }
}
