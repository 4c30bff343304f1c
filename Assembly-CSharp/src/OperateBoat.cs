/*
 * Adapts a DWP2 AdvancedShipController to IVehicleOperate, so a boat can be slept, woken and
 * synced like the other vehicles. Steering reads the first rudder's angle and sets all rudders
 * alike. Torque reports the first engine's RPM, and engine sound and pitch use that engine's
 * running source. Sleep deactivates or activates the controller, and the wheel-related members do
 * nothing.
 */
using UnityEngine;
using DWP2.ShipController;

public class OperateBoat : MonoBehaviour, IVehicleOperate{
    public AudioSource EngineSound {
        get {
            AudioSource source = new AudioSource();
            try {
                source = shipController.engines[0].runningSource;
                    }
            catch(System.Exception e) {
                Debug.Log("OperateBoat.currentSteering exception (probably rudder not found)" + e.ToString());
            }
            return source;
        }
        set {
        }
    }
    public Vector3 tireXRot {
        get {
            return new Vector3();
        }
        set {
        }
    }
    public float currentSteering {
        get {
            // Reports 0 instead of throwing when the first rudder cannot be read.
            float result = 0;
            try {
                result = shipController.rudders[0].Angle;
            }
            catch (System.Exception e) {
                Debug.Log("OperateBoat.currentSteering exception (probably rudder not found)" + e.ToString());
            }
            return result;
        }
        set {
            //can do a per rudder system here, this will talk to all rudders the same
            shipController.SetAllRuddersAngle(value);
        }
    }
    public float currenttorque {
        get { return shipController.engines[0].RPM; }
        set {
        }
    }
    private bool sleep;
    public bool Sleep {
        get { return sleep; }
        set {
            if (value) {
                sleep = value;
                shipController.Deactivate();
            }
            if (!value) {
                sleep = value;
                shipController.Activate();
            }
        }
    }
    public float receivedPitch {
        get {
            return shipController.engines[0].runningSource.pitch;
        }
        set {
            shipController.engines[0].runningSource.pitch = value;
        }
    }
    /// <summary>
    /// Every member that reaches shipController needs this assigned before it is used.
    /// </summary>
    public AdvancedShipController shipController; //private didnt work

    public bool readUserInput { get; set; }
    public void updateWheelVisuals() { }
}
