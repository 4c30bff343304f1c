/*
 * Moves the local player into and out of an aircraft, either as the driver or as a passenger. On
 * entry it swaps the player camera for a vehicle camera, hides the character, and mounts the
 * compass on the aircraft. On driver entry it also wakes the controller, shows the flight-control
 * panel and starts a coroutine that sends the aircraft's position to the network layer. Exit
 * reverses these steps. Awake resolves the exit points and send interval, Start gathers cameras
 * and components, and the compass from resetCompass must exist before any enter or exit call.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Implements VehicleInOutInterface, so the enter, exit, spawn-reset and load-position hooks can be
/// called without knowing the vehicle type.
/// </summary>
public class InOutAircraftSilantro : MonoBehaviour,VehicleInOutInterface
{

    /// <summary>
    /// Start overwrites this with the enabled camera named "Main Camera" if one exists; otherwise
    /// the inspector value stays.
    /// </summary>
    public GameObject cameraP;
    public GameObject cameraV;
    public GameObject cameraPassenger;
    public GameObject DriveCamSpot;
    public GameObject PassCamSpot;

    public Transform exit { get; set; }
    public Transform PatientExit { get; set; }
    public IVehicleOperate carControl;
    public bool ReturnToStaging = false;

    Compass compass;
    GameObject Character;
	/// <summary>
	/// Seconds between position sends, taken in Awake from the VEHICLE entry of the messaging rate
	/// table.
	/// </summary>
	protected float timer;
	
    private Rigidbody vehicleRigidBody;
	private IVehicle vehicle;
    private SilantroGearSystem gear;

    private Canvas silantroCanvas;
    private SilantroData silantroCanvasData;
    private SilantroInstrumentation silantroInstrumentation;
    private SilantroController silantroController;
    private SilantroAerofoil silantroAerofoil;

    private UIFlightControls panel;
    /// <summary>
    /// Set true on driver entry and false on driver exit; UpdateTimer checks it only before each
    /// wait, so an exit during a wait still lets one more send through.
    /// </summary>
    private bool sendPosition;
    /// <summary>
    /// Sent with every position update through FormatCustomObj.
    /// </summary>
    public bool isEvacuating;

    void Awake()
    {
        // Awake runs before Start and before any enter call, so the interval is ready when
        // UpdateTimer is started.
        timer = Global.Messaging.PositionUpdateRate[LerpHandler.ObjectType.VEHICLE];
        if (PatientExit == null)
            PatientExit = transform.Find("PatientExit");
        // Children are tried in the order "Exit", "ExitCar", "ExitTruck" and the first match wins;
        // if none exist, exit stays null.
        if (exit == null)
        {

            if (transform.Find("Exit") != null)
                exit = transform.Find("Exit");


            else if (transform.Find("ExitCar") != null)
                exit = transform.Find("ExitCar");


            else if (transform.Find("ExitTruck") != null)
                exit = transform.Find("ExitTruck");
        }
        // Found by object name in the scene; if no object has that name, GameObject.Find returns
        // null and this line throws.
        panel = (UIFlightControls) GameObject.Find("CANVAS_FlightControls").GetComponentInChildren<UIFlightControls>();
    }
    // Start is called before the first frame update
    void Start()
    {
        resetCompass();
        
        // Camera.allCameras lists only enabled cameras, and if several are named "Main Camera" the
        // last one wins.
        foreach (Camera cam in Camera.allCameras)
        {
            if (cam.gameObject.name == "Main Camera")
                cameraP = cam.gameObject;
        }
        Character = GameObject.Find("Actor_MyPlayer");
        carControl = transform.GetComponent<IVehicleOperate>();
        vehicleRigidBody = transform.GetComponent<Rigidbody>();
		vehicle = transform.GetComponent<IVehicle>();
        gear = transform.GetComponentInChildren<SilantroGearSystem>();

        // The aircraft starts with its cameras off, physics frozen and the controller asleep until
        // a driver enters.
        cameraV.SetActive(false);
        cameraPassenger.SetActive(false);
        vehicleRigidBody.isKinematic = true;
        carControl.Sleep = true;

        // The drive camera is snapped to its mount point, with its rotation copied as well, only
        // when its position has drifted.
        if (cameraV.transform.position != DriveCamSpot.transform.position)
        {
            cameraV.transform.position = DriveCamSpot.transform.position;
            cameraV.transform.rotation = DriveCamSpot.transform.rotation;
        }

        if (cameraPassenger.transform.position != PassCamSpot.transform.position)
        {
            cameraPassenger.transform.position = PassCamSpot.transform.position;
            cameraPassenger.transform.rotation = PassCamSpot.transform.rotation;
        }
    }
    void resetCompass()
    {
        try
        {
            // A failed lookup retries on the next frame until it succeeds.
            compass = Global.MyPlayer.GetComponentInChildren<Compass>();
        }
        catch (System.Exception e)
        {
            Debug.Log("GetInCar2.resetCompass(): failed to load car compass, keep trying" + e.ToString());
            Invoke("resetCompass", 0f);
        }
    }

    /// <summary>
    /// Each pass waits timer1 seconds and then writes the transform, tire rotation, steering and
    /// engine pitch into the network record. It sends that record and then the custom object. For
    /// example, timer1 = 0.2 gives about five sends a second.
    /// </summary>
    IEnumerator UpdateTimer(float timer1)
    {
        while (sendPosition)
        {
            yield return new WaitForSeconds(timer1); // update position
            ISFSVehicle myV = Global.vehicles.getSFSVehicle(transform.name);
            myV.putPosition(this.transform, carControl.tireXRot, carControl.currentSteering, carControl.EngineSound.pitch);
            Global.vehicles.sendPosition(myV);
            UpdateCustObj();
        }
    }
    void UpdateCustObj()
    {
        Global.vehicles.SendCustomObj(gameObject.transform.name, Global.vehicles.FormatCustomObj(isEvacuating));
    }
    public void StartMyPlayerLoadPositionTimer(string vehName)
    {
        StartCoroutine(MyPlayerSetLoadPositionTimer(vehName));
    }
    /// <summary>
    /// After 0.1 s the player is placed at the exit and turned to face the aircraft's yaw plus 15
    /// degrees; a yaw of 90 gives a turn of 105.
    /// </summary>
    IEnumerator MyPlayerSetLoadPositionTimer(string vehName)
    {
        yield return new WaitForSeconds(0.1f);
        Global.MyPlayer.transform.position = exit.transform.position;
        Global.MyPlayer.turn = transform.eulerAngles.y + 15;
    }
    /// <summary>
    /// Reacts only to a collider named "ToSkyAirport", and only when the local user is the recorded
    /// driver, so passengers and other clients leave the aircraft alone. Any exception, such as a
    /// missing network record, is logged and swallowed.
    /// </summary>
    void OnTriggerEnter(Collider col)
    {
        //make sure is driver before updating anything
        try
        {
            ISFSVehicle myV = Global.vehicles.getSFSVehicle(transform.name);
            if (col.transform.name == "ToSkyAirport")
            {
                if (myV.getDriver() == Global.MyPlayer.User.Id)
                {
                    // Torque and velocity are zeroed and the body is made kinematic so that
                    // physics does not carry momentum through the teleport to "stagepoint".
                    carControl.currenttorque = 0;
                    vehicleRigidBody.velocity = Vector3.zero;
                    vehicleRigidBody.isKinematic = true;
                    gameObject.transform.position = GameObject.Find("stagepoint").transform.position;
                    gameObject.transform.rotation = GameObject.Find("stagepoint").transform.rotation;
                    gear.open = true;
                    // Physics comes back on after 10 seconds; until then the aircraft holds still
                    // at the stage point.
                    StartCoroutine(isKinematicFalse(10));
                }
            }
        }
        catch (System.Exception e)
        {
            Debug.Log("InOutAircraftSilantro.OnTriggerEnter(collider) failed: " + e.ToString());
        }
    }
    IEnumerator isKinematicFalse(float sec)
    {
        yield return new WaitForSeconds(sec);
        vehicleRigidBody.isKinematic = false;
    }
    /// <summary>
    /// homeRotation is read as Euler angles, and physics is left on so the aircraft can settle
    /// after the jump.
    /// </summary>
    public void ResetVehicleToSpawn()
    {
        transform.position = vehicle.homePosition;
        transform.rotation = Quaternion.Euler(vehicle.homeRotation);
        vehicleRigidBody.isKinematic = false;
    }
    /// <summary>
    /// Clears the LerpHandler's stored positions before local control starts, then wakes the
    /// controller and starts sending positions.
    /// </summary>
    public void OnDriverEnter()
    {
        gameObject.GetComponent<LerpHandler>().ClearPositions();
        carControl.Sleep = false;
        Global.MyPlayer.isDriving = true;
        cameraV.SetActive(true);
        cameraP.SetActive(false);
        sendPosition = true;
        StartCoroutine(UpdateTimer(timer));
        carControl.readUserInput = true;
        transform.GetComponent<Rigidbody>().isKinematic = false;
        Character.GetComponent<CharacterController>().enabled = false;
        // The CharacterController is disabled before the move so that it cannot override the
        // teleport, and the character is parked at (-150, -150, -150) out of play.
        Character.transform.position = new Vector3(-150, -150, -150);
        // The parked position is sent right away so other clients stop showing the character where
        // it boarded.
        Global.MyPlayer.updateMyPlayerPositionToSFS();
        Global.MyPlayer.CamMount = true;
        Global.MyPlayer.vehicleName = transform.name ;
        Global.MyPlayer.InVehiclePatientDisplayRefresh (.5f);

        if (cameraV.transform.position != DriveCamSpot.transform.position)
        {
            cameraV.transform.position = DriveCamSpot.transform.position;
            cameraV.transform.rotation = DriveCamSpot.transform.rotation;
        }
        // Needs compass to have been found by resetCompass. The compass sits at the aircraft's
        // local origin while flying.
        compass.transform.parent = transform; //move compass mount to vehicle
        compass.transform.localPosition = new Vector3(0, 0f, 0);
        compass.transform.localRotation = Quaternion.Euler(new Vector3(0, 0f, 0));

        // Flight Controls
        panel.Active = true;
        panel.AircraftTransform = transform;

        compass.ActiveCam = cameraV.GetComponent<Camera>();
    }
    /// <summary>
    /// Clearing sendPosition ends the UpdateTimer loop after its current wait, and making the body
    /// kinematic freezes the aircraft where it was left.
    /// </summary>
    public void OnDriverExit()
    {
        Global.MyPlayer.isDriving = false;
        cameraP.SetActive(true);
        cameraV.SetActive(false);
        sendPosition = false;
        carControl.readUserInput = false;
        transform.GetComponent<Rigidbody>().isKinematic = true;
        Character.GetComponent<CharacterController>().enabled = true;
        Global.MyPlayer.CamMount = false;
        Global.MyPlayer.vehicleName = "none";
        // The character reappears at the exit transform resolved in Awake.
        Character.transform.position = exit.position;
        compass.transform.parent = Global.MyPlayer.transform; //move compass mount to player
        // The compass is mounted back on the player, 2.2 units above its origin.
        compass.transform.localPosition = new Vector3(0, 2.2f, 0);
        compass.transform.localRotation = Quaternion.Euler(new Vector3(0, 0f, 0));
        carControl.Sleep = true;

        // flight controls
        panel.Active = false;
        
        compass.ActiveCam = cameraP.GetComponent<Camera>();

    }

    /// <summary>
    /// Passenger entry mirrors driver entry but does not wake the controller, start position
    /// sending or show the flight panel.
    /// </summary>
    public void OnPassengerEnter()
    {
        gameObject.GetComponent<LerpHandler>().ClearPositions();
        Global.MyPlayer.isPassenger = true;
        cameraPassenger.SetActive(true);
        cameraP.SetActive(false);
        //pickup
        Character.GetComponent<CharacterController>().enabled = false;
        Character.transform.position = new Vector3(-150, -150, -150);
        Global.MyPlayer.updateMyPlayerPositionToSFS();
        Global.MyPlayer.CamMount = true;
        Global.MyPlayer.vehicleName = transform.name;
        Global.MyPlayer.InVehiclePatientDisplayRefresh(.5f);


        if (cameraPassenger.transform.position != PassCamSpot.transform.position)
        {
            cameraPassenger.transform.position = PassCamSpot.transform.position;
            cameraPassenger.transform.rotation = PassCamSpot.transform.rotation;
        }
        compass.transform.parent = transform; //move compass mount to vehicle
        compass.transform.localPosition = new Vector3(0, 0f, 0);
        compass.transform.localRotation = Quaternion.Euler(new Vector3(0, 0f, 0));
        compass.ActiveCam = cameraV.GetComponent<Camera>();
    }
    /// <summary>
    /// Undoes OnPassengerEnter: the player camera comes back, the character is set down at the exit
    /// and the compass returns to the player.
    /// </summary>
    public void OnPassengerExit()
    {
        Global.MyPlayer.isPassenger = false;
        Global.MyPlayer.CamMount = false;
        Global.MyPlayer.vehicleName = "none";
        cameraP.SetActive(true);
        cameraPassenger.SetActive(false);
        Character.GetComponent<CharacterController>().enabled = true;
        Character.transform.position = exit.position;
        compass.transform.parent = Global.MyPlayer.transform; //move compass mount to player
        compass.transform.localPosition = new Vector3(0, 2.2f, 0);
        compass.transform.localRotation = Quaternion.Euler(new Vector3(0, 0f, 0));
        compass.ActiveCam = cameraP.GetComponent<Camera>();
    }
}
