using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using MLSpace;
using Sfs2X.Entities.Data;

/// <summary>
///	This is a also a base Patient class, except that it uses a MedMath component to determine what the condition of
///	the patient is, polled once per second.
///
///	This way, game can query for the condition of the patient without running MedMath over and over.
/// </summary>
public class SimplePatient : PatientBase
{
    /// <summary>
    ///	Set to false when you don't want the Update() running, e.g. to freeze this patient ala Freeze Frame
    /// </summary>
    private bool update = true;
    
    /// <summary>
    /// Which tag you're talking about?
    /// You got a tag, you got a ribbon, you got a tag, you got a ribbon...
    /// </summary>
    private Tag triageTag;
    private Ribbon ribbon;

    /// <summary>
    /// Is he walking or not? Should he?
    /// He should not be walking with these tough economic times. We're all in this together.
    /// </summary>
    public bool isWalking;

    /// <summary>
    /// handsup - true while executing button's "hands up" (I'm scared) function
    /// </summary>
    private bool handsup = false;

    /// <summary>
    /// Is he moving? In which direction?
    /// Not physically, that is. Virtual movements go ahead.
    /// </summary>
    private bool moving;

    private bool isForcedMove;

    private bool shout;

    private bool lineUp;

    private Vector3 movetarget = Vector3.zero;

    /// <summary>
    /// Where was this guy in our previous estimate?
    /// </summary>
    private Vector3 pastpos = Vector3.zero;

    /// <summary>
    /// Is the AI controller (Fuzzy Logic, BT) actually active?
    /// </summary>
    private bool aistatus;

    private bool lowhealth;

    /// <summary>
    /// how much blood has this patient lost (percentage-wise)
    /// </summary>
    public double PercOfBloodLoss = 0.0;

    public GameObject BloodBar;

    private bool bloodbaractive = false;

    private float curSpeed;

    private Vector3 previousPosition;

    [SerializeField]
    private GameObject tagObj;

    public bool dropPending = false;
    public int dropPendingCountThreshold = 60;

    /// <summary>
    /// How many times in this round of checks?
    /// e.g. how many frames are we going at below minimum movement check?
    /// </summary>
    public int dropPendingLowVelocityCount = 0;

    /// <summary>
    /// Current age
    /// Sometimes, this changes throughout the simulation. Hence why it's saved instead of
    /// set as a variable.
    /// </summary>
    public int infoAge;

    /// <summary>
    /// Sex. What else? Hell, why don't you care?
    /// </summary>
    private string infoSex = "";

    /// <summary>
    /// What's the hospital admit statement? Statement has the word STATEMENT....
    /// </summary>
    private string infoComplaint = "";

    private Animation anim;

    private Component[] animationStateChildren;

    private Component[] animationStateThis;

    private Animator anim2;

    private bool previousMoveState;

    private string previousMedMathAnim = "";

    private string MedModuleAnim = "Walking";

    private string MedMathTriage = "WHITE";

    private string currentAnimation = "";

    private bool performAnim = true;

    public SimpleTourni tourniquets;

    private bool success;

    private bool isloadingCharacter;

    public MedMath medMath;

    public List<string> ptName = new List<string>();

    private UnityEngine.AI.NavMeshAgent navMeshAgent;
    private UnityEngine.AI.NavMeshObstacle navMeshObstacle;

    private FollowScript followScript;

    private Animation animationInChildren;

    private WaitForSeconds oneSecond = new WaitForSeconds(1f);
    private WaitForSeconds halfSecond = new WaitForSeconds(.5f);

    /// <summary>
    /// This will be external to this override method
    /// </summary>
    public int LineNumber;
    /// <summary>
    /// This will be external to this override method
    /// </summary>
    public int SlotNumber;

    /// <summary>
    /// Just like Bomb Squad, isInterviewing as a property to remove Colliding Labels from being active
    /// while this patient is interviewing
    /// 
    /// </summary>
    public bool isInterviewing = false;

    MLSpace.RagdollManagerHum ragdollManagerHum;
    RagdollDisabler ragdollDisabler;
    InjuryMarkerHandler injuryMarkerHandler;
    InteractableObject interactableObject;

    [Header("Debug")]
    [SerializeField]
    bool isDebug = false;

    public bool Moving
    {
        get { return moving; }
        set
        {
            // While in a vehicle, Moving stays false whatever value is assigned.
            if (InVehicle)
            {
                moving = false;
                return;
            }
            moving = value;
        }
    }

    override public bool CheckTreatments(int bodyreg, string name)
    {
        return medMath.checkTreatments(bodyreg, name);
    }

    override public bool CheckInjuries(int bodyreg)
    {
        return gameObject.GetComponent<MedMath>().checkInjuries(bodyreg);
    }

    /// <summary>
    /// Checks if any treatments have been applied to this patient.
    /// </summary>
    /// <returns></returns>
    override public bool CheckTreatmentsExist()
    {
        return medMath.checkTreatmentsExist();
    }
    
    override public bool CheckIfInjuriesExist()
    {
        return medMath.CheckIfInjuriesExist();
    }

    override public bool CheckTreatmentIDS(int tid)
    {
        return medMath.checkTreatmentIds(tid);
    }

    /// <summary>
    /// Here we Awake stuff once only
    /// This is critical for both SimplePatient and RealPatient. They both run their own
    /// Awakes with their own components in their children trees.
    /// </summary>
    void Awake()
    {
        // On failure success stays false, and Start runs the initialization once more.
        try
        {
            InitializePatient();
            success = true;
        }
        catch (Exception e)
        {
            Debug.Log("SimplePatient.Awake() error: " + e.ToString());
        }
    }
    
    void Start()
    {
        if (!success)
        {
            try
            {
                InitializePatient();
                success = true;
            }
            catch (Exception e)
            {
                Debug.Log("SimplePatient.Start() error: success=" + success.ToString() + ", " + e.ToString());
            }
        }
        pastpos = transform.position;
        ptName.Add("SimpleBaby2(Clone)");
        ptName.Add("SimpleBoy2(Clone)");
        ptName.Add("SimpleGirl2(Clone)");
        ptName.Add("SimpleWoman2(Clone)");
        ptName.Add("SimpleMan2(Clone)");

        // Polling of MedMath once per second starts only when a MedMath component was found.
        if (medMath != null)
            StartCoroutine(MedMathUpdate());

        previousPosition = transform.position;

        LineNumber = Line;
        SlotNumber = Slot;

        // GlanceableData used for GlanceMenu / Tagged Patient Menu - May 1, 2021
        string _sex = "Unspecified Sex";
        // Any value other than "M" or "F" is shown as unspecified.
        if (Sex == "M") { _sex = "Male"; }
        else if (Sex == "F") { _sex = "Female"; }

        // data must exist before CheckForWitness, which writes data.isWitness.
        data = new GlanceableData(DialogName, Age + " y/o " + _sex, false, Core.TriageLevel.NONE, 1f);
        CheckForWitness(DialogPresentation);

        activeBloodCross = GetComponentInChildren<UIGlanceBloodCross>();
        activeBloodCross.SetTarget(this);
    }

    /// <summary>
    ///	Update( ) is CRITICAL. This is the main loop that:
    ///	1. Tracks the patient's speed and whether it is walking
    ///	2. Switches the AI on and off
    ///	3. Triggers automatic end of moves
    ///	4. Animates the patient
    /// </summary>
    void Update()
    {
        #region Update
        if (update)
        {
            // get movement speed of actual game object
            Vector3 velocity = transform.position - previousPosition;
            // This is speed in units per second, e.g. 0.05 units moved in a 0.02 s frame gives
            // 2.5.
            curSpeed = velocity.magnitude / Time.deltaTime;
            previousPosition = transform.position;

            // isWalking is set on any position change, and Animate clears it each frame. It stays
            // true only while the position keeps changing.
            if (pastpos != transform.position)
            {
                pastpos = transform.position;
                isWalking = true;
            }

            // AI starts only when no player holds or uses the patient, this client is the AI host
            // and the instructor triage is GREEN.
            if (PlayerId == 0 && 
                PlayerIdusing == 0 && 
                Global.AI == Global.PlayerId &&
                InstructorTriageLevel == "GREEN" && 
                !aistatus)
            {
                AI(true);
            }

            // Global.AI of 0 means no client is the AI host, so running AI is stopped.
            if (Global.AI == 0 && aistatus == true)
            {
                AI(false);
            }

            // Once triage leaves GREEN, lowhealth latches and AI is switched off. Nothing in this
            // class resets lowhealth.
            if (InstructorTriageLevel != "GREEN" && !lowhealth && aistatus)
            {
                lowhealth = true;
                AI(false);
            }

            // This counts frames with near-zero horizontal agent velocity while a drop is pending.
            // Faster frames do not reset it, so the count is cumulative, not consecutive.
            if (dropPending && Mathf.Abs(navMeshAgent.velocity.x) < 0.01f && Mathf.Abs(navMeshAgent.velocity.z) < 0.01f)
            {
                dropPendingLowVelocityCount++;    
            }

            // A plain drop ends after more than 60 slow frames by default. Shout and line-up wait
            // more than ten times as long, 600 by default.
            if (!lineUp && !shout && dropPendingLowVelocityCount > dropPendingCountThreshold)
            {
                EndMove();
                
            }

            if (lineUp || shout)
            {
                if (dropPendingLowVelocityCount > dropPendingCountThreshold * 10)
                {
                    EndMove();
                }
            }

            // Shout Line Up
            if (Moving)
            {
                // Arrival is checked on x and z only. A shout ends within 1 unit of the target, a
                // line-up within 0.1.
                if (shout &&
                    Math.Abs(transform.position.x - movetarget.x) < 1f && Math.Abs(transform.position.z - movetarget.z) < 1f)
                {
                    EndMove();
                }
                else if (lineUp &&
                    Math.Abs(transform.position.x - movetarget.x) < 0.1f && Math.Abs(transform.position.z - movetarget.z) < 0.1f)
                {
                    EndMove();
                }
            }

            // A forced move ends within 1 unit on x and z, and the patient is left where it
            // stands.
            if (isForcedMove &&
                Math.Abs(transform.position.x - movetarget.x) < 1f && Math.Abs(transform.position.z - movetarget.z) < 1f)
            {
                ForceEndMove(gameObject.transform.position);
                Debug.Log("Patient Found Safety");
            }

            // The animator is not driven while the patient is in assessment.
            if (IsInAssessment == false)
                Animate();
        }

#endregion
    }

    /// <summary>
    /// DisablePatient
    /// </summary>
    public override void DisablePatient()
    {
        Debug.Log("SimplePatient.DisablePatient() is running");
        // Clearing update freezes the main loop. Nothing in this class sets it back to true.
        update = false;
        // The first missing component throws and skips the remaining disables. The catch logs the
        // cached references instead.
        try
        {
            lerpScript.enabled = false;
            navMeshAgent.enabled = false;
            followScript.enabled = false;
            medMath.enabled = false;
            anim2.enabled = false;
            tourniquets.enabled = false;
            navMeshObstacle.enabled = false;
            (gameObject.GetComponent("BehaviorTree") as Behaviour).enabled = false;
            gameObject.GetComponent<MLSpace.RagdollManagerHum>().enabled = false;
            gameObject.GetComponent<RagdollDisabler>().enabled = false;
            gameObject.GetComponent<InjuryMarkerHandler>().enabled = false;
            gameObject.GetComponent<InteractableObject>().enabled = false;
        }
        catch (Exception)
        {
            DebugExtensions.DisablePatientError d = new DebugExtensions.DisablePatientError(
                lerpScript, navMeshAgent, followScript, medMath,
                anim2, tourniquets, navMeshObstacle, gameObject);

            d.LogThisNow(LogType.Error);
        }
    }

    public bool IsPatientLinedUp()
    {
        // With no line-up position for this Line and Slot, the world origin is used. Height is
        // ignored.
        Vector3 positionToUse = MapLineUpPositions.instance.GetPatientLineUpPosition(Line, Slot) ?? Vector3.zero;
        if (Math.Abs(transform.position.x - positionToUse.x) < 1f &&
            Math.Abs(transform.position.z - positionToUse.z) < 1f)
        {
            return true;
        }
        else
        {
            return false;
        }
    }

    public void CheckPatientWitnessRoom(bool _IsInWitnessRoom)
    {
        isInterviewing = _IsInWitnessRoom;
    }

    #region Initialize
    /// <summary>
    /// InitializePatient
    /// -caches the tag, ribbon, MedMath, navigation, follow, animation and ragdoll components
    /// </summary>
    private void InitializePatient()
    {
        triageTag = GetComponentInChildren<Tag>();
        ribbon = GetComponentInChildren<Ribbon>();
        medMath = gameObject.GetComponent<MedMath>();
        navMeshAgent = GetComponentInChildren<UnityEngine.AI.NavMeshAgent>();
        navMeshObstacle = GetComponent<UnityEngine.AI.NavMeshObstacle>();
        followScript = GetComponentInChildren<FollowScript>();
        animationStateChildren = GetComponentsInChildren<Animation>();
        animationStateThis = GetComponents<Animation>();
        animationInChildren = GetComponentInChildren<Animation>();
        anim2 = GetComponent<Animator>();
        ragdollManagerHum = gameObject.GetComponent<MLSpace.RagdollManagerHum>();
        ragdollDisabler = gameObject.GetComponent<RagdollDisabler>();
        injuryMarkerHandler = gameObject.GetComponent<InjuryMarkerHandler>();
        interactableObject = gameObject.GetComponent<InteractableObject>();
    }

    #endregion

    #region Movement
    public override void Move(int playerId, Vector3 pos, string action)
    {
        // Only the client whose PlayerId matches drives the agent. Other clients record only
        // movetarget and Moving.
        PlayerId = playerId;
        if (PlayerId == Global.PlayerId)
        {            
            // Each known action sets dropPending. An unknown action leaves the shout and line-up
            // flags unchanged.
            if (action == "drop")
            {
                dropPending = true;
			}
            if (action == "shout")
            {
                shout = true;
                dropPending = true;
			}
            if (action == "line_up")
            {
                lineUp = true;
                dropPending = true;
			}

            navMeshAgentActive(true);

            followScript.position = pos;
            followScript.target = null;

            // Line-up uses the tightest stop and a 0.05 agent radius so patients can stand close
            // together. EndMove restores the radius to 0.3.
            if (shout)
            {
                navMeshAgent.stoppingDistance = .05f;
            }
            else if (lineUp)
            {
                navMeshAgent.stoppingDistance = .01f;
                navMeshAgent.radius = .05f;
            }
            else
                navMeshAgent.stoppingDistance = .1f;

            FollowScriptRunning(true);
        }

        movetarget = pos;
        Moving = true;
    }

    public void ForceMove(Vector3 _pos)
    {
        // PlayerId and Moving are not touched here. The move ends through the isForcedMove arrival
        // check in Update.
        isForcedMove = true;
        dropPending = true;
        navMeshAgentActive(true);
        navMeshAgent.stoppingDistance = .05f;
        followScript.position = _pos;
        followScript.target = null;
        FollowScriptRunning(true);

        movetarget = _pos;
	}

    public void EvacPatientToSafety(Transform _safeZone, float _radius)
    {
        Vector3 newSafePos = Vector3.zero;
        UnityEngine.AI.NavMeshHit hit;
        // The first sample is a random point within the radius of the safe zone. It falls back to
        // the zone centre with twice the radius. Area mask 1 covers only the first NavMesh area.
        if (UnityEngine.AI.NavMesh.SamplePosition(_safeZone.position + UnityEngine.Random.insideUnitSphere * _radius, out hit, _radius, 1)
            || UnityEngine.AI.NavMesh.SamplePosition(_safeZone.position, out hit, _radius * 2f, 1))
        {
            newSafePos = hit.position;
            Debug.Log("Patient SUCCEEDED in finding a safe spot");
        }
        else
        {
            Debug.Log("Patients FAILED to find a safe spot");
            // When neither sample hits the NavMesh, the patient is not moved.
            return;
        }

        ForceMove(newSafePos);
    }

    /// <summary>
    /// FollowScriptRunning
    /// -this is only used when SimplePatient follows a player - happens when you move a patient to an
    /// open spot via Move()
    /// 
    /// Follow mechanism is part of FollowScript module.
    /// </summary>
    /// <param name="val">
    /// When true, enables FollowScript, also starts the two TICKing timers. When false,
    /// disables the above two.
    /// </param>
    private void FollowScriptRunning(bool val)
    {
        // The script is enabled before its timers start and disabled only after they stop.
        if (val)
            followScript.enabled = val;

        followScript.SendToSFSTimerRunning = val;
        followScript.SendToDBTimerRunning = val;

        if (!val)
            followScript.enabled = val;
    }

    /// <summary>
    /// EndMove 2.0 on Sep 1, 2016
    /// Added pos transform parameter
    /// </summary>
    /// <param name="pos"></param>
    public void EndMove(Vector3 pos)
    {
        // Only the owning client ends the move. Elsewhere this does nothing, including no sync.
        if (PlayerId == Global.PlayerId)
        {
            dropPending = false;
            dropPendingLowVelocityCount = 0;
            Moving = false;
            shout = false;
            if (lineUp)
            {
                // This undoes the 0.05 radius set for line-up.
                navMeshAgent.radius = .3f;
            }

            lineUp = false;
            PlayerId = 0;

            FollowScriptRunning(false);

            // 4 is the resting stopping distance that every end of a move restores.
            navMeshAgent.stoppingDistance = 4f;
            navMeshAgentActive(false);
            // The transform and Position are snapped before FinalSync broadcasts that position.
            transform.position = pos;
            this.Position = pos;

            FinalSync(pos);
        }
    }

    public void ForceEndMove(Vector3 _pos)
    {
        // Unlike EndMove, this runs without an ownership check.
        isForcedMove = false;
        dropPendingLowVelocityCount = 0;
        PlayerId = 0;
        FollowScriptRunning(false);
        navMeshAgent.stoppingDistance = 4f;
        navMeshAgentActive(false);
        transform.position = _pos;
        Position = _pos;
        FinalSync(_pos);
    }

    /// <summary>
    /// StopNavAgent - Coroutine activated on a delay so Nav Agent doesn't go insane.
    /// 
    /// Needs to be turned on and off right away.
    /// </summary>
    /// <returns></returns>
    private IEnumerator StopNavAgent()
    {
        yield return halfSecond;
        navMeshAgentActive(false);
        this.Position = this.transform.position;
        FinalSync(this.transform.position);
    }

    public void EndMove()
    {
        EndMove(transform.position);
    }

    /// <summary>
    /// OnDropPatient response from the server
    /// </summary>
    /// <param name="pos">Where the patient was dropped</param>
    public override void PatientDropped(Vector3 pos)
    {
        // The owner tears down its movement. Every client then clears the holder and snaps to the
        // dropped position.
        if (PlayerId == Global.PlayerId)
        {
            //Added this to conserve bandwidth and errors when too many messages within the short conversation are occuring with lerping
            lerpScript.isLerping = false;

            dropPending = false;
            dropPendingLowVelocityCount = 0;
            Moving = false;
            shout = false;
            lineUp = false;

            FollowScriptRunning(false);

            navMeshAgent.stoppingDistance = 4f;
            navMeshAgentActive(false);
        }
        PlayerId = 0;
        Position = pos;
        transform.position = pos;
        // This shows the follow buttons again if the local player is taking a patient.
        if (MyPlayer.main.isTakingPatient)
        {
            MyPlayer.main.patientFollowingButtons.SetActive(true);
        }
    }

    public override void Pickup(int playerId)
    {
        // The picked-up patient follows the local player. A non-GREEN patient stops 2 units away,
        // and a GREEN one keeps its current stopping distance.
        PlayerId = playerId;
        if (PlayerId == Global.PlayerId)
        {
            navMeshAgentActive(true);

            if (InstructorTriageLevel != "GREEN")
            {
                navMeshAgent.stoppingDistance = 2f;
            }

            followScript.target = Global.MyPlayer.transform;
            FollowScriptRunning(true);
        }
        // The AI host switches AI off on any pickup, whoever the picker is.
        if (Global.AI == Global.PlayerId)
        {
            AI(false);
        }
    }

    public override void MoveToPos(Vector3 pos, string caller)
    {
        MoveToPos(pos);
    }

    /// <summary>
    /// MoveToPos- patient autonomously move to new pos
    /// </summary>
    /// <param name="pos"></param>
    public override void MoveToPos(Vector3 pos)
    {
        // Check to make sure patient is not too far and not going to enter a new room 
        if (Vector3.Distance(transform.position, pos) < 15f)
        {
            // This reuses the current PlayerId, so only the holding client drives the agent.
            Move(PlayerId, pos, "drop");
        }
        else
        {
            // Beyond 15 units the patient is snapped through EndMove, which only acts on the
            // owning client.
            lerpScript.isLerping = false;
            EndMove(pos);
        }
    }

    public void ForceDrop(Vector3 _pos)
    {
        ForceEndMove(_pos);
    }
    #endregion

    #region Setup
    /// <summary>
    /// Adds a patient event
    /// 
    /// These are new events added to the MedMath - to determine how a patient's condition changes.
    /// </summary>
    /// <param name="LoadType">1 = Send To Server, check networking on .SendObjectMessageRequests, anything else = load from database</param>
    /// <param name="PlayerID">Who treated the patient? Duh</param>
    /// <param name="injuryId">What injury's being treated?</param>
    /// <param name="type">"Treat" = treatment</param>
    /// <param name="dt">Time.now()</param>
    /// <param name="desc">Should never really be defined. It's not necessary anymore.</param>
    /// <param name="bodyReg">The body area</param>
    /// <param name="rate">LOW/MED/HI. Maybe change this to ENUM?</param>
    /// <param name="eff">How effective is the treatment?</param>
    /// <param name="maxAnim">How much each element of AVPU matters</param>
    /// <param name="maxVerb">How much each element of AVPU matters</param>
    /// <param name="maxEye">How much each element of AVPU matters</param>
    /// <param name="maxMotor">How much each element of AVPU matters</param>
    public override void AddEventToPatient(int LoadType, int PlayerID, int injuryId, string type, DateTime dt, string desc, int bodyReg, double rate, double eff, int maxAnim, int maxVerb, int maxEye, int maxMotor)
    {
        // LoadType 1 only broadcasts the event. Local state changes only in the other branch.
        if (LoadType == 1)
        {
            SFSObject msg = new SFSObject();
            msg.PutUtfString("msg", "Add_Pat_Event");
            msg.PutInt("patient_id", Id);
            msg.PutInt("player_id", PlayerID);
            msg.PutInt("MED_id", injuryId);
            msg.PutUtfString("type", type);
            // The date is written with the current culture's default format.
            msg.PutUtfString("datetime", dt.ToString());
            msg.PutUtfString("descrip", desc);
            msg.PutInt("body_region", bodyReg);
            msg.PutDouble("rate", rate);
            msg.PutDouble("eff", eff);
            msg.PutInt("max_anim", maxAnim);
            msg.PutInt("max_verb", maxVerb);
            msg.PutInt("max_eyeOpen", maxEye);
            msg.PutInt("max_motor", maxMotor);
            Global.SendObjectMessageRequest_AllSimulationUsers(msg);
        }
        else
        {
            if (type == "Treat")
            {
                medMath.Add(type, dt, desc, bodyReg, rate, eff, maxAnim, maxVerb, maxEye, maxMotor);
                if (tourniquets != null)
                {
                    tourniquets.UpdateTriageGraphics();
                }

                // Blinking is cleared only when the active panel shows this patient.
                if (Core.activePatientPanel != null && Core.activePatient.Id == Id)
                    Core.activePatientPanel.isBlinking = false;
            }
            else if (type == "PlayerToPatient")
            {
                // Player-caused events are stored as injuries.
                type = "Inj";
                medMath.Add(type, dt, desc, bodyReg, rate, eff, maxAnim, maxVerb, maxEye, maxMotor);
            }
            else
            {
                // Each body region holds one injury. A repeat on an injured region instead calls
                // MedShootPat on the client that caused it.
                if (medMath.checkInjuries(bodyReg) == false)
                {
                    medMath.Add(type, dt, desc, bodyReg, rate, eff, maxAnim, maxVerb, maxEye, maxMotor);
                    MyPlayer.main.AssignInjuryMarker(Global.Patient.GetPatientById(Id), bodyReg);
                }
                else
                {
                    if (Global.PlayerId == PlayerID)
                        Global.MyPlayer.MedShootPat(Id);
                }
            }
        }
    }
    #endregion

    #region Update Info
    /// <summary>
    /// Does what it says on the tin.
    /// </summary>
    /// <param name="age">What age?</param>
    /// <param name="sex">What sex? "M" or "F"</param>
    /// <param name="complaint">The hospital admitting statement. Should be renamed admitting statement.</param>
    public override void SetInfo(int age, string sex, string complaint)
    {
        infoAge = age;
        // The complaint argument is not stored. A null sex throws here.
        infoSex = sex.Trim();
    }
     
    /// <summary>
    /// Number of injuries based on body area.
    /// </summary>
    /// <returns>New List</returns>  
    public override List<KeyValuePair<int, string>> GetInjuries()
    {
        List<KeyValuePair<int, string>> injBodypart_ids = new List<KeyValuePair<int, string>>();
        return medMath.GetEventsType("Inj");
    }
    #endregion

    #region Get Info
    /// <summary>
    /// Gets the information on the patient
    /// </summary>
    /// <returns></returns>
    public override string GetInfo()
    {
        DialogPresentation2 = DialogPresentation + medMath.Presentation(Weight);
        // A negative age shows "?", and so does an empty sex.
        string ageText = (infoAge < 0) ? "?" : "" + infoAge;
        string sexText = (infoSex == "") ? "?" : infoSex;

        string infoName = this.DialogName;
        infoName += "\n" + ageText + " y/o " + sexText;
                     
        // A TagId of 0 or below counts as untagged.
        if(TagId <= 0)
        {
            infoName += "\nNot Tagged";
        }	
        else
        {
            infoName += "\n Tag ID " + TagId;
        }

        return infoName;
    }
    #endregion

    #region Triage Tag
    public override void SetTag(int _level)
    {
        TriageLevel = _level;
        // Levels map 0 black, 1 red, 2 yellow, 3 green, and anything else white.
        Color col = GetColorByLevel(_level);
        Renderer r = this.tagObj.GetComponent<Renderer>();
        if (r != null)
        {
            // Renderer.material gives this renderer its own material instance, so other tags keep
            // their colour.
            r.material.color = col;
        }
    }

    public override void SetRibbon(string level)
    {
    }

    public Color GetColorByLevel(int _level)
    {
        switch (_level)
        {
            case 0:
                return Color.black;
            case 1:
                return Color.red;
            case 2:
                return Color.yellow;
            case 3:
                return Color.green;
            default:
                return Color.white;
        }
    }

    /// <summary>
    /// Renders Triage tag so this patient can be tagged.
    /// </summary>
    /// <param name="_toggle"></param>
    public override void ShowTag(bool _toggle)
    {
        tagObj.SetActive(_toggle);
    }

    public override void ShowRibbon(bool show)
    {
    }

    /// <summary>
    /// Marks the patient as in use by a player and switches the AI off while in use, back on when released.
    /// </summary>
    /// <param name="playerId"></param>
    public override void InUse(int playerId, string UnitName)
    {
        PlayerIdusing = playerId;
        // Only the AI host toggles AI. A playerId of 0 means the patient was released, though
        // AI(true) still applies its own conditions.
        if (Global.AI == Global.PlayerId)
        {
            if (playerId != 0)
            {
                AI(false);
            }
            else
            {
                AI(true);
            }
        }

        CheckRagdoll();
    }

    private void CheckRagdoll()
    {
        MLSpace.RagdollManager ragdoll = GetComponentInChildren<MLSpace.RagdollManager>();

        if (ragdoll == null)
            return;

        // A fully ragdolled patient is blended back to the animator when taken into use.
        if (ragdoll.isFullRagdoll)
        {
            ragdoll.enabled = true;
            ragdoll.blendToMecanim();
            anim2.SetTrigger("UnRagdoll");
        }
    }

    public Animation AnimationComponent
    {
        get { return anim; }
        set { anim = value; }
    }

    public string CurrentAnimation
    {
        get { return currentAnimation; }
        set { currentAnimation = value; }
    }

    /// <summary>
    /// Sets the patient into AI mode, where the behavior tree moves them around.
    /// </summary>
    /// <param name="state">AI state change</param>
    public override void AI(bool state)
    {
        // Turning AI on needs the same conditions as in Update. Turning it off is always applied.
        if (PlayerId == 0 && PlayerIdusing == 0 && InstructorTriageLevel == "GREEN" && Global.AI == Global.PlayerId)
        {
            if (state == true)
            {
                aistatus = true;
                navMeshAgentActive(true);
                (gameObject.GetComponent("BehaviorTree") as Behaviour).enabled = true;                
                followScript.AIActive = true;
                FollowScriptRunning(true);
            }
        }

        if (!state)
        {
            aistatus = false;
            followScript.AIActive = false;

            // A held patient keeps its agent and follow script running, because the holder drives
            // them.
            if (PlayerId == 0)
            {
                FollowScriptRunning(false);
                navMeshAgentActive(false);
                FinalSync(transform.position);
            }

            (gameObject.GetComponent("BehaviorTree") as Behaviour).enabled = false;
        }
    }
    #endregion

    #region Animation
    /// <summary>
    /// Animates the patient from its movement and the condition reported by MedMath.
    /// </summary>
    private void Animate()
    {
        try
        {
            anim2.SetBool("Moving", isWalking);

            // Animator parameters are rewritten only when the MedMath state or the moving flag
            // changes. An unrecognised state leaves Health unchanged.
            if (MedModuleAnim != previousMedMathAnim || anim2.GetBool("Moving") != previousMoveState)
            {
                if (!anim2.enabled)
                {
                    anim2.enabled = true;
                }
                if (MedModuleAnim == "Walking")
                {
                    anim2.SetInteger("Health", 4); // 4 = Good

                }
                else if (MedModuleAnim == "Sitting")
                {
                    anim2.SetInteger("Health", 2); // 2 = Injured
                }
                else if (MedModuleAnim == "Supine")
                {
                    anim2.SetInteger("Health", 1); // 1 = Dying
                    anim2.SetBool("Dead", true);
                }

                if (!anim2.GetBool("Moving"))
                {
                    // A stopped patient has its animator disabled 8 seconds later, unless it is
                    // moving by then.
                    DisableAnimatorOnDelay();
                }
            }

            // handsup is cleared only on frames where isWalking was already false.
            if (isWalking)
            {
                isWalking = false;
            }
            else if (handsup)
            {
                handsup = false;
            }

            previousMedMathAnim = MedModuleAnim;
            previousMoveState = anim2.GetBool("Moving");
        }
        catch (Exception e)
        {
            Debug.Log("Simplepatient.Animate() error: " + e.ToString());
        }
    }
    #endregion

    #region Multiplayer

    /// <summary>
    /// Final Synchronization for the Patient
    /// 
    /// Writes all the information on the patient's in-game position to the db module AND
    /// to the SFS. Meaning, this is its final serverside operation before changing its
    /// Player Movement status.
    /// </summary>
    /// <param name="PositionDesired"></param>
    public void FinalSync(Vector3 PositionDesired)
    {
        SFSObject msg = new SFSObject();
        msg.PutUtfString("msg", SFSMessage.PATIENT_FINAL_SYNC);
        msg.PutInt("id", Id);
        // player_id 0 releases the hold on every client.
        msg.PutInt("player_id", 0);
        msg.PutDouble("px", PositionDesired.x);
        msg.PutDouble("py", PositionDesired.y);
        msg.PutDouble("pz", PositionDesired.z);
        // Rotation comes from the current transform, not from the given position.
        msg.PutDouble("rx", transform.eulerAngles.x);
        msg.PutDouble("ry", transform.eulerAngles.y);
        msg.PutDouble("rz", transform.eulerAngles.z);
        Global.SendObjectMessageRequest_AllSimulationUsers(msg);

        // The drop is also persisted through a database query, whose reply is named OnDropPatient.
        string query = dbQueries.SendPatientDrop(Id, Global.SimulationName, PositionDesired);

        SFSObject obj = new SFSObject();
        obj.PutUtfString("command", SFSCommand.SEND_DATA);
        obj.PutUtfString("query", query);
        obj.PutUtfString("response", "OnDropPatient");
        Global.SendExtensionRequest(SFSCommand.QUERY, obj);

        GetComponent<SFSObjSyncHandler>().TransformMoveUpdate();
    }
    #endregion

    #region Animation Control
    public void ResetPatientAnimState()
    {
        // Condition returns the blood-loss fraction as the key and the animation state as the
        // value.
        KeyValuePair<double, string> data = medMath.Condition(Weight);
        MedModuleAnim = data.Value;

        switch (MedModuleAnim)
        {
            case "Walking":
                anim2.SetBool("Dead", false);
                anim2.SetTrigger("Reset Idle");
                break;
            case "Sitting":
                anim2.SetBool("Dead", false);
                anim2.SetTrigger("Reset Hurt");
                break;
            // Supine does not clear Dead, so a dying patient stays flagged dead.
            case "Supine":
                anim2.SetTrigger("Reset Dying");
                break;
            default:
                anim2.SetTrigger("Reset Idle");
                break;
        }
        DisableAnimatorOnDelay();
    }

    public void CheckAnimReset()
    {
        StartCoroutine(ICheckAnimReset());
    }

    IEnumerator ICheckAnimReset()
    {
        yield return new WaitForSeconds(0.5f);
        ResetPatientAnimState();
    }

    /// <summary>
    /// For managing the bloodloss bar.
    /// </summary>
    /// <returns></returns>
    IEnumerator MedMathUpdate()
    {
        while (true)
        {
            KeyValuePair<double, string> condition = medMath.Condition(Weight);
            MedModuleAnim = condition.Value;
            PercOfBloodLoss = condition.Key;

            // bloodbaractive latches on the first loss and is never cleared here.
            if (PercOfBloodLoss > 0 && !bloodbaractive)
            {
                bloodbaractive = true;

            }
            MedMathTriage = medMath.Triage(PercOfBloodLoss);

            // MedMath triage overwrites the instructor level every second, which drives the AI
            // checks in Update.
            if (MedMathTriage != InstructorTriageLevel)
            {
                InstructorTriageLevel = MedMathTriage;
            }

            // This data is for UIGlanceBloodCross
            if (data != null)
            {
                // For example, a loss of 0.2 gives 1 - 0.2 / 0.4 = 0.5 and 0.35 gives 0.125.
                // Anything above 0.35 is fixed at 0.05.
                if (PercOfBloodLoss <= 0.35)
                {
                    data.bloodLevel = 1f - (float)PercOfBloodLoss / 0.4f;
                }
                else
                {
                    data.bloodLevel = 0.05f;
                }

                // Tag levels 3 to 0 map to minor, delayed, immediate and expectant. Any other
                // value maps to none.
                switch (TriageLevel)
                {
                    case 3:
                        data.tagLevel = Core.TriageLevel.P3_MINOR;
                        break;
                    case 2:
                        data.tagLevel = Core.TriageLevel.P2_DELAYED;
                        break;
                    case 1:
                        data.tagLevel = Core.TriageLevel.P1_IMMEDIATE;
                        break;
                    case 0:
                        data.tagLevel = Core.TriageLevel.P0_EXPECTANT;
                        break;
                    default:
                        data.tagLevel = Core.TriageLevel.NONE;
                        break;
                }
            }

            yield return oneSecond;
        }
    }
    #endregion

    private void navMeshAgentActive(bool val)
    {
        // Each toggle draws a new random avoidance priority so patients moved together do not
        // share one.
        navMeshAgent.avoidancePriority = (int)(UnityEngine.Random.value * 100.0f);
        if (val)
        {
            // The obstacle is turned off before the agent comes on, and the agent off before the
            // obstacle. Both are never enabled together.
            navMeshObstacle.enabled = !val;
            navMeshAgent.enabled = val;
            
        }
        else
        {
            navMeshAgent.enabled = val;
            navMeshObstacle.enabled = !val;
        }
    }

    /// <summary>
    /// Checks to see if patient is a witness and adds to the glanceable data
    /// </summary>
    public void CheckForWitness(string statement)
    {
        // data must already exist. A null statement throws.
        if (statement.Contains("STATEMENT:"))
        {
            data.isWitness = true;
        }
    }

    private void DisableAnimatorOnDelay()
    {
        StartCoroutine(IDisableAnimatorOnDelay());
    }

    IEnumerator IDisableAnimatorOnDelay()
    {
        yield return new WaitForSeconds(8);
        // This re-checks after the delay, so a patient moving again keeps its animator.
        if (anim2.enabled && !anim2.GetBool("Moving"))
        {
            anim2.enabled = false;
        }
    }
}
