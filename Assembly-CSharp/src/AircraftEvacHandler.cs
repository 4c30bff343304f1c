/*
 * Unloads one aircraft exit's share of patients. DeployEvacSlides shows the slide and marks the
 * handler ready after ten seconds. StartEvacRoutine waits for that flag, then EvacPatient handles
 * one patient at a time: it removes a patient from the vehicle on the server, drops them at the
 * slide top, waits 2.5–3 seconds and may add an injury. It then drops them at the bottom and sends
 * them to the safe zone. Each patient starts a fresh coroutine until passengersToEvac is empty.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AircraftEvacHandler : MonoBehaviour
{
    #region Variables
    #region Evac Settings

    [Header("Evac Settings")]
    public List<PatientBase> passengersToEvac = new List<PatientBase>();
    [SerializeField] private float randEvacInterval;
    /// <summary>
    /// Percent chance per patient; Random.Range(0, 100) yields 0–99, so 15 matches 15 of 100
    /// values.
    /// </summary>
    [SerializeField] private int chanceOfInjury = 15;
    [SerializeField] private bool isReadyToEvac;

    [Space(10)]
    [Header("Evac Refs")]
    [SerializeField] private GameObject evacSlideObj;
    [SerializeField] private Transform startPos;
    [SerializeField] private Transform endPos;
    [SerializeField] private Transform safeZone;
    #endregion
    #endregion


    #region Evac Functions
    public void StartEvacRoutine()
    {
        // An empty list returns before any coroutine starts.
        if (passengersToEvac.Count == 0)
        {
            Debug.Log("AircraftEvacHandler//StartEvacRoutine()//Aircraft Evac Handelr has no Patients to Evacuate.");
            return;
        }

        StartCoroutine(IStartEvacRoutine());
    }

    public void DeployEvacSlides()
    {
        StartCoroutine(IDeployEvacSlides());
    }

    public void EvacPatient()
    {
        StartCoroutine(IEvacPatient());
    }
    #endregion


    #region Default Functions
    IEnumerator IStartEvacRoutine()
    {
        yield return new WaitUntil(() => (isReadyToEvac));

        EvacPatient();
    }

    IEnumerator IDeployEvacSlides()
    {
        evacSlideObj.SetActive(true);

        yield return new WaitForSeconds(10f);

        isReadyToEvac = true;
    }

    IEnumerator IEvacPatient()
    {
        // The vehicle is identified by the root object's name, and one patient is removed per
        // call; the patient handled locally is the list's first entry.
        Global.MyPlayer.sfsMyPlayer.SFSRequest_RemovePatientsFromVehicle(Global.MyPlayer.Id, transform.root.name, 1);
        passengersToEvac[0].gameObject.GetComponent<SimplePatient>().ForceDrop(startPos.position);

        randEvacInterval = Random.Range(2.5f, 3f);    
        yield return new WaitForSeconds(randEvacInterval);

        AssignRandomInjury();

        SendPatientToSaftey();
        if (passengersToEvac.Count != 0)
        {
            EvacPatient();
        }
    }

    private void AssignRandomInjury()
    {
        if (Random.Range(0, 100) < chanceOfInjury)
        {
            // Integer Random.Range excludes the upper bound, so body region IDs are 1 to 6.
            int bdID = Random.Range(1, 7);

            MedicalModuleSync.InjuryBank injInfo = Global.MyPlayer.GetRandomInjuryForBodyRegion(bdID);

            MyPlayer.main.sfsMyPlayer.SFSRequest_AddInjuryEvent(passengersToEvac[0].Id,
                Global.MyPlayer.Id, injInfo.injID, injInfo.bdID, passengersToEvac[0].CalculateHealth());
        }
    }

    private void SendPatientToSaftey()
    {
        Debug.Log($"{passengersToEvac[0].Id} Evacuated");
        passengersToEvac[0].gameObject.GetComponent<SimplePatient>().ForceDrop(endPos.position);
        passengersToEvac[0].gameObject.GetComponent<SimplePatient>().EvacPatientToSafety(safeZone, 5f);
        // Removing the head entry advances the next IEvacPatient to the following patient and
        // eventually empties the list, which ends the chain.
        passengersToEvac.Remove(passengersToEvac[0]);
    }
    #endregion
}
