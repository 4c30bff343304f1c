/*
 * Toggles four tourniquet objects on a patient: Start hides them all, and UpdateTriageGraphics,
 * called after a treatment event is added, shows each one only while the patient records a
 * Tourniquet on its body region.
 */
using UnityEngine;


public class SimpleTourni : MonoBehaviour
{
    public SimplePatient pat;
    public GameObject LAT;
    public GameObject RAT;
    public GameObject LLT;
    public GameObject RLT;

    private void Start()
    {
        LAT.SetActive(false);
        RAT.SetActive(false);
        LLT.SetActive(false);
        RLT.SetActive(false);
    }

    public void UpdateTriageGraphics()
    {
        // With pat null, every object keeps its current visibility.
        if(pat != null)
        {
            LAT.SetActive(pat.CheckTreatments(3, "Tourniquet"));
            RAT.SetActive(pat.CheckTreatments(4, "Tourniquet"));
            LLT.SetActive(pat.CheckTreatments(5, "Tourniquet"));
            RLT.SetActive(pat.CheckTreatments(6, "Tourniquet"));
        }


    }

    public void DebugTournis()
    {
        LAT.SetActive(true);
        RAT.SetActive(true);
        LLT.SetActive(true);
        RLT.SetActive(true);
    }

}
