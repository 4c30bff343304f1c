/*
 * Switches the local player into and out of a networked vehicle through the VehicleInOutInterface
 * members for drivers and passengers. These swap cameras, hide or restore the player, point the
 * compass at the active camera, and set Global.MyPlayer flags. While someone drives, UpdateTimer
 * loops, sending the vehicle's transform, tire rotation, steering and engine pitch through
 * Global.vehicles every timer seconds until OnDriverExit clears sendPosition. Awake resolves exit
 * points and the send interval, and Start caches components and parks the vehicle kinematic and
 * asleep. OnTriggerEnter stops a patient-carrying vehicle when its local driver reaches a
 * "VehicleExit" collider.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

using Sfs2X.Entities.Data;


public class GetInCar2 : MonoBehaviour, VehicleInOutInterface
{
    public GameObject camera_main, camera_driver, camera_passenger, DriveCamSpot, PassCamSpot;
    public IVehicleOperate carControl;

    public bool ReturnToStaging;
    /// <summary>
    /// Awake fills these from child objects when they are not already assigned.
    /// </summary>
    public Transform exit { get; set; }
    public Transform PatientExit { get; set; }

    private Compass compass;
    private GameObject MyPlayerObj;
    /// <summary>
    /// Seconds between position sends, read in Awake from the VEHICLE entry of
    /// Global.Messaging.PositionUpdateRate.
    /// </summary>
    protected float timer;  // send frequency depend on type of vehicle
    private Rigidbody vehicleRigidBody;
    private IVehicle vehicle;
    /// <summary>
    /// Keeps the UpdateTimer loop running. The flag is checked before each wait, so clearing it
    /// mid-wait still lets one more send happen.
    /// </summary>
    private bool sendPosition;

    void Awake(){

        timer = Global.Messaging.PositionUpdateRate[LerpHandler.ObjectType.VEHICLE];
        if(PatientExit == null) // not all vehicle will have this.
            PatientExit = transform.Find("PatientExit");
        // Tries children named "Exit", then "ExitCar", then "ExitTruck"; if none exists, exit
        // stays null and later uses of exit.position throw.
        if(exit == null)
        {
            if(transform.Find("Exit") != null)
                exit = transform.Find("Exit");
            else if (transform.Find("ExitCar") != null)
                exit = transform.Find("ExitCar");
            else if (transform.Find("ExitTruck") != null)
                exit = transform.Find("ExitTruck");
        }
    }

    // Use this for initialization
    void Start()
    {

        // Caches the on-foot player object that the enter and exit methods hide and restore.
        MyPlayerObj = GameObject.Find("Actor_MyPlayer");
        ResetCompass();

        // find the camera if none is selected
        if (camera_driver == null || camera_passenger == null || camera_main == null)
        {
            foreach (Camera camera in Camera.allCameras) {
                if (camera.gameObject.name == "Main Camera")
                {
                    camera_main = camera.gameObject;
                }
            }

            // If any of the three cameras is unassigned, both vehicle cameras are taken from
            // CameraAxes children; a missing child makes .gameObject throw here.
            camera_driver = transform.Find("CameraAxes/VehicleCamera").gameObject;
            camera_passenger = transform.Find("CameraAxes/PassengerCamera").gameObject;
        }



        carControl = transform.GetComponent<IVehicleOperate>();
        vehicleRigidBody = transform.GetComponent<Rigidbody>();
        vehicle = transform.GetComponent<IVehicle>();

        camera_driver.SetActive(false);
        camera_passenger.SetActive(false);


        // A parked vehicle is kinematic and asleep until OnDriverEnter wakes it.
        vehicleRigidBody.isKinematic = true;
        carControl.Sleep = true;
    }

    void ResetCompass()
    {
        try
        {
            compass = Global.MyPlayer.GetComponentInChildren<Compass>();
        }
        catch (Exception e)
        {
            Debug.Log("GetInCar2.resetCompass(): failed to load car compass, keep trying" + e.ToString());
            // This retries on the next frame until the player is available.
            Invoke("ResetCompass", 0f);
        }
    }

    IEnumerator UpdateTimer(float timer1)
    {
        while (sendPosition)
        {
            // wait till another frame update before sending. this is to make sure wheel caught up to position.
            yield return new WaitForSeconds(timer1);

            // save new position
            ISFSVehicle vehicleToSend = Global.vehicles.getSFSVehicle(this.name);

            vehicleToSend.putPosition(transform, carControl.tireXRot, carControl.currentSteering, carControl.EngineSound.pitch);
            Global.vehicles.sendPosition( vehicleToSend );
        }
    }
    public void StartMyPlayerLoadPositionTimer(string vehName) {        
        StartCoroutine(MyPlayerSetLoadPositionTimer( vehName ));
    }

    /// <summary>
    /// After 0.1 s, places the player at the exit and faces it 15 degrees past the vehicle's yaw; a
    /// yaw of 90 gives turn 105.
    /// </summary>
    IEnumerator MyPlayerSetLoadPositionTimer( string vehName) {
        yield return new WaitForSeconds(0.1f);
        Global.MyPlayer.transform.position = exit.transform.position;
        Global.MyPlayer.turn = transform.eulerAngles.y + 15f;
    }

    void OnTriggerEnter(Collider col)
    {
        try
        {
            // Vehicles with no patients return early; any exception, such as an unregistered
            // vehicle, lands in the catch.
            if (Global.vehicles.getSFSVehicle(transform.name).getPatientsArray().Length == 0){  // vehicle without patient
                return;
            }
            ISFSVehicle vehicle = Global.vehicles.getSFSVehicle(transform.name);
            // Skips vehicles whose names start with "XBus"; a name shorter than 4 characters makes
            // Substring throw, which the catch absorbs.
            if (col.transform.root.name == "VehicleExit" && (vehicle.getName().Substring(0, 4) != "XBus") && (vehicle.getDriver() == Global.MyPlayer.User.Id))
            {
                carControl.currenttorque = 0;
                vehicleRigidBody.velocity = Vector3.zero;
                vehicleRigidBody.isKinematic = true;
                Global.MyPlayer.isDeliveringToHospital = true;
            }
        }
        catch (Exception e)
        {
            Debug.Log("GetInCar2.OnTriggerEnter(collider) failed (NOTE this can be normal on load-in): " + e.ToString());
        }
    }

    public void ResetVehicleToSpawn(){

        // Restores the home pose stored on IVehicle and leaves the body dynamic.
        transform.position = vehicle.homePosition;
        transform.rotation = Quaternion.Euler(vehicle.homeRotation);
        vehicleRigidBody.isKinematic = false;
    }
    public void OnDriverEnter(){

        gameObject.GetComponent<LerpHandler>().ClearPositions();

        carControl.Sleep = false;
        Global.MyPlayer.isDriving = true;
        camera_driver.SetActive(true);

        // activate camera smooth as driver
        try
        { camera_driver.GetComponent<CameraSmooth>().OnPlayerEnter(); }
        catch { }// script not attached

        camera_main.SetActive(false);

        // The flag must be set before the coroutine starts, or its loop exits at once.
        sendPosition = true;
        StartCoroutine(UpdateTimer(timer));
        carControl.readUserInput = true;
        GetComponent<Rigidbody>().isKinematic = false;
        MyPlayerObj.GetComponent<CharacterController>().enabled = false;
        // Moves the hidden player to a fixed point, then pushes that position to SFS.
        MyPlayerObj.transform.position = new Vector3(-150, -150, -150);
        // send my new position to SFS
        Global.MyPlayer.updateMyPlayerPositionToSFS();

        Global.MyPlayer.CamMount = true;
        Global.MyPlayer.vehicleName = transform.name;

        Debug.Log("GetInCar2.OnDriverEnter() transform.name=" + transform.name);
        Debug.Log("GetInCar2.OnDriverEnter() vehicleName=" + Global.MyPlayer.vehicleName);

        Global.MyPlayer.InVehiclePatientDisplayRefresh(0.5f);

        // configure compass

        compass.ActiveCam = camera_driver.GetComponent<Camera>();
    }
    public void OnDriverExit()
    {
        Global.MyPlayer.isDriving = false;

        camera_main.SetActive(true);
        camera_driver.SetActive(false);

        // deactivate camera smooth as driver
        try
        { camera_driver.GetComponent<CameraSmooth>().OnPlayerExit(); }
        catch { }// script not attached



        // Ends the send loop after its current wait, then hands the car back to the kinematic,
        // sleeping state.
        sendPosition = false;
        carControl.readUserInput = false;
        GetComponent<Rigidbody>().isKinematic = true;
        MyPlayerObj.GetComponent<CharacterController>().enabled = true;
        Global.MyPlayer.CamMount = false;
        Global.MyPlayer.vehicleName = "none";
        // The player reappears at the exit transform; exit must have been resolved in Awake.
        MyPlayerObj.transform.position = exit.position;
        carControl.Sleep = true;

        compass.ActiveCam = camera_main.GetComponent<Camera>();
    }


    /*
     * Attach camera for passenger
     * */
    public void OnPassengerEnter()
    {
        gameObject.GetComponent<LerpHandler>().ClearPositions();

        Global.MyPlayer.isPassenger = true;
        camera_passenger.SetActive(true);

        try
        { camera_passenger.GetComponent<CameraSmooth>().OnPlayerEnter(); }
        catch { }// script not attached

        camera_main.SetActive(false);

        MyPlayerObj.GetComponent<CharacterController>().enabled = false;
        MyPlayerObj.transform.position = new Vector3(-150, -150, -150);
        Global.MyPlayer.updateMyPlayerPositionToSFS();

        Global.MyPlayer.CamMount = true;
        Global.MyPlayer.vehicleName = transform.name;
        Global.MyPlayer.InVehiclePatientDisplayRefresh(0.5f);
        if (camera_passenger.transform.position != PassCamSpot.transform.position)
        {
            camera_passenger.transform.position = PassCamSpot.transform.position;
            camera_passenger.transform.rotation = PassCamSpot.transform.rotation;
        }

        // configure compass
        compass.transform.parent = this.transform;
        compass.transform.localPosition = new Vector3(0.0f, 0.0f, 0.0f);
        compass.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, 0));

        compass.ActiveCam = camera_passenger.GetComponent<Camera>();
    }

    public void OnPassengerExit()
    {
        Global.MyPlayer.isPassenger = false;
        Global.MyPlayer.CamMount = false;
        Global.MyPlayer.vehicleName = "none";

        camera_main.SetActive(true);
        camera_passenger.SetActive(false);

        // deactivate camera smooth as passenger
        try
        { camera_passenger.GetComponent<CameraSmooth>().OnPlayerExit(); }
        catch { }// script not attached

        MyPlayerObj.GetComponent<CharacterController>().enabled = true;
        MyPlayerObj.transform.position = exit.position;

        // configure compass
        compass.transform.parent = Global.MyPlayer.transform;
        compass.transform.localPosition = new Vector3(0.0f, 2.2f, 0.0f);
        compass.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, 0));

        compass.ActiveCam = camera_main.GetComponent<Camera>();

    }
}

// The End of Class
