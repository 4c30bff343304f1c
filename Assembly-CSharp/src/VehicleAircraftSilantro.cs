/*
 * Links a networked aircraft to its scene object in the same way as Vehicle, and adds evacuation
 * slides and patient drop-off. Setup runs in Start, and Update retries registration every frame
 * with no cap until it succeeds. The ISFSVehicleCust overloads cast their argument and forward to
 * the ISFSVehicle versions. updateVehicle also reads an evacuation flag, which deploys the slides.
 * For each patient that first appears in an update, it removes that patient from the holding
 * player's inventory and drops them at the hospital point. The previous record is compared with
 * the new one before being replaced.
 */
using UnityEngine;
using TMPro;

public class VehicleAircraftSilantro : MonoBehaviour, IVehicle, IVehicleCust {
    public int index;
    bool success;
    IVehicleOperate carControl;
    public LerpManager fixes;
    public Transform home { get; set; }
    public Transform exit { get; set; }
    public Transform patientExit { get; set; }
    public Vector3 homePosition { get; set; }
    public Vector3 homeRotation { get; set; }
    public int Index { get; set; }
    public ISFSVehicle sfsVehicle { get; set; }
    public ISFSVehicleCust SFSVehicleCust { get; set; }
    public VehicleInOutInterface getInCar { get; set; }

    public LerpHandler lerpScript;
    public AircraftEvacController evacScript;

    public bool ExitOnMouseClick { get; set; }

    /// <summary>
    /// Overwritten by every updateVehicle call with the flag from the record.
    /// </summary>
    public bool isEvacuating;

    
    /// <summary>
    /// sfsVehicle stays null until register succeeds, so updateVehicle needs that to happen first.
    /// </summary>
    void Start() {
        lerpScript = GetComponent<LerpHandler>();
        evacScript = GetComponent<AircraftEvacController>();
        ExitOnMouseClick = true;
        home = transform;
        homePosition = transform.position;
        homeRotation = transform.rotation.eulerAngles;
        Index = index;
        fixes = new LerpManager();
        fixes.Add(new PositionFix(homePosition, homeRotation));

        try {
            carControl = transform.GetComponent<IVehicleOperate>();
            getInCar = transform.GetComponent<VehicleInOutInterface>();
            exit = getInCar.exit;
            patientExit = transform.Find("PatientExit");
        } catch (System.Exception e) {
            Debug.Log("Vehicle.Start() Exception: " + e.ToString());
        }

        register();
    }

    /// <summary>
    /// Retries on every frame with no limit until registration succeeds.
    /// </summary>
    void Update() {
        if (!success) {
            register();
        }
    }


    public void Name(string val) {
        this.name = val;
    }

    public Transform GetTransform() {
        return transform;
    }

    public void initFix(ISFSVehicleCust roomVarVehicle) {
        // Casts and forwards, so both overloads share one code path. The argument must also be an
        // ISFSVehicle.
        initFix((ISFSVehicle)roomVarVehicle);
    }
    public void initFix(ISFSVehicle roomVarVehicle) {
        AddFix(roomVarVehicle.Position, roomVarVehicle.Rotation);
        transform.position = fixes.Position;
        transform.rotation = Quaternion.Euler(fixes.Rotation);
        carControl.tireXRot = roomVarVehicle.getTire().getVal();
        carControl.currentSteering = roomVarVehicle.getWheel();
        carControl.receivedPitch = roomVarVehicle.getRpm();
    }

    public void AddFix(Vector3 pos, Vector3 rot) {
        fixes.Add(new PositionFix(pos, rot));
    }

    public void updateVehicle(ISFSVehicleCust roomVarVehicle) {
        updateVehicle((ISFSVehicle)roomVarVehicle);

    }
    public void updateVehicle(ISFSVehicle roomVarVehicle) {
        AddFix(roomVarVehicle.Position, roomVarVehicle.Rotation);

        if (!sfsVehicle.containsDriver(Global.MyUser.Id)) {
            carControl.tireXRot = roomVarVehicle.getTire().getVal();
            carControl.currentSteering = roomVarVehicle.getWheel();
            carControl.receivedPitch = roomVarVehicle.getRpm();
            carControl.updateWheelVisuals();
            Vector3 startP = transform.position;
            Vector3 endP = fixes.Position;
            Quaternion startR = transform.rotation;
            Quaternion endR = Quaternion.Euler(fixes.Rotation);
            // Only the target pose is passed on, and LerpHandler moves the transform toward it.
            lerpScript.AddTransform(endP, endR);
        }

        //Evac Doors Open
        isEvacuating = roomVarVehicle.GetSFSObject("cu").GetBool("isEvac");
        if (isEvacuating) {
            Debug.Log("isEvacuating is Running");
            evacScript.SetSlides();

        }

        // Compares the previous record with the new one, so each callback fires only when driver
        // status changes for the local user.
        if (!sfsVehicle.containsDriver(Global.MyUser.Id) && roomVarVehicle.getDriver() == Global.MyUser.Id) {
            getInCar.OnDriverEnter();
        }
        if (sfsVehicle.containsDriver(Global.MyUser.Id) && roomVarVehicle.getDriver() != Global.MyUser.Id) {
            getInCar.OnDriverExit();
        }

        // The driver is updated before the passenger checks.
        sfsVehicle.updateDriver(roomVarVehicle);

        if (!sfsVehicle.containsPassenger(Global.MyUser.Id) && roomVarVehicle.containsPassenger(Global.MyUser.Id)) {
            getInCar.OnPassengerEnter();
        }
        if (sfsVehicle.containsPassenger(Global.MyUser.Id) && !roomVarVehicle.containsPassenger(Global.MyUser.Id)) {
            getInCar.OnPassengerExit();
        }

        sfsVehicle.updatePassengers(roomVarVehicle);
        // The patient scan runs only when the two patient lists are not equal by Equals.
        if (!sfsVehicle.getPatients().Equals(roomVarVehicle.getPatients())) {
            for (int i = 0; i < roomVarVehicle.getPatients().list().Count; i++) {
                // Only occupants missing from the previous list count, so each patient is handled
                // once, on the update where they first appear.
                if (!sfsVehicle.getPatients().containsOccupant(roomVarVehicle.getPatients().getOccupantAt(i))) {
                    try {
                        // A PlayerId of 0 means no player holds the patient, so nothing is done.
                        // Otherwise the patient is removed from the local player's or the other
                        // player's inventory and dropped at the hospital point. An exception skips
                        // only that patient.
                        PatientBase Patient = Global.Patient.GetPatientById(roomVarVehicle.getPatients().getOccupantAt(i));
                        int patientPlayerId = Patient.PlayerId;
                        if (patientPlayerId != 0) {
                            if (patientPlayerId == Global.MyPlayer.Id) {
                                Global.MyPlayer.RemovePatientFromInventory(Patient);
                            } else {
                                Global.MyPlayer.GetPlayerById(patientPlayerId).RemovePatientFromInventory(Patient);
                            }
                            Patient.PatientDropped(Global.Locations.HospitalPoint);
                        }
                    } catch (System.Exception Ex) {
                        Debug.Log("Vehicle.UpdateVehicle() error: " + Ex.ToString());
                    }
                }
            }

        }
        // Patients are updated after the scan so that the scan compares against the previous list.
        // The record is then replaced for the next comparison.
        sfsVehicle.updatePatients(roomVarVehicle);
        sfsVehicle = roomVarVehicle;


    }
    // called on update until this vehicle is found & registered
    private void register() {
        try {
            success = Global.vehicles.registerVehicle(this);
            if (success) {
                // Looks up the record by this object's name. Unlike Vehicle, no unit numbers are
                // set here.
                sfsVehicle = (Global.vehicles.getSFSVehicle(name));
            }
        } catch (System.Exception e) {
            Debug.Log("Error in Vehicle.cs: " + e.ToString());
        }
    }
}
