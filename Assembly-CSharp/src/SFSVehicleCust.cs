/*
 * Extends the vehicle room-variable object with a nested custom SFSObject stored under KEY_CUSTOM.
 * Construction makes sure that key always exists.
 */
using System;

using Object = System.Object;

using UnityEngine;
using Sfs2X.Entities.Data;


public class SFSVehicleCust : SFSVehicle, ISFSVehicleCust
{
    public SFSVehicleCust(ISFSObject vehicleRoomVarSFSObj) : base(vehicleRoomVarSFSObj)
    {
        // Reuses the source's custom object when it has one; otherwise it stores an empty object.
        if (vehicleRoomVarSFSObj.ContainsKey(KEY_CUSTOM))
            PutSFSObject(KEY_CUSTOM, vehicleRoomVarSFSObj.GetSFSObject(KEY_CUSTOM));
        else
            PutSFSObject(KEY_CUSTOM, new SFSObject());
    }

    public static SFSVehicleCust fromSFSObject(ISFSObject vehicleRoomVar)
    {
        return new SFSVehicleCust(vehicleRoomVar);
    }

    /// <summary>
    /// Replaces the whole custom object instead of merging keys.
    /// </summary>
    public void AddCustomSFSObject(ISFSObject custom)
    {
        PutSFSObject(KEY_CUSTOM, custom);
    }

    public ISFSObject GetCustomSFSObject()
    {
        // The fallback empty object is not stored, so any changes made to it are lost.
        if (ContainsKey(KEY_CUSTOM))
            return GetSFSObject(KEY_CUSTOM);
        else
            return new SFSObject();
    }
    private static readonly string KEY_CUSTOM = "cu";    // Key for custom object
}
