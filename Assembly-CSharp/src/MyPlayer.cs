/*
 * Drives the local participant: Update reads keyboard, mouse and scroll input for clicks,
 * shooting, aiming, following another player, admin toggles and patient drops, and LateUpdate
 * moves the body (desktop Movement or VRIK-driven VRMovement), aims the gun and runs the UI
 * raycasts. Raycast and ResetRaycast sort whatever the screen-centre ray meets into the *Selected
 * fields and the isDroppableArea flag, and HandleClick then acts on the first selection that
 * applies. Menus and error panels set IsPaused, which stops movement and animation and frees the
 * cursor, and their callbacks clear it and bring the HUD back with MatchHudScreen. Network effects
 * go through SFSMyPlayer requests and SFSObject broadcasts: ShotEffect sends a ShotFired message,
 * and SERVERShotEffect plays the received result once Simulation.FIRED is set. Awake publishes the
 * instance in the static main field, which many methods use in place of this.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.UI;
using UnityEngine.Events;
using Valve.VR.InteractionSystem;
using Valve.VR;

using Sfs2X.Entities.Data;
using TMPro;

using RootMotion.FinalIK; // VRIK LOOK

/// <summary>
/// Unity adds a CharacterController and an SFSMyPlayer next to this component; Start then finds
/// them with GetComponentInChildren, which checks this object before its children. Members such as
/// Id, Avatar, PlayerPatientInventory, MoveUpdate and the gun and VR sync calls come from
/// PlayerBase.
/// </summary>
[RequireComponent (typeof (CharacterController))]
[RequireComponent(typeof(SFSMyPlayer))]
public class MyPlayer : PlayerBase {

    #region Assign in the Inspector

    /* GLANCE PANEL SET UP */
    [Space(10)]
    [Header("Glance Panel Setup")]
    [Tooltip("Range that the player can see basic patient info panels.")]
    public float patientInfoEnterRange;
    [Tooltip("Range that the player no longer sees basic patient info panels.")]
    public float patientInfoExitRange;

    /* LOADING SET UP */
    [Space(10)]
    [Header("Loading")]
    public UIPanelLoader panelLoaderScript;

    /* ACTION SETUP */
    [Space(10)]
    [Header("Action Setup")]
    public GameObject actionMenuPlayerPrefab;
    public GameObject commandPanelPrefab;

    /* UI LAYER MASKS */
    [Space(10)]
    [Header("UI Raycasting Layers")]
    [Tooltip("The layers that the button UI raycast can hit.")]
    public LayerMask UILayerMask;
    /// <summary>
    /// UIRaycast casts one ray per UI mask, each up to Global.ClickDistance: UILayerMask finds
    /// clickables, UILayerMask2 sub panels, UILayerMask4 patient panels and UILayerMask3
    /// scrollables.
    /// </summary>
    [Tooltip("The layers that the panel UI raycast can hit.")]
    public LayerMask UILayerMask2;
    [Tooltip("The layers that the scrollable UI raycast can hit.")]
    public LayerMask UILayerMask3;

    /* INTERACTABLE LAYER MASK */
    [Tooltip("The layers that interact with the patient panel for sursor selection")]
    public LayerMask UILayerMask4;
    /// <summary>
    /// Layer filter for the selection ray in Raycast and the click ray in HandleClick; the second
    /// ray in Raycast, which sets the drop point and reticle, has no mask and can hit any layer.
    /// </summary>
    public LayerMask interactableLayerMark;

    /* UI DISPLAY REFERENCES */
    [Space(10)]
    [Header("UI Display References")]
    [Tooltip("Reference to the Admin Screen.")]
    public GameObject adminMenu;
    [Tooltip("Reference to the hud display prefab.")]
    public GameObject playerInjuredDisplay;
    [Tooltip("Reference to the action unvailable or user error menu prefab.")]
    public GameObject errorMenu;
    [Tooltip("Reference to the patient drop select menu prefab.")]
    public GameObject dropMenu;
    [Tooltip("Reference to the take patient to hospital menu prefab.")]
    public GameObject hospitalMenu;
    [Tooltip("Reference to the load patient to ambulance menu prefab.")]
    public GameObject ambulanceMenu;
    [Tooltip("Reference to the take patient menu prefab.")]
    public GameObject patientFollowingMenu;

    [Tooltip("Reference to the take pateint button prefab.")]
    public GameObject patientFollowingButtons;
    [Tooltip("Reference to the patient's following state.")]
    public GameObject patientFollowingStatusDisplay;
    [Tooltip("Reference to the patient's Aborting Treatment Warning Display.")]
    public GameObject treatmentAbortWarningDisplay;
    [Tooltip("Reference to the patient's Treatment Aborted Display.")]
    public GameObject treatmentAbortedNoticeDisplay;
    [Tooltip("Reference to the PatientPanel Closed UI Display.")]
    public GameObject panelClosedNoticeDisplay;

    /// <summary>
    /// Seconds IEUpdatePatientFollowDisplay waits before hiding patientFollowingStatusDisplay after
    /// a pickup or drop message.
    /// </summary>
    [Tooltip("Patient Following Text Display Length")]
    [Space(10)]
    public float patientFollowingTimer;

    /* UI DISPLAY REFERENCES */
    [Space(10)]
    [Header("UI Script References")]
    [Tooltip("Reference to the patient display script.")]
    public PatientDisplayManager playersPatientsDisplayScript;
    [Tooltip("Reference to the hud display script.")]
    public HUDDisplayManager hudDisplayScript;
    [Tooltip("Reference to the admin controls script.")]
    public AdminMenuManager adminMenuScript;
    [Tooltip("Reference to the error menu script.")]
    public UnavailbleMenuManager errorMenuScript;

    /* UI TEXT REFERENCES */
    [Space(10)]
    [Header("UI Text References")]
    [Tooltip("Reference to the patient's current player name text.")]
    public Text patientFollowingMenuPlayerText;

    [Tooltip("Patient was picked up/dropped off text")]
    public Text patientFollowStatementText;
    [Tooltip("Patient Taken Patient Name")]
    public Text patientFollowingPatientNameText;

    /* TEMP VARS */
    [Space(10)]
    [Header("Temp Variables")]
    public int tempId;
    /// <summary>
    /// Set by DBDoubleChecked when another player already holds the clicked patient;
    /// ActionTakePatient, OnTakePatientConfirm and OnTakePatientCancel treat it as that other
    /// player's id.
    /// </summary>
    public int tempPlayerId;
    public int tempInUseId;
    public int tempHospitalId;
    PatientBase tempPatient;
    string tempVehicleName;
    /// <summary>
    /// Rebuilt every frame while isDeliveringToHospital is set, from the patient id array of the
    /// vehicle named by vehicleName; ids Global.Patient cannot resolve are skipped.
    /// </summary>
    public List<PatientBase> tempPatients = new List<PatientBase>();

    /* PLAYER REFERENCES */
    [Space(10)]
    [Header("Player References")]
    public PLAYER_TYPE playerType;
    public IEDController iedController;
    public Transform neardrop;
    /// <summary>
    /// On the first frame of carrying, Update places the drop marker here once, before the look
    /// point takes over.
    /// </summary>
    public Transform fardrop;
    [Space(10)]
    public GameObject compass;
    public GameObject PatDropMarkerPrefab;
    /// <summary>
    /// Created in Start from the zone indicator prefab and shown or hidden in Update; its position
    /// is the drop spot for DropPatientFromList, ActionDropAll and the marker branch of
    /// HandleClick.
    /// </summary>
    GameObject PatDropMarker;
    public GameObject dirtPrefab;
    public GameObject concretePrefab;
    public GameObject woodPrefab;
    public GameObject waterPrefab;
    public GameObject sparkPrefab;
    public GameObject bloodPrefab;
    public GameObject TESTMEDICALGUI;
    [Space(10)]
    public AudioClip outofammo;
    public AudioClip reloading;
    public AudioClip selfhit;
    [Space(10)]
    public AudioClip debugSound;
    public GameObject debugObject;
    [Space(10)]
    public MedicalModuleSync MedModule;
   
    #endregion
    #region Variables

    //Ints
    [Header("Player Variables")]
    [Header("Ints")]
    public static int adminScreenOpen;
    public static int vrControlScreenOpen;
    /// <summary>
    /// Ids sent with the abort request in StopAnyTreatment; ResetTreatmentStatus sets both back to
    /// 0 and clears isTreating.
    /// </summary>
    public int ongoingTID;
    public int treatingPID;
    /// <summary>
    /// Chooses the fire path in Update: 0 shoots once per Fire1 press, 1 shoots repeatedly while
    /// Fire1 is held, no faster than shotInterval. Keypad 7 or [ sets 0; keypad 8 or ] sets 1.
    /// </summary>
    int firerate;
    /// <summary>
    /// Counts Movement frames with forward or back input while joined to another player; reaching
    /// 50 sets isBreakoff, and a frame with no such input resets it to 0.
    /// </summary>
    int breakoffInt;
    /// <summary>
    /// 1 while the aim IK and the GunReady animator flag are on, 0 otherwise; Movement passes it to
    /// GunMoveUpdate.
    /// </summary>
    int GunType;
    /// <summary>
    /// Animator Direction value set by Animate: 0 still, 1 forward, 2 back, 3 left, 4 right; forced
    /// to 0 while paused.
    /// </summary>
    int ANIMdirection;
    /// <summary>
    /// Index of the next entry in PatrolPoints; GotoNextPoint advances it modulo the list length.
    /// </summary>
    int NextPatPoint;
    /// <summary>
    /// Each ShotEffect call made with rounds left takes one; at 0 the reload branch in Update sets
    /// isReloading and refills to 30 once 2.5 seconds have passed since lastShot.
    /// </summary>
    int ammo = 30;                      //Amount of bullets    

    //Floats
    public float walkAdj;
    public float turnAdj;
    public float turn;
    /// <summary>
    /// Time.time of the latest shot, used both for the shotInterval spacing of held fire and for
    /// the 2.5 second reload wait.
    /// </summary>
    float lastShot;
    /// <summary>
    /// Time.time when aiming started; every fire path refuses a shot until 0.3 seconds after it.
    /// </summary>
    float aimingdelay;
    float fwd;
    /// <summary>
    /// Camera pitch in degrees, summed from Mouse Y in Movement and clamped to the range -80 to 80.
    /// </summary>
    float look;
    float move;
    float strafe;
    /// <summary>
    /// Speed fed to the animator, computed in Update as the distance moved since the previous frame
    /// divided by Time.deltaTime.
    /// </summary>
    float ANIMspeed;

    [Space(10)]
    [Header("Floats")]
    public float fallSpeed = 50;
    /// <summary>
    /// Movement sets this each frame to jumpStrengthAdmin when Global.Admin and Global.AdminSpeed
    /// are both 1, and to jumpStrengthDefault when Admin is 1 without admin speed or Admin is 0;
    /// other Admin values keep the last value.
    /// </summary>
    public float jumpStrength = 12;
    public float jumpStrengthAdmin = 40;
    public float jumpStrengthDefault = 12;
    /// <summary>
    /// Movement recomputes both walking speeds every frame from isRunning, walkAdj, admin speed and
    /// health, so inspector values only last until its first call.
    /// </summary>
    public float walkSpeed = 10.0f;
    public float walkBackSpeed = 0.75f;
    public float turnSpeed = 100;
    public float lookSpeed = 100;
    /// <summary>
    /// Minimum seconds between held shots when firerate is 1; 0.1 gives at most ten shots per
    /// second.
    /// </summary>
    float shotInterval = 0.1f;          // single fire rate
    /// <summary>
    /// FixedUpdate sends data once its counter reaches this many seconds, about twice a second;
    /// ISendData waits the same time between sends.
    /// </summary>
    float dataSendRate = 0.5f;          // data update rate
    /// <summary>
    /// Length of both rays in Raycast, so it bounds selection as well as the drop point.
    /// </summary>
    float RayDistance = Global.DropDistanceMax;
    /// <summary>
    /// Scales the received bullet direction into the force given to ragdoll and hit reaction starts
    /// in SERVERShotEffect.
    /// </summary>
    float bulletForce = 20f;

    //Bools
    public bool isQualifiedToDrive = true;
    /// <summary>
    /// Last GunReady state forced through forceSul; Update compares the two so each change of
    /// forceSul reaches the animator once rather than every frame.
    /// </summary>
    bool lastAnim = true;
    /// <summary>
    /// Starts true, and Start sets it again, so the player is frozen with a free cursor until a
    /// menu callback or the admin toggle unpauses.
    /// </summary>
    bool isPaused = true;
    /// <summary>
    /// While true, FixedUpdate sends nothing and ISendData waits twice as long between sends.
    /// </summary>
    bool isPauseData = true;

    //Strings
    [Space(10)]
    [Header("String")]
    public string vehicleName = "none";
    /// <summary>
    /// Name of the vehicle whose patient door or back doors were used last; the ambulance menu
    /// callback looks the vehicle up by it.
    /// </summary>
    public string currentlySelectedVehicle = "none";
    /// <summary>
    /// Name of the player last followed through the J key or ActionJoinPlayer.
    /// </summary>
    public string pointman = "None";

    //Vector Refs
    [Space(10)]
    [Header("Vector References")]
    public Vector3 ReticleSpot = Vector3.zero;         
    /// <summary>
    /// Point the gun aims at: the camera ray's hit while aiming, or 1000 units along the ray when
    /// it hits nothing.
    /// </summary>
    public Vector3 IKGunTarget = Vector3.zero;                
    /// <summary>
    /// Vertical velocity added to the move each frame; Movement sets it for jumps and lowers it by
    /// fallSpeed per second.
    /// </summary>
    Vector3 jump = Vector3.zero;
    Vector3 direction = Vector3.zero;
    Vector3 mouse = Vector3.zero;
    Vector3 vecRotation = Vector3.zero;
    Vector3 center = Vector3.zero;
    /// <summary>
    /// Latest hit point of the unmasked ray in Raycast; the look-point drop in HandleClick and
    /// ThrowTarp use it.
    /// </summary>
    Vector3 dropPoint = Vector3.zero;  
    Vector3 prevCamSpot = Vector3.zero;
    Vector3 GunAimSpot = Vector3.zero;    
    /// <summary>
    /// Position at the previous Update, kept only to derive ANIMspeed.
    /// </summary>
    Vector3 PrevPostion = Vector3.zero;
    Vector3 lastRefVect = Vector3.zero;
    List<GameObject> PatrolPoints = new List<GameObject>();

    /* PATIENT SELECTION */
    #region Patient Selection Instances
    List<PatientBase> patientsToLoad = new List<PatientBase>();
    #endregion

    /// <summary>
    /// Injury catalogue rows; MedShootPat and GetRandomInjuryForBodyRegion filter it by bdID,
    /// AssignInjury by injID.
    /// </summary>
    public List<MedicalModuleSync.InjuryBank> InjBank = new List<MedicalModuleSync.InjuryBank>();
    /// <summary>
    /// Roof objects OnToggleGodMode switched off, kept so turning god mode off reactivates exactly
    /// those.
    /// </summary>
    List<GameObject> DeactivatedObjects = new List<GameObject>();

    #endregion
    #region Player Direct References


    /// <summary>
    /// Set in Awake, so when more than one MyPlayer wakes, static callers reach the latest one.
    /// </summary>
    public static MyPlayer main;                            //MyPlayer script reference
    /// <summary>
    /// The screen OnGUI draws; within this class only ClearScreen and MatchHudScreen change it.
    /// </summary>
    public static IScreen screen;                           //Added it so I could access it

    [Space(10)]
    [Header("Other Refs & Vars")]
    public CharacterController controller;
    public SFSMyPlayer sfsMyPlayer;
    private Camera TagToggle;

    [Space(10)]
    [Header("Physics & Raycasting")]
    public Ray lastRefRay;

    [Space(10)]
    [Header("Graphics Quality")]
    public FrameRateManager frameRateManager;

    [Space(10)]
    [Header("Legacy")]
    public AudioListener MainLister;             //AudioListener for players
    public GameObject OVR;                       //OVR object reference for local player oculus
    public Camera OVRCam;                        //Oculus Camera
    public GameObject PatrolPoint;               // Admin Line of Parade
    private Gun gun;
    private GunTrackerBehavior gunTrackerBehaviour;
    /// <summary>
    /// hit is shared by LateUpdate, Raycast, HandleClick, IActionCommand and UIRaycast, and ray by
    /// all of them but UIRaycast; every cast overwrites them, so hit only holds the result of the
    /// cast just made.
    /// </summary>
    private Ray ray;                             //single ray tracer
    private RaycastHit hit;                      //single ray tracer
    private Quaternion rotate;                   //main rotation var
    /// <summary>
    /// Smoothed rotation that Movement turns toward rotate each frame; its Euler angles drive the
    /// body yaw and the camera pitch.
    /// </summary>
    private Quaternion lerpRotation;             //Zero adjust rotation var
    [Space(10)]
    [Header("Selected Content")]
    public IVehicle vehicleSelected;                     //Vehicle Selected
    /// <summary>
    /// The selection fields are written by Raycast each frame and read by HandleClick, the command
    /// actions and the display helpers.
    /// </summary>
    public VehicleHelicopter helicopterSelected;         //Helicopter Vehicle Selected
    public ScrollRect activeScrollbar;                   //Active Scrollbar
    public InjuryMarker injurySelected;                  //Body Injury Selected
    public SimplifiedDoors doorSelected;                 //Vehicle Door Selected
    public PatientBase patientSelected;                  //Patient Selected
    public PatientBase patientSelectedforReload;         //Patient Selected for kit reload
    public Player playerSelected;                        //Player Selected
    public GameObject tarpSelected;                      //Tarp Selected
    public GameObject interactableSelected;              //interactable Selected
    public GameObject otherInteractableSelected;         //interactable Selected that can be checked outside of distance
    public RailwayCarDoors railwayDoorSelected;          //rail doors Selected

    /// <summary>
    /// Found by name in Start; Movement adds or subtracts its yaw when a boat adjust flag is
    /// raised.
    /// </summary>
    private GameObject Vehicle;                  //Player Boat for OVR

    private Player playerShot;
    /// <summary>
    /// Targets found by the last ShotEffect; SERVERShotEffect clears both after playing a result.
    /// </summary>
    private PatientBase patientShot;

    /// <summary>
    /// Each pass waits dataSendRate seconds, and once more while isPauseData is true, then calls
    /// SendData and starts a new copy of itself, so once started the loop does not end on its own.
    /// With dataSendRate 0.5 it sends every 0.5 seconds, or every second while data is held.
    /// </summary>
    IEnumerator ISendData() {
        yield return new WaitForSeconds(dataSendRate);
        if (isPauseData)
        {
            yield return new WaitForSeconds(dataSendRate); // wait extra time if we're supposed to be holding updates here
        }
        SendData();
        StartCoroutine(ISendData());
    }


    GameObject[] roofs;                         //Vehicle Roofs
    AimIK AimingIK;

    UIPanelManager activeCommandPanel;
    /// <summary>
    /// Sub panel last hit by the panel cast in UIRaycast; it stays set after the ray leaves so it
    /// can be unhighlighted.
    /// </summary>
    UIPanelHandler activeSubPanel;


    // Unity Follow Camera
    public Camera SingleCam;
    /* Dynamic Indicator Icons */
    ZoneIndicatorHandler patientDropIndicator;

    GameObject camspot;                          //Used for new VR rig pick up the main camera
    Animator PlayerAnimator;                     //Player Animator
    NavMeshAgent NavPlayer;                           //Player nav mesh Agent

    #endregion

    #region Input Variables
    /// <summary>
    /// Seconds FixedUpdate has accumulated since its last send.
    /// </summary>
    private float dataSendCounter = 0f;
    #endregion

    #region Client Side Hud Display Information

    [Space(10)]
    public HUDScreen hudScreen;

    #endregion

    #region Add VRFIK Look
    public VRIK PlayerIK { get => playerIK; set => playerIK = value; }
    VRIK playerIK;
    /// <summary>
    /// Filled one second after VRIK setup by GetVRCharacterComponents; until then VRMovement sends
    /// no finger targets.
    /// </summary>
    FingerComponentManager fingerComponents;

    /// <summary>
    /// Taken from the VRIK object in GetVRCharacterComponents; OnVRControlsSelected uses it to
    /// retarget head, hands and feet.
    /// </summary>
    VRControlSwitcher vrSwitcher;

    #endregion

    #region Prop Literacy Variables
    [Space(10)]
    [Header("Bools")]
    public bool isTakingPatient;
    public bool isExitingCar;
    #endregion

    public bool isArmed;
    public bool isAiming;
    /// <summary>
    /// One-frame request: Update turns it into isSomeoneDrivingMES, pauses and clears it again.
    /// </summary>
    public bool isSomeoneDriving;
    public bool isSomeoneDrivingMES;
    /// <summary>
    /// Set when a vehicle door click is refused because patients are being carried;
    /// OnDestinationSelect clears it.
    /// </summary>
    public bool arePatientsFollowing;
    public bool isTreating;
    public bool isExiting;
    public bool isInGroup;
    public bool isGroupMoving;
    public bool isDriving;
    public bool isPassenger;
    /// <summary>
    /// While set, Update keeps the hospital menu open and the player paused every frame, and a
    /// click in the vehicle does not leave it; OnDestinationSelect clears it.
    /// </summary>
    public bool isDeliveringToHospital;
    public bool checkAmbulance;
    /// <summary>
    /// True while PlayerFollow moves this player after another; HandleClick's on-foot actions are
    /// skipped while it holds.
    /// </summary>
    public bool isJoined;
    public bool isLookingAtLadder;
    /// <summary>
    /// Raycast sets it when the player looks at a ladder within one unit of it horizontally;
    /// Movement then climbs instead of walking and clears it once the player moves while not
    /// looking at a ladder.
    /// </summary>
    public bool isUsingLadder;
    public bool CamMount;
    public bool EVACPAT;
    public bool isRallySelected;
    public bool isInjured;
    /// <summary>
    /// Compared with lastAnim in Update: turning it on lowers the gun once, turning it off raises
    /// it once.
    /// </summary>
    public bool forceSul;
    /// <summary>
    /// When true, Update fires a shot at each patrol point reached and sends the NavMeshAgent to
    /// the next one.
    /// </summary>
    public bool PlayerPatrolling;
    /// <summary>
    /// Makes sure the marker is put at fardrop only on the first frame of carrying.
    /// </summary>
    bool relocatePatMarker;
    /// <summary>
    /// True when nothing blocks the line from the player to the drop marker; HandleClick needs it
    /// to drop at the marker.
    /// </summary>
    bool PatMarkerClear;
    bool isDead;
    bool isReloading;
    bool isReloadRequired;
    /// <summary>
    /// Set by Movement after 50 frames of walking input while joined; Update then stops following
    /// and clears it.
    /// </summary>
    bool isBreakoff;
    bool DBTO;
    bool isJumping;
    bool isRunning;
    bool isScrolling;
    bool isDroppableArea;
    bool leftControl;
    /// <summary>
    /// Latch so one press gives one click or one single shot; released when a mouse button or Fire1
    /// goes up.
    /// </summary>
    bool isMouseDown;
    bool isKeyDown;
    bool DBcheck;
    /// <summary>
    /// Records whether aim IK was switched on, so Update only touches the animator and AimIK when
    /// isAiming changes.
    /// </summary>
    bool isAimingVR;
    bool isHandsUp;
    bool isGroundClear;
    /// <summary>
    /// Gate for IActionCommand: ActionCommand sets it after destroying the command panel, and the
    /// coroutine clears it after running, so the next command waits again.
    /// </summary>
    bool isCommandReady;

    /// <summary>
    /// Raised by OnToggleGodMode with the new state, after renderers and roofs have been changed.
    /// </summary>
    public static event GodModeToggledEvent OnGodModeToggled;
    public delegate void GodModeToggledEvent(bool state);

    /// <summary>
    /// Start casts Global.PlayerType straight to this enum; values run from 1 to 9, so 0 or
    /// anything larger matches no named member.
    /// </summary>
    public enum PLAYER_TYPE {
        LAW_ENFORCEMENT = 1,    //police
        FIRE            = 2,   //fire
        AMBULANCE       = 3,      //ambulance
        HELICOPTER      = 4, // helicopter
        BUS             = 5,
        FIXED_WING      = 6,
        SUSPECT         = 7,
        CIVILIAN        = 8,  // civilian
        OTHER           = 9        // other
    }

    /// <summary>
    /// When true, Movement skips mouse turning and camera tilt and Update skips the selection
    /// raycasts.
    /// </summary>
    public bool CameraSlave { get; set; }

    public bool IsPaused {
        get { return isPaused; }
        set { isPaused = value; }
    }

    public bool IsPauseData {
        get { return isPauseData; }
        set { isPauseData = value; }
    }

    /// <summary>
    /// Copied into Global.IEDDropArea each Update.
    /// </summary>
    public bool IsDroppableArea {
        get { return isDroppableArea; }
        set { isDroppableArea = value; }
    }

    private void Awake() //needs to be awake because players instantiate after start
    {
        main = this;
        /* Set the current highlighted panel to null */
        UIGlancePanel.currentHighlighted = null;
    }

    /// <summary>
    /// Finds the required components, builds the drop marker with its indicator and "Drop Survivor"
    /// label, creates the HUD screen and starts the camera refresh loop, then leaves the player
    /// paused.
    /// </summary>
    void Start() {
        controller = GetComponentInChildren<CharacterController>();
        sfsMyPlayer = GetComponentInChildren<SFSMyPlayer>();

        playerType = (PLAYER_TYPE)Global.PlayerType;

        Color colorA = new Color(1f, 0.7f, 0);
        Color colorB = new Color(1f, 0.85f, 0);

        /* Instantiate the patient drop point indicator */
        PatDropMarker = Instantiate(NIMSPro3.simulation.zoneIndicatorPrefab);

        /* Assign the patient marker's zone indicator component reference */
        patientDropIndicator = PatDropMarker.GetComponent<ZoneIndicatorHandler>();

        /* Assign the patient drop point indicator parameters */
        patientDropIndicator.Init(colorA, new Vector3(0f, -10f, 0f), new Vector3(0.75f, 0.75f, 0.75f), true, 0.1f, 0.7f);

        /* Instantiate the contextual representation for the patient drop point */
        GameObject contextualObject = Instantiate(NIMSPro3.simulation.indicatorContextPrefab, patientDropIndicator.indicator.transform);
        contextualObject.GetComponent<IndicatorContextHandler>().Init(colorB, new Vector3(0f, 1.5f, 0f), new Vector3(2f, 2f, 2f), "Drop\nSurvivor\n▼", null);

        /* Assign the hud screen object */
        hudScreen = new HUDScreen();

        if (Global.ClickDistance > Global.DropDistanceMax) {
            RayDistance = Global.DropDistanceMax;
        }

        // Looked up by name; only the boat adjust branches of Movement read it.
        Vehicle = GameObject.Find("GhostBoat");
        NavPlayer = GetComponent<NavMeshAgent>();

        // Keeps Global.cam pointing at Camera.main; nearly every ray in this class is built from
        // Global.cam.
        StartCoroutine(UpdateCam());

        /* START THE PLAYER WITH THE GAME PAUSED */
        IsPaused = true;
    }

    /// <summary>
    /// Refreshes every two seconds, so after the main camera changes Global.cam can lag by up to
    /// two seconds; the loop never ends, and each StartCoroutine call adds another.
    /// </summary>
    public static IEnumerator UpdateCam() {
        while (true) {
            Global.cam = Camera.main;
            yield return new WaitForSeconds(2f);
        }
    }

    /// <summary>
    /// Point 1.6 units above the static main player's position, read through main rather than the
    /// instance it is called on.
    /// </summary>
    public static Vector3 GetFacePoint () {
        return new Vector3(main.transform.position.x, main.transform.position.y + 1.6f, main.transform.position.z);
    }

    /// <summary>
    /// Deactivates the current screen before dropping the reference, so OnGUI draws nothing until
    /// MatchHudScreen runs; with no screen set it does nothing.
    /// </summary>
    public void ClearScreen () {
        if (screen != null) {
            screen.OnScreenDeactivate();
            screen = null;
        }
    }

    /// <summary>
    /// Always clears first, so the HUD gets OnScreenActivate again even when it was already the
    /// current screen.
    /// </summary>
    public void MatchHudScreen () {
        ClearScreen();
        screen = hudScreen;
        if (screen != null) {
            screen.OnScreenActivate();
        }
    }

    void OnEnable() {
       
    }

    void OnDisable() {
        
    }

    /// <summary>
    /// Fires for a tracked-controller trigger pull. With firerate 0 it shoots at once with no ammo,
    /// interval or aim delay check; with firerate 1 it waits for shotInterval since lastShot and
    /// 0.3 seconds of aiming. The reload countdown in the else branch runs while reloading, driving
    /// or a passenger, and every call ends by starting StopShooting.
    /// </summary>
    private void FireGunWithVive() {
        if (!isReloading && !isDriving && !isPassenger && firerate == 0 && Global.firearmshot != 0  && Global.SteamVR)
        {
            ShotEffect();
            lastShot = Time.time;
            gun.Shoot(true);
        }

        if (!isReloading && !isDriving && !isPassenger)
        {
            if (firerate == 1 && Global.firearmshot != 0 && Global.SteamVR && Time.time - lastShot >= shotInterval && Time.time - aimingdelay >= 0.3f)
            {
                ShotEffect();
                lastShot = Time.time;
                if (ammo > 0)
                {
                    gun.Shoot(true);
                }
            }
        }
        else
        {
            if (ammo == 0)
            {
                if (!isReloading)
                {
                    isReloadRequired = true;
                    ShotEffect();
                }
                isReloading = true;

                if (Time.time - lastShot >= 2.5f)
                {
                    ammo = 30;
                    isReloading = false;
                }
            }
        }

        StartCoroutine("StopShooting");
    }

    /// <summary>
    /// Waits for the end of the frame, so a Shoot(true) from this frame is released before the next
    /// one.
    /// </summary>
    IEnumerator StopShooting ( ) {
        yield return new WaitForEndOfFrame();
        gun.Shoot( false );
    }

    /// <summary>
    /// Only a true argument changes anything; false leaves the current screen as it is.
    /// </summary>
    public void ShowHUD(bool show)
    {

        if (show) {
            MatchHudScreen();
        }

    }

    /// <summary>
    /// Triggers are matched by collider name. BackDoorsTrigger and EvacDoors pause the player,
    /// EvacDoors also setting EVACPAT; AmbBackdoors opens the ambulance menu only if the vehicle
    /// already holds patients or the player carries some; Grouping stops group movement while in a
    /// group.
    /// </summary>
    public void OnTriggerEnter(Collider col) // on trigger with collider on any GameObject
    {
        if (col.name == "BackDoorsTrigger") IsPaused = true;
        if (col.name == "EvacDoors") {
            EVACPAT = true;
            IsPaused = true;
        }

        if (col.name == "AmbBackdoors"){
            // The vehicle is the nearest object tagged VehicleDoorIgnoreDist, starting with the
            // collider's own object and going up its parents.
            currentlySelectedVehicle = (FindParentWithTag(col.gameObject, "VehicleDoorIgnoreDist").transform).name;
            if(Global.vehicles.getSFSVehicle(Global.MyPlayer.currentlySelectedVehicle).getPatientCount() != 0 || Global.MyPlayer.PlayerPatientInventory.Count != 0){
                checkAmbulance = true;
                IsPaused = true;

                ClearScreen();
                ambulanceMenu.SetActive(true);
            }
        }

        if (col.name == "Grouping")
        {
            if (isInGroup)
            {
                isGroupMoving = false;
            }
        }
    }

    /// <summary>
    /// Checks the object itself, then walks up one parent at a time; for a door under a body under
    /// a root tagged Vehicle, asking for Vehicle returns the root. Returns null once the top of the
    /// hierarchy is passed without a match.
    /// </summary>
    public static GameObject FindParentWithTag(GameObject childObject, string tag) {
       

        if (childObject.tag == tag) {
            return childObject;
        }

        Transform t = childObject.transform;
        while (t.parent != null) {
            if (t.parent.tag == tag) {
                return t.parent.gameObject;
            }
            t = t.parent.transform;
        }
        return null; // Could not find a parent with given tag.
    }
	
	/// <summary>
	/// Same walk as the one-tag version, returning the first object going up that carries either
	/// tag.
	/// </summary>
	public static GameObject FindParentWithTag(GameObject childObject, string tag, string tag2) {
        if (childObject.tag == tag || childObject.tag == tag2 ) {
            return childObject;
        }

        Transform t = childObject.transform;
        while (t.parent != null) {
            if (t.parent.tag == tag || t.parent.tag == tag2) {
                return t.parent.gameObject;
			}
            t = t.parent.transform;
        }
        return null; // Could not find a parent with given tag.
    }

    /// <summary>
    /// Leaving the Grouping trigger while in a group resumes group movement; leaving any other
    /// trigger has no effect.
    /// </summary>
    public void OnTriggerExit(Collider col) // on trigger with collider on any GameObject
    {
        if (col.name == "Grouping" && isInGroup)
        {
            isGroupMoving = true;
        }
    }

    /// <summary>
    /// Turns on the OVR rig, disables this player's AudioListener and reparents the eye anchors
    /// through AlignOculus.
    /// </summary>
    public void OculusStart ( ) {
        OVR.SetActive( true );
        MainLister.enabled = false;
        AlignOculus();
    }

    //Added to Late Update for VR-IK Looks
    void LateUpdate() {
        // Runs after Update, so it sees the pause state and flags Update set this frame. The
        // injury check, the gun aiming and the UI casts run even while paused; animation and
        // movement do not.
        CheckIsPlayerInjured();
        if (!IsPaused) {
            // Desktop animation only: a VRIK rig drives its own pose, and a dead player keeps the
            // last pose.
            if (!isDead && playerIK == null && PlayerAnimator != null) {
                Animate();
            }

            // Keyboard-and-mouse motion only applies on foot and without VRIK; VRMovement returns
            // at once when there is no VRIK, so at most one of them moves the body.
            if (!isDriving && !isPassenger && playerIK == null) {
                Movement();
            }

            VRMovement();
        }
        

        if (gun != null) {

            // Aiming casts from the screen centre with no length limit. A hit 50 units from the
            // player puts ReticleSpot 30 units along the ray while IKGunTarget stays on the hit; a
            // hit 20 units away puts both on the hit.
            if (isAiming && isArmed) {
                ray = Global.cam.ScreenPointToRay(center);
                if (Physics.Raycast(ray, out hit, float.PositiveInfinity)) {
                    IKGunTarget = hit.point;

                    float distance = Vector3.Distance(transform.position, hit.point);
                    if (distance > 30) {
                        ReticleSpot = ray.GetPoint(30);
                    } else {
                        ReticleSpot = hit.point;
                    }

                } else {
                    // Nothing hit: the gun aims far along the ray and the reticle sits at 30
                    // units.
                    IKGunTarget = ray.GetPoint(1000);
                    ReticleSpot = ray.GetPoint(30);
                }
            }

            // Copied even when not aiming, so GunMoveUpdate keeps sending the last target.
            GunAimSpot = IKGunTarget;

        }

        // Runs whether or not the player is paused, so UI under the crosshair stays highlighted
        // and scrollable while menus are open.
        UIRaycast();
    }

    /// <summary>
    /// Works in a fixed order: pause and cursor, drop marker, vehicle and delivery state, gun and
    /// VRIK lookups, then, unless Global.ShowExit is set or the player is hidden or outside the
    /// simulation, clicks, firing, aiming, scrolling, following and last the selection raycasts.
    /// Because HandleClick runs before Raycast, a click acts on the previous frame's selection.
    /// </summary>
    void Update() {
        frameRateManager.Run();

        DEBUG_ResetPatientIsPickup();

        // Debug pickup key, gated on Global.CurHealth being exactly 4 like the other pickup paths.
        if (Input.GetKeyDown("l") && Global.CurHealth == 4) //Pickup patients that are not dead, alive but no vitals, or pickup walkers but still injured
            main.sfsMyPlayer.PickupUninjured(Id);

        // At each patrol point, once within 0.5 units of the destination, fires one shot by
        // pressing and releasing the trigger in the same frame, then heads to the next point;
        // without a gun it just moves on.
        if (PlayerPatrolling && NavPlayer.remainingDistance < .5f) {
            if (gun != null) {
                isAiming = true;
                ShotEffect();
                lastShot = Time.time;
                gun.Shoot(true);
                gun.Shoot(false);
            }
            GotoNextPoint();
        }

        Vector3 dis = transform.position - PrevPostion;
        // For example, moving 0.05 units in a 0.02 second frame gives 2.5 units per second.
        ANIMspeed = dis.magnitude / Time.deltaTime;
        PrevPostion = transform.position;

        // The admin toggle works only on foot and when Global.Admin is not 0; opening pauses and
        // hides the HUD, closing unpauses and restores it.
        if (Input.GetButtonDown("Admin Menu Toggle") && !isDriving && !isPassenger && Global.Admin != 0) {
            if (adminMenu.activeSelf) {
                IsPaused = false;
                adminMenu.SetActive(false);
                MatchHudScreen();
            } else {
                IsPaused = true;
                adminMenu.SetActive(true);
                ClearScreen();
            }
        }



        // Paused: the animator is zeroed every frame so the avatar stands still, and the cursor is
        // freed for menus; unpaused locks and hides it.
        if (IsPaused) {
            /******* Stand still ********/
            try {
                if (PlayerAnimator != null) {
                    ANIMspeed = 0;
                    ANIMdirection = 0;
                    PlayerAnimator.SetFloat("Speed", ANIMspeed);
                    PlayerAnimator.SetInteger("Direction", ANIMdirection);
                }
            } catch (System.Exception e) {
                Debug.Log("****Animator Not Set Yet. Myplayer.cs**** error: " + e);
            }
            /****************************/
            Cursor.lockState = CursorLockMode.None;
            Cursor.visible = true;
        } else {
            Cursor.lockState = CursorLockMode.Locked;
            Cursor.visible = false;
        }

        /* Patient Drop Marker Setup */
        if (Global.MyPlayer.PlayerPatientInventory.Count > 0) {
            // While carrying, the marker is activated here, but the isDroppableArea check below
            // hides it again when the look point is not droppable, so it is seen only when both
            // hold.
            PatDropMarker.SetActive(true);

            // Any collider on the line from the player's origin to the marker makes the marker
            // unusable for a click drop.
            if (!Physics.Linecast(transform.position, PatDropMarker.transform.position)) {
                PatMarkerClear = true;

            } else {
                PatMarkerClear = false;

            }

            // First carrying frame only: the marker starts at fardrop.
            if (!relocatePatMarker) {
                PatDropMarker.transform.position = fardrop.transform.position;
                relocatePatMarker = true;
            }

        } else {
            // With empty hands the marker and both flags are reset, so the next pickup places it
            // at fardrop again.
            PatDropMarker.SetActive(false);
            relocatePatMarker = false;
            PatMarkerClear = false;

        }

        /* Plot the Patient Drop Marker in the place the player is looking */
        if (isDroppableArea) {
            // isDroppableArea here still holds the previous frame's result, since Raycast runs
            // near the end of Update.
            PatientDropMaker.MoveMarker = false;
            PatDropMarker.transform.position = new Vector3(dropPoint.x, dropPoint.y, dropPoint.z);
            patientDropIndicator.UpdatePos(new Vector3(dropPoint.x, dropPoint.y, dropPoint.z));

        } else {
            PatientDropMaker.MoveMarker = true;
            PatDropMarker.SetActive(false);
        }


        // Every frame until OnDestinationSelect clears the flag: rebuilds tempPatients from the
        // vehicle, keeps the hospital menu open and the player paused.
        if (isDeliveringToHospital) {
            if (tempPatients.Count > 0) { tempPatients.Clear(); }
            int[] back = Global.vehicles.getSFSVehicle(vehicleName).getPatientsArray();
            if (back.Length != 0) {
                for (int i = 0; i < back.Length; i++) {
                    PatientBase p = Global.Patient.GetPatientById(back[i]);
                    if (p != null) {
                        tempPatients.Add(p);
                    }                    
                }
            }

            hospitalMenu.SetActive(true);
            ClearScreen();
            IsPaused = true;
        }

        // One-frame signal: turns into the lasting isSomeoneDrivingMES and pauses.
        if (isSomeoneDriving) {
            isSomeoneDrivingMES = true;
            IsPaused = true;
            isSomeoneDriving = false;
        }

        /* Get player gun / reference to the aimIK */
        if (gun == null) {
            // Only avatars with Global.AvatarId from 3 to 6 look for a gun here; the search
            // repeats each frame until a Gun is found, then enables camera sync, fetches AimIK and
            // the animator and marks the player armed.
            if (Global.AvatarId > 2 && Global.AvatarId < 7){
                gun = transform.root.GetComponentInChildren<Gun>();
                if (gun != null) {
                    transform.root.GetComponentInChildren<CameraPositionSync>().enabled = true;
                    AimingIK = gun.transform.root.GetComponentInChildren<AimIK>();
                    PlayerAnimator = transform.GetComponentInChildren<Animator>();
                    isArmed = true;
                }
            }
        }

        /* Get player IK for vr player */
        if (playerIK == null) {
            // Finding VRIK marks the session as SteamVR and starts GetVRCharacterComponents; once
            // playerIK is set this block is skipped, so the setup runs once.
            if (this.Avatar != null) {
                if (Avatar.GetComponentInChildren<VRIK>() != null) {
                    playerIK = GetComponentInChildren<VRIK>();
                    Global.SteamVR = true;
                }
                if (playerIK != null) {
                    StartCoroutine("GetVRCharacterComponents");
                }
            }
        }

        /* For VR PLayers who dont have direct  gun reference due to the Object org vive layer*/
        if (gun == null && Global.SteamVR) {
            // VR avatars keep the gun under Avatar, so it is searched there instead.
            gun = Avatar.GetComponentInChildren<Gun>();
        }
        /* For VR PLayers who dont have direct  gun reference due to the Object org vive layer*/
        if (Global.SteamVR && Global.CurHealth <= 2 && Global.Admin == 1 && Input.GetKeyDown(KeyCode.R)) {
            // Admin revive on the R key for a VR player whose health has fallen to 2 or below.
            VR_Revive();
        }
        /* For VR PLayers who dont have direct  Animator reference due to the Object org layer*/
        if (PlayerAnimator == null) {
            // Retried each frame until an Animator exists under this player.
            PlayerAnimator = transform.GetComponentInChildren<Animator>();
        }

        /* Update global current position for indicators */
        try {
            // Indicators follow the compass object while in a vehicle and the player's own
            // position on foot.
            if (isDriving || isPassenger) {
                Global.currentpos = compass.transform.position;
            } else {
                Global.currentpos = transform.position;
            }
        }catch(System.Exception e) {
            Debug.Log("MyPlayer Update() line 553 Global.currentpos= xxx threw error: "+e);
        }
        


        // Everything below stops while the exit screen shows.
        if (Global.ShowExit) {
            return;
        }

        if (Global.responseReady) {
            // loadtagnow clears Global.responseReady, so each response loads the tag once.
            loadtagnow();
        }

        if (SFSMyPlayer.TAGIDSET && Simulation.FIRED) {
            // Plays a received shot only once the tag id is set; SERVERShotEffect clears
            // Simulation.FIRED, so each shot plays once.
            SERVERShotEffect();
        }

        Global.IEDDropArea = IsDroppableArea;

        // A VR player at health 2 or below dies once, guarded by isDead; otherwise, including VR
        // players above that health, Global.shotTooMuch or Global.rescuedbyother logs the player
        // out.
        if (Global.SteamVR && Global.CurHealth <= 2) {
            if (!isDead) {
                VR_Death();
            }
        } else {
            if (Global.shotTooMuch || Global.rescuedbyother) {
                NIMSPro3.simulation.Logout.Invoke();
            }
        }

        /* Update the hud screen object if it is active */
        if (screen == hudScreen) {
            // The HUD screen only updates while it is the active screen.
            hudScreen.Update();
        }

        // IsVisible and InSimulation come from PlayerBase; all input handling below is skipped
        // unless both are true.
        if (!IsVisible || !InSimulation) {
            return;
        }

        // The isMouseDown latch makes one press call HandleClick once.
        if (Input.GetMouseButtonDown(0) && !isMouseDown && !IsPaused) {
            HandleClick();
            isMouseDown = true;
        }

        // Left Control while running with a gun-carrying avatar (AvatarId 3 to 6) reports a shot
        // on this player.
        if (Input.GetKeyDown(KeyCode.LeftControl) && isRunning && Global.AvatarId > 2 && Global.AvatarId < 7) {
            ShotSelf();
            gun.ShootSelfSound(true);
        }

        /* Player Gun Alignment Handeler */
        if (Input.GetButton("Align")) {
            // The Align button levels the OVR rig to the body's yaw, dropping pitch and roll.
            OVR.transform.rotation = Quaternion.Euler(new Vector3(0, transform.rotation.eulerAngles.y, 0));
        }

        /* Full Auto Shoot, while mouse fire is held */
        if (Input.GetButton("Fire1") && isMouseDown && firerate == 0 && isArmed) {
            // With firerate 0 a held trigger is released every frame after the press, so holding
            // gives no extra shots.
            gun.Shoot(false);
        }
        // With no rounds left the trigger is always released.
        if (ammo <= 0)
        {
            gun.Shoot(false);
        }

        /* Fire Rate Control - Rapid Fire / Single Fire */
        if (Input.GetButtonDown("Fire1") && !isMouseDown && !isReloading && isAiming && !isDriving && !isPassenger) {
            // Single press: needs firearms enabled, a gun avatar, rounds left and 0.3 seconds of
            // aiming; isMouseDown is set even when no shot fires, so holding does not retry.
            if (firerate == 0 && Global.firearmshot != 0 && Global.AvatarId > 2 && ammo > 0 && Time.time - aimingdelay >= 0.3f && Global.AvatarId < 7) {
                ShotEffect();
                lastShot = Time.time;
                gun.Shoot(true);
            }
            isMouseDown = true;

        }
        // Held fire with firerate 1 shoots at most every shotInterval. When Fire1 is not held, or
        // the player is reloading, not aiming or in a vehicle, the else branch runs the reload
        // instead.
        if (Input.GetButton("Fire1") && !isReloading && isAiming && !isDriving && !isPassenger) {
            if (firerate == 1 && Global.firearmshot != 0 && isArmed && Time.time - lastShot >= shotInterval && Time.time - aimingdelay >= 0.3f) {
                ShotEffect();
                lastShot = Time.time;
                if (ammo > 0)
                {
                    gun.Shoot(true);
                }

            }
        }
        else
        {
            // Reload trace: a shot at t = 10 empties the magazine; from the next frame without
            // held fire isReloading is true, and from t = 12.5 ammo is 30 again. isReloadRequired
            // makes the ShotEffect call here report reloading.
            if (ammo == 0) {
                if (!isReloading) {
                    isReloadRequired = true;
                    ShotEffect();
                }
                isReloading = true;

                if (Time.time - lastShot >= 2.5f) {
                    ammo = 30;
                    isReloading = false;
                }
            }
        }

        /* Gun Visibility Toggle */
        if (Global.Admin == 1)
        {
            // Admin only: G shows or hides the gun, H toggles hands up and drops aiming.
            if (Input.GetKeyDown(KeyCode.G) && gun != null)
            {
                gun.gameObject.SetActive(!gun.gameObject.activeSelf);
            }
            if (Input.GetKeyDown(KeyCode.H))
            {
                isHandsUp = !isHandsUp;
                isAiming = false;
                PlayerAnimator.SetBool("HandsUp", isHandsUp);
            }

        }


        // The first Fire1 press while not aiming only raises the weapon, since the single-shot
        // check above needed isAiming; IQuickFire then fires 0.4 seconds later if the conditions
        // hold.
        if (Input.GetButtonDown("Fire1") && !isAiming && !isHandsUp && isArmed) {
            aimingdelay = Time.time;
            lastShot = Time.time;
            isAiming = true;
            StartCoroutine(IQuickFire());
        }

        /* Gun Aiming Toggler */
        if (!isScrolling && isAiming && Input.mouseScrollDelta.y < 0 && isArmed) {
            // Scrolling down lowers the weapon and scrolling up raises it, but only when the
            // crosshair is not over a scrollable panel.
            isAiming = false;
        }

        if (!isScrolling && !isAiming && Input.mouseScrollDelta.y > 0 && isArmed) {
            aimingdelay = Time.time;
            lastShot = Time.time;
            isAiming = true;

            // Raising the weapon this way removes the selected patient's inner zone indicator.
            if (patientSelected != null && patientSelected.innerZoneIndicatorHandler != null) {
                patientSelected.innerZoneIndicatorHandler.DestroyIndicator();
            }
        }

        /* Scroll Panel Up and Down */
        if (isScrolling && Input.mouseScrollDelta.y < 0) {
            // Each wheel notch moves the panel by a tenth of its normalized range; scrolling down
            // also unhighlights the injury subpanels of the active patient panel.
            activeScrollbar.verticalNormalizedPosition -= 0.1f;

            if (Core.activePatientPanel != null) {
                foreach (var item in Core.activePatientPanel.injSubpanels) {
                    item.Unhighlight();
                }
            }
        }

        if (isScrolling && Input.mouseScrollDelta.y > 0) {
            activeScrollbar.verticalNormalizedPosition += 0.1f;
        }



        // Player Aiming IK
        if (gun != null) {
            /* IS USING OCULUS NOT VIVE! */
            if (!Global.SteamVR) {
                // Non-SteamVR only: AimIK and the GunReady flag change just when isAiming flips,
                // tracked through isAimingVR.
                if (isAiming) {
                    if (!isAimingVR) {
                        PlayerAnimator.SetBool("GunReady", true);
                        isAimingVR = true;
                        GunType = 1;
                        AimingIK.enabled = true;
                    }
                } else {
                    if (AimingIK.enabled) {
                        AimingIK.enabled = false;
                        isAimingVR = false;
                        GunType = 0;
                        PlayerAnimator.SetBool("GunReady", false);
                    }
                }
            }
        }

        // forceSul true with lastAnim true lowers the gun and sets lastAnim false; forceSul false
        // with lastAnim false raises it and sets lastAnim true. In the two mismatched states
        // nothing happens, so each change of forceSul acts once.
        if (forceSul && forceSul == lastAnim) {
            GunType = 0;
            PlayerAnimator.SetBool("GunReady", false);
            lastAnim = false;
        } else if (!forceSul && forceSul == lastAnim) {
            GunType = 1;
            PlayerAnimator.SetBool("GunReady", true);
            lastAnim = true;
        }


        /* Will limit the weapons fire rate to rapid fire */
        if (Input.GetKeyDown(KeyCode.Keypad7) || Input.GetKeyDown(KeyCode.LeftBracket)) {
            firerate = 0;
        }
        /* Will limit the weapons fire rate to single fire */
        if (Input.GetKeyDown(KeyCode.Keypad8) || Input.GetKeyDown(KeyCode.RightBracket)) {
            firerate = 1;
        }

        /* Will toggle the weapon between ready and sul */
        if (Input.GetKeyDown(KeyCode.Keypad9)) {
            // Keypad 9 toggles aiming; raising restarts the 0.3 second aim delay but, unlike the
            // scroll path, leaves lastShot as it is.
            if (isAiming) {
                isAiming = false;
            } else {
                aimingdelay = Time.time;
                isAiming = true;
            }
        }

        /* Reset mouse down toggle for fire rates */
        if (Input.GetMouseButtonUp(0) || Input.GetMouseButtonUp(1) || Input.GetButtonUp("Fire1")) {
            // Any of these releases reopens the click and single-shot latch.
            isMouseDown = false;
            if (Input.GetMouseButtonUp(2) && Global.AvatarId > 2 && Global.AvatarId < 7) {
                gun.Shoot(false);
            }
        }

        /* Toggel player running for movement speeds */
        if (Input.GetKey(KeyCode.LeftShift)) {
            // isRunning mirrors Left Shift every frame.
            isRunning = true;
        } else {
            isRunning = false;
        }

        /* Player Movement Prone to Joining another player.  Allow Breakoff with Player movement*/
        if ((Input.GetKeyDown(KeyCode.KeypadEnter) || Input.GetKeyDown(KeyCode.Return)) && !isKeyDown) {
            isKeyDown = true;
        }
        if (Input.GetKeyUp(KeyCode.KeypadEnter) || Input.GetKeyUp(KeyCode.Return) || Input.GetKeyUp(KeyCode.Tab) || Input.GetKeyUp(KeyCode.LeftShift)) {
            isKeyDown = false;
        }
        // J toggles following. Leaving turns off PlayerFollow and the agent and turns the obstacle
        // back on; joining needs a selected player within 3 units and stores the vector from this
        // player to that player as the follow offset.
        if (Input.GetKeyUp("j")) {
            PlayerFollow script = GetComponent<PlayerFollow>();
            NavMeshAgent nav = GetComponent<NavMeshAgent>();
            NavMeshObstacle nob = GetComponent<NavMeshObstacle>();

            if (script != null && nav != null) {
                if (isJoined) {
                    script.enabled = false;
                    nav.enabled = false;
                    nob.enabled = true;
                    isJoined = false;
                    if (Core.activePlayer != null) {
                        Core.activePlayer = null;
                    }
                } else {
                    if (playerSelected != null && Vector3.Distance(playerSelected.transform.position, transform.position) <= 3f && !isJoined) {
                        pointman = playerSelected.PlayerName;
                        nob.enabled = false;
                        nav.enabled = true;
                        script.target = playerSelected.transform;
                        script.offset = playerSelected.transform.position - transform.position;
                        script.enabled = true;
                        isJoined = true;
                    }
                }
            }
        }
        /* Player Movement Prone to Joining another player.  Allow Breakoff with Player movement*/
        if (isBreakoff) {
            // Stops following once Movement reports sustained walking input, refreshes the HUD
            // icons and clears the active player; if a component is missing the catch runs before
            // isBreakoff is cleared, so the attempt repeats next frame.
            try {
                GetComponent<PlayerFollow>().enabled = false;
                GetComponent<NavMeshAgent>().enabled = false;
                isJoined = false;
                isBreakoff = false;
                hudDisplayScript.AssignDisplayIcons();

                if (Core.activePlayer != null) {
                    Core.activePlayer = null;
                }
            } catch {
                Debug.Log("Find catch for Abort Rubberband");
            }
        }

        /* Player Boat Teleport */
        if (Input.GetKeyUp("r") && isDriving) {
            // R while driving lifts the vehicle 2 units and shifts it by -2 on x and -1 on z, then
            // sets its rotation to Euler(0, 1, 0) times a 15 degree yaw, which leaves it level at
            // a 16 degree heading.
            IVehicle vehicle = Global.vehicles.GetVehicle(vehicleName);
            if (vehicle != null) {
                vehicle.GetTransform().position = vehicle.GetTransform().position + new Vector3(-2, 2, -1);
                vehicle.GetTransform().rotation = Quaternion.Euler(Vector3.up);
                vehicle.GetTransform().rotation = vehicle.GetTransform().rotation * Quaternion.Euler(0, 15, 0);
            }
        }

        /* Admin Toggler for pickup distance limits */
        if (Input.GetKeyDown(KeyCode.LeftControl)) {
            // leftControl mirrors the key.
            leftControl = true;
        }
        if (Input.GetKeyUp(KeyCode.LeftControl)) {
            leftControl = false;
        }

        /* Player Raycast classification */
        if (!IsPaused && !CameraSlave) {
            // Selections are cleared and recomputed only while unpaused and not camera-slaved;
            // otherwise they keep their last values.
            ResetRaycast();
            Raycast();
        }

        /* Gun Visibility */
        if (gun != null) {
            UpdateGunVisibility(gun.gameObject.activeSelf);
        }
        UpdateHandsUpAnimation(isHandsUp);

        // Camera pose stored each frame in the inherited MainCamPos and MainCamRot.
        MainCamPos = Global.cam.transform.position;
        MainCamRot = Global.cam.transform.rotation;

        ReadForCommandPanel();
        

    }

    /// <summary>
    /// M opens the command panel through ActionOpenCommandPanel, which also closes any open action
    /// menu.
    /// </summary>
    void ReadForCommandPanel() {

        if (Input.GetKeyDown(KeyCode.M)) {
            ActionOpenCommandPanel();
        }

    }

    /// <summary>
    /// Started by the Fire1 press that raises the weapon; 0.4 seconds later the 0.3 second aim
    /// delay has passed, so the shot fires if firerate is 0, firearms are enabled and rounds
    /// remain.
    /// </summary>
    IEnumerator IQuickFire () {
        yield return new WaitForSeconds( 0.4f );
        if (firerate == 0 && Global.firearmshot != 0 && Global.AvatarId > 2 && ammo > 0 && Time.time - aimingdelay >= 0.3f && Global.AvatarId < 7) {
            ShotEffect();
            lastShot = Time.time;
            gun.Shoot( true );
        }
        isMouseDown = true;
    }

    /// <summary>
    /// Both coroutines wait until isDriving or isPassenger actually changes, then refresh the HUD
    /// icons; if the state never changes they keep waiting.
    /// </summary>
    IEnumerator IOnEnterVehicle () {
        yield return new WaitUntil( () => (isDriving || isPassenger) );
        hudDisplayScript.AssignDisplayIcons();
    }

    IEnumerator IOnExitVehicle () {
        yield return new WaitUntil(() => (!isDriving && !isPassenger));
        hudDisplayScript.AssignDisplayIcons();
    }

    /// <summary>
    /// Detaches the rig root from its parent, enables the VRIK, SteamVR, height scaling and hand
    /// trigger activators, then waits a second before fetching the finger and gun tracker
    /// components.
    /// </summary>
    IEnumerator GetVRCharacterComponents () {
        playerIK.transform.parent.SetParent( null );
        playerIK.GetComponent<VRIKActivator>().enabled = true;
        playerIK.GetComponent<SteamVRActivator>().enabled = true;
        playerIK.GetComponent<ModelHeightScaler>().enabled = true;
        Avatar.GetComponent<HandTriggerActivator>().enabled = true;
        vrSwitcher = playerIK.GetComponent<VRControlSwitcher>();
        yield return new WaitForSeconds( 1 );
        fingerComponents = Avatar.GetComponent<FingerComponentManager>();

        gunTrackerBehaviour = Avatar.GetComponent<GunTrackerBehavior>();
    }

    /// <summary>
    /// Marks the player dead so Update does not call this again, fades the headset view to the
    /// grid, hands the body from IK to the Animator and plays the Dying state.
    /// </summary>
    void VR_Death ( ) {
        isDead = true;
        Debug.Log( "VR Character Died" );
        OpenVR.Compositor.FadeGrid( 1, true );
        playerIK.enabled = false;
        playerIK.GetComponent<VRIKActivator>().enabled = false;
        Animator anim = playerIK.GetComponent<Animator>();
        anim.enabled = true;
        anim.SetBool( "Dying", true );
    }

    /// <summary>
    /// Sets health to 4, lifts the fade, rebinds and disables the Animator to reset the pose, and
    /// re-enables the VRIK activator.
    /// </summary>
    void VR_Revive ( ) {
        Debug.Log( "VR Character Revived" );
        isDead = false;
        /* Revive through healing */
        Global.CurHealth = 4;
        OpenVR.Compositor.FadeGrid( 1, false );
        Animator anim = playerIK.GetComponent<Animator>();
        anim.Rebind();
        anim.enabled = false;
        playerIK.GetComponent<VRIKActivator>().enabled = true;
    }

    #region Drop Patient From List
    /// <summary>
    /// Called from the drop menu for one patient: unpauses, marks the patient dropped, drops it
    /// near the marker and moves the indicator to the spot DropPatientCalculated returns, then
    /// releases the in-use claim with "Closed".
    /// </summary>
    public void DropPatientFromList (PatientBase p) {
        MatchHudScreen();
        IsPaused = false;
        p.IsPickUp = false;
        PickupStatusMonitor.MonitorPickup(p);
        dropMenu.SetActive(false);
        main.UpdatePatientFollowDisplay(p, "drop");
        patientDropIndicator.UpdatePos(sfsMyPlayer.DropPatientCalculated(Id, p, PatDropMarker.transform.position, true));
        main.sfsMyPlayer.PatientInUse("Closed", p.Id, 0);
    }

    public void OnDropPatientClose() {
        MatchHudScreen();
        IsPaused = false;
    }
    #endregion

    #region Stop Treatment
    /// <summary>
    /// Sends an abort only while treating, with the health of Core.activePatient; the local
    /// treatment state is reset either way.
    /// </summary>
    public void StopAnyTreatment() {
        if (isTreating) {
            main.EnableAbortEndedDisplay();
            main.sfsMyPlayer.SFSRequest_AbortTreatmentEvent(treatingPID, Id, ongoingTID, Core.activePatient.CalculateHealth());
        }
        ResetTreatmentStatus();
    }
    #endregion

    #region Raycast Functionality

    /// <summary>
    /// Makes two casts from the screen centre. The masked one fills the selection fields and hover
    /// state; the unmasked one sets the drop point and reticle and decides isDroppableArea through
    /// early returns, so it ends true only when no panel, patient, player, vehicle, door or tarp
    /// was hit and the hit lies within the drop distance range.
    /// </summary>
    void Raycast() {
        center.x = Screen.width * 0.5f;
        center.y = Screen.height * 0.5f;
        Global.IEDSelected = 0;

        ray = Global.cam.ScreenPointToRay(center);

        // A door stays hovered (highlighted, and clickable by HandleClick) while it is looked at.
        if (doorSelected != null) doorSelected.interactableScript.OnUnHover();
        if (railwayDoorSelected != null) railwayDoorSelected.interactableScript.OnUnHover();

        if (Physics.Raycast(ray, out hit, RayDistance, interactableLayerMark)) {
            /* Door Raycast */
            if (hit.collider.transform.CompareTag("Door")) {
                // Door lookup tries the hit object, then its parents, then its children.
                doorSelected = hit.transform.gameObject.GetComponent<SimplifiedDoors>();
                if (doorSelected == null) {
                    doorSelected = hit.transform.gameObject.GetComponentInParent<SimplifiedDoors>();
                    if (doorSelected == null) {
                        doorSelected = hit.transform.gameObject.GetComponentInChildren<SimplifiedDoors>();
                    }
                }
            } else {
                doorSelected = null;
            }

            if (hit.collider.transform.CompareTag("RailwayDoor")) {
                railwayDoorSelected = hit.transform.gameObject.GetComponent<RailwayCarDoors>();
            } else {
                railwayDoorSelected = null;
            }

            if (doorSelected != null) doorSelected.interactableScript.OnHover();
            if (railwayDoorSelected != null) railwayDoorSelected.interactableScript.OnHover();


            /* Prop Literacy: */
            if (hit.collider.transform.root.gameObject.tag == "Tarp") {
                // Tarps are matched by their root's tag; selecting one blocks dropping and
                // publishes its triage colour.
                tarpSelected = hit.transform.root.gameObject;
                isDroppableArea = false;
                if (tarpSelected != null) {
                    Global.TarpColor = tarpSelected.GetComponent<HelixColor>().TriageColor();
                    Global.TarpSelected = true;
                }
            }

            /* Patient Raycast */
            if (hit.transform.root.gameObject.tag == "Patient") {
                // A patient hit sets the glance panel highlight and the HUD select flag; any other
                // hit clears both.
                patientSelected = hit.transform.root.GetComponentInChildren<PatientBase>();

                UIGlancePanel.currentHighlighted = patientSelected;

                /* Just set the current highlighted panel */
                hudScreen.isSelect = true;

            } else {

                UIGlancePanel.currentHighlighted = null;

                /* Reset hud back to default all the time */
                hudScreen.isSelect = false;
            }

            /* Vehicle Raycast */
            if (hit.transform.CompareTag("Vehicle") || hit.transform.CompareTag("Ship")) {
                // Vehicles and ships block dropping; a missing IVehicle is only logged.
                vehicleSelected = hit.transform.GetComponent<IVehicle>();
                isDroppableArea = false;

                if (vehicleSelected == null) Debug.Log("Vehicle select is null");

            } else {
                vehicleSelected = null;
                helicopterSelected = null;
            }

            /* Player Raycast */
            if (hit.collider.transform.tag == "Player") {
                // Hitting a player shows that player's patient display if within click distance.
                playerSelected = hit.transform.GetComponent<Player>();
                CheckPlayerDisplay(true);
            } else {
                playerSelected = null;
                CheckPlayerDisplay(false);
            }

            if (hit.transform.CompareTag("Interactable")) {
                interactableSelected = hit.transform.gameObject;
                isDroppableArea = false;
            } else {
                interactableSelected = null;
            }

            if (hit.transform.CompareTag("VehicleDoorIgnoreDist")) {
                otherInteractableSelected = hit.transform.gameObject;
            } else {
                otherInteractableSelected = null;
            }
        } else {

            // Nothing under the mask: every selection is cleared.
            UIGlancePanel.currentHighlighted = null;
            playerSelected = null;
            tarpSelected = null;
            vehicleSelected = null;
            patientSelected = null;
            doorSelected = null;
            CheckPlayerDisplay(false);
            interactableSelected = null;
            otherInteractableSelected = null;
            helicopterSelected = null;
        }


        if (Physics.Raycast(ray, out hit, RayDistance)) {
            // dropPoint updates for any hit, even one that then blocks dropping.
            dropPoint = hit.point;
            
            if (RayDistance > 30) {
                ReticleSpot = ray.GetPoint(30);
            } else {
                ReticleSpot = hit.point;
            }

            if (hit.transform.name == "hull" && dropPoint.x > -151 && dropPoint.x < 59.6 &&
                dropPoint.z > 98 && dropPoint.z < 102) {
                Global.HullTargeted = true;
            }

            // Looking at a ladder within one unit of it on both x and z starts climbing.
            if (hit.transform.tag == "Ladder" && Math.Abs(transform.position.x - hit.transform.position.x) < 1 && Math.Abs(transform.position.z - hit.transform.position.z) < 1) {
                isLookingAtLadder = true;
                isUsingLadder = true;
            }

            /* DONT DROP ON A PANEL or A PATIENT HULL */
            if (hit.transform.CompareTag("Patient Panel") || hit.transform.CompareTag("Patient")) {
                // Panels and patients block dropping and park the reticle 30 units out.
                isDroppableArea = false;
                ReticleSpot = ray.GetPoint(30);
                return;
            }

            /* Point teargas to object that doesnt have click distance limit */
            if (hit.transform.root.gameObject.tag == "IED" || hit.transform.root.gameObject.tag == "Vehicle") {
                // IEDs and vehicles count as selected for tear gas regardless of click distance.
                Global.IEDSelected = 1;
            }
            /* interactable selected */
            if (hit.transform.root.gameObject.tag == "PatrolPoint") {
                isRallySelected = true;
            }

            /* Check for Patient Selection */
            if (patientSelected != null) {
                // patientSelected came from the masked cast but the distance is the unmasked
                // hit's; at or beyond Global.ClickDistance the patient is deselected.
                if (hit.distance >= Global.ClickDistance) {
                    patientSelected = null;
                }
                isDroppableArea = false;
                return;
            }

            /* Check for Player Selection */
            if (playerSelected != null) {
                isDroppableArea = false;
                return;
            }

            /* Check for Vehicle, Door or Tarp Selection */
            if (hit.transform.CompareTag("Vehicle") || hit.transform.CompareTag("Door") || hit.transform.CompareTag("Tarp")) {
                // Vehicles, doors and tarps block dropping.
                isDroppableArea = false;
                return;
            }

            /* Check for Prop Literacy */
            if ((hit.transform.parent != null) && (hit.transform.parent.CompareTag("Tarp"))) {
                // So do objects whose direct parent is a tarp.
                isDroppableArea = false;
                return;
            }

            /* If not hitting a clickable item, check for a valid dropping distance */
            if (hit.distance <= Global.DropDistanceMax && hit.distance >= Global.DropDistanceMin) {
                // A hit at 4 units is droppable only if DropDistanceMin is at most 4 and
                // DropDistanceMax at least 4; outside that range isDroppableArea stays false from
                // ResetRaycast.
                isDroppableArea = true;
                return;
            }

        } else {  // if nothing hit... just hste drop point along the main ray decline
            // With no hit the reticle sits 30 units out and dropPoint keeps its last value.
            ReticleSpot = ray.GetPoint(30);
            ResetInfoScreens();
        }
    }

    /// <summary>
    /// Clears per-frame flags and the patient and player selections before Raycast; vehicle, door
    /// and interactable selections are left for Raycast to overwrite.
    /// </summary>
    private void ResetRaycast() {
        isDroppableArea = false;
        isLookingAtLadder = false;
        isRallySelected = false;
        patientSelected = null;
        playerSelected = null;
        Global.HullTargeted = false;
        tarpSelected = null;
        Global.TarpSelected = false;
        Global.TarpColor = "";
    }

    private void ResetInfoScreens() {

    }
    #endregion

    #region Button Functionality
    /// <summary>
    /// With no open patient panel the patient is picked up at once; otherwise the server is asked
    /// to close the panel and, if this player's treatment is running, the pickup waits for
    /// isCloseReady. The panel is captured first so the wait and the warning check use it even if
    /// Core.activePatientPanel changes.
    /// </summary>
    public void OnPickUp(PatientBase _p)
    {
        UIPanelManager activePanel = Core.activePatientPanel;

        if (_p == null)
        {
            return;
        }

        if (Core.activePatientPanel == null)
        {
            CloseOnPickup(_p);
            return;
        }
        else
        {
            if (Core.activePatientPanel.isMyTreatmentOngoing)
            {
                sfsMyPlayer.SFSRequest_TogglePatientPanel(_p.Id, Global.MyPlayer.Id, false, _p.CalculateHealth());
                StartCoroutine(ICloseOnPickup(_p, activePanel));
            }
            else
            {
                sfsMyPlayer.SFSRequest_TogglePatientPanel(_p.Id, Global.MyPlayer.Id, false, _p.CalculateHealth());

                CloseOnPickup(_p);
            }

            activePanel.closeHandler.CheckWarning(main, "disable", false);
        }

    }
    /// <summary>
    /// Picks up only if PatientAmountCheck allows another patient and Global.CurHealth is 4; it
    /// then marks the patient picked up, updates its glance panel, sends the pickup and claims the
    /// patient in this player's name.
    /// </summary>
    public void CloseOnPickup(PatientBase _p)
    {
        if (main.sfsMyPlayer.PatientAmountCheck(_p))
        {
            if (Global.CurHealth == 4)
            {
                _p.IsPickUp = true;
                PickupStatusMonitor.MonitorPickup(_p);

                if (_p.activeGlancePanel != null)
                {
                    _p.activeGlancePanel.CheckGlanceUnavailable(_p.IsPickUp);
                }

                main.sfsMyPlayer.PickupPatient(main.Id, _p.Id, _p.CalculateHealth());
                main.sfsMyPlayer.PatientInUse(Global.PlayerName, _p.Id, 0);
                main.UpdatePatientFollowDisplay(_p, "pickup");
            }
        }
    }

    /// <summary>
    /// Waits on the panel captured by OnPickUp, not on whatever panel is active later.
    /// </summary>
    IEnumerator ICloseOnPickup(PatientBase _p, UIPanelManager _activePatientPanel)
    {
        yield return new WaitUntil(() => _activePatientPanel.isCloseReady);
        CloseOnPickup(_p);

    }
    #endregion

    #region Player Command Panel Logic
    /// <summary>
    /// Any open action menu is asked to close first; the command panel opens only if that left no
    /// action menu, no patient panel is open and the player is on foot.
    /// </summary>
    public void ActionOpenCommandPanel() {

        if (Core.actionMenuActive != null) {
            Core.actionMenuActive.AttemptClose();
        }

        if (Core.actionMenuActive == null && Core.activePatientPanel == null && !isDriving && !isPassenger) {
            SetupCommandPanel();
            Core.activePatient = GetComponent<PatientBase>();
            activeCommandPanel.OpenPanel(UIPanelManager.ActivePanel.ACTION);
        }
    }

    public void SetupCommandPanel() {


        GameObject mainCam = GameObject.Find("Main Camera");
        // Placed 0.6 units in front of the object named "Main Camera"; its rotation is then
        // zeroed, and the current screen-centre ray is saved for the chosen command's targeting.
        activeCommandPanel = (Instantiate(commandPanelPrefab, (mainCam.transform.position + (mainCam.transform.forward * 0.6f)), mainCam.transform.rotation)).GetComponent<UIPanelManager>();
        Core.activeCommandPanel = activeCommandPanel;

        activeCommandPanel.transform.localEulerAngles = Vector3.zero;
        lastRefRay = Global.cam.ScreenPointToRay(center);
    }
    /// <summary>
    /// The command runs only while the command panel is open; the panel is destroyed first, and the
    /// coroutine waits for isCommandReady.
    /// </summary>
    public void ActionCommand(Core.Action action) {
        if (Core.activeCommandPanel != null) {
            StartCoroutine(IActionCommand(action));

            Destroy(Core.activeCommandPanel.gameObject);
            Core.activeCommandPanel = null;
            isCommandReady = true;
        }
    }

    /// <summary>
    /// Waits for the gate ActionCommand sets after destroying the panel. Shout and flag commands
    /// cast lastRefRay up to 25 units and do nothing on a miss; pickups need Global.CurHealth 4.
    /// Clearing isCommandReady at the end makes the next command wait again.
    /// </summary>
    IEnumerator IActionCommand(Core.Action action) {
        yield return new WaitUntil(() => isCommandReady);

        switch (action) {
            case Core.Action.CMD_LINE_UP:

                LineUpCommand();
                break;

            case Core.Action.CMD_PICKUP_UNINJURED:

                if (Global.CurHealth == 4)
                    sfsMyPlayer.PickupUninjured(Id);
                break;
            case Core.Action.CMD_PICKUP_WALKING_WOUNDED:

                if (Global.CurHealth == 4)
                    sfsMyPlayer.PickupWalkingWounded(Id);
                break;
            case Core.Action.CMD_RIBBON_WALKING_WOUNDED:

                sfsMyPlayer.RibbonWalkingWounded();
                break;
            case Core.Action.CMD_SHOUT:

                if (Physics.Raycast(lastRefRay, out hit, 25)) {
                    ShoutCommand(hit.point);
                }
                break;
            case Core.Action.FLAG_BLACK:

                if (Physics.Raycast(lastRefRay, out hit, 25)) {
                    // isGroundClear is set just before ActionSetFlag, which consumes it, so each
                    // cast places at most one flag.
                    isGroundClear = true;
                    ActionSetFlag("BLACK",hit.point);
                }
                break;
            case Core.Action.FLAG_RED:
                if (Physics.Raycast(lastRefRay, out hit, 25)) {
                    isGroundClear = true;
                    ActionSetFlag("RED", hit.point);
                }
                break;
            case Core.Action.FLAG_YELLOW:
                if (Physics.Raycast(lastRefRay, out hit, 25)) {
                    isGroundClear = true;
                    ActionSetFlag("YELLOW", hit.point);
                }
                break;
            case Core.Action.FLAG_GREEN:
                if (Physics.Raycast(lastRefRay, out hit, 25)) {
                    isGroundClear = true;
                    ActionSetFlag("GREEN", hit.point);
                }
                break;





        }
        isCommandReady = false;
    }
    #endregion
    #region UI CALLBACKS

    /// <summary>
    /// Maps each VR control choice to IK targets for head, hands and, for four trackers, feet.
    /// Setups with a separately tracked gun un-child it, the others re-child it, and two modes pick
    /// UMA targets when the activator reports UsingUMA. Every call ends unpaused with the HUD
    /// shown, even for an unknown action.
    /// </summary>
    private void OnVRControlsSelected( string action ) {
        Debug.Log(action);
        // Root Activator for 6 points of conection (Head, Root, 2 hands, 2 feet)
        if (action == VRControlsCommand.TWO_CONTROLERS) {
            // Switch the settings for 6 point contention
            if (playerIK.GetComponent<VRIKActivator>().UsingUMA) {
                vrSwitcher.SwitchControls( VRIKHandlerManager.Instance.UMA_Head, VRIKHandlerManager.Instance.UMA_LeftHandController, VRIKHandlerManager.Instance.UMA_RightHandController, null, null );
            } else {
                vrSwitcher.SwitchControls( VRIKHandlerManager.Instance.HeadTarget, VRIKHandlerManager.Instance.LeftArmControllerTarget, VRIKHandlerManager.Instance.RightArmControllerTarget, null, null );
            }
            gunTrackerBehaviour.ReChildGun();
            Global.vrState = VRControlState.TwoControllers;
        }
        // Root Activator for 1 Glove, 1 Controller, 1 Gun
        if (action == VRControlsCommand.ONE_GLOVE_ONE_CONTROLLER) {
            vrSwitcher.SwitchControls( VRIKHandlerManager.Instance.HeadTarget, VRIKHandlerManager.Instance.LeftArmTrackerTarget, VRIKHandlerManager.Instance.RightArmControllerTarget, null, null );
            gunTrackerBehaviour.ReChildGun();
            Global.vrState = VRControlState.OneGloveOneController;
        }
        // Root Activator for 1 Glove controller, 1 Gun tracker
        if (action == VRControlsCommand.ONE_GLOVE_ONE_GUN) {
            vrSwitcher.SwitchControls( VRIKHandlerManager.Instance.HeadTarget, VRIKHandlerManager.Instance.LeftArmTrackerTarget, VRIKHandlerManager.Instance.GunHandTarget, null, null );
            gunTrackerBehaviour.ReChildGun();
            Global.vrState = VRControlState.OneGloveOneGun;
        }
        // Root Activator for 2 Glove trackers, 1 Gun tracker
        if (action == VRControlsCommand.TWO_GLOVES_ONE_GUN) {
            if (playerIK.GetComponent<VRIKActivator>().UsingUMA) {
                vrSwitcher.SwitchControls( VRIKHandlerManager.Instance.UMA_Head, VRIKHandlerManager.Instance.UMA_LeftHandTracker, VRIKHandlerManager.Instance.UMA_RightHandTracker, null, null );
            } else {
                vrSwitcher.SwitchControls( VRIKHandlerManager.Instance.HeadTarget, VRIKHandlerManager.Instance.LeftArmTrackerTarget, VRIKHandlerManager.Instance.RightArmTrackerTarget, null, null );
            }
            gunTrackerBehaviour.UnChildGun();
            Global.vrState = VRControlState.TwoGlovesOneGun;
        }
        // Root Activator for 1 Glove controller, 1 Gun Controller
        if (action == VRControlsCommand.ONE_CONTROLLER_ONE_GUN) {
            vrSwitcher.SwitchControls( VRIKHandlerManager.Instance.HeadTarget, VRIKHandlerManager.Instance.LeftArmControllerTarget, VRIKHandlerManager.Instance.GunHandTarget, null, null );
            gunTrackerBehaviour.ReChildGun();
            Global.vrState = VRControlState.OneControllerOneGun;
        }
        // Root Activator for 4 Trackers, 1 Gun
        if (action == VRControlsCommand.FOUR_LIMB_TRACKERS_ONE_GUN) {
            vrSwitcher.SwitchControls( VRIKHandlerManager.Instance.HeadTarget, VRIKHandlerManager.Instance.LeftArmTrackerTarget, VRIKHandlerManager.Instance.RightArmTrackerTarget, VRIKHandlerManager.Instance.LeftLegTarget, VRIKHandlerManager.Instance.RightLegTarget );
            gunTrackerBehaviour.UnChildGun();
            Global.vrState = VRControlState.FourTrackersOneGun;
        }


        IsPaused = false;
        MatchHudScreen();
    }

    /// <summary>
    /// On: hides all own renderers, deactivates every object tagged Roof and remembers it. Off:
    /// shows own renderers and reactivates exactly the remembered roofs. Both set Global.GodMode
    /// and call GodModeUpdate before raising OnGodModeToggled.
    /// </summary>
    public void OnToggleGodMode(bool _toggle) {
        if (_toggle) {
            Global.GodMode = 1;
            GodModeUpdate(true);

            Renderer[] rs = GetComponentsInChildren<Renderer>(true);
            foreach (Renderer r in rs)
                r.enabled = false;

            GameObject[] roofs = GameObject.FindGameObjectsWithTag("Roof");
            foreach (GameObject go in roofs) {
                go.SetActive(false);
                DeactivatedObjects.Add(go);
                rs = go.GetComponentsInChildren<Renderer>(true);
                foreach (Renderer r in rs) {
                    r.enabled = true;
                }
            }

            if (OnGodModeToggled != null) {
                OnGodModeToggled(true);
            }
        } else {
            Global.GodMode = 0;
            GodModeUpdate(false);

            Renderer[] rs = GetComponentsInChildren<Renderer>(true);
            foreach (Renderer r in rs)
                r.enabled = true;

            // Iterates a copy, then clears the list, so a second off toggle restores nothing.
            foreach (GameObject go in DeactivatedObjects.ToArray()) {
                go.SetActive(true);
                rs = go.GetComponentsInChildren<Renderer>(true);
                foreach (Renderer r in rs) {
                    r.enabled = true;
                }
            }
            DeactivatedObjects.Clear();

            if (OnGodModeToggled != null) {
                OnGodModeToggled(false);
            }
        }
    }

    private void OnIEDselect(string action) {

    }

    /// <summary>
    /// "" or "Confirmed" clears the driving message and following flags; "Confirmed" with a vehicle
    /// resets it to spawn; "EVAC" drops each carried patient at the EVAC point. Every action ends
    /// unpaused with the HUD shown and delivery and EVAC cleared.
    /// </summary>
    public void OnDestinationSelect(string action) {
        if (action == "" || action == "Confirmed") {
            isSomeoneDrivingMES = false;
            arePatientsFollowing = false;
        }

        if (action == "Confirmed" && vehicleName != "none") {
            Global.vehicles.GetVehicle(vehicleName).getInCar.ResetVehicleToSpawn();
        }

        if (action == "EVAC") {
            for (int i = 0; i < PlayerPatientInventory.Count; i++) {
                sfsMyPlayer.DropPatient(Id, PlayerPatientInventory[i], Global.Locations.EVACPoint, PlayerPatientInventory[i].CalculateHealth());
            }
            EVACPAT = false;
        }

        if (action == "CANCEL") {
            EVACPAT = false;
        }

        IsPaused = false;
        MatchHudScreen();
        isDeliveringToHospital = false;
        EVACPAT = false;
    }

    public void OnDestinationClose() {

    }

    public void OnDestinationConfirm() {

    }

    /// <summary>
    /// Deposit sends every carried patient id to the vehicle; remove asks for as many as the player
    /// can still carry, so Global.maxPatientsPickup 4 while carrying 1 asks for 3. Any other string
    /// changes nothing but still unpauses.
    /// </summary>
    public void OnVehicleAddOrRemoveAllPatients(string _depost_OR_remove ) {
        vehicleSelected = Global.vehicles.GetVehicle(Global.MyPlayer.currentlySelectedVehicle);

        /* CLEAR PATIENTS TO LOAD LIST */
        patientsToLoad.Clear();

        switch (_depost_OR_remove ) {
            case "deposit":
                int[] patientsArr = new int[Global.MyPlayer.PlayerPatientInventory.Count];
                for (int i = 0; i < patientsArr.Length; i++) {
                    patientsArr[i] = PlayerPatientInventory[i].Id;
                }
                sfsMyPlayer.SFSRequest_AddPatientsToVehicle(Global.MyPlayer.Id, vehicleSelected.sfsVehicle.getName(), patientsArr);
                break;
            case "remove":
                int totalPossiblePatients = Global.maxPatientsPickup - PlayerPatientInventory.Count;

                sfsMyPlayer.SFSRequest_RemovePatientsFromVehicle(Id, vehicleSelected.sfsVehicle.getName(), totalPossiblePatients);
                break;
        }

        IsPaused = false;
        MatchHudScreen();
    }

    public void OnAmbClose() {
        IsPaused = false;
        MatchHudScreen();
    }
    #endregion

    #region Prop Literacy
    /// <summary>
    /// Throws a tarp at the last drop point with the player's rotation, only when the look point is
    /// droppable; the colour text is trimmed.
    /// </summary>
    void ThrowTarp(string colorLevel) {
        if (isDroppableArea == true) {

            Vector3 pos = dropPoint;
            Quaternion rotPos = transform.rotation;

            sfsMyPlayer.SendThrowTarp(pos, rotPos.eulerAngles, colorLevel.Trim());

        }
    }

    /// <summary>
    /// Places a flag at pos only while isGroundClear is set, and clears it, so one set gives one
    /// flag.
    /// </summary>
    void ActionSetFlag (string colorLevel, Vector3 pos) {
        if (isGroundClear) {
            Quaternion rotPos = transform.rotation;
            sfsMyPlayer.SendThrowTarp(pos, rotPos.eulerAngles, colorLevel.Trim());
            isGroundClear = false;
        }
    }

    /// <summary>
    /// Removes the selected tarp by its id and clears the tarp selection.
    /// </summary>
    void ActionRemoveFlag() {
        if (tarpSelected != null) {
            sfsMyPlayer.SendRemoveTarp(tarpSelected.GetComponent<HelixColor>().GetTarpID());
            tarpSelected = null;
            Global.TarpSelected = false;
            Global.TarpColor = "";
        }
    }
    #endregion

    #region Shoutout Command
    /// <summary>
    /// Patients within Global.CallDistance, triaged GREEN or WHITE and not held by a player
    /// (PlayerId 0) walk to POS. A patient qualifies when the line from the camera to one unit
    /// above it is clear, or when that line's first hit is a Patient or Player collider; the two
    /// checks cannot both pass, so each patient is sent at most once.
    /// </summary>
    private void ShoutCommand(Vector3 POS) {
        int length = Global.Patient.Patients.Count;
        PatientBase patient;
        for (int i = 0; i < length; i++) {
            patient = Global.Patient.Patients[i];
            if (Vector3.Distance(patient.transform.position, transform.position) <= Global.CallDistance) {
                if (!Physics.Linecast(Global.cam.transform.position, (patient.transform.position + new Vector3(0, 1, 0)))) {
                    if (patient.InstructorTriageLevel == "GREEN" || patient.InstructorTriageLevel == "WHITE") {
                        if (patient.PlayerId == 0) {
                            patient.Move(Id, POS, "shout");
                            sfsMyPlayer.PatientShout(Id, patient.Id);
                        }
                    }
                }
                RaycastHit hitTarget;
                if (Physics.Linecast(Global.cam.transform.position, (patient.transform.position + new Vector3(0, 1, 0)), out hitTarget)) {
                    if (hitTarget.collider.tag == "Patient" || hitTarget.collider.tag == "Player") {
                        if (patient.InstructorTriageLevel == "GREEN" || patient.InstructorTriageLevel == "WHITE") {
                            if (patient.PlayerId == 0) {
                                patient.Move(Id, POS, "shout");
                                sfsMyPlayer.PatientShout(Id, patient.Id);
                            }
                        }
                    }
                }
            }
        }
    }
    #endregion

    #region Drop Patients Option
    /// <summary>
    /// Drops each carried patient near the marker; the indicator ends at the last patient's spot.
    /// </summary>
    public void ActionDropAll() {
        foreach (PatientBase p in PlayerPatientInventory) {
            patientDropIndicator.UpdatePos(sfsMyPlayer.DropPatientCalculated(Id, p, PatDropMarker.transform.position, true));
            p.IsPickUp = false;
            PickupStatusMonitor.MonitorPickup(p);
        }
    }

    public void OnDropAll() {
        MatchHudScreen();
        IsPaused = false;
    }
    #endregion

    #region Line Up Command
    /// <summary>
    /// Each patient asks the map for its line and slot; those with a slot, within
    /// Global.CallDistance of the player and Global.MaxLineupDistance of the slot, triaged GREEN or
    /// WHITE and not held, walk to it. A map without MapLineUpPositions only logs.
    /// </summary>
    private void LineUpCommand() {
        if (MapLineUpPositions.instance == null) {
            Debug.LogError("No Map Line Up Positions Setup For This Map.");
            return;
        }

        int length = Global.Patient.Patients.Count;
        PatientBase patient;
        for (int i = 0; i < length; i++) {
            patient = Global.Patient.Patients[i];
            Vector3? lineUpPosition = MapLineUpPositions.instance.GetPatientLineUpPosition(patient.Line, patient.Slot);
            if (lineUpPosition.HasValue) {
                Vector3 target = lineUpPosition.Value;
                float playerDistance = Vector3.Distance(patient.transform.position, transform.position);
                float lineDistance = Vector3.Distance(target, patient.transform.position);
                if (playerDistance <= Global.CallDistance && lineDistance <= Global.MaxLineupDistance) {
                    if (patient.InstructorTriageLevel == "GREEN" || patient.InstructorTriageLevel == "WHITE") {
                        if (patient.PlayerId == 0) {
                            patient.Move(Id, target, "line_up");
                            sfsMyPlayer.PatientLineUP(Id, patient.Id);
                        }
                    }
                }
            }
        }
    }
    #endregion

    #region Click Handling
    /// <summary>
    /// A highlighted clickable takes the click. Otherwise, on foot and not joined, the click goes
    /// in order to vehicle doors, patient doors, a patient, an open action menu, the command panel,
    /// a player, a tarp, an interactable, a door, a railway door, then a drop; in a vehicle it
    /// leaves the vehicle.
    /// </summary>
    private void HandleClick() {
        if (Core.clickableHighlighted != null) {
            // A highlighted reference that now compares equal to null is cleared and handling
            // continues; a live one is selected and ends the click.
            if (Core.clickableHighlighted.Equals(null) || object.Equals(Core.clickableHighlighted, "null")) {
                Debug.LogError("Here");
                Core.clickableHighlighted = null;
            } else {
                Core.clickableHighlighted.Select();
                return;
            }
        }

        if (!Input.GetMouseButtonDown(0)) {
            return;
        }

        if (!isDriving && !isPassenger && !isJoined) {
            // The click ray is limited to Global.ClickDistance and the interactable layers.
            if (Physics.Raycast(Global.cam.ScreenPointToRay(center), out hit, Global.ClickDistance, interactableLayerMark)) {
                /* Vehicle doors */
                bool isVehicleDoor = hit.collider.transform.CompareTag("VehicleDoor");
                // VehicleDoor colliders must also be within click distance of the player;
                // VehicleDoorIgnoreDist ones only need the ray.
                if (isVehicleDoor || hit.collider.transform.CompareTag("VehicleDoorIgnoreDist")) {
                    if (isVehicleDoor && Vector3.Distance(hit.collider.gameObject.transform.position, transform.position) > Global.ClickDistance) {
                        return;
                    }

                    // Vehicles whose names start with X_ or XH need Global.FSpresent; without it
                    // the player gets an error, is paused, and no seat is requested.
                    if ((hit.transform.name.Substring(0, 2) == "X_" || hit.transform.name.Substring(0, 2) == "XH") && !Global.FSpresent) {
                        isQualifiedToDrive = false;
                        ClearScreen();
                        errorMenuScript.OpenErrorPanel(UnavailbleMenuManager.UseCase.VEHICLE_UNQUALIFIED);
                        IsPaused = true;
                    } else {
                        isQualifiedToDrive = true;
                    }

                    // Carrying patients blocks entering; a full vehicle (both driver and passenger
                    // requests fail) says so.
                    if (PlayerPatientInventory.Count != 0) {
                        arePatientsFollowing = true;
                        ClearScreen();
                        errorMenuScript.OpenErrorPanel(UnavailbleMenuManager.UseCase.VEHICLE_PATIENTS);
                        IsPaused = true;
                    } else if (isQualifiedToDrive && !Global.vehicles.addDriverRequest(hit.transform.name) && !Global.vehicles.addPassengerRequest(hit.transform.name)) {
                        Global.vehicleFullPlayers = true;
                        ClearScreen();
                        errorMenuScript.OpenErrorPanel(UnavailbleMenuManager.UseCase.VEHICLE_FULL);
                    }
                    // Started for every door click; it refreshes the icons once the player
                    // actually sits.
                    StartCoroutine(IOnEnterVehicle());
                    return;
                }

                /* Patient loading doors */
                if (hit.collider.transform.CompareTag("PatientDoor")) {
                    // The vehicle is the nearest ancestor tagged Vehicle or Ship, falling back to
                    // the root's name.
                    GameObject vehicleObject = FindParentWithTag(hit.collider.gameObject, "Vehicle", "Ship");
                    currentlySelectedVehicle = vehicleObject != null ? vehicleObject.transform.name : null;
                    if (currentlySelectedVehicle == null) {
                        currentlySelectedVehicle = hit.transform.root.name;
                    }

                    // The ambulance menu opens when there is something to move either way;
                    // otherwise a no-use error shows.
                    if (Global.vehicles.getSFSVehicle(Global.MyPlayer.currentlySelectedVehicle).getPatientCount() != 0 || Global.MyPlayer.PlayerPatientInventory.Count != 0) {
                        checkAmbulance = true;
                        IsPaused = true;
                        ClearScreen();
                        ambulanceMenu.SetActive(true);
                        return;
                    }

                    IsPaused = true;
                    ClearScreen();
                    errorMenuScript.OpenErrorPanel(UnavailbleMenuManager.UseCase.VEHICLE_NO_USE);
                    return;
                }
            }

            // A patient within click distance has its info passed to the medical module and a
            // server check sent; DBDoubleChecked continues when the answer comes.
            if (patientSelected != null) {
                if (Vector3.Distance(patientSelected.transform.position, transform.position) > Global.ClickDistance) {
                    return;
                }
                MedModule.PassPatientInfo(patientSelected);
                sfsMyPlayer.CheckPatientDB(patientSelected.Id);
                return;
            }

            // A click elsewhere closes an open action menu and does nothing else.
            if (Core.actionMenuActive != null) {
                Core.actionMenuActive.Close();
                return;
            }

            if (Core.activeCommandPanel != null) {
                if (Core.activeCommandPanel.panel == UIPanelManager.ActivePanel.ACTION) {
                    Core.activeCommandPanel.ClosePanel();
                }
            } else if (playerSelected != null) {
                // Clicking a player within reach opens the action menu above them.
                if (Vector3.Distance(playerSelected.transform.position, transform.position) > Global.ClickDistance) {
                    return;
                }
                OnPlayerClick(playerSelected);
            } else if (tarpSelected != null) {
                if (Vector3.Distance(tarpSelected.transform.position, transform.position) > Global.ClickDistance) {
                    return;
                }
                ActionRemoveFlag();
            } else if (interactableSelected != null) {
                interactableSelected.GetComponent<InteractableObject>().OnSelect();
            } else if (doorSelected != null) {
                // Doors only toggle while their interactable shows.
                if (doorSelected.interactableScript.show) {
                    doorSelected.ToggleDoor();
                }
            } else if (railwayDoorSelected != null) {
                if (railwayDoorSelected.interactableScript.show) {
                    railwayDoorSelected.ToggleDoor();
                }
            } else if (!isMouseDown && isDroppableArea) {
                /* Drop patients at the point the player is looking at */
                if (PlayerPatientInventory.Count == 1) {
                    // One carried patient is dropped at the look point and dropPoint becomes the
                    // calculated spot; with several, the drop menu opens paused.
                    PlayerPatientInventory[0].IsPickUp = false;
                    PickupStatusMonitor.MonitorPickup(PlayerPatientInventory[0]);
                    dropPoint = sfsMyPlayer.DropPatientCalculated(Id, PlayerPatientInventory[0], dropPoint, true);
                    main.sfsMyPlayer.PatientInUse("Closed", PlayerPatientInventory[0].Id, 0);
                    main.UpdatePatientFollowDisplay(PlayerPatientInventory[0], "drop");
                    PatDropMarker.SetActive(false);
                } else if (PlayerPatientInventory.Count > 1) {
                    IsPaused = true;
                    ClearScreen();
                    dropMenu.GetComponent<DropMenuManager>().SetPatients(PlayerPatientInventory);
                    dropMenu.SetActive(true);
                }
                isMouseDown = true;
                PatMarkerClear = false;
            } else if (Input.GetMouseButtonDown(0) && !isMouseDown && PatMarkerClear) {
                /* Drop patients at the drop marker */
                if (PlayerPatientInventory.Count == 1) {
                    // Reached only when the look point is not droppable; drops at the marker if
                    // the line to it is clear, or opens the drop menu for several patients.
                    PlayerPatientInventory[0].IsPickUp = false;
                    PickupStatusMonitor.MonitorPickup(PlayerPatientInventory[0]);
                    sfsMyPlayer.DropPatient(Id, PlayerPatientInventory[0], PatDropMarker.transform.position, PlayerPatientInventory[0].CalculateHealth());
                    main.sfsMyPlayer.PatientInUse("Closed", PlayerPatientInventory[0].Id, 0);
                    main.UpdatePatientFollowDisplay(PlayerPatientInventory[0], "drop");
                    PatDropMarker.SetActive(false);
                } else if (PlayerPatientInventory.Count > 1) {
                    IsPaused = true;
                    ClearScreen();
                    dropMenu.GetComponent<DropMenuManager>().SetPatients(PlayerPatientInventory);
                    dropMenu.SetActive(true);
                }
                isMouseDown = true;
            }
        } else if (isDriving || isPassenger) {
            /* Leave the vehicle */
            if (!Global.MyPlayer.isDeliveringToHospital) {
                // Leaving is blocked during hospital delivery; otherwise the matching seat is
                // released and IOnExitVehicle refreshes the icons after leaving.
                if (isDriving) {
                    Global.vehicles.removeDriverRequest(vehicleName);
                }
                if (isPassenger) {
                    Global.vehicles.removePassengerRequest(vehicleName, Global.MyUser.Id);
                }
                vehicleSelected = null;
                StartCoroutine(IOnExitVehicle());
            }
        }
    }

    /// <summary>
    /// Same follow setup as the J key but without its 3 unit limit; it also closes the action menu,
    /// records the active player and refreshes the icons.
    /// </summary>
    public void ActionJoinPlayer() {
        if (!isJoined) {
            pointman = playerSelected.PlayerName;
            GetComponent<NavMeshObstacle>().enabled = false;
            GetComponent<NavMeshAgent>().enabled = true;
            GetComponent<PlayerFollow>().target = playerSelected.transform;
            GetComponent<PlayerFollow>().offset = playerSelected.transform.position - transform.position;
            GetComponent<PlayerFollow>().enabled = true;
            isJoined = true;
            Core.actionMenuActive.Close();
            Core.activePlayer = playerSelected;
            hudDisplayScript.AssignDisplayIcons();
        }
    }

    /// <summary>
    /// Only players below Global.MaxHealth are turned into patients.
    /// </summary>
    public void ActionRescuePlayer() {
        if (playerSelected.CurrentHealth < Global.MaxHealth) {
            Global.MyPlayer.sfsMyPlayer.SFSRequest_ConvertPlayerToPatient(playerSelected.Id, playerSelected.PlayerName, playerSelected.AvatarIndex, playerSelected.transform.position, playerSelected.transform.eulerAngles);
        }
    }

    /// <summary>
    /// Opens one action menu at a time, parented to the clicked player 1.25 units above its origin
    /// at a fifth of its scale.
    /// </summary>
    private void OnPlayerClick(Player p) {
        if (Core.actionMenuActive == null) {
            Core.activePlayer = p;
            Core.actionMenuActive = Instantiate(actionMenuPlayerPrefab).GetComponent<UIActionMenu>();
            Core.actionMenuActive.transform.parent = p.transform;
            Core.actionMenuActive.transform.localPosition = new Vector3(0f, 1.25f, 0f);
            Core.actionMenuActive.transform.localScale = new Vector3(0.2f, 0.2f, 0.2f);
            Core.actionMenuActive.transform.localEulerAngles = Vector3.zero;
        }
    }

    /// <summary>
    /// Asks the server to open the patient's panel.
    /// </summary>
    private void OnPatientClick(PatientBase p) {
        sfsMyPlayer.SFSRequest_TogglePatientPanel(p.Id, Id, true, p.CalculateHealth());
    }

    private void OnInjuryClick() {

    }

    public void AssignInjuryVideo(Core.Action action, int region) {

    }

    public void ActionTreatment(PatientBase p) {

    }

    public void ResetTreatmentStatus() {
        ongoingTID = 0;
        treatingPID = 0;
        isTreating = false;
    }
    #endregion

    #region TakePatient

    /// <summary>
    /// Takes a patient another player holds: the patient is first placed through
    /// DropPatientCalculated for tempPlayerId, then the take menu opens paused with that player's
    /// name, and its buttons appear after one second.
    /// </summary>
    public void ActionTakePatient()
    {
        isTakingPatient = true;

        patientSelected.transform.position = main.sfsMyPlayer.DropPatientCalculated(tempPlayerId, patientSelected, patientSelected.transform.position, true);
        IsPaused = true;
        ClearScreen();
        patientFollowingMenu.SetActive(true);
        patientFollowingMenuPlayerText.text = GetPlayerById(tempPlayerId).GuestName.ToString();

        StartCoroutine(IEnablePatientFollowButtons());
    }

    /// <summary>
    /// Confirm picks the patient up for this player, shows the follow message and tells every
    /// simulation user.
    /// </summary>
    public void OnTakePatientConfirm()
    {
        patientFollowingMenu.SetActive(false);
        main.patientFollowingButtons.SetActive(false);
        MatchHudScreen();

        /* Set Game to PAUSE */
        IsPaused = false;

        main.sfsMyPlayer.PickupPatient(main.Id, patientSelected.Id, patientSelected.CalculateHealth());
        isTakingPatient = false;
        main.UpdatePatientFollowDisplay(patientSelected, "pickup");

        /* Send pickup walker message */
        SFSObject msg = new SFSObject();
        msg.PutUtfString("msg", "Action_Take_Patient");
        msg.PutUtfString("action", "confirm");
        msg.PutInt("acting_player_id", Global.PlayerId);
        msg.PutInt("other_player_id", tempPlayerId);
        msg.PutInt("patient_id", patientSelected.Id);

        Global.SendObjectMessageRequest_AllSimulationUsers(msg);
    }

    public void OnTakePatientCancel()
    {
        // Cancel sends the pickup for the other player, handing the patient back to them, then
        // tells every simulation user.
        main.sfsMyPlayer.PickupPatient(tempPlayerId, patientSelected.Id, patientSelected.CalculateHealth());
        patientFollowingMenu.SetActive(false);
        main.patientFollowingButtons.SetActive(false);
        MatchHudScreen();

        /* Set Game to PAUSE */
        IsPaused = false;

        isTakingPatient = false;

        /* Send pickup walker message */
        SFSObject msg = new SFSObject();
        msg.PutUtfString("msg", "Action_Take_Patient");
        msg.PutUtfString("action", "cancel");
        msg.PutInt("acting_player_id", Global.PlayerId);
        msg.PutInt("other_player_id", tempPlayerId);
        msg.PutInt("patient_id", patientSelected.Id);

        Global.SendObjectMessageRequest_AllSimulationUsers(msg);
    }

    public IEnumerator IEnablePatientFollowButtons()
    {
        yield return new WaitForSeconds(1);
        main.patientFollowingButtons.SetActive(true);
    }

    #endregion

    #region Patient Specific Functions
    /// <summary>
    /// Shows who started or stopped following and hides it after patientFollowingTimer; any other
    /// string does nothing. Each call starts its own timer, so with a 3 second timer, calls at 0
    /// and 2 seconds hide the second message at 3 seconds.
    /// </summary>
    public void UpdatePatientFollowDisplay(PatientBase patient, string pickup_OR_drop)
    {
        if (pickup_OR_drop == "pickup")
        {
            patientFollowingStatusDisplay.SetActive(true);
            patientFollowingPatientNameText.text = patient.DialogName.ToString();
            patientFollowStatementText.text = "is now following you";

            StartCoroutine(IEUpdatePatientFollowDisplay());
        }
        else if (pickup_OR_drop == "drop")
        {
            patientFollowingStatusDisplay.SetActive(true);
            patientFollowingPatientNameText.text = patient.DialogName.ToString();
            patientFollowStatementText.text = "stopped following you";
            StartCoroutine(IEUpdatePatientFollowDisplay());
        }
    }

    #endregion

    #region Tag Picker Panel 3D UI

    public void OpenTagPanel(PatientBase p) {
    }

    /// <summary>
    /// Stores the patient and tag ids in globals before SFSTagData.GetFLTAGData runs.
    /// </summary>
    public void OpenTagScreen(PatientBase p) {
        Global.currentpid = p.Id;
        Global.currenttagid = p.TagId;
        GetComponent<SFSTagData>().GetFLTAGData();
    }
    #endregion

    #region Timeout for DB Opener
    /// <summary>
    /// If DBTO is still set when the timer ends, unpauses and clears DBcheck; DBTO is cleared
    /// either way.
    /// </summary>
    IEnumerator DBCheckTimeOut(float timer1) {
        yield return new WaitForSeconds(timer1);
        if (DBTO) {
            IsPaused = false;
            MatchHudScreen();
            DBcheck = false;
        }
        DBTO = false;
    }
    #endregion

    #region Register DB check
    /// <summary>
    /// playerid is the patient's holder: 0 or this player opens the panel for the current
    /// patientSelected; anyone else brings up the error menu and the ids are kept for a take.
    /// </summary>
    public void DBDoubleChecked(int id, int playerid, int inuse) {

        if (playerid != 0 && playerid != Id) {
            tempId = id;
            tempPlayerId = playerid;
            tempInUseId = inuse;
            ClearScreen();
            errorMenu.SetActive(true);
            errorMenu.GetComponent<UnavailbleMenuManager>().OnOpen(UnavailbleMenuManager.UseCase.PATIENT_FOLLOWING);
            isPaused = true;
            return;
        }

        OnPatientClick(patientSelected);
    }
    #endregion

    #region Previous Tagging Implementation stuffs | Need These for the Button Functionality!

    void reloadTagScreen() {
       
    }

    /// <summary>
    /// Forces the green tag colour and clears responseReady before loading, so Update calls it once
    /// per response.
    /// </summary>
    private void loadtagnow() {
        Global.tagcolor = "green";
        Global.responseReady = false;
        GetComponent<LoadTag>().loadthetag();
    }

    void OnCloseTagRibbon(string cmd) {
       
    }

    /// <summary>
    /// Only reports when Global.printing is 1.
    /// </summary>
    public void PrintTearAways(string tearawayname) {
        if (Global.printing == 1) {
            Global.ShowMessage("Printing tear-away: " + tearawayname);
        }
    }

    #endregion

    #region Animations
    /// <summary>
    /// Forward or back input wins over sideways for the Direction value. The clip name follows the
    /// same order but needs health above 2, then falls to aiming, then a kneel at health 2 for
    /// AvatarId 4 to 6, then Idle. Legacy Animation components other than ones named M4 crossfade
    /// to that clip.
    /// </summary>
    void Animate() {

        /* Movement Animation */
        float Y = Input.GetAxis("Vertical");
        float X = Input.GetAxis("Horizontal");

        if (Y > 0) {
            ANIMdirection = 1; //forward
        } else if (Y < 0) {
            ANIMdirection = 2; //backward
        } else if (X > 0) {
            ANIMdirection = 4; //right  
        } else if (X < 0) {
            ANIMdirection = 3;  //left
        } else {
            ANIMdirection = 0;
        }
        PlayerAnimator.SetFloat("Speed", ANIMspeed);
        PlayerAnimator.SetInteger("Direction", ANIMdirection);

        if (Y > 0 && Global.CurHealth > 2) {
            CurrentAnimation = "WalkForward";

        } else if (Y < 0 && Global.CurHealth > 2) {
            CurrentAnimation = "WalkBack";

        } else if (Y == 0 && X != 0 && Global.CurHealth > 2) {
            CurrentAnimation = "WalkForward";
        } else if (isAiming && isArmed) {
            CurrentAnimation = "StandingAim";
        } else if (Global.CurHealth == 2 && Global.AvatarId > 3 && Global.AvatarId < 7) {
            CurrentAnimation = "YELLOW";
        } else {
            CurrentAnimation = "Idle";
        }


        if (AnimationComponent != null) {
            /* play yellow knelt standing aim for medics */

            AnimationComponent.CrossFade(CurrentAnimation);

            Animation[] anims = GetComponentsInChildren<Animation>();
            foreach (Animation anim in anims) {
                /* dont crossfade human skeleton with gun aiming when using atbp */
                if (anim.name != "M4") {
                    anim.CrossFade(CurrentAnimation);
                }
            }
        }
    }
    #endregion

    #region Movement
    void Movement() {
        // Running sets fixed speeds; walking adds walkAdj and floors both at 0.5, so walkAdj -2
        // gives 1.5 forward and 0.5 back.
        if (isRunning) {
            walkBackSpeed = 3.5f;
            walkSpeed = 6;
        } else {
            walkBackSpeed = 2.0f + walkAdj;
            walkSpeed = 3.5f + walkAdj;
            if (walkSpeed < 0.5f) {
                walkSpeed = 0.5f;
            }
            if (walkBackSpeed < 0.5f) {
                walkBackSpeed = 0.5f;
            }
        }





        // Admin speed overrides both speeds with 40 forward and 20 back.
        if (Global.Admin == 1) {
            if (Global.AdminSpeed == 1) {
                walkBackSpeed = 20f;
                walkSpeed = 40f;
                jumpStrength = jumpStrengthAdmin;
            } else {
                jumpStrength = jumpStrengthDefault;
            }
        } else if (Global.Admin == 0) {
            jumpStrength = jumpStrengthDefault;
        }


        mouse = new Vector3(Input.GetAxis("Mouse X"), Input.GetAxis("Mouse Y"), 0);
        fwd = Input.GetAxis("Vertical");
        bool jumper = Input.GetButtonDown("Jump");



        // The WalkSpeed button steps walkAdj by 0.5; walkSpeed here already includes the old
        // walkAdj, and the floor raises walkAdj so that their sum is at least 1.
        if (Input.GetButtonDown("WalkSpeed")) {
            if (Input.GetAxis("WalkSpeed") > 0) {
                walkAdj = walkAdj + 0.5f;
            } else {
                walkAdj = walkAdj - 0.5f;
            }

            if ((walkSpeed + walkAdj) < 1) {
                walkAdj = 1.0f - walkSpeed;
            }
        }



        if (!CameraSlave) {
            if (!Global.Oculus) {
                // Yaw sums Mouse X scaled by turnSpeed and time and wraps with %, which keeps the
                // sign, so -370 becomes -10. With Global.Oculus set, left turns are scaled by 1 -
                // turnAdj and right turns by 1 + turnAdj.
                turn += mouse.x * turnSpeed * Time.deltaTime;
            } else {
                if (mouse.x < 0) {
                    turn += mouse.x * turnSpeed * (1 - turnAdj) * Time.deltaTime;
                } else {
                    turn += mouse.x * turnSpeed * (1 + turnAdj) * Time.deltaTime;
                }
            }
            turn = turn % 360;

            look += mouse.y * lookSpeed * Time.deltaTime;
            look = Mathf.Clamp(look, -80, 80);



            // The boat and start adjust flags are one-shot: they add or subtract a reference yaw,
            // snap both rotations with no smoothing, and clear themselves.
            if (Global.BoatAdjustOff) {
                turn = turn + Vehicle.transform.rotation.eulerAngles.y;
                rotate = Quaternion.Euler(-look, turn, 0);
                lerpRotation = Quaternion.Euler(-look, turn, 0);

                Global.BoatAdjustOff = false;
            } else if (Global.BoatAdjustOn) {
                turn = turn - Vehicle.transform.rotation.eulerAngles.y;
                rotate = Quaternion.Euler(-look, turn, 0);
                lerpRotation = Quaternion.Euler(-look, turn, 0);

                Global.BoatAdjustOn = false;
            } else if (Global.StartAdjustOn) {
                turn = turn + Global.startrot.eulerAngles.y;
                rotate = Quaternion.Euler(-look, turn, 0);
                lerpRotation = Quaternion.Euler(-look, turn, 0);

                Global.StartAdjustOn = false;
            } else {
                rotate = Quaternion.Euler(-look, turn, 0);
                // Otherwise lerpRotation closes 10 * deltaTime of the gap each frame, about a
                // sixth at 60 frames per second.
                lerpRotation = Quaternion.Lerp(lerpRotation, rotate, 10 * Time.deltaTime);
            }

            vecRotation = lerpRotation.eulerAngles;

            if (!Global.Oculus) {
                transform.localRotation = Quaternion.Euler(0.0f, vecRotation.y, 0.0f);
            } else {
                transform.localRotation = Quaternion.Euler(0.0f, vecRotation.y, 0.0f);
            }


            // Pitch goes to the camera and yaw to the body; with Global.Oculus set, pitch changes
            // only while not aiming.
            if (!Global.Oculus) {
                Global.cam.transform.localRotation = Quaternion.Euler(vecRotation.x, 0, 0);
            } else if (!isAiming) {
                Global.cam.transform.localRotation = Quaternion.Euler(vecRotation.x, 0, 0);//can only tilt when not aiming!
            }
        }

        // Health below 3 stops walking, though turning still works.
        if (Global.CurHealth < 3) {
            walkBackSpeed = 0.0f;
            walkSpeed = 0.0f;
        }


        // Backward input uses the back speed for both forward and sideways motion.
        if (fwd < 0) {
            move = fwd * walkBackSpeed;
            strafe = Input.GetAxis("Horizontal") * walkBackSpeed;
        } else {
            move = fwd * walkSpeed;
            strafe = Input.GetAxis("Horizontal") * walkSpeed;
        }

        // On a ladder, motion is vertical at half the forward input with no gravity. God mode sets
        // fallSpeed to 0, and god mode with running flies vertically the same way; its 60 speed
        // only applies from the next frame, since move was already computed.
        if (isUsingLadder) {
            jump.y = 0;
            fallSpeed = 0;
            direction = (move / 2) * Vector3.up;
        } else {
            if (Global.GodMode == 1) {
                fallSpeed = 0;
            } else {
                fallSpeed = 50;
            }

            if (Global.GodMode == 1 && isRunning) {
                jump.y = 0;
                walkBackSpeed = 60f;
                walkSpeed = 60f;
                direction = (move / 2) * Vector3.up;
            } else {
                direction = transform.TransformDirection((move * Vector3.forward) + (strafe * Vector3.right));
            }
        }

        // Any movement while not looking at a ladder ends climbing.
        if (!isLookingAtLadder && direction.magnitude > 0) {
            isUsingLadder = false;
        }

        // One jump per press, only from the ground; releasing Jump rearms it.
        if (jumper && !isJumping && controller.isGrounded) {
            jump = Vector3.up * jumpStrength;
            isJumping = true;
        }

        // A landing ends the fall, so a long stand does not build speed for the next drop.
        if (controller.isGrounded && jump.y < 0) {
            jump.y = 0;
        }

        // Gravity adds one frame's fall every frame, including when grounded, so it keeps the
        // controller pressed to the ground; it is zero on ladders and in god mode.
        jump.y -= fallSpeed * Time.deltaTime;

        if (Input.GetButtonUp("Jump")) {
            isJumping = false;
        }

        // At 60 frames per second, 50 frames is under a second of holding forward or back while
        // joined.
        if (isJoined) {
            if (fwd != 0) {
                breakoffInt++;
                if (breakoffInt == 50) {
                    isBreakoff = true;
                }
            } else {
                breakoffInt = 0;
            }
        }
        // The move is skipped when the controller is disabled, but the pose updates are still
        // sent.
        if (controller.enabled) {
            controller.Move((direction + jump) * Time.deltaTime);
        }

        // Local and world pose, plus the gun target and GunType, are handed to the PlayerBase sync
        // calls every frame.
        LocalMoveUpdate(transform.localPosition, transform.rotation);
        MoveUpdate(transform.position, transform.rotation);
        if (gun != null) {
            GunMoveUpdate(GunAimSpot, GunType);
        }


    }

    public void updateMyPlayerPositionToSFS() {
        LocalMoveUpdate(transform.localPosition, transform.rotation);
        MoveUpdate(transform.position, transform.rotation);
    }


    /// <summary>
    /// Body yaw and position follow the VRIK root; while alive, head and hand targets and their
    /// offsets, finger targets, and the gun's hand and transform are passed on.
    /// </summary>
    void VRMovement() {
        if (playerIK != null) {
            transform.rotation = Quaternion.Euler(0, playerIK.transform.localRotation.eulerAngles.y, 0);
            transform.position = playerIK.transform.position;


            if (!isDead) {
                VRTargetUpdate(playerIK.solver.spine.headTarget.parent, playerIK.solver.rightArm.target.parent, playerIK.solver.leftArm.target.parent);
                VROffsetUpdate(playerIK.solver.spine.headTarget, playerIK.solver.rightArm.target, playerIK.solver.leftArm.target);

                if (fingerComponents != null) {
                    LeftFingersTarget = fingerComponents.LeftHand.GetFingerTargets();
                    RightFingersTarget = fingerComponents.RightHand.GetFingerTargets();
                }

                LocalMoveUpdate(transform.localPosition, transform.rotation);
                MoveUpdate(transform.position, transform.rotation);

                if (gun != null && gunTrackerBehaviour != null) {
                    GunHandIndex = (int)gun.GetComponent<GrabbableTrackedObject>().CurrentHandType;
                    GunMoveUpdate(gun.transform);
                    GunTracker = gunTrackerBehaviour.GunTracker;
                }
            }
        }
    }

    #endregion

    #region Other HUD Stuffs


    /// <summary>
    /// The skin is set before the early returns; the exit and error screens keep the active screen
    /// from drawing.
    /// </summary>
    void OnGUI() {
        /*Assigns GUI Skin*/
        if (Global.Skin != null)
            GUI.skin = Global.Skin;

        if (Global.ShowExit) {
            return;
        }

        if (Global.ShowErrorScreen) {
            return;
        }

        if (screen != null) {
            screen.Draw();
        }
    }

    /* Set coroutine to update and refresh the driving panel list */
    private IEnumerator UpdateInVehiclePatientDisplay(float timer) {
        // Sets the refresh flag every timer seconds while in a vehicle; if called before entering,
        // the loop ends at once, and each call adds another loop.
        while (isDriving || isPassenger) {
            yield return new WaitForSeconds(timer);
            hudScreen.refreshPatList = true;
        }
    }

    /* Method that is used to update patient display in red zone */
    public void InVehiclePatientDisplayRefresh(float timer) {
        StartCoroutine(UpdateInVehiclePatientDisplay(timer));
    }


    #endregion

    /// <summary>
    /// In FixedUpdate Time.deltaTime is the fixed step; at the default 0.02 seconds, 25 steps reach
    /// 0.5 and send. Resetting to 0 drops any excess.
    /// </summary>
    private void FixedUpdate() {
        if (isPauseData)
        {
            return;
        }
        dataSendCounter += Time.deltaTime;
        if (dataSendCounter >= dataSendRate) {
            SendData();
            dataSendCounter = 0;
        }
    }
  

    #region ShotEffects
    /// <summary>
    /// Casts from the gun barrel in VR, otherwise from the screen centre, with no length limit. A
    /// hit with rounds left costs one and broadcasts the impact, material and any player or patient
    /// struck; a miss or an empty magazine broadcasts only the origin and a hit type.
    /// </summary>
    public void ShotEffect() {
        Vector3 centerPoint;
        string materialString = "dirt";
        string hitType = "success";

        centerPoint = transform.position;
        Ray ray;

        if (Global.SteamVR) {
            ray = new Ray(gun.weaponTransformReference.position, gun.weaponTransformReference.forward);
        } else {
            ray = Global.cam.ScreenPointToRay(center);
        }

        RaycastHit hit;

        if (Physics.Raycast(ray, out hit, Mathf.Infinity) && ammo > 0) {
            ammo--;

            // Any tag other than Dirt starts as concrete, then metal, wood and water tags
            // override, so an untagged hit counts as concrete.
            if (hit.transform.tag != "Dirt") {
                materialString = "concrete";
            }
            
            if (hit.transform.tag == "Metal" || hit.transform.tag == "Vehicle" || hit.transform.tag == "Ship" || hit.transform.tag == "IED" || hit.transform.tag == "Roof"){
                materialString = "metal";
            }
            if (hit.transform.tag == "Wood") {
                materialString = "wood";
            }

			if (hit.transform.tag == "Water") {
				materialString = "water";
			}


            // The player is taken from the hit object only, the patient from anywhere under the
            // hit's root.
            playerShot = hit.transform.GetComponent<Player>();
            patientShot = hit.transform.root.GetComponentInChildren<PatientBase>();

            SFSObject sfso = new SFSObject();
            sfso.PutUtfString("msg", "ShotFired");
            sfso.PutUtfString("shooterName", Global.GuestName);

            if (playerShot != null) {
                sfso.PutInt("playershotid", playerShot.Id);
            } else {
                sfso.PutInt("playershotid", 0);
            }

            // A hit on a patient's UI panel does not count as a patient hit.
            if (patientShot != null && hit.transform.GetComponentInParent<UIPanelManager>() == null) {
                sfso.PutInt("patientshotid", patientShot.Id);
                sfso.PutUtfString("BodyPart", hit.transform.name);
                sfso.PutDouble("ShotDirectionX", ray.direction.x);
                sfso.PutDouble("ShotDirectionY", ray.direction.y);
                sfso.PutDouble("ShotDirectionZ", ray.direction.z);

                MLSpace.BodyColliderScript bodyCollider = hit.transform.GetComponent<MLSpace.BodyColliderScript>();
                if (bodyCollider != null) {
                    sfso.PutInt("BodyPartIndex", bodyCollider.index);
                }

                // Injuries are only applied to patients with no tag id that nobody is using.
                // Without a region marker on the hit part, a region from 1 to 6 is rolled, since
                // the int Random.Range excludes its upper bound; with one, that region's injury
                // marker is shown.
                if (patientShot.TagId == 0 && patientShot.PlayerIdusing == 0) {

                    BodyRegionIdentifier check = hit.transform.gameObject.GetComponent<BodyRegionIdentifier>();
                    BodyRegion tempbreg;
                    if (check == null) {
                        int tempval = UnityEngine.Random.Range(1, 7);
                        tempbreg = (BodyRegion)tempval;
                        sfso.PutInt("bodyRegion", (int)tempbreg);
                    } else {
                        tempbreg = hit.transform.gameObject.GetComponent<BodyRegionIdentifier>().Region;

                        AssignInjuryMarker(patientShot, (int) tempbreg);

                        sfso.PutInt("bodyRegion", (int)check.Region);
                    }

                    // A new injury is added only if the region has none; AnimValue -1 tells
                    // receivers none was added.
                    if (!patientShot.CheckInjuries((int)tempbreg)) {
                        MedicalModuleSync.InjuryBank tempInj = GetRandomInjuryForBodyRegion((int)tempbreg);

                        main.sfsMyPlayer.SFSRequest_AddInjuryEvent(patientShot.Id, Global.MyPlayer.Id, tempInj.injID, tempInj.bdID, patientShot.CalculateHealth());
						sfso.PutInt("AnimValue", tempInj.maxAnim);
					} else {
						sfso.PutInt("AnimValue", -1);
					}
                }
            } else {
                sfso.PutInt("patientshotid", 0);
            }

            sfso.PutDouble("bfpx", centerPoint.x);
            sfso.PutDouble("bfpy", centerPoint.y);
            sfso.PutDouble("bfpz", centerPoint.z);
            sfso.PutDouble("bhpx", hit.point.x);
            sfso.PutDouble("bhpy", hit.point.y);
            sfso.PutDouble("bhpz", hit.point.z);
            sfso.PutDouble("bhrx", hit.normal.x);
            sfso.PutDouble("bhry", hit.normal.y);
            sfso.PutDouble("bhrz", hit.normal.z);
            sfso.PutUtfString("hitmat", materialString);
            sfso.PutUtfString("hittype", hitType);

            Global.SendObjectMessageRequest_AllSimulationUsers(sfso);

        } else {

            // A miss with rounds left costs one and reports air. With none, the first call after
            // the reload starts reports reloading and clears isReloadRequired, later ones report
            // ammoempty; an empty magazine takes this branch even when the ray hits.
            if (ammo > 0) {
                hitType = "air";
                ammo--;
            } else {
                if (isReloadRequired == false) {
                    hitType = "ammoempty";
                } else {
                    hitType = "reloading";
                    isReloadRequired = false;
                }
            }

            SFSObject sfso = new SFSObject();
            sfso.PutUtfString("msg", "ShotFired");

            sfso.PutDouble("bfpx", centerPoint.x);
            sfso.PutDouble("bfpy", centerPoint.y);
            sfso.PutDouble("bfpz", centerPoint.z);
            sfso.PutUtfString("hittype", hitType);
            sfso.PutUtfString("shooterName", Global.GuestName);

            Global.SendObjectMessageRequest_AllSimulationUsers(sfso);
        }
    }

    /// <summary>
    /// Regions 1 to 6 map to the head, torso, left arm, right arm, left leg and right leg markers;
    /// other values do nothing, and a patient without InjuryMarkerHandler only logs.
    /// </summary>
    public void AssignInjuryMarker(PatientBase patient, int region) { 
        try {
            switch (region) {
                case 1: patient.GetComponentInParent<InjuryMarkerHandler>().marker_head.SetActive(true);
                    break;
                case 2: patient.GetComponentInParent<InjuryMarkerHandler>().marker_torso.SetActive(true);
                    break;
                case 3: patient.GetComponentInParent<InjuryMarkerHandler>().marker_armLeft.SetActive(true);
                    break;
                case 4: patient.GetComponentInParent<InjuryMarkerHandler>().marker_armRight.SetActive(true);
                    break;
                case 5: patient.GetComponentInParent<InjuryMarkerHandler>().marker_legLeft.SetActive(true);
                    break;
                case 6: patient.GetComponentInParent<InjuryMarkerHandler>().marker_legRight.SetActive(true);
                    break;
            }
        } catch {
            Debug.Log("These Patients Prefab are not set up for interactiion! DO NOT TOUCH!");
        }
    }


    //For injury instructor to shoot the patient
    public void MedShootPat(int targetPatID) {

        // Draws regions 1 to 6 without replacement until one without an injury is found, then
        // applies a random InjBank injury for it locally; once all six are drawn it gives up.
        PatientBase tempPat = Global.Patient.GetPatientById(targetPatID);
        bool rollingforaninjury = true;
        List<int> randomizedregion = new List<int>();
        randomizedregion.Add(1);
        randomizedregion.Add(2);
        randomizedregion.Add(3);
        randomizedregion.Add(4);
        randomizedregion.Add(5);
        randomizedregion.Add(6);

        while (rollingforaninjury) {
            //If the list is empty then no more rolling and just leave the damn func
            if (randomizedregion.Count != 0) {
                //Use the above lists to get a random region and then remove it so we dont pick it again
                int selectArrayPos = UnityEngine.Random.Range(0, randomizedregion.Count); //random pos of a list
                // Removing the drawn entry means each region is tried at most once, so the loop
                // runs at most six times.
                int tempRegion = randomizedregion[selectArrayPos]; //body region based on said pos
                randomizedregion.RemoveAt(selectArrayPos);

                if (!tempPat.CheckInjuries(tempRegion)) {
                    List<MedicalModuleSync.InjuryBank> tempInjBankmed = new List<MedicalModuleSync.InjuryBank>();
                    foreach (MedicalModuleSync.InjuryBank ib in InjBank) {
                        if (ib.bdID == tempRegion) {
                            tempInjBankmed.Add(ib);
                        }
                    }

                    MedicalModuleSync.InjuryBank tempInj = tempInjBankmed[UnityEngine.Random.Range(0, tempInjBankmed.Count)];
                    tempPat.AddEventToPatient(PatientBase.EventType.INJURY, Global.PlayerId, tempInj.injID, "Inj", DateTime.Now, 
                        tempInj.desc, tempInj.bdID, tempInj.bleedRate, 0.0F, tempInj.maxAnim, tempInj.maxVerb, tempInj.maxEye, tempInj.maxMotor);

                    //Stops the loop if we found an injury to apply
                    rollingforaninjury = false;
                }
            } else { /*No more injuries were detected, we likely have applied 6 injuries already*/
                rollingforaninjury = false;
            }
        }
    }

    public void AssignInjury(int _pID, int _injID) {

        // The last InjBank entry with a matching injID wins; if none match, the newly constructed
        // entry is applied.
        PatientBase tempPat = Global.Patient.GetPatientById(_pID);

        MedicalModuleSync.InjuryBank tempInj = new MedicalModuleSync.InjuryBank();
        foreach (MedicalModuleSync.InjuryBank ib in main.InjBank) {
            if (ib.injID == _injID) {
                tempInj = ib;
            }
        }

        tempPat.AddEventToPatient(PatientBase.EventType.INJURY, Global.PlayerId, tempInj.injID, "Inj", DateTime.Now,
                       tempInj.desc, tempInj.bdID, tempInj.bleedRate, 0.0F, tempInj.maxAnim, tempInj.maxVerb, tempInj.maxEye, tempInj.maxMotor);

    }

    public void AssignTreatment(int _pID, int _tID) {
        // The last treatment with a matching tID wins.
        PatientBase tempPat = Global.Patient.GetPatientById(_pID);

        MedicalModuleSync.Treatments tempTreat = null;
        foreach (MedicalModuleSync.Treatments t in main.MedModule.TreatmentTable) {
            if (_tID == t.tID) {
                tempTreat = t;
            }
        }

        tempPat.AddEventToPatient(PatientBase.EventType.TREATMENT, Global.PlayerId, tempTreat.tID, "Treat", DateTime.Now, 
            tempTreat.name, tempTreat.bdID, tempTreat.rate, tempTreat.bleedEff, tempTreat.maxAnim, 
            tempTreat.maxVerb, tempTreat.maxEye, tempTreat.maxMotor);
    }

    public MedicalModuleSync.InjuryBank GetRandomInjuryForBodyRegion(int bodyRegion) {
        // Uniform pick among the entries for the region.
        List<MedicalModuleSync.InjuryBank> collectioner = new List<MedicalModuleSync.InjuryBank>();
        foreach (MedicalModuleSync.InjuryBank ib in InjBank) {
            if (ib.bdID == bodyRegion) {
                collectioner.Add(ib);
            }
        }
        return collectioner[UnityEngine.Random.Range(0, collectioner.Count)];
    }

	/// <summary>
	/// Broadcasts a hit on this player at its own position, with no hit point, normal or ray; ammo
	/// is untouched.
	/// </summary>
	public void ShotSelf() {
		Vector3 centerPoint;
		string materialString = "dirt";
		string hitType = "success";

		centerPoint = transform.position;

		SFSObject sfso = new SFSObject();
		sfso.PutUtfString("msg", "ShotFired");
		sfso.PutUtfString("shooterName", Global.GuestName);

		sfso.PutInt("playershotid", Global.PlayerId);
		sfso.PutInt("patientshotid", 0);
		sfso.PutDouble("bfpx", centerPoint.x);
		sfso.PutDouble("bfpy", centerPoint.y);
		sfso.PutDouble("bfpz", centerPoint.z);
		sfso.PutUtfString("hitmat", materialString);
		sfso.PutUtfString("hittype", hitType);
		Global.SendObjectMessageRequest_AllSimulationUsers (sfso);
    }

    /// <summary>
    /// Plays the last received shot from the Simulation statics. World hits spawn an impact prefab
    /// by material; hits on someone else spawn blood and, for patients with a ragdoll and a bone
    /// index, start a ragdoll when patientMaxAnim is 1 or a hit reaction otherwise. Being hit drops
    /// carried patients and plays selfhit. Clearing FIRED makes each shot play once.
    /// </summary>
    public void SERVERShotEffect() {

        if (Simulation.HitType == "success") { //SHOT HIT SOME GEO

            if (Simulation.playershotId == 0 && Simulation.patientshotId == 0) {
                if (Simulation.HitMat == "dirt") {
                    Instantiate(dirtPrefab).transform.position = Simulation.bullethit;
                }

                if (Simulation.HitMat == "metal") {
                    Instantiate(sparkPrefab).transform.position = Simulation.bullethit;
                }

                if (Simulation.HitMat == "concrete") {
                    Instantiate(concretePrefab).transform.position = Simulation.bullethit;
                }

                if (Simulation.HitMat == "wood") {
                    Instantiate(woodPrefab).transform.position = Simulation.bullethit;
                }

                if (Simulation.HitMat == "water") {
                    Instantiate(waterPrefab).transform.position = Simulation.bullethit;
                }

            }


            if (Simulation.playershotId != 0 || Simulation.patientshotId != 0) { // SHOT HIT SOMEBODY
                if (Simulation.playershotId != Global.PlayerId) {
                    GameObject Blood = Instantiate(bloodPrefab);
                    Blood.transform.position = Simulation.bullethit;
                    Blood.transform.rotation = Quaternion.LookRotation(Simulation.bullethitROT);

                    if (Simulation.patientshotId != 0) {
                        MLSpace.RagdollManager r = Global.Patient.GetPatientById(Simulation.patientshotId).GetComponentInChildren<MLSpace.RagdollManager>(true);
                        if (r != null && Simulation.bulletHitObjectIndex != -1) {
                            r.enabled = true;
                            MLSpace.BodyColliderScript bodyCollider = r.RagdollBones[Simulation.bulletHitObjectIndex].GetComponent<MLSpace.BodyColliderScript>();
                            int[] tempArray = new int[] { bodyCollider.index };
                            if (Simulation.patientMaxAnim == 1) {
                                r.startRagdoll(tempArray, Simulation.bulletDirection * bulletForce);
                            } else {
                                r.startHitReaction(tempArray, Simulation.bulletDirection * bulletForce);
                            }
                        }
                    }
                }
            }

            if (Simulation.playershotId == Global.PlayerId) {

                if (PlayerPatientInventory.Count > 0) {
                    DropAllPatientsWhereTheyAre();
                }
                AudioSource.PlayClipAtPoint(selfhit, Simulation.bullethit);
            }




        } else if (Simulation.HitType == "air") { //SHOT INTO THE AIR BECAUSE ITS MISSING


        } else if (Simulation.HitType == "ammoempty") { //OUT OF AMMO
            AudioSource.PlayClipAtPoint(outofammo, Simulation.shotfired);

        } else if (Simulation.HitType == "reloading") { //RELOADING
            AudioSource.PlayClipAtPoint(reloading, Simulation.shotfired);
        }

        Simulation.FIRED = false;
        this.patientShot = null;
        this.playerShot = null;
    }
    #endregion

    #region Helper Methods

    /// <summary>
    /// Linear search; returns null when no player has the id.
    /// </summary>
    public Player GetPlayerById(int id) {
        int i = 0;
        int l = Global.Players.Count;
        Player player = null;
        for (i = 0; i < l; i++) {
            Player p = Global.Players[i];
            if (p.Id == id) {
                player = p;
                break;
            }
        }
        return player;
    }

    /// <summary>
    /// Reparents the eye anchors under the alignment cylinder and sets its head bone; a missing
    /// object ends quietly in the catch.
    /// </summary>
    private void AlignOculus() {
        try {
            GameObject oculusAlign = GameObject.Find("AlignmentCylinder");
            GameObject LeftEyeAnchorr = GameObject.Find("LeftEyeAnchor");
            GameObject CenterEyeAnchorr = GameObject.Find("CenterEyeAnchor");
            GameObject RightEyeAnchorr = GameObject.Find("RightEyeAnchor");

            LeftEyeAnchorr.transform.parent = oculusAlign.transform;
            CenterEyeAnchorr.transform.parent = oculusAlign.transform;
            RightEyeAnchorr.transform.parent = oculusAlign.transform;

            GameObject cameraMount = GameObject.Find("CameraMount");
            oculusAlign.GetComponent<HeadFollower>().headBone = cameraMount.transform;
        } catch {
        }
    }

    public void RetakeVitals() {
            patientSelected.GetInfo();
    }

    /// <summary>
    /// With three points the order is 0, 1, 2, 0; an empty list does nothing.
    /// </summary>
    private void GotoNextPoint() {
        if (PatrolPoints.Count == 0) {
            return;
        }
        NavPlayer.destination = PatrolPoints[NextPatPoint].transform.position;
        NextPatPoint = (NextPatPoint + 1) % PatrolPoints.Count;
    }

    /// <summary>
    /// Each carried patient is dropped where it stands; an exception stops the rest and is logged.
    /// </summary>
    public void DropAllPatientsWhereTheyAre() {
        try {
            foreach (PatientBase p in PlayerPatientInventory) {
                p.IsPickUp = false;
                PickupStatusMonitor.MonitorPickup(p);
                p.transform.position = sfsMyPlayer.DropPatientCalculated(Id, p, p.transform.position, true);
            }
        } catch (Exception e) {
            Debug.Log("MyPlayer.DropAllPatientsWhereTheyAre() error: " + e);
        }
    }
    #endregion
    #region UI Raycasting

    /// <summary>
    /// Four casts along one screen-centre ray, each up to Global.ClickDistance with its own mask:
    /// clickables, sub panels, patient panels, then scrollables. The scrollable cast comes last so
    /// it can reuse the patient panel the third cast found, and the scrollbar is only chosen when
    /// scrolling starts.
    /// </summary>
    private void UIRaycast() {
        center.x = Screen.width * 0.5f;
        center.y = Screen.height * 0.5f;

        Ray ray = Global.cam.ScreenPointToRay(center);
        /* NONE Panel UI Cast */
        if (Physics.Raycast(ray, out hit, Global.ClickDistance, UILayerMask)) {
            if (hit.collider.transform.CompareTag("Clickable")) {
                Core.HighlightClickable(hit.collider.GetComponent<IClickable>());
            } else {
                Core.UnhighlightClickable();
            }
        } else {
            Core.UnhighlightClickable();
        }


        /* PANEL UI Cast */
        if (Physics.Raycast(ray, out hit, Global.ClickDistance, UILayerMask2)) {
            if (hit.collider.transform.CompareTag("Panel")) {
                activeSubPanel = hit.collider.GetComponent<UIPanelHandler>();
                if (activeSubPanel != null) {
                    activeSubPanel.Highlight();
                }
            } else {
                if (activeSubPanel != null) {
                    activeSubPanel.Unhighlight();
                }
            }
        } else {
            if (activeSubPanel != null) {
                activeSubPanel.Unhighlight();
            }
        }

        /* PATIENT PANEL UI Cast */
        if (Physics.Raycast(ray, out hit, Global.ClickDistance, UILayerMask4)) {
            if ((hit.collider.transform.CompareTag("Patient Panel"))) {
                Core.activePatientPanel = hit.collider.gameObject.GetComponentInParent<UIPanelManager>();
                if (!hudScreen.isPanelSelect) {
                    hudScreen.isPanelSelect = true;
                }
            } else {
                Core.activePatientPanel = null;
                if (hudScreen.isPanelSelect) {
                    hudScreen.isPanelSelect = false;
                }
            }
        } else {
            Core.activePatientPanel = null;
            if (hudScreen.isPanelSelect) {
                hudScreen.isPanelSelect = false;
            }
        }

        /* SCROLLABLE UI Cast */
        if (Physics.Raycast(ray, out hit, Global.ClickDistance, UILayerMask3)) {
            if (hit.collider.transform.CompareTag("Scrollable")) {
                if (!isScrolling) {
                    isScrolling = true;

                    if (Core.activePatientPanel != null) {
                        activeScrollbar = Core.activePatientPanel.contentScroll;
                    } else {

                        // Without an active patient panel, the panel above the scrollable collider
                        // supplies the scrollbar.
                        Core.activePatientPanel = hit.collider.gameObject.GetComponentInParent<UIPanelManager>();
                        activeScrollbar = Core.activePatientPanel.contentScroll;
                    }
                }
            } else if (isScrolling) {
                isScrolling = false;
                activeScrollbar = null;
            }
        } else if (isScrolling) {
            isScrolling = false;
            activeScrollbar = null;
        }
    }
    #endregion

    #region Coroutine Declarations

    private IEnumerator IEUpdatePatientFollowDisplay()
    {
        // Hides the status once patientFollowingTimer seconds have passed.
        yield return new WaitForSeconds(patientFollowingTimer);
        patientFollowingStatusDisplay.SetActive(false);
    }

    #endregion

    #region Misc Callbacks
    public void OnStartRubberband() {

    }
    public void OnEndRubberband() {

    }
    #endregion

    #region Abort Treatment
    //Warning Display
    public void EnableAbortWarningDisplay() {
        treatmentAbortWarningDisplay.SetActive(true);
    }

    public void DisableAbortWarningDisplay() {
        treatmentAbortWarningDisplay.SetActive(false);
    }

    //Window pops up over IVs to inform the user the treatment ended
    public void EnableAbortEndedDisplay() {
        // Shown for one second, then hidden by its coroutine.
        treatmentAbortedNoticeDisplay.SetActive(true);
        StartCoroutine(IDisableTreatmentEndedDisplay());
    }

    private IEnumerator IDisableTreatmentEndedDisplay() {
        yield return new WaitForSeconds(1);
        treatmentAbortedNoticeDisplay.SetActive(false);
    }
    #endregion

    #region Panel Closed UI Notice
    public void EnablePanelClosedDisplay() {
        // Shown for one second, then hidden by its coroutine.
        panelClosedNoticeDisplay.SetActive(true);
        StartCoroutine(IDisablePanelClosedDisplay());
    }

    private IEnumerator IDisablePanelClosedDisplay() {
        yield return new WaitForSeconds(1);
        panelClosedNoticeDisplay.SetActive(false);
    }
    #endregion

    #region Player Display Updater
    /// <summary>
    /// Shows a player's patient display only while that player is within click distance; false
    /// always hides it.
    /// </summary>
    private void CheckPlayerDisplay(bool isDisplaying) {
        if (isDisplaying) {
            if (playerSelected != null) {
                if (Vector3.Distance(playerSelected.transform.position, transform.position) <= Global.ClickDistance) {
                    playersPatientsDisplayScript.playerRef = playerSelected;
                    playersPatientsDisplayScript.gameObject.SetActive(true);
                } else {
                    playersPatientsDisplayScript.playerRef = null;
                    playersPatientsDisplayScript.gameObject.SetActive(false);
                }
            }
        } else {
            playersPatientsDisplayScript.playerRef = null;
            playersPatientsDisplayScript.gameObject.SetActive(false);
        }
    }
    #endregion

    #region HUD Display Updater
    /// <summary>
    /// One-way: once health drops below the maximum the injured display shows and stays, even after
    /// healing.
    /// </summary>
    private void CheckIsPlayerInjured() {
        if (!isInjured) {
            if (Global.CurHealth < Global.MaxHealth) {
                playerInjuredDisplay.SetActive(true);
                isInjured = true;
            }
        }
    }
    #endregion

    #region Patient Glance Panel Management

    public void CheckLockedPatientsOnPanelOpen ( )
    {

    }

    public void UpdateActivePatientGlancePanels (PatientBase p ) {

    }
    #endregion

    public void RubberBand(PatientBase patientSelected)
    {

    }

    public void CheckAbortTreatment(PatientBase patientSelected)
    {

    }

    /// <summary>
    /// P resets every patient's pickup flag, then calls DEBUG_SetPatientInventoryIsPickUp(true).
    /// </summary>
    public void DEBUG_ResetPatientIsPickup() {

        if (Input.GetKeyDown(KeyCode.P)) {
            foreach (PatientBase item in Global.Patient.Patients) {
                item.IsPickUp = false;
                PickupStatusMonitor.MonitorPickup(item);
            }
            Debug.Log("Patients in Global set to " + false);

            DEBUG_SetPatientInventoryIsPickUp(true);
        }

    }
}
