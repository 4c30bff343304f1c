/*
 * Extends the vehicle registry for customized vehicles: received state is wrapped as
 * SFSVehicleCust instead of SFSVehicle. A custom payload holding an evacuation flag can also be
 * sent to the same vehicle extension under its own command.
 */
using UnityEngine;
using Sfs2X;
using Sfs2X.Entities;
using Sfs2X.Entities.Data;

//This class handles the vehicles that are customized
public class VehicleHandlerCust : VehicleHandler
{
    protected static readonly string COMMAND_CUSTOM = "custom";
    protected static readonly string KEY_CUSTOM = "cu";

    public ISFSVehicleCust GetSFSVehicleCust(string name)
    {
        return new SFSVehicleCust(room.GetVariable(name).GetSFSObjectValue());
    }


    /// <summary>
    /// Same flow as the base method, only the wrapper type differs; receivers still get it through
    /// updateVehicle.
    /// </summary>
    public override void ReceiveVehicleFromSFS(string vehName)
    {
        try
        {
            if (vehicles.ContainsKey(vehName))
            {
                IVehicle receiver = vehicles[vehName];
                ISFSVehicleCust temp = GetSFSVehicleCust(vehName);

                receiver.updateVehicle(temp);
            }
            else
            {
                Debug.Log("VehicleHandlerCust.ReceiveVehicleFromSFS() exception, vehicle name not found in local dictionary: Vehicle Name=" + vehName);
            }
        }
        catch (System.Exception e)
        {
            Debug.Log("VehicleHandleCust:RecievedVehicleFromSFS Returned: " + e.ToString());
        }
    }

    //Above is recieving stuff from SFS
    //Below is sending stuff to SFS

    //creating our custom object to send
    public ISFSObject FormatCustomObj(bool _isEvac)
    {
        // Builds the custom payload; pass the result to SendCustomObj.
        ISFSObject sendObj = new SFSObject();
        sendObj.PutBool("isEvac", _isEvac);
        return sendObj;
    }
    public void SendCustomObj(string vehicleName, ISFSObject customObj)
    {
        ISFSObject sendObj = new SFSObject();
        sendObj.PutUtfString(VehicleHandler.KEY_NAME, vehicleName);
        sendObj.PutUtfString(VehicleHandler.COMMAND, COMMAND_CUSTOM);
        // Nested under KEY_CUSTOM with command "custom", alongside the vehicle name under the base
        // KEY_NAME.
        sendObj.PutSFSObject(KEY_CUSTOM, customObj);
        Global.SendExtensionRequest(SFSCommand.EXT_VEHICLE, sendObj);
    }

}
