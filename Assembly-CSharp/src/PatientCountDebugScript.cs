/*
 * When the 1 key is pressed, counts every SimplePatient in the scene and splits them by whether
 * Line is above zero. The counters keep their last values between presses.
 */
using UnityEngine;

public class PatientCountDebugScript : MonoBehaviour
{


    public int patientCount = 0;
    public int patientsWithSlots = 0;
    public int patientsWithoutSlots = 0;


    public void Update()
    {
        ReadForDebugCommand();
    }
    private void ReadForDebugCommand()
    {
        if (Input.GetKeyDown(KeyCode.Alpha1))
        {
            SimplePatient[] AP = GameObject.FindObjectsOfType<SimplePatient>();

            patientCount = AP.Length;
            patientsWithSlots = 0;
            patientsWithoutSlots = 0;
            foreach(var p in AP) {

                if (p.Line > 0)
                    patientsWithSlots++;
                else
                    patientsWithoutSlots++;
            }


        }

    }
}
