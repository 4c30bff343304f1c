/*
 * Contracts over SmartFox client data objects. One is a provider of typed simulation, unit, scene
 * and other records, with a settable outgoing payload. Another is a seat list of integer
 * occupants, and a third is a vehicle record with a driver, passengers, patients and a pose.
 * ISFSOccupants and ISFSVehicle extend ISFSObject, so either fits anywhere an ISFSObject is
 * expected, and ISFSVehicleCust adds one nested custom object.
 */
using System.Collections.Generic;
using Sfs2X.Entities.Data;
using UnityEngine;

public interface ISFSData
{
    SFSSimulation SFSSimulation();
    SFSUnit SFSUnit();
    SFSScene SFSScene();
    SFSSituation SFSSituation();
    SFSLocation SFSLocation();
    SFSOverlay SFSOverlay();
    SFSPreview SFSPreview();
    SFSScba SFSScba();
    PlayerInfo SFSPlayer();
    SFSData dataToSend { get; set; }
}

public interface ISFSOccupants : ISFSObject
{
    bool addOccupant(int occ);
    bool containsOccupant(int occ);
    /// <summary>
    /// Seat counts are exposed as empty, filled and maximum, and getOccupantAt reads one seat by
    /// position.
    /// </summary>
    int getEmptySeats();
    List<int> list();
    bool removeOccupant(int occ);
    void updateOccupants(ISFSOccupants newSfsOccupants);
    int getFilledSeats();
    ISFSOccupants getOccupants();
    int getOccupantAt(int position);
    int getMaxSeats();
}

public interface ISFSVehicle : ISFSObject
{
    bool addDriver(int newDriver);
    bool addPassenger(int newPax);
    bool addPatient(int newPatient);
    bool containsDriver(int driverIdx);
    bool containsPassenger(int passenger);
    bool containsPatient(int patient);
    int CountAvailPassengerSeats();
    int getDriver();
    int getIndex();
    string getName();
    /// <summary>
    /// The pose is offered twice, as SFSVector3 getters and as Unity Vector3 properties.
    /// </summary>
    SFSVector3 getPosition();
    Vector3 Position { get; }
    SFSVector3 getRotation();
    Vector3 Rotation { get; }
    SFSVector3 getTire();
    float getWheel();
    float getRpm();
    List<string> getUnitNumberList();
    bool isVisible();
    bool isHome();
    bool hasDriver();
    /// <summary>
    /// Two overloads write the pose together with tire, wheel and rpm values: one reads a live
    /// Transform, the other takes prepared SFS vectors.
    /// </summary>
    void putPosition(Transform vTransform, Vector3 vTire, float vWheel, float vRpm);
    void putPosition(SFSVector3 vPosition, SFSVector3 vRotation, SFSVector3 vTire, float vWheel, float vRpm);
    bool removeDriver(int toRemove);
    bool removePassenger(int toRemove);
    bool removePatient(int toRemove);
    void updateDriver(ISFSVehicle roomVarVehicle);
    void updatePatients(ISFSVehicle roomVarVehicle);
    void updatePassengers(ISFSVehicle roomVarVehicle);
    ISFSOccupants getPatients();
    ISFSOccupants GetOccupants(string key);
    int getPatientCount();
    int[] getPatientsArray();
    int getPatientInPosition(int p);
    int getMaxPatients();
    bool isTransport();
}

public interface ISFSVehicleCust : ISFSVehicle
{
    void AddCustomSFSObject(ISFSObject custom);
    ISFSObject GetCustomSFSObject();
}
