using UnityEngine;
using Sfs2X;
using Sfs2X.Entities;
using Sfs2X.Entities.Data;

/// <summary>
/// Scene-side half of a networked boat: it matches itself to a room variable by index, then applies
/// updates received through the vehicle handler.
/// </summary>
public class VehicleBoat : MonoBehaviour, IVehicle
{
    public int index;           //use this variable to check against the global.variable var to associate this object with incoming data.
    private bool success = false;
    private IVehicleOperate boat;
    public LerpManager fixes;
    public LerpHandler lerpScript;

    public Transform home { get; set; } //Refers to the place the vehicle will "reset" to if it becomes unavailable 
    public Transform exit { get; set; }
    public Transform patientExit { get; set; }
    public Vector3 homePosition { get; set; }
    public Vector3 homeRotation { get; set; }

    public int Index { get; set; }
 
    //SFS Variables
    public ISFSVehicle sfsVehicle { get; set; }
    public VehicleInOutInterface getInCar { get; set; }
    public bool ExitOnMouseClick { get;  set; }

    //Methods
    void Start()
    {
        lerpScript = GetComponent<LerpHandler>();
        ExitOnMouseClick = false;

        this.home = this.transform;             //assign the vehicle to the local variable home
        homePosition = this.transform.position; //store a copy vector of the current level position of the vehicle
        homeRotation = this.transform.rotation.eulerAngles;
        
        //for communication with SFS (params name, val, val is the current value we want to send to compare with other clients.)
        this.Index = index; 
        fixes = new LerpManager();
        fixes.Add(new PositionFix(homePosition, homeRotation));

        try
        {
            boat = GetComponent<IVehicleOperate>();
            getInCar = GetComponent<VehicleInOutInterface>();
            this.exit = getInCar.exit;
            patientExit = this.transform.Find("PatientExit");
        } catch(System.Exception e)
        {
            Debug.Log("Vehicle.Start() Exception: " + e.ToString());
        }
        register();
    }


    void Update()
    {
        // Registration can fail when the room variables are not there yet, so it is retried every
        // frame until it succeeds.
        if(!success) 
        {
            register();
        }
    }

    public void Name(string val)
    {
        this.name = val;
    }

    public Transform GetTransform()
    {
        return this.transform;
    }

    /// <summary>
    /// Used when registration finds the vehicle at home: the received fix is applied at once
    /// instead of interpolated, so the boat does not glide from its scene position.
    /// </summary>
    public void initFix(ISFSVehicle roomVarVehicle)
    {
        AddFix(roomVarVehicle.Position, roomVarVehicle.Rotation);
        this.transform.position = fixes.Position;
        this.transform.rotation = Quaternion.Euler(fixes.Rotation);
        boat.tireXRot = roomVarVehicle.getTire().getVal();
        boat.currentSteering = roomVarVehicle.getWheel();
        boat.receivedPitch = roomVarVehicle.getRpm();
    }

    public void AddFix(Vector3 pos, Vector3 rot)
    {
        fixes.Add(new PositionFix(pos, rot));
    }

    /// <summary>
    /// Order matters: every enter/exit check compares the old sfsVehicle with the received one, so
    /// sfsVehicle must stay unchanged until the end, where it is replaced.
    /// </summary>
    public void updateVehicle(ISFSVehicle roomVarVehicle)
    {
        AddFix(roomVarVehicle.Position, roomVarVehicle.Rotation);
        //The driver drives locally, and receives from others. If we are the driver, we don't need to update our wheel visuals using data from the train.
        if(!sfsVehicle.containsDriver(Global.MyUser.Id))
        {
            boat.tireXRot = roomVarVehicle.getTire().getVal();
            boat.currentSteering = roomVarVehicle.getWheel();
            boat.receivedPitch = roomVarVehicle.getRpm();
            boat.updateWheelVisuals();

            Vector3 currentPosition = this.transform.position;
            Vector3 fixPos = fixes.Position;
            Quaternion currentRot = this.transform.rotation;
            Quaternion fixRot = Quaternion.Euler(fixes.Rotation);

            lerpScript.AddTransform(fixPos, fixRot); 

        }



        // Fires OnDriverEnter only on the change from not-driver to driver, so repeated updates
        // with the same driver do not re-enter.
        if(!sfsVehicle.containsDriver(Global.MyUser.Id) && roomVarVehicle.getDriver() == Global.MyUser.Id)
        {
            getInCar.OnDriverEnter();
        }
        if(sfsVehicle.containsDriver(Global.MyUser.Id) && roomVarVehicle.getDriver() != Global.MyUser.Id)
        {
            getInCar.OnDriverExit();
        }
        sfsVehicle.updateDriver(roomVarVehicle);        //updates driver

        if(!sfsVehicle.containsPassenger(Global.MyUser.Id) && roomVarVehicle.containsPassenger(Global.MyUser.Id))
        {
            getInCar.OnPassengerEnter();
        }

        if(sfsVehicle.containsPassenger(Global.MyUser.Id) && !roomVarVehicle.containsPassenger(Global.MyUser.Id))
        {
            getInCar.OnPassengerExit();
        }
        sfsVehicle.updatePassengers(roomVarVehicle);    //updates passengers

        // Patients present in the received list but not in the previous one are handled here;
        // patients that only disappeared are not acted on in this block.
        if(!sfsVehicle.getPatients().Equals(roomVarVehicle.getPatients()))
        {
            for(int ii = sfsVehicle.getPatients().list().Count - 1; ii > 0; ii-- ) 
            {
                roomVarVehicle.getPatients().containsOccupant(sfsVehicle.getPatients().getOccupantAt(ii));
            }
            // if there was a death, drop the patient
            for(int ii = 0; ii < roomVarVehicle.getPatients().list().Count; ii++)   //search through the received for an update.
            {
                if(!sfsVehicle.getPatients().containsOccupant(roomVarVehicle.getPatients().getOccupantAt(ii)))
                {
                    //We should make sure the client that initiated the death had the patient in their inventory.
                    //Before we dropped it on the ground.
                    try
                    {
                        int currentPatientId = roomVarVehicle.getPatients().getOccupantAt(ii);
                        PatientBase patient = Global.Patient.GetPatientById(currentPatientId);

                        int playerId = patient.PlayerId;
                        // A PlayerId of 0 means no player holds this patient, so there is no
                        // inventory to clear and no drop.
                        if(playerId != 0)
                        {
                            if(playerId == Global.MyPlayer.Id)
                            {
                                Global.MyPlayer.RemovePatientFromInventory(patient);
                            }
                            else
                            {
                                Player player = Global.MyPlayer.GetPlayerById(playerId);
                                player.RemovePatientFromInventory(patient);                               
                            }
                            // The patient is dropped at the hospital point, not at the boat's
                            // position.
                            patient.PatientDropped(Global.Locations.HospitalPoint);
                        }
                    } catch (System.Exception e)
                    {
                        Debug.Log("Vehicle.UpdateVehicle() error: " + e.ToString());
                    }
                }
            }
        }
        sfsVehicle.updatePatients(roomVarVehicle);
        sfsVehicle = roomVarVehicle;    //replace it.
    }

    void register()
    {
        try
        {
            // registerVehicle also renames this GameObject to the room variable name, which
            // getSFSVehicle then looks up.
            success = Global.vehicles.registerVehicle(this);
            if(success)
            {
                sfsVehicle = Global.vehicles.getSFSVehicle(this.name);
            }
        }
        catch(System.Exception e)
        {
            Debug.Log("Error in Vehicle.cs: " + e.ToString());
        }
        
    }
}
