/*
 * Hooks for drivers and passengers entering and leaving, exit points, a reset to spawn and a load
 * position timer.
 */
using UnityEngine;

public interface VehicleInOutInterface
{
    Transform exit { get; set; }
    Transform PatientExit {get; set;}
    void OnDriverEnter();
    void OnDriverExit();
    void OnPassengerEnter  ();
    void OnPassengerExit();
    void ResetVehicleToSpawn();
    void StartMyPlayerLoadPositionTimer(string vehName);
}
