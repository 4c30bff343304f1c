/*
 * Mirrors a scene object's pose into a SmartFoxServer room variable so the room shares where it
 * sits. On Start, it records the starting pose, fills the shared SFSObject Nims3Obj with ID, type,
 * name, position and Euler rotation, and publishes it through SendPosRot. SendPosRot reads the
 * room's assets object, stores Nims3Obj under this GameObject's name and sends the room variable
 * back. UpdatePosRot applies incoming poses only when their ID matches ObjID, and Reset restores
 * the pose taken at Start.
 */
using System;
using System.Collections.Generic;

using UnityEngine;
using Sfs2X.Entities;
using Sfs2X.Entities.Data;
using Sfs2X.Entities.Variables;
using Sfs2X.Requests;
using Sfs2X.Core;

public class SFSNimsObject : MonoBehaviour
{
    public int type = 0;

    /// <summary>
    /// Stays 0 until TestResponse stores the server's ID, so the first publish from Start carries
    /// ID 0.
    /// </summary>
    private int ObjID;

    private SFSObject Nims3Obj = new SFSObject();

    private Vector3 StartPos;
    private Vector3 StartRot;

    private void Start()
    {
        // Captured before anything moves the object, so Reset can return it to its scene-placed
        // pose.
        StartPos = transform.position;
        StartRot = transform.rotation.eulerAngles;

        Nims3Obj.PutInt("ID", ObjID);
        Nims3Obj.PutInt("type", type);
        Nims3Obj.PutUtfString("name", gameObject.name);
        Nims3Obj.PutFloat("px", StartPos.x);
        Nims3Obj.PutFloat("py", StartPos.y);
        Nims3Obj.PutFloat("pz", StartPos.z);
        Nims3Obj.PutFloat("rx", StartRot.x);
        Nims3Obj.PutFloat("ry", StartRot.y);
        Nims3Obj.PutFloat("rz", StartRot.z);

        SFSObject OutObj = new SFSObject();
        OutObj.PutUtfString("command", "TESTOBJSEND");
        OutObj.PutSFSObject("nimsobj", Nims3Obj);

        SendPosRot();
    }

    private void TestResponse(BaseEvent e)
    {
        // Removes this handler from Global.Loading before the reply is read.
        Global.Loading.RemoveModifyExtensionResponse(
            TestResponse,
            "TestResponse",
            "From Function StartMenu.cs _ TestResponse()"
            );

        Global.SFS.ProcessEvents();

        try
        {
            // Expects params to hold a nimsobj SFSObject with an int ID. A missing key or failed
            // cast is caught and only logged, which leaves ObjID unchanged.
            ISFSObject Data = (SFSObject)e.Params["params"];
            SFSObject receivedData = (SFSObject)Data.GetSFSObject("nimsobj");

            ObjID = receivedData.GetInt("ID");
            Nims3Obj.PutInt("ID", ObjID);
        }
        catch (Exception b)
        {
            Debug.Log("error in sfsnimsobject @ line 75. error: " + b.ToString());
        }
    }

    public void CreateNimsObject(int ID)
    {


    }

    public void SendPosRot()
    {
        Nims3Obj.PutInt("type", type);
        Nims3Obj.PutFloat("px", transform.position.x);
        Nims3Obj.PutFloat("py", transform.position.y);
        Nims3Obj.PutFloat("pz", transform.position.z);
        Nims3Obj.PutFloat("rx", transform.rotation.eulerAngles.x);
        Nims3Obj.PutFloat("ry", transform.rotation.eulerAngles.y);
        Nims3Obj.PutFloat("rz", transform.rotation.eulerAngles.z);
        List<RoomVariable> roomUpdates = new List<RoomVariable>();

        // The room variable is read fresh on each call, so other entries in the assets object are
        // kept and only this object's name key is overwritten. Two objects with the same name
        // therefore overwrite each other's entry.
        Global.PlacedAssets = (SFSObject)Global.SimulationRoom.GetVariable(SFSVariable.ROOMVAR_ASSETS).GetSFSObjectValue();

        Global.PlacedAssets.PutSFSObject(gameObject.name, Nims3Obj);

        roomUpdates.Add(new SFSRoomVariable(SFSVariable.ROOMVAR_ASSETS,
                                            Global.PlacedAssets));

        Global.SendRoomVariableRequest(roomUpdates,
                                       Global.SimulationRoom);

    }

    public void UpdatePosRot(int ID, Vector3 position, Vector3 rotation)
    {
        // Updates for other IDs are ignored. Rotation is taken as Euler angles in degrees, the
        // same form that SendPosRot writes.
        if(ID == ObjID)
        {
            transform.position = position;
            transform.rotation = Quaternion.Euler(rotation);
        }
    }

    /// <summary>
    /// Changes only the local Nims3Obj, and nothing reaches the room until SendPosRot runs. If type
    /// is not one of the four listed strings, nothing is stored.
    /// </summary>
    public void UpdateParameter(string type, string name, bool bcontent, float fcontent, int icontent, string scontent)
    {
        if (type == "bool")
        {
            Nims3Obj.PutBool(name, bcontent);
        }
        if (type == "float")
        {
            Nims3Obj.PutFloat(name, fcontent);
        }
        if (type == "int")
        {
            Nims3Obj.PutInt(name, icontent);
        }
        if (type == "string")
        {
            Nims3Obj.PutUtfString(name, scontent);
        }
        Debug.Log("Send Obj");
    }

    /// <summary>
    /// Does not call SendPosRot, so the room variable keeps the last pose that was sent.
    /// </summary>
    public void Reset()
    {
        transform.position = StartPos;
        transform.rotation = Quaternion.Euler(StartRot);
    }

    public void DestroyObject()
    {
        Destroy(transform.gameObject);
    }
};
