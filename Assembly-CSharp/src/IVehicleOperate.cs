/*
 * Driving state for a vehicle: engine audio, tire rotation, steering, torque, pitch, sleep and
 * input flags, plus a refresh of the wheel visuals.
 */
using UnityEngine;

public interface IVehicleOperate
{
    AudioSource EngineSound { get; set; }
    Vector3 tireXRot { get; set; }
    float currentSteering { get; set; }
    float receivedPitch { get; set; }
    float currenttorque { get; set; }
    bool Sleep { get; set; }
    bool readUserInput { get; set; }
    void updateWheelVisuals();
}
