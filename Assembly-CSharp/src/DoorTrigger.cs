/*
 * Passes this collider's trigger enter and exit events to the SimplifiedDoors on it or a parent,
 * and Start sets layer 2.
 */
using UnityEngine;

public class DoorTrigger : MonoBehaviour
{
    // Private Resources
    SimplifiedDoors door;
    
    void Start()
    {
        door = GetComponentInParent<SimplifiedDoors>();

        gameObject.layer = 2;
    }

    public void OnTriggerEnter(Collider other) {
        door.OnTriggerEnter(other);
    }

    public void OnTriggerExit(Collider other) {
        door.OnTriggerExit(other);
    }
}
