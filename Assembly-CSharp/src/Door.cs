using System.Collections.Generic;
using Sfs2X.Entities.Data;
using UnityEngine;

/// <summary>
/// This class handles one door.
/// </summary>
public class Door
{
    //Public variables.
    //! The name of the door.
    public string doorName;
    //! The script to open this door.
    public DoorInterface doorScriptInstance;
    //! <c>true</c> if the door is open.
    public bool open;

    /// <summary>
    /// Constructor.
    /// </summary>
    /// <param name="dName">The door name.</param>
    /// <param name="dScriptInstance">The script to open the door.</param>
    /// <param name="op">Initial state of the door.</param>
    public Door(string dName, DoorInterface dScriptInstance, bool op)
    {
        doorName = dName;
        doorScriptInstance = dScriptInstance;
        open = op;
    }
}

/// <summary>
/// Keeps the local doors in sync with the doors room variable on the SFS server.
/// </summary>
public class DoorHandler
{
    private Dictionary<string,Door> doors = new Dictionary<string, Door>();
    private static string KEY_DOORNAME = "d";
    private static string KEY_OPEN = "o";

    /// <summary>
    /// MonoBehavior that wants to open a door will call this function with its own door object.
    /// </summary>
    /// <param name="door">The door.</param>
    public void Add(Door door)
    {
        // ! If the DoorHandler doesn't find the door, we assume it is the MasterClient's responsibility to set the doorHandler.open field to false before calling this method. Not doing this could send unwanted open requests.
        ISFSObject sfsDoorsState = sfsGetDoorsRoomVar();
        // An existing server state wins over the door's own initial value.
        if (sfsDoorsState.ContainsKey(door.doorName))
        {
            // 1. If sfs contains door key, set our doorHandler.open field to match sfs game state, don't send open request
            door.open = sfsDoorsState.GetBool(door.doorName);
        }
        else
        {
            // 2. If the doorName it is not contained in sfs room variables already, then I think this must mean you are the first person to initialize the door. I think this should only happen by the owner (could be MasterClient or other individual)
            RequestToOpenDoor(door);
        }
        // 3. Possibly at this point the MasterClient has set this doorHandler.open to false as initial default. Regardless, other player(s) will proceed the same, and open the door. This is necessary on the first run of MasterClient creating sfs room variables.
        AddToLocalDictionary(door);
        // The door is driven to its resolved state even when nothing is sent to the server.
        OpenDoor(door);
    }

    /// <summary>
    /// Add a new door to sfs room variable.
    /// </summary>
    /// <param name="door">The door to add.</param>
    public void RequestToOpenDoor(Door door)
    {
        ISFSObject sfsData = new SFSObject();
        sfsData.PutUtfString(KEY_DOORNAME, door.doorName);
        sfsData.PutBool(KEY_OPEN, door.open);
        Global.SendExtensionRequest(SFSCommand.DOOR, sfsData);
    }

    /// <summary>
    /// This method loops through the current door states and makes sure it matches what SFS says.
    /// </summary>
    public void ReceiveDoorsFromSFS()
    {
        // sfsDoors is the dictionary synched on the SFS server
        ISFSObject sfsDoorsState = sfsGetDoorsRoomVar();
        // doors is the local dictionary of Door objects that sets their open value.
        foreach (KeyValuePair<string, Door> pair in doors)
        {
            if (sfsDoorsState.ContainsKey(pair.Key))
            {
                // If the SFS server data does not match our local data
                if (pair.Value.open != sfsDoorsState.GetBool(pair.Key))
                {
                    // Set our local value to match SFS
                    pair.Value.open = sfsDoorsState.GetBool(pair.Key);
                    // Open (or close) our local door to match
                    OpenDoor(pair.Value);
                }
                // If the SFS value matches our local value, nothing needs done
            }
            // If the SFS DoorsState Dictionary does not contain the door name
            else
            {
                // Doors added locally but not yet on the server are left as they are.
                Debug.Log("DoorHandler.ReceiveDoorsFromSFS() could not find a local dictionary doorName in sfsDoors: "
                    + pair.Key + ". This can be normal for first player creating the room variable.");
            }
        }
    }

    //! Opens (or closes) every door to match the local dictionary
    public void SetAllDoorsInLocalDictionary()
    {
        foreach (KeyValuePair<string, Door> pair in doors)
        {
            // Open the door for what the local dictionary says, don't worry about synchronization
            OpenDoor(pair.Value);
        }
    }

    /// <summary>
    /// Adds the specified door a local dictionary that contains all the doors
    /// </summary>
    private void AddToLocalDictionary(Door door)
    {
        if (!doors.ContainsKey(door.doorName))
        {
            // Stores a copy, so later changes to the caller's Door object do not reach the
            // dictionary.
            doors.Add(door.doorName, new Door(door.doorName, door.doorScriptInstance, door.open));
        }
        // This should not be called if multiple doors attempt to dynamically load in the scene.
        else
        {
            // A duplicate name keeps the first door's stored state but switches to the newest
            // script.
            doors[door.doorName].doorScriptInstance = door.doorScriptInstance;
            Debug.Log("DoorHandler.Add() exception, duplicate door name attempted to initialize: " + door.doorName);
        }
    }

    //! Tells the door script to open (or close) the door.
    private void OpenDoor(Door door)
    {
        try
        {
            // Exceptions from the door script are logged so that one faulty door does not stop a
            // loop over all doors.
            door.doorScriptInstance.Open(door.open);
        }
        catch (System.Exception e)
        {
            Debug.Log("DoorHandler.OpenDoor() call to doorScriptInstance.Open(open) failed:" + door.doorName + " " + door.open + ". Error: " + e);
        }
    }

    //! Ask SFS for the DOORS sfsObject, which contains a dictionary of doorName / open bool pairs
    private ISFSObject sfsGetDoorsRoomVar()
    {
        // Returns an empty object when the room variable is missing, so callers treat every door
        // as unknown instead of handling null.
        ISFSObject doors = new SFSObject();
        if (Global.SimulationRoom.ContainsVariable(SFSCommand.DOOR))
        {
            doors = Global.SimulationRoom.GetVariable(SFSCommand.DOOR).GetSFSObjectValue();
        }
        else
        {
            Debug.Log("DoorHandler.sfsGetDoorsRoomVar() did not find the door SFS room variable");
        }
        return doors;
    }
}
