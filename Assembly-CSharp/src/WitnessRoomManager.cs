using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Tracks which patients are inside the witness room trigger, by their DialogName.
/// </summary>
public class WitnessRoomManager : MonoBehaviour
{
    // this list tells us which patients are witnesses - and it's used when a patient dies
    public List<string> witnesses = new List<string>();

    // number of each patient's colliders currently inside the trigger
    private readonly Dictionary<SimplePatient, int> insideColliders = new Dictionary<SimplePatient, int>();

    private void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.CompareTag("Patient"))
        {
            // Assumes every collider tagged "Patient" has a SimplePatient on itself or a parent.
            SimplePatient tempPatient = other.gameObject.GetComponentInParent<SimplePatient>();

            int count;
            insideColliders.TryGetValue(tempPatient, out count);
            insideColliders[tempPatient] = count + 1;

            // update patient - sets witness value to true
            tempPatient.CheckPatientWitnessRoom(true);

            // Names are kept unique, because two colliders on one patient can both enter the
            // trigger.
            for (int i = 0; i < witnesses.Count; i++)
            {
                if (tempPatient.DialogName == witnesses[i])
                    return;
            }

            witnesses.Add(tempPatient.DialogName);
        }
    }

    private void OnTriggerExit(Collider other)
    {
        if (other.gameObject.CompareTag("Patient"))
        {
            SimplePatient tempPatient = other.gameObject.GetComponentInParent<SimplePatient>();

            int count;
            insideColliders.TryGetValue(tempPatient, out count);
            if (count > 1)
            {
                insideColliders[tempPatient] = count - 1;
                return;
            }
            insideColliders.Remove(tempPatient);

            // update patient - sets witness value to false
            tempPatient.CheckPatientWitnessRoom(false);

            // Removes the name once no collider of that patient is still inside.
            witnesses.Remove(tempPatient.DialogName);
        }
    }
}
