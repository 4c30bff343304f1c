/*
 * Drives a helicopter's wheel colliders on the ground and copies its flight instrument readings to
 * a UI panel. Awake caches the wheel colliders, the engine controller, five dial behaviours under
 * the "MFDs" object and the flight-controls panel. Update uses flight-stick button combinations to
 * start or stop the engine, then writes the instrument values into the panel each frame.
 * FixedUpdate reads brake and pedal input only while readUserInput is set, then updateWheelVisuals
 * writes steering and brake values into each axle and poses the wheel meshes. When readUserInput
 * is false, Vehicle.updateVehicle supplies tireXRot, currentSteering and receivedPitch instead,
 * and the meshes are posed from tireXRot. Setting Sleep disables the colliders and stops all
 * per-frame work.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using HeliSimPack.HelicopterSimulation;
using HeliSimPack.MFD;

[Serializable]
public class OperateHelicopter : MonoBehaviour, IVehicleOperate {
    public List<AxleInfo> axleInfos;
    public float maxMotorTorque;
    public float maxSteeringAngle;
    public float movement;
    private bool keyboardsteer;
    private float mousesteering;
    private float braking;
    private bool steeringwheelactive;
    private bool reverse;
    private float horisteer;
    /// <summary>
    /// Scaled by the braking factor, which runs from 0 to 2. A factor of 1 gives 100000 brake
    /// torque.
    /// </summary>
    public float BrakingForce = 100000f;
    public float actualEngineSpeed;
    /// <summary>
    /// Lets ApplyLocalPositionToVisuals seed tireXRot from the front-left wheel's first physics
    /// pose, once only.
    /// </summary>
    private bool firstTimeLoad = true;
    public float currenttorque { get; set; }
    public float currentSteering { get; set; }
    public bool readUserInput { get; set; }
    public Vector3 tireXRot { get; set; }
    public AudioSource EngineSound { get; set; }
    public float receivedPitch { get; set; }
    bool sleep = false;
    private WheelCollider[] wheels;
    EngineController engine;
    SpeedDialBehavior iSpeed;
    RollBehavior iRoll;
    PitchBehavior iPitch;
    AltitudeDialBehavior iAltitude;
    VertSpeedBehavior iVerticalSpeed;
    UIFlightControls panel;

    public void Awake() {
        readUserInput = false;
        // The default z of 180 falls inside the back wheels' flip test, so they use the
        // (x,180,180) local rotation until a real pose is captured.
        tireXRot = new Vector3(0, 180, 180);

        // One try covers every lookup, so the first exception skips all the lookups after it and
        // leaves those fields null. For example, GameObject.Find returns null when "MFDs" is
        // missing. The error is only logged.
        try {
            Global.FlightControlsLoader.LoadFlightControls();
            // This cached array is what wheelsActive enables and disables, and it includes
            // colliders on all child objects.
            wheels = GetComponentsInChildren<WheelCollider>();
            if (engine == null) {
                engine = GetComponent<EngineController>();
            }
            iSpeed = GameObject.Find("MFDs").GetComponentInChildren<SpeedDialBehavior>();
            iRoll = GameObject.Find("MFDs").GetComponentInChildren<RollBehavior>();
            iPitch = GameObject.Find("MFDs").GetComponentInChildren<PitchBehavior>();
            iAltitude = GameObject.Find("MFDs").GetComponentInChildren<AltitudeDialBehavior>();
            iVerticalSpeed = GameObject.Find("MFDs").GetComponentInChildren<VertSpeedBehavior>();
            panel = GameObject.Find("CANVAS_FlightControls").GetComponentInChildren<UIFlightControls>();
        } catch (Exception e) {
            Debug.Log("OperateHelicopter.Awake() error: " + e.ToString());
        }
    }

    public void Start() {
        actualEngineSpeed = receivedPitch = 0f;
    }

    /// <summary>
    /// Setting true disables every cached wheel collider and setting false re-enables them. While
    /// the flag is true, Update and FixedUpdate skip all of their work.
    /// </summary>
    public bool Sleep {
        get { return sleep; }
        set {
            if (value) {
                wheelsActive(false);
                sleep = value;
            }
            if (!value) {
                wheelsActive(true);
                sleep = value;
            }
        }
    }

    void wheelsActive(bool val) {
        foreach (WheelCollider collider in wheels) {
            collider.enabled = val;
        }
    }

    /// <summary>
    /// The mesh is the collider's first child, so its parent's name is the collider object's own
    /// name. The name decides which wheel rule applies.
    /// </summary>
    public void ApplyLocalPositionToVisuals(WheelCollider collider) {
        if (collider.transform.childCount == 0) {
            return;
        }
        Transform visualWheel = collider.transform.GetChild(0);
        Vector3 position;
        Quaternion rotation;
        collider.GetWorldPose(out position, out rotation);
        // Runs whether or not readUserInput is set, so a remote copy also gets a starting tireXRot
        // from its own physics pose.
        if (firstTimeLoad && visualWheel.transform.parent.name == "frontLeft") {
            tireXRot = rotation.eulerAngles;
            firstTimeLoad = false;
        }
        // When driven locally, each mesh copies the collider's world pose, and tireXRot keeps
        // tracking the front-left wheel.
        if (readUserInput) {
            visualWheel.transform.position = position;
            visualWheel.transform.rotation = rotation;
            if (visualWheel.transform.parent.name == "frontLeft") {
                tireXRot = rotation.eulerAngles;
            }
            return;
        } else {
            if (visualWheel.transform.parent.name == "frontLeft") {
                visualWheel.transform.rotation = Quaternion.Euler(tireXRot);
            }
            if (visualWheel.transform.parent.name == "backLeft") {
                // A z within ±10 of 180 counts as flipped. For example, z 175 gives -5 and the
                // local rotation (x,180,180), while z 0 gives -180 and the local rotation (x,0,0).
                // Only x carries over.
                if (tireXRot.z - 180 < 10 && tireXRot.z - 180 > -10) {
                    visualWheel.transform.localRotation = Quaternion.Euler(tireXRot.x, 180, 180);
                } else {
                    visualWheel.transform.localRotation = Quaternion.Euler(tireXRot.x, 0, 0);
                }
            }
            if (visualWheel.transform.parent.name == "backRight") {
                if (tireXRot.z - 180 < 10 && tireXRot.z - 180 > -10) {
                    visualWheel.transform.localRotation = Quaternion.Euler(tireXRot.x, 180, 180);
                } else {
                    visualWheel.transform.localRotation = Quaternion.Euler(tireXRot.x, 0, 0);
                }
            }
        }
    }

    public void Update() {
        if (!sleep) {
            // The KeyCode names are built from the Global.FlightStick prefix. Holding Button6
            // while pressing Button4 starts the engine, and holding Button7 while pressing Button4
            // stops it.
            if (Input.GetKey((KeyCode)Enum.Parse(typeof(KeyCode), Global.FlightStick + "Button6")) && Input.GetKeyDown((KeyCode)Enum.Parse(typeof(KeyCode), Global.FlightStick + "Button4"))) //start
            {
                engine.startEngine();
            }
            if (Input.GetKey((KeyCode)Enum.Parse(typeof(KeyCode), Global.FlightStick + "Button7")) && Input.GetKeyDown((KeyCode)Enum.Parse(typeof(KeyCode), Global.FlightStick + "Button4"))) //stop
            {
                engine.stopEngine();
            }
            try {

                // The int casts truncate the values, so an airspeed of 123.9 shows as 123. Any
                // exception is logged every frame.
                panel.AirSpeed = (int)iSpeed.Ias;
                panel.Altitude = (int)iAltitude.Alt;
                panel.Pitch = (int)iPitch.pitch;
                panel.Roll = (int)iRoll.roll;
                panel.VerticalVelocity = (int)iVerticalSpeed.readoutSpeed;
            } catch (Exception e) {
                Debug.Log("OperateHelicopter.Update() error: " + e.ToString());
            }
        }
    }

    public void FixedUpdate() {
        if (!sleep) {
            if (readUserInput) {
                // Shifts the axis range -1..1 to 0..2. A released axis at -1 gives 0, which means
                // no brake torque.
                braking = Input.GetAxis(Global.FlightStick + "Brake") + 1;

                // Stores the engine speed in currenttorque. updateWheelVisuals here does not write
                // motor torque.
                currenttorque = engine.getEngineSpeed();
                horisteer = Global.FlightControls.Pedal.CalibratedValue;

                // Angles within ±0.1 are snapped to zero as a dead zone. For example, a max of 30
                // with pedal 0.002 gives 0.06, which becomes 0.
                currentSteering = maxSteeringAngle * horisteer;
                if (currentSteering > -0.1f && currentSteering < 0.1f) {
                    currentSteering = 0f;
                }
            }
            // Runs even without local input, so remotely set steering and tireXRot still reach the
            // wheels.
            updateWheelVisuals();
        }
    }
    /// <summary>
    /// Vehicle.updateVehicle also calls this for remote copies. Brake torque is written only while
    /// readUserInput is set, so otherwise the colliders keep their last values.
    /// </summary>
    public void updateWheelVisuals() {
        foreach (AxleInfo axleInfo in axleInfos) {
            if (axleInfo.steering) {
                axleInfo.leftWheel.steerAngle = currentSteering;
                axleInfo.rightWheel.steerAngle = currentSteering;
            }
            if (readUserInput) {
                if (braking > 0) {
                    axleInfo.leftWheel.brakeTorque = BrakingForce * braking;
                    axleInfo.rightWheel.brakeTorque = BrakingForce * braking;
                } else {
                    axleInfo.leftWheel.brakeTorque = 0;
                    axleInfo.rightWheel.brakeTorque = 0;
                }
            }
            ApplyLocalPositionToVisuals(axleInfo.leftWheel);
            ApplyLocalPositionToVisuals(axleInfo.rightWheel);
        }
    }
}
