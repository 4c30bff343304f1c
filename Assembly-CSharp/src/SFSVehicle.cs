/*
 * Keeps one vehicle's state as keyed entries inside a SmartFoxServer (Sfs2X) data object, so the
 * vehicle itself can be passed around as that object. Each constructor writes the same thirteen
 * keys: name, index, position, rotation, tire, wheel, rpm, visible, home, the three occupant
 * groups and the transport flag. Accessors read those keys back. The driver, passenger and patient
 * groups are stored as nested objects. To change a group, the code wraps it in an SFSOccupants,
 * mutates the wrapper, and then writes it back under its key.
 */
using System;
using System.Collections.Generic;

using Object = System.Object;

using UnityEngine;
using Sfs2X.Entities.Data;

/// <summary>
/// Extends SFSObject so every Put/Get call works on this instance's own map. ISFSVehicle is the
/// type the update methods accept for the other vehicle.
/// </summary>
public class SFSVehicle : SFSObject, ISFSVehicle
{

    /// <summary>
    /// Builds a fresh vehicle. The driver group always gets one seat, the passenger and patient
    /// groups are sized by the two max counts, and the transport flag starts false.
    /// </summary>
    public SFSVehicle(string vName, int vIndex,
                        SFSVector3 vPosition, SFSVector3 vRotation, SFSVector3 vTire, float vWheel, float vRpm, bool vVisible, bool vHome,
                        int vmaxPassengers, int vmaxPatients)
    {
        PutUtfString(KEY_NAME, vName);
        PutInt(KEY_INDEX, vIndex);
        PutSFSArray(KEY_POSITION, vPosition);
        PutSFSArray(KEY_ROTATION, vRotation);
        PutSFSArray(KEY_TIRE, vTire);
        PutFloat(KEY_WHEEL, vWheel);
        PutFloat(KEY_RPM, vRpm);
        PutBool(KEY_VISIBLE, vVisible);
        PutBool(KEY_HOME, vHome);
        PutOccupants(KEY_DRIVER, new SFSOccupants(1));
        PutOccupants(KEY_PASSENGERS, new SFSOccupants(vmaxPassengers));
        PutOccupants(KEY_PATIENTS, new SFSOccupants(vmaxPatients));
        PutBool(KEY_TRANSPORTFLAG, false);
    }

    /// <summary>
    /// Takes values already in stored form: arrays for the vectors and objects for the occupant
    /// groups. It stores them under the same keys as the other constructors.
    /// </summary>
    public SFSVehicle(string vName, int vIndex,
                        ISFSArray vPosition, ISFSArray vRotation,
                        ISFSArray vTire, float vWheel, float vRpm,
                        bool vVisible, bool vHome,
                        ISFSObject vDriver, ISFSObject vPassengers, ISFSObject vPatients, bool vTrans)
    {
        PutUtfString(KEY_NAME, vName);
        PutInt(KEY_INDEX, vIndex);
        PutSFSArray(KEY_POSITION, vPosition);
        PutSFSArray(KEY_ROTATION, vRotation);
        PutSFSArray(KEY_TIRE, vTire);
        PutFloat(KEY_WHEEL, vWheel);
        PutFloat(KEY_RPM, vRpm);
        PutBool(KEY_VISIBLE, vVisible);
        PutBool(KEY_HOME, vHome);
        PutOccupants(KEY_DRIVER, vDriver);
        PutOccupants(KEY_PASSENGERS, vPassengers);
        PutOccupants(KEY_PATIENTS, vPatients);
        PutBool(KEY_TRANSPORTFLAG, vTrans);
    }

    // Helper Constructor for 2D Only... Not used In 3d
    public SFSVehicle(string vName, int vIndex,
                        SFSVector3 vPosition,
                        bool vVisible)
    {
        PutUtfString(KEY_NAME, vName);
        PutInt(KEY_INDEX, vIndex);
        PutSFSArray(KEY_POSITION, vPosition);
        // Rotation and tire are zeroed, and wheel and rpm are set to 0, so every key still exists
        // for the getters.
        PutSFSArray(KEY_ROTATION, new SFSVector3(0f, 0f, 0f));
        PutSFSArray(KEY_TIRE, new SFSVector3(0f, 0f, 0f));
        PutFloat(KEY_WHEEL, 0);
        PutFloat(KEY_RPM, 0);
        PutBool(KEY_VISIBLE, vVisible);
        PutBool(KEY_HOME, false);
        PutOccupants(KEY_DRIVER, new SFSOccupants(1));
        // Uses fixed group sizes here: one driver seat, and three seats each for passengers and
        // patients.
        PutOccupants(KEY_PASSENGERS, new SFSOccupants(3));
        PutOccupants(KEY_PATIENTS, new SFSOccupants(3));
        PutBool(KEY_TRANSPORTFLAG, false);
    }

    // Constructor for SFSObjects
    public SFSVehicle(ISFSObject vehicleRoomVarSFSObj)
    {
        PutUtfString(KEY_NAME, vehicleRoomVarSFSObj.GetUtfString(KEY_NAME));
        PutInt(KEY_INDEX, vehicleRoomVarSFSObj.GetInt(KEY_INDEX));
        PutSFSArray(KEY_POSITION, vehicleRoomVarSFSObj.GetSFSArray(KEY_POSITION));
        PutSFSArray(KEY_ROTATION, vehicleRoomVarSFSObj.GetSFSArray(KEY_ROTATION));
        PutSFSArray(KEY_TIRE, vehicleRoomVarSFSObj.GetSFSArray(KEY_TIRE));
        PutFloat(KEY_WHEEL, vehicleRoomVarSFSObj.GetFloat(KEY_WHEEL));
        PutFloat(KEY_RPM, vehicleRoomVarSFSObj.GetFloat(KEY_RPM));
        PutBool(KEY_VISIBLE, vehicleRoomVarSFSObj.GetBool(KEY_VISIBLE));
        PutBool(KEY_HOME, vehicleRoomVarSFSObj.GetBool(KEY_HOME));
        PutOccupants(KEY_DRIVER, vehicleRoomVarSFSObj.GetSFSObject(KEY_DRIVER));
        PutOccupants(KEY_PASSENGERS, vehicleRoomVarSFSObj.GetSFSObject(KEY_PASSENGERS));
        PutOccupants(KEY_PATIENTS, vehicleRoomVarSFSObj.GetSFSObject(KEY_PATIENTS));
        PutBool(KEY_TRANSPORTFLAG, vehicleRoomVarSFSObj.GetBool(KEY_TRANSPORTFLAG));
    }

    /// <summary>
    /// Produces the same key set as the ISFSObject constructor, but routes each read value through
    /// the thirteen-argument constructor.
    /// </summary>
    public static SFSVehicle fromSFSObject(ISFSObject vehicleRoomVar)
    {
                return new SFSVehicle(vehicleRoomVar.GetUtfString(KEY_NAME),
                        vehicleRoomVar.GetInt(KEY_INDEX),
                        vehicleRoomVar.GetSFSArray(KEY_POSITION),
                        vehicleRoomVar.GetSFSArray(KEY_ROTATION),
                        vehicleRoomVar.GetSFSArray(KEY_TIRE),
                        vehicleRoomVar.GetFloat(KEY_WHEEL),
                        vehicleRoomVar.GetFloat(KEY_RPM),
                        vehicleRoomVar.GetBool(KEY_VISIBLE),
                        vehicleRoomVar.GetBool(KEY_HOME),
                        vehicleRoomVar.GetSFSObject(KEY_DRIVER),
                        vehicleRoomVar.GetSFSObject(KEY_PASSENGERS),
                        vehicleRoomVar.GetSFSObject(KEY_PATIENTS),
                        vehicleRoomVar.GetBool(KEY_TRANSPORTFLAG));
    }

    public string getName()
    {
        return GetUtfString(KEY_NAME);
    }

    public Boolean hasDriver()
    {
        // The driver group is created with one seat, so zero empty seats means that one seat is
        // taken.
        ISFSOccupants driver = GetOccupants(KEY_DRIVER);
        return (driver.getEmptySeats() == 0);
    }

    public Boolean containsDriver(int driverIdx)
    {
        return containsOccupant(driverIdx, KEY_DRIVER);
    }

    public Boolean addDriver(int newDriver)
    {
        return addOccupant(newDriver, KEY_DRIVER);
    }

    public int getDriver()
    {
        // Returns -1 when the seat is empty. Otherwise it returns the occupant at slot 0, the only
        // driver slot.
        int driver = -1;
        ISFSOccupants driverObj = GetOccupants(KEY_DRIVER);
        if (hasDriver())
        {
            driver = driverObj.getOccupantAt(0);
        }
        return driver;
    }

    public Boolean removeDriver(int toRemove)
    {
        return removeOccupant(toRemove, KEY_DRIVER);
    }

    public void updateDriver(ISFSVehicle roomVarVehicle)
    {
        // Merges the other vehicle's driver group into this one through the shared updateOccupants
        // helper.
        updateOccupants(KEY_DRIVER, roomVarVehicle);
    }

    public Boolean addPatient(int newPatient)
    {
        return addOccupant(newPatient, KEY_PATIENTS);
    }

    public Boolean removePatient(int toRemove)
    {
        return removeOccupant(toRemove, KEY_PATIENTS);
    }

    public Boolean containsPatient(int patient)
    {
        return containsOccupant(patient, KEY_PATIENTS);
    }

    public int getPatientCount()
    {
        // Counts filled seats, not capacity. For a three-seat group holding one patient this
        // returns 1, while getMaxPatients returns 3.
        return countOccupants(KEY_PATIENTS);
    }

    public int getPatientInPosition(int p)
    {
        return getOccupantInPosition(p, KEY_PATIENTS);
    }

    public int[] getPatientsArray()
    {
        return getOccupantsArray(KEY_PATIENTS);
    }

    public void updatePatients(ISFSVehicle roomVarVehicle)
    {
        updateOccupants(KEY_PATIENTS, roomVarVehicle);
    }

    public ISFSOccupants getPatients()
    {
        return GetOccupants(KEY_PATIENTS);
    }

    public int CountAvailPassengerSeats()
    {
        // Returns empty passenger seats. With three seats and one passenger this gives 2.
        return countOpenSeats(KEY_PASSENGERS);
    }

    public Boolean addPassenger(int newPax)
    {
        return addOccupant(newPax, KEY_PASSENGERS);
    }

    public Boolean removePassenger(int toRemove)
    {
        return removeOccupant(toRemove, KEY_PASSENGERS);
    }

    public Boolean containsPassenger(int passenger)
    {
        return containsOccupant(passenger, KEY_PASSENGERS);
    }

    public void updatePassengers(ISFSVehicle roomVarVehicle)
    {
        updateOccupants(KEY_PASSENGERS, roomVarVehicle);
    }

    public void putPosition(Transform vTransform, Vector3 vTire, float vWheel, float vRpm)
    {
        // Stores the Transform's world position as x, y, z. Rotation is stored as Euler angles in
        // degrees, not as a quaternion.
        PutSFSArray(KEY_POSITION, new SFSVector3(vTransform.position.x, vTransform.position.y, vTransform.position.z));
        PutSFSArray(KEY_ROTATION, new SFSVector3(vTransform.eulerAngles));
        PutSFSArray(KEY_TIRE, new SFSVector3(vTire));
        PutFloat(KEY_WHEEL, vWheel);
        PutFloat(KEY_RPM, vRpm);
    }
    public void putPosition(SFSVector3 vPosition, SFSVector3 vRotation, SFSVector3 vTire, float vWheel, float vRpm)
    {
        // Each vector is wrapped in a new SFSVector3 before it is stored.
        PutSFSArray(KEY_POSITION, new SFSVector3(vPosition));
        PutSFSArray(KEY_ROTATION, new SFSVector3(vRotation));
        PutSFSArray(KEY_TIRE, new SFSVector3(vTire));
        PutFloat(KEY_WHEEL, vWheel);
        PutFloat(KEY_RPM, vRpm);
    }

    public SFSVector3 getPosition()
    {
        // Builds a new SFSVector3 from the stored array on each call, so the caller gets a
        // separate wrapper.
        return new SFSVector3(GetSFSArray(KEY_POSITION));
    }

    public Vector3 Position
    {
        // Decodes the stored array every time it is read. Code that reads Position many times per
        // frame repeats this work each time.
        get { return new SFSVector3(GetSFSArray(KEY_POSITION)).getVal(); }
    }

    public SFSVector3 getRotation()
    {
        return new SFSVector3(GetSFSArray(KEY_ROTATION));
    }

    public Vector3 Rotation
    {
        get { return new SFSVector3(GetSFSArray(KEY_ROTATION)).getVal(); }
    }

    public SFSVector3 getTire()
    {
        return new SFSVector3(GetSFSArray(KEY_TIRE));
    }

    public float getWheel()
    {
        return GetFloat(KEY_WHEEL);
    }

    public float getRpm()
    {
        return GetFloat(KEY_RPM);
    }

    public Boolean isVisible()
    {
        return GetBool(KEY_VISIBLE);
    }

    public Boolean isHome()
    {
        return GetBool(KEY_HOME);
    }

    public int getIndex()
    {
        return GetInt(KEY_INDEX);
    }

    public List<string> getUnitNumberList()
    {
        // Splits the part of the name after the first underscore into one-character strings. For
        // example, "Medic_12" gives ["1","2"]. If there is no underscore, IndexOf returns -1, the
        // +1 makes it 0, and the whole name is split.
        List<string> vUnitNumber = new List<string>();
        string name = GetUtfString(KEY_NAME);
        name = name.Substring(name.IndexOf("_") + 1);
        for (int i = 0; i < name.Length; i++)
        {
            vUnitNumber.Add(name.Substring(i, 1));
        }
        return vUnitNumber;
    }

    public int getMaxPatients()
    {
        // Returns the patient group's capacity, not the number of patients in it.
        return countMaxSeats(KEY_PATIENTS);
    }

    /** ***************************************************************
        The following are helpers functions for the different datatypes
        that occupy a vehicle. This helps reduce the code compexity
    */
    private Boolean addOccupant(int occ, String key)
    {
        // Works on a wrapper around the stored group. Writing the wrapper back afterwards keeps
        // the stored object in step with the change. The return value is the group's own add
        // result.
        ISFSOccupants occupants = GetOccupants(key);
        Boolean added = occupants.addOccupant(occ);
        PutOccupants(key, occupants);
        return added;
    }

    private Boolean removeOccupant(int occ, String key)
    {
        // Follows the same read, change and write-back steps as addOccupant.
        ISFSOccupants occupants = GetOccupants(key);
        Boolean removed = occupants.removeOccupant(occ);
        PutOccupants(key, occupants);
        return removed;
    }

    private Boolean containsOccupant(int occ, String key)
    {
        // Read-only, so nothing is written back.
        ISFSOccupants occupants = GetOccupants(key);
        return occupants.containsOccupant(occ);
    }

    private void updateOccupants(String key, ISFSVehicle roomVarVehicle)
    {
        // Reads the same key from both vehicles and lets this group update itself from the other
        // one.
        ISFSOccupants thisOccupants = GetOccupants(key);
        ISFSOccupants otherOccupants = roomVarVehicle.GetOccupants(key);
        thisOccupants.updateOccupants(otherOccupants);
    }

    private int countOccupants(String key)
    {
        ISFSOccupants occupants = GetOccupants(key);
        // Filled seats of the group under the given key.
        return occupants.getFilledSeats();
    }

    private int countOpenSeats(String key)
    {
        ISFSOccupants occupants = GetOccupants(key);
        // Empty seats of the group under the given key. hasDriver and CountAvailPassengerSeats
        // depend on this value.
        return occupants.getEmptySeats();
    }

    private int countMaxSeats(String key)
    {
        ISFSOccupants occupants = GetOccupants(key);
        // Total seat count of the group, filled or empty.
        return occupants.getMaxSeats();
    }

    private int[] getOccupantsArray(String key)
    {
        ISFSOccupants occupants = GetOccupants(key);
        // Copies the group's list into a new array, in the order list() returns.
        return occupants.list().ToArray();
    }

    private int getOccupantInPosition(int p, String key)
    {
        ISFSOccupants occupants = GetOccupants(key);
        // Reads the occupant at slot p from the group.
        return occupants.getOccupantAt(p);
    }

    public ISFSOccupants GetOccupants(String key)
    {
        // Creates a new SFSOccupants around the nested object on every call. Callers that change
        // the group must write the result back through PutOccupants.
        return new SFSOccupants(GetSFSObject(key));
    }

    protected void PutOccupants(String key, ISFSOccupants occ)
    {
        // Takes a typed occupant group, as built by the constructors or by the add and remove
        // helpers.
        PutSFSObject(key, occ);
    }

    protected void PutOccupants(String key, ISFSObject occ)
    {
        // Takes a raw nested object read from another data object, so no conversion is needed
        // before storing it.
        PutSFSObject(key, occ);
    }

    public Boolean isTransport()
    {
        // Reads the transport flag. The constructors set it, and nothing shown here changes it
        // afterwards.
        return GetBool(KEY_TRANSPORTFLAG);
    }

    /// <summary>
    /// Every constructor and accessor reads and writes through these short keys. Renaming one
    /// changes the stored layout, and objects written with the old key can no longer be read.
    /// </summary>
    private static readonly string KEY_NAME = "n";    // Name
    private static readonly string KEY_INDEX = "i";    // Index
    private static readonly string KEY_POSITION = "p";    // Position
    private static readonly string KEY_ROTATION = "r";    // Rotation
    private static readonly string KEY_TIRE = "t";    // Tires
    private static readonly string KEY_WHEEL = "w";    // Wheel
    private static readonly string KEY_RPM = "rp";    // RPMs
    private static readonly string KEY_VISIBLE = "v";    // Visible
    private static readonly string KEY_HOME = "h";    // Home
    private static readonly string KEY_DRIVER = "d";    // Driver
    /// <summary>
    /// Holds the passenger occupant group, sized by vmaxPassengers in the first constructor.
    /// </summary>
    private static readonly string KEY_PASSENGERS = "pa";    // Passenger changes
    private static readonly string KEY_PATIENTS = "pt";    // Patients
    private static readonly string KEY_TRANSPORTFLAG = "tx";    // Transport
}
