/*
 * Lets the local player enter a vehicle as driver or passenger, switch from the on-foot camera to
 * the vehicle's driver or passenger camera, and leave again at the exit transform. LogIntoCar
 * performs the entry. Update runs it when logintocar is set, keeps the vehicle cameras on their
 * mount spots, turns carcontrol.readUserInput on or off from the driver flag and driverID, and
 * handles the R and E/Escape keys. State is shared with Global.MyPlayer flags (isDriving,
 * vehicleName, CamMount, isExitingCar) and with the Compass, which moves between the player and
 * the vehicle. Start expects "Actor_MyPlayer" to exist, because Update reads Character every
 * frame.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GetInCar : MonoBehaviour {

	/// <summary>
	/// True while the local player occupies this vehicle in either seat; the passenger field tells
	/// which seat.
	/// </summary>
	private bool playerinvehicle = false;
	private GameObject Character;
	public GameObject Vehicle;
	public GameObject cameraP;
    public GameObject cameraV;
    public GameObject cameraPassenger;

    private SFSMyPlayer sfsmyplayer;
    public IVehicleOperate carcontrol;

	/// <summary>
	/// Stops Update from starting a second UpdateTimer coroutine while one is still waiting; the
	/// coroutine clears it when it finishes.
	/// </summary>
	private bool update = false;
	public Transform exit;
	private float velocity;

	private int enterdistance = 2;

	public bool driver = false;
	/// <summary>
	/// Latch for the hospital-delivery trigger; nothing here resets it, so the stop in
	/// OnTriggerEnter runs at most once per instance.
	/// </summary>
	private int fireonce = 0;
	/// <summary>
	/// When true, the next Update calls LogIntoCar and clears the flag, unless Global.Oculus is
	/// true.
	/// </summary>
	public bool logintocar = false;
    int updatespersecond = 0;
    private Vector3 playerpos = Vector3.zero, distance = Vector3.zero;

    /// <summary>
    /// Delay in seconds for each UpdateTimer run; at 0.05 Update can start at most about 20 runs
    /// per second.
    /// </summary>
    private float timer = 0.05f;
    /// <summary>
    /// Compared with Global.PlayerId to decide whether the local player drives; UpdateTimer writes
    /// Global.PlayerId here while the local player is in the driver seat.
    /// </summary>
    public int driverID = 10000;
    /// <summary>
    /// Lets Update enable input once after driver becomes true; it is re-armed every frame that
    /// driver is false.
    /// </summary>
    bool runonce = true;
    /// <summary>
    /// Seat limit checked against passengers in LogIntoCar; passengers is not changed anywhere in
    /// this class.
    /// </summary>
    public int passengerMAX = 3;
    public int passengers = 0;
    bool passenger = false;

    Compass compass;
    public GameObject DriveCamSpot, PassCamSpot;
    void Awake() { 
      try {
          // Caches the driving component; Update, OnTriggerEnter and LogIntoCar all toggle its
          // readUserInput.
          carcontrol = transform.GetComponent<IVehicleOperate>();
      }
      catch {
          Debug.Log("failed to load IVehicleOperate (e.g. SimplisticCar) component");
      }
    }

    // Use this for initialization
    void Start() {
        try {
            compass = Global.MyPlayer.GetComponentInChildren<Compass>();
        }
        catch {
            Debug.Log("failed to load car compass");
            // This retries on a later frame, and keeps retrying until the lookup succeeds.
            resetCompass();
        }
        //Finds camera pswitch
        foreach (Camera camera in Camera.allCameras) {

            // Takes the camera object named "Main Camera" as the on-foot view and copies its
            // skybox onto both vehicle cameras so the sky matches after a switch; before cameraP
            // is assigned the copy throws, and the error is printed.
            if (camera.gameObject.name == "Main Camera") {
                cameraP = camera.gameObject;
            }
            try {
                cameraV.GetComponent<Skybox>().material = cameraP.GetComponent<Skybox>().material;
                cameraPassenger.GetComponent<Skybox>().material = cameraP.GetComponent<Skybox>().material;
            }
            catch (System.Exception e) { print("failure in get in car. error: " + e.ToString()); }
        }
        Character = GameObject.Find("Actor_MyPlayer");
        sfsmyplayer = Character.GetComponent<SFSMyPlayer>();
        // The vehicle cameras start off and the body starts kinematic, so a parked car is not
        // simulated until LogIntoCar makes it dynamic.
        cameraV.SetActive(false);
        cameraPassenger.SetActive(false);
        GetComponent<Rigidbody>().isKinematic = true;
    }
    void resetCompass() {
        try {
            compass = Global.MyPlayer.GetComponentInChildren<Compass>();
        }
        catch {
            Debug.Log("failed to load car compass, keep trying");
            // Invoke looks the method up by its string name, so renaming resetCompass breaks the
            // retry.
            Invoke("resetCompass", 0f);
        }
    }

    /// <summary>
    /// After timer1 seconds it counts one tick in updatespersecond, claims driverID for the local
    /// player when seated as driver, then clears update so Update can start the next run.
    /// </summary>
    private IEnumerator UpdateTimer(float timer1) {
        yield return new WaitForSeconds(timer1);
        updatespersecond += 1;
        if (playerinvehicle && !passenger)
        {
            driverID = Global.PlayerId;
        }
        update = false;
    }
    void OnTriggerEnter(Collider col) {
        
        // Reacts only for the local driver, on a collider whose root object is named
        // "VehicleExit". It flags hospital delivery and halts the car by cutting input, zeroing
        // torque and zeroing the Vehicle rigidbody's velocity.
        if (col.transform.root.name == "VehicleExit" && driverID == Global.PlayerId && fireonce == 0) {
          fireonce = 1;
          Global.MyPlayer.isDeliveringToHospital = true;
          carcontrol.readUserInput = false;
          carcontrol.currenttorque = 0;
          this.Vehicle.GetComponent<Rigidbody>().velocity = Vector3.zero;
        }

    }
    void Update() {
        try {
            // With Global.Oculus true the flag stays set, so entry is left to other code.
            if (logintocar == true && !Global.Oculus) {
                LogIntoCar();
                logintocar = false;
            }
            // Snaps each vehicle camera to its spot object whenever their positions differ,
            // copying rotation along with position.
            if (cameraV.transform.position != DriveCamSpot.transform.position) {
                cameraV.transform.position = DriveCamSpot.transform.position;
                cameraV.transform.rotation = DriveCamSpot.transform.rotation;
            }
            if (cameraPassenger.transform.position != PassCamSpot.transform.position) {
                cameraPassenger.transform.position = PassCamSpot.transform.position;
                cameraPassenger.transform.rotation = PassCamSpot.transform.rotation;
            }
            // With driver false, input stays off. With driver true, input is switched on only once
            // and only when driverID matches the local player; for another driver, runonce is
            // simply consumed.
            if (driver == false) {
                carcontrol.readUserInput = false;
                runonce = true;
            }
            else {
                if (driverID != Global.PlayerId) {
                    if (runonce == true) {
                        runonce = false;
                    }
                }
                else {
                    if (runonce == true) {
                        runonce = false;
                        if (driverID == Global.PlayerId) {
                            carcontrol.readUserInput = true;
                        }
                    }
                }
            }
            // Offset from the exit point to the player, recomputed every frame.
            playerpos = Character.transform.position;
            Vector3 exitpos = exit.transform.position;
            distance = playerpos - exitpos;

            // While the local player owns driverID or sits in the vehicle, a non-passenger
            // occupant is marked driver and a new timer run starts if none is pending.
            if (driverID == Global.PlayerId || playerinvehicle == true) {
                if (playerinvehicle == true && passenger == false) {
                    driver = true;
                }
                if (update == false) {

                    StartCoroutine(UpdateTimer(timer));
                    update = true;
                }
            }
            // Turns input back on if anything switched it off while the local player is the
            // driver.
            if (driverID == Global.PlayerId && driver == true && carcontrol.readUserInput == false) {
                carcontrol.readUserInput = true;
            }
            // R while inside lifts the vehicle 2 units on Y and sets its rotation to identity.
            if (Input.GetKeyUp("r") && playerinvehicle == true)
            {
                if (transform.name.Contains("Ambulance"))
                {
                    transform.position = transform.position + new Vector3(0, 2, 0);
                    transform.rotation = Quaternion.Euler(0, 0, 0);
                }
                else
                {
                    transform.position = transform.position + new Vector3(0, 2, 0);
                    transform.rotation = Quaternion.Euler(0, 0, 0);
                }
            }

            // E with isDriving false does nothing, so a passenger (isDriving stays false) can
            // leave only through Escape or isExitingCar. E while driving, Escape, or isExitingCar
            // runs the exit below.
            if (Input.GetKeyUp(KeyCode.E) && Global.MyPlayer.isDriving == false) {
            }
            else if (Input.GetKeyUp(KeyCode.E) || Input.GetKeyUp(KeyCode.Escape) || Global.MyPlayer.isExitingCar == true) {


                if (Global.MyPlayer.isExitingCar == true) {
                    // Consumes the exit request so it is handled on one frame only.
                    Global.MyPlayer.isExitingCar = false;
                }

                if (Global.MyPlayer.isDriving == true)
                {
                    if (playerinvehicle == true)
                    {

                        // Driver exit: places the player at the exit transform, swaps back to the
                        // on-foot camera, and reparents the compass to the player 2.2 units up. It
                        // then re-enables the CharacterController and makes the car kinematic
                        // again.
                        playerinvehicle = false;

                        carcontrol.readUserInput = false;
                        Character.transform.rotation = exit.rotation;
                        Character.transform.position = exit.position;
                        cameraV.SetActive(false);
                        cameraP.SetActive(true);
                        driver = false;
                        try {
                            compass.transform.parent = Global.MyPlayer.transform;
                            compass.transform.localPosition = new Vector3(0.0f, 2.2f, 0.0f);
                            compass.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, 0));
                        }
                        catch { Debug.Log("failed to load compass at time of entering car"); }



                        Global.MyPlayer.vehicleName = "none";

                        Character.GetComponent<CharacterController>().enabled = true;
                        GetComponent<Rigidbody>().isKinematic = true;

                        Global.MyPlayer.isDriving = false;
                        Global.MyPlayer.CamMount = false;

                    }

                }
                else if (passenger == true && playerinvehicle == true) {


                    // Passenger exit restores the player and compass the same way, then reports
                    // leaving through VehiclePassengers with 0. vehicleName still holds this
                    // vehicle's name at that point, because this branch does not reset it.
                    playerinvehicle = false;

                    Character.transform.rotation = exit.rotation;
                    Character.transform.position = exit.position;

                    cameraPassenger.SetActive(false);
                    cameraP.SetActive(true);



                    try {
                        compass.transform.parent = Global.MyPlayer.transform;
                        compass.transform.localPosition = new Vector3(0.0f, 2.2f, 0.0f);
                        compass.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, 0));
                    }
                    catch { Debug.Log("failed to load compass at time of leaving car"); }
                    Character.GetComponent<CharacterController>().enabled = true;

                    passenger = false;
                    Global.MyPlayer.isDriving = false;
                    Global.MyPlayer.CamMount = false;

                    sfsmyplayer.VehiclePassengers(Global.MyPlayer.vehicleName, 0);



                }
            }

        }
        catch { Debug.Log("Getincar Update catch... something big went wrong."); }
    }


    /// <summary>
    /// Enters as driver when the player is neither in the vehicle nor marked driver; otherwise
    /// enters as passenger if seats remain. Either way the player is hidden by disabling its
    /// CharacterController and moving it to (-150,-150,-150), and vehicleName is set to this
    /// object's name.
    /// </summary>
    public void LogIntoCar() {

        try { 
        //enter car as driver
            if (playerinvehicle == false && driver == false)
            {
                GetComponent<Rigidbody>().isKinematic = false;
                carcontrol.readUserInput = true;
                logintocar = false;
                playerinvehicle = true;
                // If disabling cameraP throws, it finds "Main Camera" again, copies its skybox to
                // the driver camera, and then disables it.
                try {
                    cameraP.SetActive(false);
                }
                catch {
                    foreach (Camera camera in Camera.allCameras) {
                        if (camera.gameObject.name == "Main Camera") {
                            cameraP = camera.gameObject;
                        }
                        cameraV.GetComponent<Skybox>().material = cameraP.GetComponent<Skybox>().material;
                    }
                    cameraP.SetActive(false);
                }
                cameraV.SetActive(true);
                driver = true;
                try {
                    compass.transform.parent = this.transform;
                    compass.transform.localPosition = new Vector3(0.0f, 0.0f, 0.0f);
                    if (transform.name.Contains("Ambulance")) {
                        compass.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, 0));
                    }
                    else {
                        compass.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, 0));
                    }
                    
                }
                catch { Debug.Log("failed to load compass at time of entering car"); }
                carcontrol.readUserInput = true;
                GetComponent<Rigidbody>().isKinematic = false;
                Character.GetComponent<CharacterController>().enabled = false;
                // Parks the hidden on-foot player at a fixed point away from the car.
                Character.transform.position = new Vector3(-150, -150, -150);
                Global.MyPlayer.vehicleName = this.transform.name;
                Global.MyPlayer.isDriving = true;
            }
            //Start as passenger
            else if (playerinvehicle == false && passengers < passengerMAX)
            {
                playerinvehicle = true;
                passenger = true;
                try {
                    compass.transform.parent = this.transform;
                    compass.transform.localPosition = new Vector3(0.0f, 0.0f, 0.0f);
                    if (transform.name.Contains("Ambulance")) {
                        compass.transform.localRotation = Quaternion.Euler(new Vector3(90, 0, 0));
                    }
                    else {
                        compass.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, 0));
                    }
                }
                catch { Debug.Log("failed to load compass at time of entering car"); }
                try {
                    cameraP.SetActive(false);
                }
                catch {
                    foreach (Camera camera in Camera.allCameras) {
                        if (camera.gameObject.name == "Main Camera") {
                            cameraP = camera.gameObject;
                        }
                        cameraPassenger.GetComponent<Skybox>().material = cameraP.GetComponent<Skybox>().material;
                    }
                    cameraP.SetActive(false);
                }
                cameraPassenger.SetActive(true);
                Character.GetComponent<CharacterController>().enabled = false;
                Character.transform.position = new Vector3(-150, -150, -150);
                Global.MyPlayer.vehicleName = this.transform.name;

                sfsmyplayer.VehiclePassengers(Global.MyPlayer.vehicleName, 1);

            }
                // Reached after either branch, or after neither, and resets the retry counter once
                // the body completes.
                Debug.Log("Already a passenger"+playerinvehicle.ToString()+" "+driver.ToString());
                attempts = 0;
        }
        catch {
            Debug.Log("logintocar failed... retrying");
            // Retries recursively. The first and second failures raise attempts to 1 and 2 and
            // call again; the third failure reaches 3 and stops, so there are three attempts in
            // all.
            attempts++;
            if (attempts < 3)
            {
                LogIntoCar();
            }
            else
            {
                Debug.Log("Bailing on trying to log into car");
            }
        }
    }
    int attempts = 0;
    /// <summary>
    /// Destroys the whole vehicle object; Unity carries out the destruction at the end of the
    /// current frame.
    /// </summary>
    public void DestoryVehicle()
    {
        Destroy(this.gameObject);
    }
    
}// End of Class
