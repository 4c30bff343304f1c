/*
 * Adds overloads, not replacements, of update and init that take the custom record.
 */
using UnityEngine;

public interface IVehicleCust : IVehicle
{
    void updateVehicle(ISFSVehicleCust roomVarVehicle);
    void initFix(ISFSVehicleCust roomVarVehicle);
}
