/*
 * Vehicle contract linking a scene object to its SFS vehicle record: home pose, exits, index,
 * entry handler, and update and init from another record.
 */
using UnityEngine;

public interface IVehicle
{
    Transform home { get; set; }
    Transform exit { get; set; }
    Transform patientExit { get; set; }
    Vector3 homePosition { get; set; }
    Vector3 homeRotation { get; set; }
    int Index { get; set; }
    ISFSVehicle sfsVehicle { get; set; }
    VehicleInOutInterface getInCar { get; set; }
    bool ExitOnMouseClick { get; set; }
    void updateVehicle(ISFSVehicle roomVarVehicle);
    void Name(string val);
    Transform GetTransform();
    void initFix(ISFSVehicle roomVarVehicle);
}
