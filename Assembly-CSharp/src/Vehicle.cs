/*
 * Connects a scene vehicle to its networked record and applies the updates that record receives.
 * Awake saves the spawn pose, seeds a LerpManager with it, looks up the operate controller and the
 * enter/exit interface, and registers with Global.vehicles. Update retries registration at most
 * ten more times. A successful registration provides sfsVehicle and the unit numbers written to
 * the four text meshes. updateVehicle queues each received pose, and when the local user is not
 * the driver it pushes the remote wheel, steering and pitch values into the controller and passes
 * the pose to LerpHandler. It then compares the old and new records to fire driver and passenger
 * enter/exit callbacks before keeping the new record.
 */
using System.Collections.Generic;
using UnityEngine;
using TMPro;

public class Vehicle : MonoBehaviour, IVehicle {
    public int index;
    public List<string> vUnitNumberList;
    /// <summary>
    /// Counts the retries made in Update, so there are at most 10 after Awake's attempt.
    /// </summary>
    int counter = 0;
    public bool isInMotion;
    bool success;
    IVehicleOperate carControl;
    public LerpManager fixes;

    //Text mesh for unit numbers
    public TextMeshPro frontNumbers;
    public TextMeshPro backNumbers;
    public TextMeshPro leftNumbers;
    public TextMeshPro rightNumbers;

    public Transform home { get; set; }
    public Transform exit { get; set; }
    public Transform patientExit { get; set; }

    public Vector3 homePosition { get; set; }
    public Vector3 homeRotation { get; set; }
    public int Index { get; set; }
    public ISFSVehicle sfsVehicle { get; set; }

    public VehicleInOutInterface getInCar { get; set; }

    public LerpHandler lerpScript;

    public bool ExitOnMouseClick { get; set; }

    void Awake() {
        lerpScript = GetComponent<LerpHandler>();
        ExitOnMouseClick = true;
        // home is the live transform and moves with the vehicle. homePosition and homeRotation are
        // fixed snapshots of the spawn pose.
        home = transform;
        homePosition = transform.position;
        homeRotation = transform.rotation.eulerAngles;
        Index = index;
        fixes = new LerpManager();
        // The first fix is the spawn pose, so IsInMotion has a baseline.
        fixes.Add(new PositionFix(homePosition, homeRotation));

        try {
            // One try covers every lookup. A missing VehicleInOutInterface throws when exit is
            // read, which leaves patientExit unset, and the error is only logged.
            carControl = transform.GetComponent<IVehicleOperate>();
            getInCar = transform.GetComponent<VehicleInOutInterface>();
            exit = getInCar.exit;
            patientExit = transform.Find("PatientExit");
        } catch (System.Exception e) {
            Debug.Log("Vehicle.Start() Exception: " + e.ToString());
        }

        register();

    }

    void Update() {
        if (!success && counter < 10) {
            // Logs the vehicle's own name on each retry, because home is this transform.
            Debug.Log(home.name);
            counter++;
            register();
        }
    }

    public bool IsInMotion() {
        isInMotion = fixes.CheckForMotion();
        return isInMotion;
    }

    public void Name(string val) {
        this.name = val;
    }

    public Transform GetTransform() {
        return transform;
    }
    /// <summary>
    /// Snaps the transform straight to the LerpManager pose after adding the fix, with no lerp. It
    /// then seeds the controller with the record's tire, wheel and rpm values.
    /// </summary>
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

    public void updateVehicle(ISFSVehicle roomVarVehicle) {
        AddFix(roomVarVehicle.Position, roomVarVehicle.Rotation);

        // Tested against the previous record, so sfsVehicle must already be set by a successful
        // register. Otherwise this call throws.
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

        // Compares the previous record with the new one. For example, if the local user was not
        // the driver before and is now, OnDriverEnter fires.
        if (!sfsVehicle.containsDriver(Global.MyUser.Id) && roomVarVehicle.getDriver() == Global.MyUser.Id) {
            getInCar.OnDriverEnter();
        } else if (sfsVehicle.containsDriver(Global.MyUser.Id) && roomVarVehicle.getDriver() != Global.MyUser.Id) {
            getInCar.OnDriverExit();
        }

        sfsVehicle.updateDriver(roomVarVehicle);

        if (!sfsVehicle.containsPassenger(Global.MyUser.Id) && roomVarVehicle.containsPassenger(Global.MyUser.Id)) {
            getInCar.OnPassengerEnter();
        } else if (sfsVehicle.containsPassenger(Global.MyUser.Id) && !roomVarVehicle.containsPassenger(Global.MyUser.Id)) {
            getInCar.OnPassengerExit();
        }

        sfsVehicle.updatePassengers(roomVarVehicle);
        sfsVehicle.updatePatients(roomVarVehicle);
        sfsVehicle = roomVarVehicle;
    }

    private void register() {
        try {
            success = Global.vehicles.registerVehicle(this);
            if (success) {
                sfsVehicle = Global.vehicles.getSFSVehicle(name);
                vUnitNumberList = sfsVehicle.getUnitNumberList();
                setUnitNumbers(vUnitNumberList);
            }
        } catch (System.Exception e) {
            Debug.Log("Error in Vehicle.cs: " + e.ToString());
        }
    }
    /// <summary>
    /// Joins the entries with no separator, so ["1","2"] gives "12". Null text meshes are skipped,
    /// and a null list throws, which is only logged.
    /// </summary>
    void setUnitNumbers(List<string> list) {
        try {
            string unitNumbers = "";
            for (int i = 0; i < list.Count; i++) {
                unitNumbers += list[i];
            }

            if (frontNumbers != null) {
                frontNumbers.text = unitNumbers;
            }
            if (backNumbers != null) {
                backNumbers.text = unitNumbers;
            }
            if (leftNumbers != null) {
                leftNumbers.text = unitNumbers;
            }
            if (rightNumbers != null) {
                rightNumbers.text = unitNumbers;
            }
        } catch (System.Exception e) {
            Debug.Log("error in Vehicle.cs. error: " + e.ToString());
        }
    }
}
