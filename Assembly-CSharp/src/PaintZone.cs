/*
 * Trigger volume that turns painting on for a player who enters and off again when the player
 * leaves, by toggling that player's PaintComponentManager.
 */
using UnityEngine;

public class PaintZone : MonoBehaviour
{
    private void OnTriggerEnter(Collider other)
    {
        if (other.tag == "Player")
        {
            Player player = other.GetComponent<Player>();
            // A collider tagged Player may carry Player, MyPlayer or both. MyPlayer is checked
            // last, so if both are present its avatar's manager is used.
            MyPlayer myPlayer = other.GetComponent<MyPlayer>();
            PaintComponentManager paintManager = null;
            if (player != null)
            {
                paintManager = other.GetComponentInChildren<PaintComponentManager>();
            }
            if (myPlayer != null)
            {
                // For the local player, the manager is read from the avatar object itself, not
                // from its children.
                paintManager = myPlayer.Avatar.GetComponent<PaintComponentManager>();
            }

            // If no manager is found, the trigger does nothing.
            if (paintManager != null)
            {
                paintManager.ToggleComponents(true);
            }
        }
    }

    private void OnTriggerExit(Collider other)
    {
        if (other.tag == "Player")
        {
            // The same lookup as on enter, so the manager enabled on entry is the one switched off
            // here.
            Player player = other.GetComponent<Player>();
            MyPlayer myPlayer = other.GetComponent<MyPlayer>();
            PaintComponentManager paintManager = null;
            if (player != null)
            {
                paintManager = other.GetComponentInChildren<PaintComponentManager>();
            }
            if (myPlayer != null)
            {
                paintManager = myPlayer.Avatar.GetComponent<PaintComponentManager>();
            }

            if (paintManager != null)
            {
                paintManager.ToggleComponents(false);
            }

        }
    }

}
