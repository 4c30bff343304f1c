using UnityEngine;

/// <summary>
/// disabled for vrik push path finder clearance x agent length
/// </summary>
public class DoorhandleTriggers : MonoBehaviour
{
    private bool canOpen = true;

    private void OnTriggerEnter(Collider other)
    {
        if (other.tag == "PlayerHand" && canOpen)
        {
            Debug.Log("Door handle Touched");
            // Needs a VRDoors component on a parent.
            GetComponentInParent<VRDoors>().OpenWithHandle();
            // Blocks repeat triggers during the one-second cooldown.
            canOpen = false;
            StartCoroutine("DoorHandleCooldown");
        }
    }

    private System.Collections.IEnumerator DoorHandleCooldown()
    {
        yield return new WaitForSeconds(1f);
        canOpen = true;
    }
}
