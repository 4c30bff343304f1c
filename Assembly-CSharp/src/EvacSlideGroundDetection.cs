/*
 * Stops the linked slide's deployment when any collider enters this trigger, and logs that
 * collider's name.
 */
using UnityEngine;

public class EvacSlideGroundDetection : MonoBehaviour
{
    [SerializeField]
    private EvacSlideHandler handler;

    private void OnTriggerEnter(Collider other)
    {
        if( other ) {
            handler.isDeploying = false;
        }

        Debug.Log(other.name);
    }
}
