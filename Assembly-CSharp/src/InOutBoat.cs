/*
 * Moves the local player into and out of a boat, either as the driver or as a passenger. It uses
 * the same camera swap, character parking and compass remounting as the other vehicle handlers.
 * Driver entry also turns off mouse-click exit, binds and shows BoatUI, pauses the player and
 * frees the cursor. Driver exit locks the cursor again and hides and resets that UI. While
 * driving, a coroutine sends the boat's position at the messaging rate. A trigger under an object
 * named "VehicleExit" stops the boat and flags a hospital delivery.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Implements VehicleInOutInterface so that callers can drive boarding and spawn resets through the
/// shared interface.
/// </summary>
public class InOutBoat : MonoBehaviour,VehicleInOutInterface
{

    public GameObject cameraP;
    public GameObject cameraV;
    public GameObject cameraPassenger;
    public GameObject DriveCamSpot;
    public GameObject PassCamSpot;

    public Transform exit { get; set; }
    public Transform PatientExit { get; set; }
    public IVehicleOperate carControl;
    public bool ReturnToStaging = false;
    /// <summary>
    /// Enabled only while a driver is aboard; it must carry a DWP2.DemoContent.GUIHandler, which
    /// OnDriverEnter and OnDriverExit fetch.
    /// </summary>
    public Canvas BoatUI;

    Compass compass;

    GameObject Character;
	protected float timer;	
	
    Rigidbody vehicleRigidBody;
    IVehicle vehicle;
    /// <summary>
    /// Controls the UpdateTimer loop: true from driver entry until driver exit.
    /// </summary>
    bool sendPosition;

    void Awake()
    {
        timer = Global.Messaging.PositionUpdateRate[LerpHandler.ObjectType.VEHICLE];
        // A missing PatientExit child is only logged, and the field stays null.
        if (PatientExit == null)
        {
            PatientExit = transform.Find("PatientExit");
            if (PatientExit == null)
                Debug.Log("InOutBoat.Start() ERROR. Transform.Find PatientExit failed.");

        }
        if (exit == null)
        {
            // Only a child named "Exit" is tried; without one, exit stays null.
            exit = transform.Find("Exit");
        }
    }
    // Start is called before the first frame update
    void Start()
    {
        resetCompass();
        // Camera.allCameras holds enabled cameras only, and the last one named "Main Camera"
        // becomes cameraP.
        foreach(Camera cam in Camera.allCameras)
        {
            if (cam.gameObject.name == "Main Camera")
                cameraP = cam.gameObject;
        }
        Character = GameObject.Find("Actor_MyPlayer");
        carControl = transform.GetComponent<IVehicleOperate>();
        vehicleRigidBody = transform.GetComponent<Rigidbody>();
		vehicle = transform.GetComponent<IVehicle>();
        // The boat starts frozen and asleep with both vehicle cameras off until someone boards.
        cameraV.SetActive(false);
        cameraPassenger.SetActive(false);
        vehicleRigidBody.isKinematic = true;
        carControl.Sleep = true;

        // The drive camera is snapped to its mount, position and rotation together, when it has
        // moved away.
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

    /// <summary>
    /// Compass lookup runs once in Start and feeds every enter and exit call, which reparent it.
    /// </summary>
    void resetCompass()
    {
        try
        {
            // Retries on the next frame, without a limit, until the compass is found.
            compass = Global.MyPlayer.GetComponentInChildren<Compass>();
        }
        catch (System.Exception e)
        {
            Debug.Log("InOutBoat.resetCompass(): failed to load car compass, keep trying" + e.ToString());
            Invoke("resetCompass", 0f);
        }
    }

    /// <summary>
    /// Waits timer1 seconds, then packs the transform, tire rotation, steering and engine pitch and
    /// sends them. No custom object is sent here.
    /// </summary>
    IEnumerator UpdateTimer(float timer1)
    {
        while (sendPosition)
        {
            yield return new WaitForSeconds(timer1); // update position
            ISFSVehicle myV = Global.vehicles.getSFSVehicle(transform.name);
            myV.putPosition(this.transform, carControl.tireXRot, carControl.currentSteering, carControl.EngineSound.pitch);
            Global.vehicles.sendPosition(myV);
        }
    }
    public void StartMyPlayerLoadPositionTimer(string vehName)
    {
        StartCoroutine(MyPlayerSetLoadPositionTimer(vehName));
    }
    /// <summary>
    /// After 0.1 s the player is placed at the exit and turned to the boat's yaw minus 15 degrees;
    /// a yaw of 90 gives 75.
    /// </summary>
    IEnumerator MyPlayerSetLoadPositionTimer(string vehName)
    {
        yield return new WaitForSeconds(0.1f);
        Global.MyPlayer.transform.position = exit.transform.position;
        Global.MyPlayer.turn = transform.eulerAngles.y - 15;
    }
    /// <summary>
    /// Matches on the collider's root name, so any child of an object named "VehicleExit" triggers
    /// this. Only the recorded driver's client acts on it, and errors are logged and swallowed.
    /// </summary>
    void OnTriggerEnter(Collider col)
    {
        //make sure is driver before updating anything
        try
        {
            ISFSVehicle myV = Global.vehicles.getSFSVehicle(transform.name);
            if (col.transform.root.name == "VehicleExit")
            {
                if (myV.getDriver() == Global.MyPlayer.User.Id)
                {
                    // The boat is stopped and frozen in place, and the player is flagged as
                    // delivering to the hospital. Physics is not turned back on here.
                    carControl.currenttorque = 0;
                    vehicleRigidBody.velocity = Vector3.zero;
                    vehicleRigidBody.isKinematic = true;
                    Global.MyPlayer.isDeliveringToHospital = true;
                }
            }
        }
        catch (System.Exception e)
        {
            Debug.Log("InOutBoat.OnTriggerEnter(collider) failed: " + e.ToString());
        }
    }
    /// <summary>
    /// Waits sec seconds and then puts the rigidbody back under physics.
    /// </summary>
    IEnumerator isKinematicFalse(float sec)
    {
        yield return new WaitForSeconds(sec);
        vehicleRigidBody.isKinematic = false;
    }
    /// <summary>
    /// homeRotation is treated as Euler angles, and physics is turned on after the move.
    /// </summary>
    public void ResetVehicleToSpawn()
    {
        transform.position = vehicle.homePosition;
        transform.rotation = Quaternion.Euler(vehicle.homeRotation);
        vehicleRigidBody.isKinematic = false;
    }
    /// <summary>
    /// Mouse-click exit is switched off first, then LerpHandler's positions are cleared before
    /// local control and position sending begin.
    /// </summary>
    public void OnDriverEnter()
    {
        vehicle.ExitOnMouseClick = false;
        gameObject.GetComponent<LerpHandler>().ClearPositions();
        carControl.Sleep = false;
        Global.MyPlayer.isDriving = true;
        cameraV.SetActive(true);
        cameraP.SetActive(false);
        sendPosition = true;
        StartCoroutine(UpdateTimer(timer));
        carControl.readUserInput = true;
        vehicleRigidBody.isKinematic = false;
        // The controller is disabled before parking the character at (-150, -150, -150), so that
        // the CharacterController cannot undo the teleport.
        Character.GetComponent<CharacterController>().enabled = false;
        Character.transform.position = new Vector3(-150, -150, -150);
        Global.MyPlayer.updateMyPlayerPositionToSFS();
        Global.MyPlayer.CamMount = true;
        Global.MyPlayer.vehicleName = transform.name ;
        Global.MyPlayer.InVehiclePatientDisplayRefresh (.5f);

        if (cameraV.transform.position != DriveCamSpot.transform.position)
        {
            cameraV.transform.position = DriveCamSpot.transform.position;
            cameraV.transform.rotation = DriveCamSpot.transform.rotation;
        }
        // Requires the compass from resetCompass. It is moved to the boat's local origin.
        compass.transform.parent = transform; //move compass mount to vehicle
        compass.transform.localPosition = new Vector3(0, 0f, 0);
        compass.transform.localRotation = Quaternion.Euler(new Vector3(0, 0f, 0));
        //show map
        BoatUI.GetComponent<DWP2.DemoContent.GUIHandler>().SetShip(vehicleRigidBody);
        BoatUI.enabled = true;
        // The player is paused and the cursor is unlocked and shown while the boat UI is up.
        Global.MyPlayer.IsPaused = true;
        Cursor.lockState = CursorLockMode.None;
        Cursor.visible = true;
        compass.ActiveCam = cameraV.GetComponent<Camera>();
    }
    /// <summary>
    /// Reverses driver entry: sending stops after the current wait, the boat freezes, the character
    /// returns at the exit and the cursor is locked and hidden again.
    /// </summary>
    public void OnDriverExit()
    {
        Global.MyPlayer.isDriving = false;
        cameraP.SetActive(true);
        cameraV.SetActive(false);
        sendPosition = false;
        carControl.readUserInput = false;
        vehicleRigidBody.isKinematic = true;
        Character.GetComponent<CharacterController>().enabled = true;
        Global.MyPlayer.CamMount = false;
        Global.MyPlayer.vehicleName = "none";
        Character.transform.position = exit.position;
        compass.transform.parent = Global.MyPlayer.transform; //move compass mount to player
        compass.transform.localPosition = new Vector3(0, 2.2f, 0);
        compass.transform.localRotation = Quaternion.Euler(new Vector3(0, 0f, 0));
        carControl.Sleep = true;
        Global.MyPlayer.IsPaused = false;
        Cursor.lockState = CursorLockMode.Locked;
        Cursor.visible = false;
        //hide map
        BoatUI.enabled = false;
        // The handler is reset after the canvas is hidden, ready for the next driver.
        BoatUI.GetComponent<DWP2.DemoContent.GUIHandler>().Reset();
        compass.ActiveCam = cameraP.GetComponent<Camera>();
    }

    /// <summary>
    /// Passenger entry skips the controller, position sending, BoatUI and cursor changes and only
    /// swaps cameras, parks the character and mounts the compass.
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
    /// Returns the passenger to the player camera and sets the character down at the exit. The
    /// compass goes back 2.2 units above the player.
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
