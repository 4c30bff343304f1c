/*
 * Base component for a networked patient: each LateUpdate it compares the local player's distance
 * against enter and exit ranges to show or remove a floating glance panel, and opening the patient
 * panel puts the patient into assessment. Entering and leaving assessment broadcast
 * Update_Patient_Treatment and Change_Patient_Anim messages to every simulation user as
 * SmartFoxServer objects. Server treatment updates add or drop entries in ongoingTreatments, after
 * which an open panel is flagged for the local player's or other players' treatments. Tagging and
 * random injuries go out as requests through the local player, and most patient behaviour is
 * virtual with empty or default bodies for subclasses to override.
 */
using Sfs2X.Entities.Data;
using System;  
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.SceneManagement;
using TMPro;

public class PatientBase : MonoBehaviour, IPatient, IGlanceable
{
    // AddEventToPatient load types for events a server reply applies locally (1 broadcasts).
    public static class EventType
    {
        public const int INJURY = 2;
        public const int TREATMENT = 3;
    }
    //======================================================================
    //GLANCEABLE INTERFACE CODE
    //======================================================================
    #region Glanceable

    private bool _isGlanced = false;
    private bool _isGlancedFar = false;
    private GlanceableData _data;

    protected SFSDBQueries dbQueries = new SFSDBQueries();
    [HideInInspector]
    public SkinnedMeshRenderer SKMeshRenderer;

    public bool isGlanced { get => _isGlanced; set => _isGlanced = value; }
    public bool isGlancedFar { get => _isGlancedFar; set => _isGlancedFar = value; }
    public GlanceableData data { get => _data; set => _data = value; }

    public GameObject prefabGlancePanel;
    public Transform anchor;
    public UIGlancePanel activeGlancePanel;
    public UIGlanceBloodCross activeBloodCross;
    UIGlancePanel activeGlancePanelFar;
    private GameObject prefabPatientFollowingMenu;

    public bool IsInHospital;

    /// <summary>
    /// Separate from the ongoingTreatments list; the treatment status code here reads and writes
    /// only the list.
    /// </summary>
    public Treatment[] onGoingTreatments;

    [Serializable]
    public class Health
    {
        /// <summary>
        /// Set by CalculateHealth from the Key of the medMath condition computed for the patient's
        /// Weight.
        /// </summary>
        public double bloosVolumeLoss;

        public Health(double _bloodVolumeLoss)
        {
            bloosVolumeLoss = _bloodVolumeLoss;
        }
    }
    #endregion

    //======================================================================
    //TREATMENT
    //======================================================================
    #region Treatment

    [Space(10)]
    [Space(10)]
    public GameObject patientPanelPrefab;
    public UIPanelManager activePatientPanel;

    /// <summary>
    /// tID comes from the server key in UpdateTreatmentStatus, player_ID from that entry, and pID
    /// is this patient's id.
    /// </summary>
    [Serializable]
    public class Treatment
    {
        public int tID;
        public int player_ID;
        public int pID;
    }

    [Space(10)]
    public ZoneIndicatorHandler outerZoneIndicatorHandler;
    public ZoneIndicatorHandler innerZoneIndicatorHandler;

    #endregion

    //======================================================================
    //DUMMY
    //======================================================================
    #region Dummy

    [Space(10)]
    public GameObject rubberband;
    public RubberBand activeRubberband;

    #endregion

    //======================================================================
    //PATIENT - PatientEntity Implementation
    //======================================================================
    #region Patient

    [Space(10)]
    public int id;

    [SerializeField]
    private int tagId;

    public int playerId;

    int age;
    bool movedByPlayer = false;

    public int Id { get { return id; } set { id = value; } }
    public int TagId { get => tagId; set => tagId = value; }
    public int PlayerId { get => playerId; set => playerId = value; }
    public int Age { get => age; set => age = value; }
    public bool MovedByPlayer { get => movedByPlayer; set => movedByPlayer = value; }
    bool isVisible = true;
    public bool IsVisible { get => isVisible; set => isVisible = value; }
    Vector3 position = Vector3.zero;

    public Vector3 Position { get => position; set => position = value; }
    string dialogName = "";
    public string DialogName { get => dialogName; set => dialogName = value; }

    string dialogPresentation = "";
    public string DialogPresentation { get => dialogPresentation; set => dialogPresentation = value; }
    string dialogPresentation2 = "";
    public string DialogPresentation2 { get => dialogPresentation2; set => dialogPresentation2 = value; }

    string ribbonLevel = "";
    public string RibbonLevel { get => ribbonLevel; set => ribbonLevel = value; }
    [SerializeField]
    int triageLevel = -1;
    public int TriageLevel { get => triageLevel; set => triageLevel = value; }
    string instructorTriageLevel = "";
    public string InstructorTriageLevel { get => instructorTriageLevel; set => instructorTriageLevel = value; }
    string sex = "";
    public string Sex { get => sex; set => sex = value; }
    double weight = 80.0; //Default of 80.0 kg
    public double Weight { get => weight; set => weight = value; }
    int bodyID = -1;
    public int BodyID { get => bodyID; set => bodyID = value; }
    string colors = "";
    public string Colors { get => colors; set => colors = value; }
    private int line;
    public int Line
    {
        get => line;
        set
        {
            line = value;
        }
    }
    private int slot;
    public int Slot
    {
        get => slot;
        set
        {
            slot = value;
        }
    }
    /// <summary>
    /// Holds at most one entry per tID: state 0 adds one when absent, states 1 and 2 remove it.
    /// </summary>
    public List<Treatment> ongoingTreatments = new List<Treatment>();

    public LerpHandler lerpScript;

    /// <summary>
    /// OnExitGlance compares this with the local player's Id to decide whether to report the
    /// patient as closed.
    /// </summary>
    [SerializeField]
    private int playerIdusing;

    public bool isPickUp = false;
    public bool isInAssessment = false;

    public int PlayerIdusing { get => playerIdusing; set => playerIdusing = value; }

    private bool inVehicle;

    public bool IsPickUp { get => isPickUp; set => isPickUp = value; }
    public bool IsInAssessment { get => isInAssessment; set => isInAssessment = value; }
    #endregion

    #region Monobehaviour

    //======================================================================
    //MONOBEHAVIOUR
    //======================================================================

    private void LateUpdate()
    {
        // LateUpdate runs after every Update, so the distance test sees this frame's final
        // positions of patient and player.
        CheckGlance();
    }

    #region PatientInterface

    //======================================================================
	//PATIENT INTERFACE as implemented by SimplePatient
	//======================================================================

    public bool InVehicle { get => inVehicle; set => inVehicle = value; }

    /// <summary>
    /// This and the other virtual members in this region are empty defaults for subclasses to
    /// override.
    /// </summary>
    public virtual void Pickup(int playerId)
    {
    }

    public virtual void Move(int playerId, Vector3 pos, string action)
    {
    }

    public virtual void SetVisible(GameObject g, bool visible)
    {
    }

    public virtual void MoveToPos(Vector3 position)
    {
    }

    public virtual void MoveToPos(Vector3 position, string caller)
    {
    }

    public virtual void PatientDropped(Vector3 position)
    {
    }

    public virtual void SetTag(int tagColor)
    {
    }

    public virtual void SetRibbon(string ribbonColor)
    {
    }

    public virtual void SetInfo(int age, string sex, string complaint)
    {
    }

    /// <summary>
    /// Default returns an empty string, not null.
    /// </summary>
    public virtual string GetInfo()
    {
        return "";
    }

    public virtual void ShowRibbon(bool show)
    {
    }

    public virtual void ShowTag(bool show)
    {
    }

    public virtual void InUse(int playerId, string UnitName)
    {
    }

    public virtual void AI(bool state)
    {
    }

    /// <summary>
    /// AssignTreatment calls this with load type 1; the base body ignores every argument.
    /// </summary>
    public virtual void AddEventToPatient(int LoadType, int PlayerID, int MEDid, string type, DateTime dt, string desc, int bodyReg, double rate, double eff, int maxAnim, int maxVerb, int maxEye, int maxMotor)
    {
    }

    /// <summary>
    /// Default returns a new empty list, so callers can iterate without a null check.
    /// </summary>
    public virtual List<KeyValuePair<int, String>> GetInjuries()
    {
        return new List<KeyValuePair<int, string>>();
    }
    #endregion

    #endregion

    /// <summary>
    /// Each Check method here answers false until a subclass overrides it.
    /// </summary>
    public virtual bool CheckTreatments(int bodyreg, string name)
    {
        return false;
    }

    public virtual bool CheckInjuries(int bodyreg)
    {
        return false;
    }

    public virtual bool CheckIfInjuriesExist()
    {
        return false;
    }

    public virtual bool CheckTreatmentsExist()
    {
        return false;
    }
    public virtual bool CheckTreatmentIDS(int id)
    {
        return false;
    }
    public virtual void DisablePatient()
    {
    }
    /// <summary>
    /// Delegates to the local player, which opens the tag screen for this patient.
    /// </summary>
    public void OpenTagMenu()
    {
        MyPlayer.main.OpenTagScreen(this);
    }

    /// <summary>
    /// Each of the four triage levels maps to a color name; any other value leaves the name empty,
    /// and an empty name removes the tag instead of sending a color. The glance panel is refreshed
    /// afterwards, so it is expected to be open.
    /// </summary>
    public void ActionSetTag(Core.TriageLevel triageLevel)
    {
        string selectedTagColor = "";

        switch(triageLevel)
        {
            case Core.TriageLevel.P0_EXPECTANT:
                {
                    selectedTagColor = "EXPECTANT";
                }
                break;
            case Core.TriageLevel.P1_IMMEDIATE:
                {
                    selectedTagColor = "IMMEDIATE";
                }
                break;
            case Core.TriageLevel.P2_DELAYED:
                {
                    selectedTagColor = "DELAYED";
                }
                break;
            case Core.TriageLevel.P3_MINOR:
                {
                    selectedTagColor = "MINOR";
                }
                break;
        }

        if (selectedTagColor == "")
        {
            MyPlayer.main.sfsMyPlayer.RemoveTagID(this);
        }
        else
        {
            MyPlayer.main.sfsMyPlayer.UpdatePatientTagColor(selectedTagColor, id);
        }

        activeGlancePanel.ApplyData();
    }
    /// <summary>
    /// Precondition: _tID must be present in the treatment table, since the fields of the match are
    /// read without a null check. The scan does not stop early, so with duplicate IDs the last
    /// match is used.
    /// </summary>
    public void AssignTreatment(int _tID)
    {
        MedicalModuleSync.Treatments activeTreatment = null;
        foreach(MedicalModuleSync.Treatments t in (MyPlayer.main.MedModule.TreatmentTable))
        {
            if(_tID == t.tID)
            {
                activeTreatment = t;
            }
        }
        // Load type 1 with the current local time, the treatment's name as the description and its
        // own body region, rate, bleed effect and maximum scores.
        AddEventToPatient(1, Global.PlayerId, activeTreatment.tID, "Treat", System.DateTime.Now, activeTreatment.name, activeTreatment.bdID, activeTreatment.rate, activeTreatment.bleedEff, activeTreatment.maxAnim, activeTreatment.maxVerb, activeTreatment.maxEye, activeTreatment.maxMotor);
    }

    //======================================================================
    //GLANCE RELATED METHODS & COMPONENTS - as implemented by SimplePatient
    //======================================================================

    #region GlanceMethods

    public virtual int TestInt()
    {
        // Default of -1 until overridden.
        return -1;
    }

    /// <summary>
    /// Records this patient as active in Core, then either builds the panel on first use or shows a
    /// hidden one; both paths enter assessment. A panel that is already showing leaves assessment
    /// untouched.
    /// </summary>
    public void ActionOpenPatientPanel()
    {
        Core.activePatient = this;
        Core.glanceableActive = this;
        if (activePatientPanel == null)
        {
            SetUpPatientPanel();
            
            OnEnterAssess();
        }
        else if (!activePatientPanel.gameObject.activeInHierarchy)
        {
            activePatientPanel.gameObject.SetActive(true);

            Core.activePatientPanel = activePatientPanel;

            OnEnterAssess();
        }
    }

    private void SetUpPatientPanel()
    {
        // The new panel is parented to this patient's root, and localPosition and rotation are set
        // after parenting so they apply in the root's space: 1.2 up, 0.1 forward, turned 270
        // degrees about Y.
        activePatientPanel = Instantiate<GameObject>(patientPanelPrefab).GetComponent<UIPanelManager>();

        Core.activePatientPanel = activePatientPanel;

        activePatientPanel.activePatient = this;
        activePatientPanel.transform.parent = transform.root;
        activePatientPanel.transform.localPosition = new Vector3(0f, 1.2f, 0.1f);
        activePatientPanel.transform.localEulerAngles = new Vector3(0f, 270f, 0f);
        // Basic info and witness statement are filled only when the panel is built; vitals are
        // refreshed in OnEnterAssess on each entry.
        activePatientPanel.AssignBasicInfo();
        activePatientPanel.AssignWitnessStatement();
    }

    public void OnEnterAssess() {
        
        if (activePatientPanel != null)
        {
            activePatientPanel.AssignVitals();
            activePatientPanel.OpenPanel(UIPanelManager.ActivePanel.TREAT);
        }

        // IsInAssessment must be set before SFSMPatientTreatment, whose message carries it as the
        // treatment flag.
        IsInAssessment = true;
        data.isTreatment = true;
        if (activeGlancePanel != null && !IsPickUp) { 
            // Passes true while the patient panel is showing.
            activeGlancePanel.CheckGlanceUnavailable(activePatientPanel.gameObject.activeSelf);
        }
        SFSMPatientTreatment("enter");
        ChangePatientAnim("Assess", this.Id);
        // Needs an SFSObjSyncHandler on this GameObject to push the current transform to others.
        gameObject.GetComponent<SFSObjSyncHandler>().TransformMoveUpdate();
    }
    /// <summary>
    /// Mirrors OnEnterAssess in reverse; the animation reset waits 0.25 seconds through the
    /// coroutine instead of being sent at once.
    /// </summary>
    public void OnExitAssess()
    {
        IsInAssessment = false;
        data.isTreatment = false;

        if (activeGlancePanel != null && !IsPickUp)
        {
            activeGlancePanel.CheckGlanceUnavailable(!activePatientPanel.gameObject.activeSelf);
        }
        SFSMPatientTreatment("exit");
        StartCoroutine(IChangePatientAnim());
    }

    IEnumerator IChangePatientAnim()
    {
        yield return new WaitForSeconds(0.25f);
        ChangePatientAnim("Reset", this.Id);
    }

    /// <summary>
    /// The message carries the action ('enter' or 'exit' from the callers here), the patient and
    /// local player IDs and the current assessment flag, and goes to all simulation users.
    /// </summary>
    private void SFSMPatientTreatment(string enter_OR_exit_OR_update)
    {
        SFSObject msg = new SFSObject();
        msg.PutUtfString("msg", "Update_Patient_Treatment");
        msg.PutUtfString("action", enter_OR_exit_OR_update);
        msg.PutInt("patient_id", this.Id);
        msg.PutInt("player_id", Global.PlayerId);
        msg.PutBool("treatment", this.IsInAssessment);

        Global.SendObjectMessageRequest_AllSimulationUsers(msg);
    }

    /// <summary>
    /// Callers here send 'Assess' on entering assessment and 'Reset' after leaving it.
    /// </summary>
    public void ChangePatientAnim(string state, int patient_id)
    {
        SFSObject _msg = new SFSObject();
        _msg.PutUtfString("msg", "Change_Patient_Anim");
        _msg.PutUtfString("state", state);
        _msg.PutInt("patient_id", patient_id);
        Global.SendObjectMessageRequest_AllSimulationUsers(_msg);
    }

    public void SetupTreatmentPanel() {
    }

    /// <summary>
    /// Creates the inner indicator once as a child of this patient; later calls reuse it while it
    /// exists.
    /// </summary>
    public void SpawnTreatmentIndicators()
    {
        if(innerZoneIndicatorHandler == null)
        {
            innerZoneIndicatorHandler = Instantiate(NIMSPro3.simulation.zoneIndicatorPrefab, gameObject.transform).GetComponent<ZoneIndicatorHandler>();
        }
    }

    /// <summary>
    /// Two ranges give hysteresis: a glance starts at distance &lt;= enter range and ends only
    /// beyond exit range, so with enter 2 and exit 3 a player at 2.5 keeps whatever state is
    /// current. Aiming blocks entering and forces an exit. Returns the state after the check.
    /// </summary>
    public bool CheckGlance()
    {
        float distance = Vector3.Distance(transform.position, MyPlayer.main.transform.position);

        if(_isGlanced == false)
        {
            if (distance <= MyPlayer.main.patientInfoEnterRange && !MyPlayer.main.isAiming)
            {
                _isGlanced = true;
                OnEnterGlance();
            }
        }
        else
        {
            if(distance > MyPlayer.main.patientInfoExitRange || MyPlayer.main.isAiming)
            {
                _isGlanced = false;
                OnExitGlance();
            }
        }

        return _isGlanced;
    }

    public void OnEnterGlance()
    {
        // At most one glance panel per patient; aiming also blocks creation.
        if(activeGlancePanel != null || MyPlayer.main.isAiming) return;

        activeGlancePanel = Instantiate<GameObject>(prefabGlancePanel).GetComponentInChildren<UIGlancePanel>();
        activeGlancePanel.glancePanelHandler.transform.parent = anchor;
        activeGlancePanel.glancePanelHandler.transform.localPosition = new Vector3(0f, 0f, -0.3f);
        // Keeps the text from the last 'STATEMENT:' on, turning the marker into an opening quote
        // and adding a closing one: 'Saw it. STATEMENT: car ran red' becomes '" car ran red"'.
        if (data.isWitness && this.DialogPresentation.Contains("STATEMENT:"))
        {
            string temp = this.DialogPresentation.Substring(this.DialogPresentation.LastIndexOf("STATEMENT:"));
            temp = temp.Replace("STATEMENT:", "\"");
            temp += "\"";
            activeGlancePanel.elements.textWitness.text = temp;
        }

        if(activePatientPanel != null)
        {
            activeGlancePanel.CheckGlanceUnavailable(activePatientPanel.gameObject.activeSelf);
        }

        // Turns the panel toward the player's face point at creation only.
        activeGlancePanel.glancePanelHandler.transform.LookAt(MyPlayer.GetFacePoint());
        activeGlancePanel.SetTarget(this);
    }

    public void OnExitGlance()
    {
        if (activeGlancePanel != null)
        {
            // Destroying the panel's parent removes the panel too; Destroy completes at frame end,
            // after which Unity's null check on activeGlancePanel succeeds and OnEnterGlance can
            // build a new one.
            Destroy(activeGlancePanel.transform.parent.gameObject);
        }

        // Closes the patient panel only if this patient is the one recorded in Core.activePatient.
        if (Core.activePatientPanel != null && Core.activePatient != null && this.Id == Core.activePatient.Id)
        {
            activePatientPanel.ClosePanel();
        }

        // Reports 'Closed' only when the local player is the one marked as using this patient.
        if(MyPlayer.main.Id == PlayerIdusing)
        {
            MyPlayer.main.sfsMyPlayer.PatientInUse("Closed", Id, 0);
        }
    }

    #endregion

    public Transform GetAddonRoot()
    {
        // Requires an open glance panel.
        return activeGlancePanel.elements.windowRoot.transform;
    }

    //======================================================================
    //TREATMENTS - as implemented by SimplePatient
    //======================================================================

    #region Treatment

    public void CheckAbortTreatment()
    {
    }

	public void CheckAbort()
	{
		
	}

    #endregion

    #region Injury
    /// <summary>
    /// Region codes 1 to 6 mark head, torso, left arm, right arm, left leg and right leg; other
    /// values do nothing. Any exception, such as no InjuryMarkerHandler among the parents, is
    /// caught and logged.
    /// </summary>
    public void AssignInjuryMarker(int region) {
        try
        {
            switch (region)
            {
                case 1: GetComponentInParent<InjuryMarkerHandler>().marker_head.SetActive(true); break;
                case 2: GetComponentInParent<InjuryMarkerHandler>().marker_torso.SetActive(true); break;
                case 3: GetComponentInParent<InjuryMarkerHandler>().marker_armLeft.SetActive(true); break;
                case 4: GetComponentInParent<InjuryMarkerHandler>().marker_armRight.SetActive(true); break;
                case 5: GetComponentInParent<InjuryMarkerHandler>().marker_legLeft.SetActive(true); break;
                case 6: GetComponentInParent<InjuryMarkerHandler>().marker_legRight.SetActive(true); break;
            }
        }
        catch
        {
            Debug.Log("This Patients Prefab are not set up for interactiion! DO NOT TOUCH!");
        }
    }

    public void assignRandomInjury()
    {
        // Integer Random.Range excludes the upper bound: 1 to 3 injuries, each in region 1 to 6,
        // the same codes AssignInjuryMarker uses.
        int injuryCount = UnityEngine.Random.Range(1, 4);

        for(int i = 0; i < injuryCount; i++)
        {
            int randomBodyRegion = UnityEngine.Random.Range(1, 7);
            MedicalModuleSync.InjuryBank selectedInjury = MyPlayer.main.GetRandomInjuryForBodyRegion(randomBodyRegion);

            // Each injury is its own server request with a fresh health snapshot from
            // CalculateHealth.
            MyPlayer.main.sfsMyPlayer.SFSRequest_AddInjuryEvent(this.Id, Global.MyPlayer.Id, selectedInjury.injID, selectedInjury.bdID, CalculateHealth());
        }
    }

    #endregion

    #region Treatment

    /// <summary>
    /// Each key of the incoming object is a treatment ID in text form and its value holds the
    /// player ID and state. A null object or key array logs an error and processes no keys, but the
    /// panel refresh at the end still runs.
    /// </summary>
    public void UpdateTreatmentStatus(ISFSObject _treatments)
    {
        if(_treatments?.GetKeys() == null)
        {
            Debug.LogError("Smoking Gun on Patient Lockup");
            
        }

        string[] keys = _treatments?.GetKeys();

        for (int i = 0; i < keys?.Length; i++)
        {
            string key = keys[i];

            ISFSObject treatment = _treatments.GetSFSObject(key);

            int player_ID = treatment.GetInt(SFSVariable.PLAYER_ID);
            int treatment_state = treatment.GetInt(SFSVariable.TREATMENT_STATE);
            // int.Parse throws on a key that is not a whole number.
            int tID = int.Parse(key);

            switch (treatment_state)
            {
            case 0:
                //NEW TREATMENT
                bool found = false;

                // A repeated state-0 update for the same tID is ignored.
                foreach (Treatment t in ongoingTreatments)
                {
                    if (t.tID == tID)
                    {
                        found = true;
                        break;
                    }
                }

                if (!found)
                {
                    Treatment newTreatment = new Treatment();
                    newTreatment.pID = id;
                    newTreatment.player_ID = player_ID;
                    newTreatment.tID = tID;

                    ongoingTreatments.Add(newTreatment);
                }
						break;

                case 1:
                case 2:
                //TREATMENT FINISHED/ABORTED

                foreach (Treatment t in ongoingTreatments)
                {
                    if (t.tID == tID)
                    {
                        // The break right after Remove ends the foreach before the changed list is
                        // enumerated again.
                        ongoingTreatments.Remove(t);

                        // Only when the update's player ID is the local player's does it reset the
                        // local treating state and remove the indicators.
                        if (MyPlayer.main.Id == player_ID)
                        {
                            Global.MyPlayer.ResetTreatmentStatus();
                            DestroyTreatmentZoneIndicators();
                        }

                        break;
                    }
                }
						break;

					default:
						break;
            }
        }

        // Flags are recomputed and the close handler rechecked only while a patient panel exists.
        if (activePatientPanel != null)
        {
            ValidateTreatments();

            activePatientPanel.closeHandler.CheckWarning(MyPlayer.main, "disable", false);
        }
    }

    /// <summary>
    /// Both flags are reset and rebuilt from the list. For the local player's entries it also
    /// records tID and patient; with several such entries the last in list order wins. isTreating
    /// is only set here, never cleared.
    /// </summary>
    private void ValidateTreatments()
    {
        activePatientPanel.isOtherTreatmentOngoing = false;
        activePatientPanel.isMyTreatmentOngoing = false;

        foreach (Treatment t in ongoingTreatments)
        {
            if (t.player_ID != Global.MyPlayer.Id)
            {
                activePatientPanel.isOtherTreatmentOngoing = true;
            }
            else if (t.player_ID == Global.MyPlayer.Id)
            {
                activePatientPanel.isMyTreatmentOngoing = true;

                Global.MyPlayer.ongoingTID = t.tID;

                Global.MyPlayer.treatingPID = id;

                Global.MyPlayer.isTreating = true;
            }
        }
    }

    #endregion

    public Health CalculateHealth()
    {
        // Needs a SimplePatient on the same GameObject; the Key of the condition for the current
        // Weight becomes the blood volume loss.
        return new Health(GetComponent<SimplePatient>().medMath.Condition(Weight).Key);
    }

    /// <summary>
    /// Each handler is asked to destroy its indicator when present; the fields themselves are not
    /// cleared.
    /// </summary>
    public void DestroyTreatmentZoneIndicators()
    {
        if(outerZoneIndicatorHandler != null)
        {
            outerZoneIndicatorHandler.DestroyIndicator();
        }

        if(innerZoneIndicatorHandler != null)
        {
            innerZoneIndicatorHandler.DestroyIndicator();
        }
    }
}
