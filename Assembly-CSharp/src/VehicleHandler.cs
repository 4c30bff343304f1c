/*
 * Keeps a client-side registry of vehicles keyed by their SFS room variable names and builds the
 * extension requests that change them. A vehicle registers by passing itself to registerVehicle,
 * which finds the room variable whose stored index matches its Index, renames the vehicle to that
 * variable name and records it. After that, ReceiveVehicleFromSFS reads the variable again and
 * pushes the new state into the vehicle. Occupant and position changes are not applied locally
 * here but sent to the server extension as SFSObject payloads under a command key.
 */
using System.Collections.Generic;
using UnityEngine;
using Sfs2X;
using Sfs2X.Entities;
using Sfs2X.Entities.Data;
using Sfs2X.Entities.Variables;

public class VehicleHandler
{
    //Since multiple VehicleHandlers can exist, just don't make it static
    protected Dictionary<string, IVehicle> vehicles = new Dictionary<string, IVehicle>();
    /// <summary>
    /// Set to Global.SimulationRoom at each registerVehicle call; getSFSVehicle and the subclass
    /// read from it, so this class leaves it unset until the first registration attempt.
    /// </summary>
    public Room room;

    //vehicle KEYs to communicate with the extension channel
    protected static readonly string KEY_NAME = "n";
    /// <summary>
    /// Matched in registerVehicle against IVehicle.Index to pair a room variable with a scene
    /// vehicle.
    /// </summary>
    protected static readonly string KEY_INDEX = "i";
    protected static readonly string KEY_HOSPITAL = "h";
    protected static readonly string KEY_OCCUPANT = "o";    //The name of any occupants
    protected static readonly string KEY_PATIENTS = "pts";
    protected static readonly string VEHICLE = "vehicle";
    protected static readonly string KEY_TRANSPORTFLAG = "tx";
    /// <summary>
    /// Every request payload carries its command under this key; the occupant requests also send
    /// the vehicle name under KEY_NAME.
    /// </summary>
    protected static readonly string COMMAND = "c";
    protected static readonly string COMMAND_ADDDRIVER = "ad";
    protected static readonly string COMMAND_ADDPASSENGER = "ap";
    protected static readonly string COMMAND_REMOVEDRIVER = "rd";
    protected static readonly string COMMAND_REMOVEPASSENGER = "rp";
    protected static readonly string COMMAND_POSITIONUPDATE = "u";

    public virtual bool registerVehicle(IVehicle vehToRegister)      
    {
        // Stays false unless some variable matched; an exception part way through is logged and
        // the result so far is returned, so the caller can retry on a later frame.
        bool success = false;
        
        room = Global.SimulationRoom;

        try
        {
            foreach (RoomVariable _roomVar in room.GetVariables())
            {
                // Substring test on the variable name, so a name such as "Amb2" qualifies; any
                // other variable whose name contains one of these strings is parsed as a vehicle
                // too.
                if (_roomVar.Name.Contains("Amb") || _roomVar.Name.Contains("Eng") || _roomVar.Name.Contains("Ptrl") || _roomVar.Name.Contains("X"))
                {
                    ISFSVehicle sfsVehicle = new SFSVehicle(_roomVar.GetSFSObjectValue());
                    if (sfsVehicle.GetInt(KEY_INDEX) == vehToRegister.Index)
                    {
                        vehToRegister.Name(_roomVar.Name);
                        AddToLocalDictionary(_roomVar.Name, vehToRegister);

                        // If the server copy is at home, the server is overwritten with
                        // this local transform; otherwise the server state is applied locally.
                        if (sfsVehicle.isHome())
                        {
                            // Writes the local transform into the server copy and sends it, so the
                            // scene placement becomes the shared state.
                            sfsVehicle.putPosition(vehToRegister.GetTransform(), Vector3.zero, 0, 0);
                            sendPosition(sfsVehicle);
                        }
                        else
                        {
                            // Otherwise the server position and rotation are applied to the local
                            // object through initFix.
                            vehToRegister.initFix(sfsVehicle);
                        }

                            
                        success = true;
                    }
                }
            }
        } catch (System.Exception e)
        {
            Debug.Log("Error in VehicleHandler.cs: " + e.ToString() );
        }
        return success;
    }

    public IVehicle GetVehicle(string name)
    {
        try
        {
            // A missing name throws KeyNotFoundException, which is logged and turned into a null
            // return.
            return vehicles[name];
        } catch (System.Exception e) {
            Debug.Log("Error in VehicleHandler.GetVehicle() -- Returning NULL: " + e.ToString());
        }
        return null;
    }

    public ISFSVehicle getSFSVehicle(string name)
    {
        // A new wrapper is built from the current room variable on every call, so each call
        // reflects the latest server value.
        return new SFSVehicle(room.GetVariable(name).GetSFSObjectValue());
    }

    public virtual void ReceiveVehicleFromSFS(string vehName)
    {
        try
        {
            if (vehicles.ContainsKey(vehName))
            {
                IVehicle receiver = vehicles[vehName];
                ISFSVehicle temp = getSFSVehicle(vehName);

                // The vehicle compares this fresh copy with its stored sfsVehicle to work out
                // driver, passenger and patient changes.
                receiver.updateVehicle(temp);
            }
            else
            {
                Debug.Log("VehicleHandler.ReceiveVehicleFromSFS() exception, vehicle name not found in local dictionary: Vehicle Name=" + vehName);
            }
        }
        catch (System.Exception e)
        {
            Debug.Log("VehicleHandle:RecievedVehicleFromSFS Returned: " + e.ToString());
        }
    }

    public Vector3 getExit(string vehName)
    {
        if(vehicles.ContainsKey(vehName))
        {
            return vehicles[vehName].exit.position;
        }
        Debug.Log("VehicleHandler.getExit() error, vehicle name " + vehName + " not found in local dictionary, returning null to MyPlayer.");
        // Unknown names fall back to the hospital point instead of throwing.
        return Global.Locations.HospitalPoint;
    }

    public Vector3 getPatientExit(string vehName)
    {
        if(vehicles.ContainsKey(vehName))
        {
            return vehicles[vehName].patientExit.position;
        }
        Debug.Log("VehicleHandler.getExit() error, vehicle name " + vehName + " not found in local dictionary, returning null to MyPlayer.");
        return Global.Locations.HospitalPoint;
    }

    public bool hasDriver(string vehicleName)
    {
        // Uses the vehicle's cached sfsVehicle; unlike getExit, an unknown name throws
        // KeyNotFoundException.
        return vehicles[vehicleName].sfsVehicle.hasDriver();
    }

    public bool addDriverRequest(string vehicleName)
    {
        bool success = false;
        // A true return means only that the request was sent; the seat is taken once the room
        // variable changes and updateVehicle sees the local user as driver.
        if (!hasDriver(vehicleName))
        {
            sendOccupantRequest(COMMAND_ADDDRIVER, vehicleName, KEY_OCCUPANT, Global.MyUser.Id);
            success = true;
        }
        return success;
    }

    public void removeDriverRequest(string vehicleName)
    {
        sendOccupantRequest(COMMAND_REMOVEDRIVER, vehicleName, KEY_OCCUPANT, Global.MyUser.Id);
    }

    public int CountAvailPassengerSeats(string vehicleName)
    {
        return vehicles[vehicleName].sfsVehicle.CountAvailPassengerSeats();
    }

    public bool addPassengerRequest(string vehicleName)
    {
        bool success = false;
        // Same pattern as drivers: checks free seats in the cached state, then sends a request for
        // the local user.
        if (CountAvailPassengerSeats(vehicleName) > 0)
        {
            sendOccupantRequest(COMMAND_ADDPASSENGER, vehicleName, KEY_OCCUPANT, Global.MyUser.Id);
            success = true;
        }
        
        return success;
    }

    public void removePassengerRequest(string vehicleName, int id)
    {
        // Sends the given id, not the local user's, so any passenger can be named.
        sendOccupantRequest(COMMAND_REMOVEPASSENGER, vehicleName, KEY_OCCUPANT, id);
    }

    //Vehicle Calls position update
    public void sendPosition(ISFSVehicle vehicle)
    {
        ISFSObject sendObj = new SFSObject();
        sendObj.PutUtfString(COMMAND, COMMAND_POSITIONUPDATE);
        // The vehicle is cast to ISFSObject and nested under VEHICLE; the cast throws
        // InvalidCastException if the implementation is not also an ISFSObject.
        sendObj.PutSFSObject(VEHICLE, (ISFSObject)vehicle);
        Global.SendExtensionRequest(SFSCommand.EXT_VEHICLE, sendObj);
    }


    #region SEND REQUEST METHODS
    private void sendOccupantsRequest(string command, string vehicleName, string key, ISFSArray patientsArray)
    {
        ISFSObject sendObj = new SFSObject();
        sendObj.PutUtfString(KEY_NAME, vehicleName);
        sendObj.PutUtfString(COMMAND, command);
        sendObj.PutSFSArray(key, patientsArray);
        Global.SendExtensionRequest(SFSCommand.EXT_VEHICLE, sendObj);
    }

    private void sendOccupantRequest(string command, string vehicleName, string key, int id)
    {
        ISFSObject sendObj = new SFSObject();
        sendObj.PutUtfString(KEY_NAME, vehicleName);
        sendObj.PutUtfString(COMMAND, command);
        // Payload is the vehicle name, the command and the occupant id under the given key.
        sendObj.PutInt(key, id);
        Global.SendExtensionRequest(SFSCommand.EXT_VEHICLE, sendObj);
    }
    #endregion

    protected void AddToLocalDictionary(string name, IVehicle veh)
    {
        // The first registration for a name wins; later ones are logged and ignored.
        if (!vehicles.ContainsKey(name))
        {
            vehicles.Add(name, veh);
        }
        else
        {
            Debug.Log("VehicleHandler.Add() exception, duplicate vehicle name attempted to initialize: Vehicle Name=" + name);
        }
    }
}
