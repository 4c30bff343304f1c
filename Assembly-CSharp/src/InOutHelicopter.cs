using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using HeliSimPack.MFD;
using UnityEngine.UI;
/// <summary>
/// This class facilitates the exit and entry onto the aircraft. It handles all the camera and player model visibilities.
/// It is very similar to the InOutCar class.
/// </summary>
public class InOutHelicopter : MonoBehaviour, VehicleInOutInterface {
    /// <summary>
    /// Cameras and spot transforms are assigned in the inspector; cameraP is overwritten in Start
    /// by whichever camera is named "Main Camera".
    /// </summary>
    public GameObject cameraP, cameraV, cameraPassenger, DriveCamSpot, PassCamSpot;
    public Transform exit { get; set; }
    public Transform PatientExit { get; set; }
    public IVehicleOperate carControl;
    public bool ReturnToStaging = false;
    private Compass compass;
    private GameObject Character;
    protected float timer;
    private Rigidbody vehicleRigidBody;
    private IVehicle vehicle;
    private UIFlightControls panel;
    private RawImage pfd;
    private Image tempHeading;
    private bool sendPosition = false;
    private MfdRendererController mfd;

    #region Awake
    void Awake() {
        // The delay between position sends for the whole time this client drives, read once here
        // and reused by UpdateTimer.
        timer = Global.Messaging.PositionUpdateRate[LerpHandler.ObjectType.VEHICLE]; //countdown to the update in SFS user variables

        // Properties are never serialized, so this is normally null here and the lookup always
        // runs; a missing child only logs, and later patient exits would find a null transform.
        if (PatientExit == null) {//prefab transform, must be attached and named "PatientExit"
            PatientExit = this.transform.Find("PatientExit");
            if (PatientExit == null) {
                Debug.Log("InOutHelicopter.Start() ERROR. Transform.Find PatientExit failed.");
            }
        }
        // No error is logged if "Exit" is missing, yet both exit handlers and the load-position
        // timer read exit.position, so a missing child fails there instead.
        if (exit == null) {//prefab transform, must be attached and named "Exit"
            exit = this.transform.Find("Exit");
        }
        // These scene lookups assume the cockpit UI objects exist before this Awake runs;
        // GameObject.Find returning null throws here rather than logging.
        panel = GameObject.Find("CANVAS_FlightControls").GetComponentInChildren<UIFlightControls>();

        mfd = GameObject.Find("MFDs").GetComponent<MfdRendererController>();
        if (mfd == null) { Debug.Log("InOutHelicopter.Awake() Error: local var failed to find/initialize MFDs.MfdRendererController."); }

        pfd = GameObject.Find("Helicopter_PFD").GetComponent<RawImage>();
        tempHeading = GameObject.Find("SPRITE_TempHeading").GetComponent<Image>();
    }
    #endregion

    #region Start
    void Start() {
        // Runs before the camera search so the compass is connected even if the rest of Start
        // throws.
        resetCompass();
        foreach (Camera c in Camera.allCameras) {
            if (c.gameObject.name == "Main Camera") {
                cameraP = c.gameObject;
            }
        }

        Character = GameObject.Find("Actor_MyPlayer");
        carControl = this.transform.GetComponent<IVehicleOperate>();

        vehicleRigidBody = this.transform.GetComponent<Rigidbody>();
        vehicle = this.transform.GetComponent<IVehicle>();

        // The aircraft starts parked: both vehicle cameras off, no physics, and the operator
        // asleep until a driver enters.
        cameraV.SetActive(false);
        cameraPassenger.SetActive(false);
        vehicleRigidBody.isKinematic = true;
        carControl.Sleep = true;
        if (cameraV.transform.position != DriveCamSpot.transform.position) { //this happened once - sticking around just in case.
            cameraV.transform.position = DriveCamSpot.transform.position;
            cameraV.transform.rotation = DriveCamSpot.transform.rotation;
        }
        if (cameraPassenger.transform.position != PassCamSpot.transform.position) { //this happened once - sticking around just in case.
            cameraPassenger.transform.position = PassCamSpot.transform.position;
            cameraPassenger.transform.rotation = PassCamSpot.transform.rotation;
        }
        pfd.enabled = false;
        tempHeading.enabled = true;
    }

    /// <summary>
    /// Retries on the next frame while the lookup keeps throwing, until the player's compass is found.
    /// </summary>
    private void resetCompass() {
        try {
            compass = Global.MyPlayer.GetComponentInChildren<Compass>(); //connect to the compass
        }
        catch(System.Exception threadAccess) {
            Debug.Log("InOutHelicopter.resetCompass(): failed to load car compass, keep trying" + threadAccess.ToString());
            Invoke("resetCompass", 0f);
        }
    }
    #endregion

    #region Position Sending and Receiving
    /// <summary>
    /// Sends this aircraft's transform and operator state every timer1 seconds while sendPosition
    /// stays true; the first send comes after one full wait, and clearing the flag stops it only
    /// after the current wait ends.
    /// </summary>
    IEnumerator UpdateTimer(float timer1) {
        while (sendPosition) {
            yield return new WaitForSeconds(timer1);
            ISFSVehicle sfsv = Global.vehicles.getSFSVehicle(this.transform.name);
            sfsv.putPosition(this.transform, carControl.tireXRot, carControl.currentSteering, carControl.currenttorque);
            Global.vehicles.sendPosition(sfsv);
        }
    }


    #region MyPlayerSetLoadPositionTimer
    public void StartMyPlayerLoadPositionTimer(string vehName) {
        StartCoroutine(MyPlayerSetLoadPositionTimer(vehName));
    }
    IEnumerator MyPlayerSetLoadPositionTimer(string vehName) {
        // Waits a tenth of a second before placing the player at the exit.
        yield return new WaitForSeconds(.1f);

        Global.MyPlayer.transform.position = exit.transform.position;
        // Subtracting 15 degrees offsets the first interpolated frame, e.g. a heading of 90 gives
        // a turn of 75.
        Global.MyPlayer.turn = this.transform.eulerAngles.y - 15; //minus 15 to account for 1st lerp frame off rotation
    }
    #endregion
    #endregion

    #region TriggerEnter
    void OnTriggerEnter(Collider col) { //only for fixed wing as of now
        try {
            // Only an aircraft carrying patients reacts to the exit trigger; an empty patients
            // array returns at once.
            if (Global.vehicles.getSFSVehicle(base.transform.name).getPatientsArray().Length == 0) {
                //no patients on board
                return;
            }
            else {
                ISFSVehicle mysfsv = Global.vehicles.getSFSVehicle(base.transform.name);
                // Only the client whose user is the driver freezes the aircraft, so each other
                // client skips this work.
                if (col.transform.root.name == "VehicleExit" && mysfsv.getDriver() == Global.MyPlayer.User.Id) {//lets make sure the first collides doesn't do all of this for every single vehicle (in a resource heavy way i should say)
                    carControl.currenttorque = 0f;
                    vehicleRigidBody.velocity = Vector3.zero;
                    vehicleRigidBody.isKinematic = true;
                    Global.MyPlayer.isDeliveringToHospital = true;
                }
            }
        }
        catch (System.Exception unityEnterError) {
            Debug.Log("InOutHelicopter.OnTriggerEnter(collider) failed: " + unityEnterError.ToString());
        }
    }
    #endregion

    #region VarifySequenceAndAssignmentOfTransVars
    /// <summary>
    /// Restores physics after sec seconds; kept separate so a caller can delay physics until
    /// positions settle.
    /// </summary>
    IEnumerator isKinematicFalse(float sec) {
        yield return new WaitForSeconds(sec);
        vehicleRigidBody.isKinematic = false;
    }
    #endregion

    #region Reset Helicopter to SpawnPoint
    /// <summary>
    /// Returns the local player's vehicle to it's home position
    /// </summary>
    public void ResetVehicleToSpawn() {
        // The home rotation is stored as Euler angles and converted here; physics turns back on so
        // the aircraft can settle at the spawn.
        transform.position = vehicle.homePosition;
        transform.rotation = Quaternion.Euler(vehicle.homeRotation);
        vehicleRigidBody.isKinematic = false;
    }
    #endregion

    #region OnDriverEnter
    public void OnDriverEnter() {
        //reset the lerp handler
        this.gameObject.GetComponent<LerpHandler>().ClearPositions();

        carControl.Sleep = false;
        Global.MyPlayer.isDriving = true;
        cameraV.SetActive(true);
        cameraP.SetActive(false);
        // Set before the coroutine starts, because UpdateTimer exits as soon as it finds the flag
        // false.
        sendPosition = true;
        StartCoroutine(UpdateTimer(timer));
        carControl.readUserInput = true;
        vehicleRigidBody.isKinematic = false;

        Character.GetComponent<CharacterController>().enabled = false; //this is better than hide
        // Parks the player model far below the map so it doesn't collide with the aircraft; the
        // position is then sent so other clients move it too.
        Character.transform.position = new Vector3(-150, -150, -150); //so he doesn't spawn on you. meh.
        Global.MyPlayer.updateMyPlayerPositionToSFS();
        Global.MyPlayer.CamMount = true;
        Global.MyPlayer.vehicleName = this.transform.name;
        Global.MyPlayer.InVehiclePatientDisplayRefresh(.5f);
        if (cameraV.transform.position != DriveCamSpot.transform.position) { //this happened once - sticking around just in case.
            cameraV.transform.position = DriveCamSpot.transform.position;
            cameraV.transform.rotation = DriveCamSpot.transform.rotation;
        }
        //Compass
        compass.transform.parent = this.transform;
        compass.transform.localPosition = (new Vector3(0f, 0f, 0f));
        compass.transform.localRotation = Quaternion.Euler(new Vector3(0f, 0f, 0f));
        mfd.Active = true; // controls "Aircraft power"
        panel.Active = true; // control panel that receives input from driver hands

        panel.AircraftTransform = this.transform; // set context for Force Calcs

        // The primary flight display replaces the placeholder heading sprite for the pilot; exit
        // swaps them back.
        pfd.enabled = true;
        tempHeading.enabled = false;
        compass.ActiveCam = cameraV.GetComponent<Camera>();
    }
    #endregion

    #region OnDriverExit
    public void OnDriverExit() {
        Global.MyPlayer.isDriving = false;
        // Reverses OnDriverEnter; sendPosition becomes false here so the sending coroutine stops
        // after its current wait.
        cameraP.SetActive(true);
        cameraV.SetActive(false);
        sendPosition = false;
        carControl.readUserInput = false;
        vehicleRigidBody.isKinematic = true;
        Character.GetComponent<CharacterController>().enabled = true; //this is better than hide
        Global.MyPlayer.CamMount = false;
        Global.MyPlayer.vehicleName = "none";
        // The CharacterController was re-enabled first, so the player is then moved to the exit
        // transform.
        Character.transform.position = exit.position;

        //Compass
        compass.transform.parent = Global.MyPlayer.transform;
        // The 2.2 offset puts the compass 2.2 units above the player's origin, back where it sits
        // when on foot.
        compass.transform.localPosition = (new Vector3(0f, 2.2f, 0f));
        compass.transform.localRotation = Quaternion.Euler(new Vector3(0f, 0f, 0f));
        carControl.Sleep = true;
        panel.Active = false;
        mfd.Active = false;

        pfd.enabled = false;
        tempHeading.enabled = true;
        compass.ActiveCam = cameraP.GetComponent<Camera>();
    }
    #endregion

    #region Passanger Enter & Exit
    public void OnPassengerEnter() {
        //reset the lerp handler
        this.gameObject.GetComponent<LerpHandler>().ClearPositions();
        Global.MyPlayer.isPassenger = true;
        cameraPassenger.SetActive(true);
        cameraP.SetActive(false);
        Character.GetComponent<CharacterController>().enabled = false; //this is better than hide
        Character.transform.position = new Vector3(-150, -150, -150); //so he doesn't spawn on you. meh.
        Global.MyPlayer.updateMyPlayerPositionToSFS();
        Global.MyPlayer.CamMount = true;
        Global.MyPlayer.vehicleName = this.transform.name;
        Global.MyPlayer.InVehiclePatientDisplayRefresh(.5f);
        if (cameraPassenger.transform.position != PassCamSpot.transform.position) { //this happened once - sticking around just in case.
            cameraPassenger.transform.position = PassCamSpot.transform.position;
            cameraPassenger.transform.rotation = PassCamSpot.transform.rotation;
        }
        //Compass
        compass.transform.parent = this.transform;
        compass.transform.localPosition = (new Vector3(0f, 0, 0f));
        compass.transform.localRotation = Quaternion.Euler(new Vector3(0f, 0f, 0f));
        // Uses the pilot camera even though the passenger camera is the active view.
        compass.ActiveCam = cameraV.GetComponent<Camera>();
    }
    /// <summary>
    /// Passenger exit never touches physics, panels or the operator, since a passenger enter never
    /// changed them.
    /// </summary>
    public void OnPassengerExit() {
        Global.MyPlayer.isPassenger = false;
        Global.MyPlayer.CamMount = false;
        Global.MyPlayer.vehicleName = "none";
        cameraP.SetActive(true);
        cameraPassenger.SetActive(false);
        Character.GetComponent<CharacterController>().enabled = true; //this is better than hide
        Character.transform.position = exit.position;
        //Compass
        compass.transform.parent = Global.MyPlayer.transform;
        compass.transform.localPosition = (new Vector3(0f, 2.2f, 0f));
        compass.transform.localRotation = Quaternion.Euler(new Vector3(0f, 0f, 0f));
        compass.ActiveCam = cameraP.GetComponent<Camera>();
    }
    #endregion
}
