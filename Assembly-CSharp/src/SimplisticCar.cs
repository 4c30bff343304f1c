/*
 * Turns keyboard, mouse or steering-wheel input into motor, brake and steering values for a car's
 * wheel colliders, and drives the wheel meshes and engine audio pitch. Awake caches the colliders,
 * the Rigidbody and the AudioSource on the "Engine" child, and Start begins playback and records
 * the base pitch. While readUserInput is set, FixedUpdate chooses an input scheme and computes
 * currenttorque, braking and currentSteering, and updateWheelVisuals writes these into each axle.
 * When readUserInput is false the car is a remote copy: Vehicle.updateVehicle sets the steering,
 * tireXRot and receivedPitch values, and Update uses receivedPitch for the audio. Setting Sleep
 * disables the colliders and stops per-frame work.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class SimplisticCar : MonoBehaviour, IVehicleOperate {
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
    /// Recorded in Start. The speed term in Update is added on top of it.
    /// </summary>
    private float startingPitch;
    public Rigidbody vehicle;

    public float BrakingForce = 100000f;
    public float currenttorque { get; set; }
    public float currentSteering { get; set; }
    public bool readUserInput { get; set; }

    public Vector3 tireXRot { get; set; }
    public AudioSource EngineSound { get; set; }

    public float receivedPitch { get; set; }

    bool sleep = false;
    private WheelCollider[] wheels;
    private bool firstTimeLoad = true;

    public void Awake() {

        readUserInput = false;
        tireXRot = new Vector3(0, 180, 180);


        try {
            wheels = GetComponentsInChildren<WheelCollider>();
            if (vehicle == null) {
                vehicle = transform.GetComponent<Rigidbody>();
            }
            if (EngineSound == null) {
                // Needs a direct child named "Engine" with an AudioSource. Without one, the
                // exception is logged and EngineSound stays null when Start uses it.
                EngineSound = transform.Find("Engine").GetComponent<AudioSource>();
            }
        } catch (System.Exception e) {
            Debug.Log("SimplisticCar.Awake error: " + e.ToString());
        }
    }

    public void Start() {
        EngineSound.Play();
        startingPitch = EngineSound.pitch;
    }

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



    // finds the corresponding visual wheel
    // correctly applies the transform
    // update visual wheel position
    public void ApplyLocalPositionToVisuals(WheelCollider collider) {
        // The mesh is the collider's first child, so the name checks below test the collider
        // object's own name.
        if (collider.transform.childCount == 0) {
            return;
        }
        Transform visualWheel = collider.transform.GetChild(0);

        Vector3 position;
        Quaternion rotation;
        collider.GetWorldPose(out position, out rotation);
        // Runs whether or not readUserInput is set, so a remote copy also gets a starting
        // tireXRot.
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
            // For a remote copy, both front meshes take tireXRot as their world rotation. The back
            // meshes take a local rotation built from its x value and the flip test.
            if (visualWheel.transform.parent.name == "frontLeft" ||
                visualWheel.transform.parent.name == "frontRight") {
                visualWheel.transform.rotation = Quaternion.Euler(tireXRot);
            }
            if (visualWheel.transform.parent.name == "backLeft" ||
                visualWheel.transform.parent.name == "backRight") {
                // A z within ±10 of 180 counts as flipped. For example, z 185 gives 5 and the
                // local rotation (x,180,180), while z 0 gives the local rotation (x,0,0).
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
            // Reverse is toggled even when readUserInput is false. It only takes effect in
            // FixedUpdate, where it negates the torque.
            if (Input.GetButtonDown("CarReverse")) {
                reverse = !reverse;
            }
            if (readUserInput) {
                // Pitch rises by 0.3 for every 19 units of speed. For example, a speed of 19 with
                // a starting pitch of 1 gives 1.3.
                EngineSound.pitch = 0.3f * (vehicle.velocity.magnitude / 19f) + startingPitch;
            } else {
                EngineSound.pitch = receivedPitch;
            }
        }
    }

    public void FixedUpdate() {
        if (!sleep) {
            if (readUserInput) {
                if (Input.GetKeyDown(KeyCode.RightAlt)) {
                    keyboardsteer = !keyboardsteer;
                }
                // One negative CarGas reading switches on the steering-wheel scheme for good.
                // Nothing in this class sets steeringwheelactive back to false.
                if (Input.GetAxis("CarGas") < 0) {
                    steeringwheelactive = true;
                }
                if (steeringwheelactive) {
                    // The pedal axes are shifted from -1..1 to 0..2. A released gas pedal at -1
                    // gives 0 torque, and a fully pressed one gives 2 × maxMotorTorque.
                    currenttorque = maxMotorTorque * (Input.GetAxis("CarGas") + 1);
                    braking = Input.GetAxis("CarBreak") + 1;
                } else {
                    currenttorque = maxMotorTorque * Input.GetAxis("Vertical");
                    if (Input.GetKey(KeyCode.Space)) {
                        // Space gives a braking factor of 0.25, which is 25000 torque at the
                        // default BrakingForce.
                        braking = 0.25f;
                    } else {
                        braking = 0;
                    }
                }
                // The sign flip is applied after either scheme has computed the torque.
                if (reverse) {
                    currenttorque *= -1;
                }
                // Keyboard steering overrides both other schemes and skips the dead zone below.
                if (keyboardsteer) {
                    currentSteering = maxSteeringAngle * Input.GetAxis("Horizontal");
                } else {
                    if (steeringwheelactive) {
                        horisteer = Input.GetAxis("CarSteering");
                        currentSteering = maxSteeringAngle * horisteer;
                    } else {
                        horisteer = Input.GetAxis("Steering");
                        // Mouse deltas build up into a steering position clamped to ±100. For
                        // example, 100 with scale x 1 and a max of 30 gives 30 × 1.5, or 45
                        // degrees.
                        mousesteering += Mathf.Clamp(horisteer, -100, 100);
                        mousesteering = Mathf.Clamp(mousesteering, -100, 100);
                        currentSteering = maxSteeringAngle * ((mousesteering * (transform.localScale.x) * 0.015f));
                    }
                    // Snaps angles within ±0.1 degrees to zero so a small wheel or mouse offset
                    // does not steer.
                    if (currentSteering > -0.1f && currentSteering < 0.1f) {
                        currentSteering = 0f;
                    }
                }
            }
            // Runs even without local input, so remotely set steering and tireXRot still reach the
            // wheels.
            updateWheelVisuals();
        }
    }
    public void updateWheelVisuals() {
        foreach (AxleInfo axleInfo in axleInfos) {
            if (axleInfo.steering) {
                axleInfo.leftWheel.steerAngle = currentSteering;
                axleInfo.rightWheel.steerAngle = currentSteering;
            }
            if (readUserInput) {
                // Motor torque goes only to axles flagged as motor, and only while driven locally.
                if (axleInfo.motor) {
                    axleInfo.leftWheel.motorTorque = currenttorque;
                    axleInfo.rightWheel.motorTorque = currenttorque;
                }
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
