/*
 * Logs the tag of each collider that stays inside this trigger, and reports the start point as in
 * use whenever that tag is Vehicle.
 */
using UnityEngine;

public class VehicleStartPoint : MonoBehaviour
{
    void OnTriggerStay(Collider other)
    {
        Debug.Log(other.transform.tag);
        if (other.transform.tag == "Vehicle")
            Debug.Log(transform.name + " is currently being used");
    }
}
