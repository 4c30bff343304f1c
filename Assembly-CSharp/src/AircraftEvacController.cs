/*
 * Starts an aircraft evacuation when the local driver presses the "Aircraft Evac" button. The
 * patient IDs stored on the player's vehicle are resolved to patients and spread over six
 * AircraftEvacHandler instances, and each handler's routine is started. SetSlides separately
 * deploys every handler's slide once. Handlers only begin unloading after their slides are out.
 * The passengers list is reused as scratch storage on each press.
 */
using System.Collections.Generic;
using UnityEngine;

public class AircraftEvacController : MonoBehaviour
{
    #region Variables
    #region General
    [Header("Evac Settings")]
    [Space(10)]
    [SerializeField] private float RNGEvacInterval;
    /// <summary>
    /// Guards SetSlides so slides are deployed at most once for this component.
    /// </summary>
    [SerializeField] private bool hasDeployed;

    [Space(10)]
    [Header("Refs")]
    [SerializeField] private VehicleAircraftSilantro aircraftController;
    [SerializeField] private InOutAircraftSilantro aircraftOperate;
    
    [Header("Aircraft Info")]
    [SerializeField] private List<AircraftEvacHandler> handlers = new List<AircraftEvacHandler>();
    [SerializeField] private List<PatientBase> passengers = new List<PatientBase>();
    #endregion
    #endregion


    #region Unity Defaults
    private void Update()
    {
        CheckForInput();
    }
    #endregion


    #region Custom Functions

    #region Evac Functions
    private List<PatientBase> GetPatientsInCraft()
    {
        passengers.Clear();
        int[] patientIds = Global.vehicles.getSFSVehicle(MyPlayer.main.vehicleName).getPatientsArray();

        foreach (var id in patientIds)
        {
            passengers.Add(Global.Patient.GetPatientById(id));
        }

        return passengers;
    }

    private void SetHandlers()
    {
        passengers.Clear();
        passengers = GetPatientsInCraft();

        // count is i + 1, and the first divisor that matches picks the handler, so handlers needs
        // at least six entries. Trace: counts 1–6 go to handlers 5, 4, 3, 2, 1, 0; 8 goes to
        // handler 2 because % 4 is checked before % 2; 10 goes to handler 1. Every count matches %
        // 1, so no passenger is skipped.
        for (int i = 0, count = 1; i < passengers.Count; i++, count++)
        {
            if (count % 6 == 0)
            {
                handlers[0].passengersToEvac.Add(passengers[i]);
            }
            else if (count % 5 == 0)
            {
                handlers[1].passengersToEvac.Add(passengers[i]);
            }
            else if (count % 4 == 0)
            {
                handlers[2].passengersToEvac.Add(passengers[i]);
            }
            else if (count % 3 == 0)
            {
                handlers[3].passengersToEvac.Add(passengers[i]);
            }
            else if (count % 2 == 0)
            {
                handlers[4].passengersToEvac.Add(passengers[i]);
            }
            else if (count % 1 == 0)
            {
                handlers[5].passengersToEvac.Add(passengers[i]);
            }
        }

        for (int i = 0; i < handlers.Count; i++)
        {
            handlers[i].StartEvacRoutine();
        }
    }
    #endregion
    private void CheckForInput()
    {
        if (Input.GetButtonDown("Aircraft Evac"))
        {
            // Acts only when the local player is driving, Global.FSpresent is set, and this
            // aircraft's vehicle lists the local user as its driver.
            if (Global.MyPlayer.isDriving && Global.FSpresent)
            {
                if (aircraftController.sfsVehicle.containsDriver(Global.MyUser.Id))
                {
                    SetHandlers();
                    SFSRequest_UpdateVehicleCust();
                    Debug.Log("DEBUG EVAC BUTTON PRESSED");
                }
            }
        }
    }
    public void SetSlides()
    {
        if (!hasDeployed)
        {
            for (int i = 0; i < handlers.Count; i++)
            {
                handlers[i].DeployEvacSlides();
            }

            hasDeployed = true;
        }
    }

    private void SFSRequest_UpdateVehicleCust()
    {
        // Sets the evacuating flag on the aircraft's InOutAircraftSilantro component; nothing is
        // sent from this method itself.
        aircraftOperate.isEvacuating = true;
    }
    #endregion

}
