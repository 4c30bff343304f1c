/*
 * Drives a Silantro-simulated twin-engine aircraft in one of two modes chosen by Sleep and
 * readUserInput. When awake and reading input, Update turns throttle-quadrant and flight-stick
 * buttons into engine start and stop requests, maps collective or quadrant axes onto both engine
 * throttles, and feeds cyclic and pedal axes to the aerofoils. When asleep, it is passive:
 * receivedPitch, tireXRot and currentSteering take values from outside and drive the engine sound
 * clip, gear speed and steer angle. InOutHelicopter shows one caller flipping Sleep and
 * readUserInput on entry and exit, and reading tireXRot, currentSteering and currenttorque for its
 * position messages.
 */
using UnityEngine;

public class OperateAircraftSilantro : MonoBehaviour, IVehicleOperate {
    [Tooltip("Left engine")]
    public SilantroTurboFan eng1;
    [Tooltip("Right engine")]
    public SilantroTurboFan eng2;
    [Tooltip("Gear System game object")]
    public SilantroGearSystem gear;
    public SilantroAerofoil[] aerofoils;

    private bool firstTimeLoad = true;

    //Useful Vars
    private bool keyboardsteer;
    private float mousesteering;
    private float braking;
    private bool steeringwheelactive;
    private bool reverse;
    private float horisteer;
    private float startingPitch;


    //Engine Audio Vars
    /// <summary>
    /// An audiosource must be loaded to EngineSound for these to work
    /// </summary>
    public AudioClip eStart;
    public AudioClip eRun;
    public AudioClip eStop;
    //use this for calc velocity of car
    public Rigidbody vehicle;
    /// <summary>
    /// Engine sound phases; each one selects which of eStart, eRun or eStop is playing on
    /// EngineSound.
    /// </summary>
    private enum Engine {off,start,run,stop};
    private Engine engineState = Engine.off;
    //to be few decimal places and a range of 1.0 to 0.0
    private float rPitch = 0f;
    private float lastPitch = 0f;

    private bool sleep; //helps us to force down the update method
    private WheelCollider[] wheels;

    //IVehicleOperateInterface
    public float currenttorque { get; set; }

    //IVehicleOperateInterface
    public float currentSteering { get { return this.gear.steerAngle; }
        // Writes reach the gear only while asleep, so a piloted aircraft keeps the steer angle its
        // own gear computes.
        set {
            if (sleep)
                this.gear.steerAngle = value;
        }
    }
    public bool readUserInput { get; set; }
    //IVehicleOperateInterface
    public Vector3 tireXRot {
        // Only gear.speed travels through this vector, in x; y and z read back as 0, and the
        // setter keeps only value.x, and only while asleep.
        get { return new Vector3(gear.speed, 0, 0); }
        set {
            if (sleep) {
                gear.speed = value.x;
            }
        }
    }
    public AudioSource EngineSound { get; set; }
    /// <summary>
    /// Each change stops the current clip before loading the next, and only start and stop reset
    /// volume to 1. engineState is stored even if the AudioSource call throws.
    /// </summary>
    private Engine EngineState {
        get {
            return engineState;
        }
        set {
            try {
                switch (value) {
                    case Engine.off:
                        EngineSound.Stop();
                        break;
                    case Engine.start:
                        EngineSound.Stop();
                        EngineSound.clip = eStart;
                        EngineSound.volume = 1f;
                        EngineSound.Play();
                        break;
                    case Engine.run:
                        EngineSound.Stop();
                        EngineSound.clip = eRun;
                        EngineSound.Play();
                        break;
                    case Engine.stop:
                        EngineSound.Stop();
                        EngineSound.clip = eStop;
                        EngineSound.volume = 1f;
                        EngineSound.Play();
                        break;
                }
            }
            catch(System.Exception e) {
                //known errors
                Debug.Log("OperateAircraftSilantro.EngineState.set threw error" + e.ToString());
                Debug.Log("Known error on loading case Engine.run EngineSound.Stop();");
            }
            engineState = value;
        }
    }

    /// <summary>
    /// Maps a pitch value onto an engine phase by comparing it with lastPitch, which only Start and
    /// Update's sleeping branch change. Example with lastPitch 0.2: 0.3 is rising and inside (0,
    /// 0.48), so start; 0.1 is falling, so stop; 0.6 gives run; 0 gives off. A value equal to
    /// lastPitch changes nothing, not even rPitch.
    /// </summary>
    public float receivedPitch {
        get { return rPitch; }
        set {
            //had to do else ifs as there was some weird lag for the engine sound
            if (value != lastPitch) { //this means there was a change
                if(value == 0f && EngineState != Engine.off) {
                    EngineState = Engine.off;
                }
                else if(value > 0f && value < 0.48f) { //in the engine start & stop ranges
                    if(lastPitch < value && EngineState != Engine.start) {
                        EngineState = Engine.start;
                    }
                    else if(lastPitch > value && EngineState != Engine.stop) {
                        EngineState = Engine.stop;
                    }
                }
                else { //higher than the start/strop range
                    if (EngineState != Engine.run) {
                        EngineState = Engine.run;
                    }
                }
                rPitch = value;
            }
        }
    }
    /// <summary>
    /// Flight controls are loaded here, before any Update reads Global.FlightControls. The
    /// aerofoils array is replaced by every SilantroAerofoil in the children, and Sleep needs
    /// wheels filled before it runs.
    /// </summary>
    public void Awake() {
        readUserInput = false;
        tireXRot = new Vector3(0f, 180f, 180f); //initial tireXRot
        Global.FlightControlsLoader.LoadFlightControls(); 
        try {
            wheels = this.GetComponentsInChildren<WheelCollider>();
            if (vehicle == null) {
                vehicle = this.transform.GetComponent<Rigidbody>();
            }
            aerofoils = this.GetComponentsInChildren<SilantroAerofoil>();
        } catch(System.Exception e) {
            Debug.Log("OperateAircraftSilantro.Awake error: " + e.ToString());
        }
    }
    public void Start() {
        // Without an assigned source, this expects a child named "Engine" that carries an
        // AudioSource.
        if (EngineSound == null) { EngineSound = this.transform.Find("Engine").GetComponent<AudioSource>(); }
        // lastPitch becomes 0 before the receivedPitch setter runs, so the setter sees no change
        // and EngineState stays off.
        EngineSound.pitch = receivedPitch = lastPitch = 0f;
    }

    #region Sleeping < Methods
    /// <summary>
    /// True disables every wheel collider and puts the gear to sleep; false re-enables both.
    /// </summary>
    public bool Sleep {
        get { return sleep; }
        set {
            if (value) {
                wheelsActive(false); 
                gear.sleep = value;
                sleep = value;
            }
            if (!value) {
                wheelsActive(true); 
                gear.sleep = value;
                sleep = value;
            }
        }
    }
    private void wheelsActive(bool val) {
        foreach (WheelCollider wc in wheels) {
            wc.enabled = val;
        }
    }
    #endregion
    #region Visualizations
    //IVehicleOperateInterface
    public void ApplyLocalPositionToVisuals(WheelCollider collider) {
        // The visible wheel mesh must be the collider's first child; a collider with no children
        // is skipped. Wheels are told apart by the collider object's name.
        if (collider.transform.childCount == 0) {
            return;
        }
        Transform visualWheel = collider.transform.GetChild(0);
        Vector3 position;
        Quaternion rotation;
        collider.GetWorldPose(out position, out rotation);
        // The first frontLeft pass stores its pose in tireXRot once, whichever mode is active.
        if (firstTimeLoad && visualWheel.transform.parent.name == "frontLeft") {
            tireXRot = rotation.eulerAngles;
            firstTimeLoad = false;
        }
        // While piloted, the mesh copies the collider's physics pose, and frontLeft's pose is
        // published through tireXRot.
        if (readUserInput) {
            visualWheel.transform.position = position;
            visualWheel.transform.rotation = rotation;

            if (visualWheel.transform.parent.name == "frontLeft") { //just need to set these because updateWheelVisuals takes care of certain sections
                tireXRot = rotation.eulerAngles;
            }
        }
        else {
            // When not piloted, front wheels take their rotation from tireXRot.
            if (visualWheel.transform.parent.name == "frontLeft" || visualWheel.transform.parent.name == "frontRight") {
                visualWheel.transform.rotation = Quaternion.Euler(tireXRot);
            }
            if (visualWheel.transform.parent.name == "backLeft" || visualWheel.transform.parent.name == "backRight") {
                // Back wheels stay flipped (180° yaw and roll) while tireXRot.z lies within 10° of
                // 180; for example, z = 185 gives 5 and keeps the flip, while z = 200 gives 20 and
                // sets them to 0°.
                if (tireXRot.z - 180f < 10f && tireXRot.z - 180f > -10f) {
                    visualWheel.transform.localRotation = Quaternion.Euler(tireXRot.x, 180f, 180f);
                }
                else {
                    visualWheel.transform.localRotation = Quaternion.Euler(tireXRot.x, 0f, 0f);
                }
            }
        }
    }
    #endregion

    #region Update
    /// <summary>
    /// Awake with input runs the control mapping, awake without input does nothing, and asleep runs
    /// only the received-pitch branch below.
    /// </summary>
    public void Update() {
        if (!sleep)
        {
            if (readUserInput) //this means i'm driving and if readUserInut = false alters u to send positions
            {
                // EngineSound is stopped every frame while piloting, and its pitch tracks eng1's
                // EngineRun source.
                EngineSound.Stop();
                EngineSound.pitch = eng1.EngineRun.pitch; //this implented the pitch for the single throttle scenario

                #region Engine 1 Control
                // Button names are built from the Global.ThrottleQuad prefix and parsed into
                // KeyCode each frame; Enum.Parse throws if the result is not a KeyCode name.
                // Pressing Button9 stops engine 1 and releasing it starts it again.
                if (Input.GetKeyDown((KeyCode)System.Enum.Parse(typeof(KeyCode), Global.ThrottleQuad + "Button9"))) eng1.stop = true;
                if (Input.GetKeyUp((KeyCode)System.Enum.Parse(typeof(KeyCode), Global.ThrottleQuad + "Button9"))) eng1.start = true;

                #endregion //Engine 1 Control

                #region Engine 2 Control
                if (Input.GetKeyDown((KeyCode)System.Enum.Parse(typeof(KeyCode), Global.ThrottleQuad + "Button8"))) eng2.stop = true;
                if (Input.GetKeyUp((KeyCode)System.Enum.Parse(typeof(KeyCode), Global.ThrottleQuad + "Button8"))) eng2.start = true;
     
                #endregion //Engine 2 Control

                #region Flight Control Mapping
                // Button6 held works as a modifier: Button4 then starts engine 1 and Button5
                // starts engine 2. Button7 held does the same for stopping.
                if (Input.GetKey((KeyCode)System.Enum.Parse(typeof(KeyCode), Global.FlightStick + "Button6"))) {
                    if (Input.GetKeyDown((KeyCode)System.Enum.Parse(typeof(KeyCode), Global.FlightStick + "Button4"))) {
                        eng1.start = true;
                    }
                    if (Input.GetKeyDown((KeyCode)System.Enum.Parse(typeof(KeyCode), Global.FlightStick + "Button5"))) {
                        eng2.start = true;
                    }
                }
                if (Input.GetKey((KeyCode)System.Enum.Parse(typeof(KeyCode), Global.FlightStick + "Button7"))) {
                    if (Input.GetKeyDown((KeyCode)System.Enum.Parse(typeof(KeyCode), Global.FlightStick + "Button4"))) {
                        eng1.stop = true;
                    }
                    if (Input.GetKeyDown((KeyCode)System.Enum.Parse(typeof(KeyCode), Global.FlightStick + "Button5"))) {
                        eng2.stop = true;
                    }
                }


                // Axes in [-1, 1] become throttle in [0, 1] by (v + 1) * 0.5: -1 gives 0, 0 gives
                // 0.5, 1 gives 1. A collective below -0.9 hands control to the CollectiveThrottle
                // axis and passes false as Throttle's second argument; otherwise the collective
                // drives both engines and passes true.
                if ( !Global.TQpresent ) { //throttle quadrant not present, use left joystick collective axis
                    //cyclicThrottle is avail with Thrustmaster
                    if (Global.FlightControls.Collective.CalibratedValue < -.9f)
                    {
                        eng1.Throttle((Global.FlightControls.CollectiveThrottle.CalibratedValue + 1f) * 0.5f, false);
                        eng2.Throttle((Global.FlightControls.CollectiveThrottle.CalibratedValue + 1f) * 0.5f, false);
                    }
                    else
                    {
                        eng1.Throttle((Global.FlightControls.Collective.CalibratedValue + 1) * 0.5f, true);
                        eng2.Throttle((Global.FlightControls.Collective.CalibratedValue + 1) * 0.5f, true);
                    }

                } else { //throttle quandrant present map the axis
                    // Each quadrant lever drives its own engine; holding Button7 (engine 1) or
                    // Button4 (engine 2) chooses true as Throttle's second argument.
                    if (Input.GetKey((KeyCode)System.Enum.Parse(typeof(KeyCode), Global.ThrottleQuad + "Button7"))) {
                        eng1.Throttle((Input.GetAxis(Global.ThrottleQuad + "TQe1") + 1f) * .5f, true);
                    }
                    else {
                        eng1.Throttle((Input.GetAxis(Global.ThrottleQuad + "TQe1") + 1f) * .5f, false);
                    }

                    if (Input.GetKey((KeyCode)System.Enum.Parse(typeof(KeyCode), Global.ThrottleQuad + "Button4"))) {
                        eng2.Throttle((Input.GetAxis(Global.ThrottleQuad + "TQe2") + 1f) * .5f, true);
                    } else {
                        eng2.Throttle((Input.GetAxis(Global.ThrottleQuad + "TQe2") + 1f) * .5f, false);
                    }
                }


                // Ailerons take CyclicX only when marked as active control surfaces, and elevators
                // take CyclicY. Rudders take the pedal value negated. Any other surface type is
                // zeroed and logged every frame.
                foreach (SilantroAerofoil aerofoil in this.aerofoils) {
                    switch(aerofoil.surfaceType) {
                        case SilantroAerofoil.SurfaceType.Aileron:
                            if (aerofoil.activeControlSurface) {
                                //on this aircraft all 4 wings of the aerofoil are activeControlSurfaces ( 2 ailerons & 2 flaps)
                                aerofoil.input = Global.FlightControls.CyclicX.CalibratedValue;
                            }
                            break;
                        case SilantroAerofoil.SurfaceType.Elevator:
                            aerofoil.input = Global.FlightControls.CyclicY.CalibratedValue;
                            break;
                        case SilantroAerofoil.SurfaceType.Rudder:
                            aerofoil.input = Global.FlightControls.Pedal.CalibratedValue * -1f; //pedal is weird, don't ask my why we flip it
                            break;
                        default:
                            Debug.Log("OperateAircraftSilantro.Update() switch default: no SilantroAerofoil.SurfaceType founrd");
                            aerofoil.input = 0f;
                            break;
                    }                           
                }
                #endregion //Flight Control Mapping
            }
        }
        else if (receivedPitch != lastPitch) { //used the engine noise frm another user found in the inout_heli
            lastPitch = receivedPitch;
            // Outside the run phase the pitch is held at 1, so the start and stop clips play at
            // normal speed.
            if(EngineState == Engine.run) { //lets only change the pitch if we are at the run state, otherwise, keep the mp3 playing its course
                EngineSound.pitch = receivedPitch;
            }
            else {
                EngineSound.pitch = 1f;
            }
        }
    }
    
	public void FixedUpdate(){
	}

    /// <summary>
    /// Walks every wheel collider collected in Awake through ApplyLocalPositionToVisuals.
    /// </summary>
    public void updateWheelVisuals() {
        foreach (WheelCollider wc in wheels) {
            ApplyLocalPositionToVisuals(wc);
        }
    }
    #endregion
}
