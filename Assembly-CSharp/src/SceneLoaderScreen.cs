/*
 * Rebuilds a shared simulation scene for a joining client from SmartFox room variables and
 * database queries sent through Global.SendExtensionRequest. Load reads the admin settings and
 * placed assets from the room, then requests the patient rows. Each request names its reply
 * handler in a "response" string, and SortSFSCalls routes the reply to the matching On... method.
 * After the patients arrive, eight more queries go out, and each reply handler reports to
 * LoadCompletedCheck. When all nine have reported, it fetches players, rebuilds patient panels
 * from the "patientsStatus" room variable and requests synced transforms. AddCallback must be
 * called before the player and vehicle steps, because they invoke the stored callback directly.
 */
using System;
using System.Collections.Generic;
using Sfs2X.Core;
using Sfs2X.Entities.Data;
using UnityEngine;
using UnityEngine.UI;



public class SceneLoaderScreen : IScreen
{
    #region member_data
    /// <summary>
    /// Assigned only by AddCallback and invoked with no null check by OnGetPlayers,
    /// LoadPlayerNearVehicle, LoadVehicle and OnAddAsset, so it must be set before any of those
    /// replies can arrive.
    /// </summary>
    private System.Action callback;
    
    /// <summary>
    /// Builds the query strings for patients, tag vars, events, tarps, assets, players and new
    /// assets; the med-module, injury, treatment and hospital queries are written inline instead.
    /// </summary>
    SFSDBQueries dbQueries;

	/// <summary>
	/// Prefab cloned once per tarp row in OnLoadTarps; when it is unset no tarps appear, but the
	/// tarp load still counts toward completion.
	/// </summary>
	public GameObject tarp;
	 
	/// <summary>
	/// Load checks this prefab and the next six for null before it loads any patients;
	/// OnLoadPatients picks among six of them by sex and age for rows that are not player avatars.
	/// </summary>
	public PatientBase		dep_baby;
	public PatientBase		simpleBoy;
	public PatientBase		simpleGirl;
	public PatientBase		simpleMan;
	public PatientBase		simpleWoman;
	public PatientBase		dep_oldMan;
	public PatientBase		dep_oldWoman;
	/// <summary>
	/// The prefabs from here to simpleBadGuy2 are picked by the digit before a closing parenthesis
	/// at the end of a patient's name; Load does not null-check them, so an unset one leaves that
	/// patient uncreated.
	/// </summary>
	public PatientBase simpleCop;
	public PatientBase simpleFireFighter;
	public PatientBase simpleEMS;
	public PatientBase dep_fireFighter;
	public PatientBase simpleBadGuy3;
	public PatientBase simpleBadGuy1;
	public PatientBase simpleBadGuy2;
	/// <summary>
	/// IED_Munition_A through IED_Car (skipping dep_4) are the prefabs PlaceAssetOnLoad spawns for
	/// asset indexes 0 to 4; IED_Car is also the clone PlaceDeathCloneOnLoad spawns.
	/// </summary>
	public GameObject IED_Munition_A;
	public GameObject IED_Munition_B;
	public GameObject IED_Box;
	public GameObject IED_Breifcase;
	public GameObject dep_4;
	public GameObject IED_Car;
	/// <summary>
	/// Spawned by LoadVehicle as the ambulance for type 1.
	/// </summary>
	public GameObject dep_5;
	public GameObject dep_6;
    /// <summary>
    /// FireTruck and CopCar are spawned by LoadVehicle for types 2 and 3.
    /// </summary>
    public GameObject FireTruck;
    public GameObject CopCar;
    public GameObject PlaceableVan;
    public GameObject PlaceableSUV;
    public GameObject PlaceableBleacher;

	/// <summary>
	/// Simulation key passed to the patient, tag-var and event queries; the tarp, asset and player
	/// queries use Global.SimulationName instead.
	/// </summary>
	string sim = "";
	/// <summary>
	/// Set to LOAD_TAGVARS just before the tag-var request goes out; OnLoadPatientTagVars discards
	/// any reply while this holds another value, including the starting -1.
	/// </summary>
	int loadType = -1;
	int DONE = -1, LOAD_TAGVARS = 1, LOAD_TARPS = 2;
	int LOAD_PATIENTS;
	/// <summary>
	/// Must equal the number of distinct LoadCompletedCheck reports: Patients, Tarps,
	/// CheckMedModuleTables, GetTreatmentTable, GetInjuryTable, LoadHospitals, GetAssets,
	/// PatientTagVars and PatientEvents, which makes 9. Adding or removing a reported load requires
	/// changing this count.
	/// </summary>
	int loadCalls = 9;
	/// <summary>
	/// Incremented once per report and never reset, so the final step runs only on the report that
	/// makes it equal to loadCalls.
	/// </summary>
	int loadCallsDone = 0;
	
	/// <summary>
	/// Found once in Load. Stored positions of NPC patients that no player has moved are offsets
	/// from this point.
	/// </summary>
	PatientStartPoint startPoint;

    /// <summary>
    /// Holds one entry per key of the "patientsStatus" room variable. id is the patient id parsed
    /// from the key, tag is -1 when no numeric tag is stored, and status decides whether the panel
    /// ends open or closed.
    /// </summary>
    [Serializable]
    public class LoadPatientPanelTemplate
    {
        public int id;
        public int tag;
        public bool status;
        public List<LoadInjuryTemplate> injuries;
        public List<LoadTreatmentTemplate> treatments;
    }

    /// <summary>
    /// id comes from the injury's key; if any injury of a patient has isVisibile set, all of that
    /// patient's injury ids are restored, not only the visible ones.
    /// </summary>
    [Serializable]
    public class LoadInjuryTemplate
    {
        public int id;
        public bool isVisibile;
    }

    /// <summary>
    /// state 0 restores the treatment as in progress and resumes its video from startTime, state 1
    /// restores it as completed, and any other value clears the button.
    /// </summary>
    [Serializable]
    public class LoadTreatmentTemplate
    {
        public int id;
        public int playerID;
        public int state;
        public DateTime startTime;
    }

    /// <summary>
    /// Filled by LoadPatientPanelTemplates and read by FormatLoadedPatientPanels; entries are
    /// appended and never cleared.
    /// </summary>
    public List<LoadPatientPanelTemplate> patientPanelTemplates = new List<LoadPatientPanelTemplate>();

    /// <summary>
    /// Reads NIMSPro3.simulation on every access; OnLoadPatients uses it to create patients for
    /// rows that carry an avatar id.
    /// </summary>
    Simulation simulation { get { return NIMSPro3.simulation; } }
    #endregion

    #region construction

    /// <summary>
    /// Only stores the key and creates the query builder; nothing is requested until Load runs.
    /// </summary>
    public SceneLoaderScreen(string sim)
    {
		this.sim = sim;
        dbQueries = new SFSDBQueries();	
    }

    /// <summary>
    /// Runs synchronously up to the first patient request; all later loading is driven by server
    /// replies routed through SortSFSCalls.
    /// </summary>
    public void Load()
    {
        
        Global.ShowMessage("Task 1 - Load() is executing");
        Sfs2X.Entities.Room room = Global.SimulationRoom;
        try
        {
            // Throws if the room has no "admin" variable, which sends control to the outer catch
            // where default settings are written.
            Global.adminObj = (SFSObject)room.GetVariable("admin").GetSFSObjectValue();

            if (Global.adminObj != null)
            {
                // Each admin boolean is stored as a 1 or 0 int on Global; the printing flag sets
                // both printing and adprinting.
                if ((Global.adminObj.GetBool("firearms")) == true)
                {
                    Global.firearmshot = 1;
                }
                else
                {
                    Global.firearmshot = 0;
                }

                if ((Global.adminObj.GetBool("invulnerability")) == true)
                {
                    Global.invulnerability = 1;
                }
                else
                {
                    Global.invulnerability = 0;
                }
                if ((Global.adminObj.GetBool("printing")) == true)
                {
                    Global.printing = 1;
                    Global.adprinting = 1;
                }
                else
                {
                    Global.printing = 0;
                    Global.adprinting = 0;
                }
                Global.tagtype = Global.adminObj.GetInt("tagtype");
                Global.AI = Global.adminObj.GetInt("AI");

                // Placed assets arrive as one object whose keys are "Asset_" plus an index; if
                // reading it throws, the outer catch runs and no asset is placed.
                Global.PlacedAssets = (SFSObject)room.GetVariable(SFSVariable.ROOMVAR_ASSETS).GetSFSObjectValue();
                // The loop tries indexes 0 through Size() inclusive. With Size() of 3 it reads
                // Asset_0 to Asset_3, and any index with no object lands in the catch below.
                for (int i = 0; i < Global.PlacedAssets.Size() + 1; i++)
                {
                    try
                    {
                        SFSObject assetes = (SFSObject)Global.PlacedAssets.GetSFSObject("Asset_" + i);
                        string _name = assetes.GetUtfString("name");
                        int _type = assetes.GetInt("assetIndex");
                        Vector3 _pos = new Vector3(
                            assetes.GetFloat("px"),
                            assetes.GetFloat("py"),
                            assetes.GetFloat("pz")
                        );
                        // The stored rx, ry and rz are Euler angles in degrees, rebuilt into a
                        // Quaternion.
                        Quaternion _rot = Quaternion.Euler(new Vector3(
                            assetes.GetFloat("rx"),
                            assetes.GetFloat("ry"),
                            assetes.GetFloat("rz"))
                        );
                        // IED entries raise AssetsPlacedIndex here and are armed in the DETONATE
                        // state; other entries raise it inside PlaceAssetOnLoad. Either way, each
                        // successful index advances the counter once.
                        if(assetes.GetBool("isIED") == true)
                        {
                            int itemType = ((SFSObject)assetes.GetSFSObject("IEDObject")).GetInt("IEDID");
                            Global.AssetsPlacedIndex++;
                            MyPlayer.main.iedController.ArmIED(itemType, IED.ArmType.DETONATE, assetes);
                        }
                        else
                        {
                            
                            PlaceAssetOnLoad(_name, _type, _pos, _rot, assetes);
                        }
                    }
                    catch (Exception)
                    {
                        // A failing entry is logged and skipped without stopping the loop; the
                        // counter still advances, so every attempted index moves AssetsPlacedIndex
                        // once.
                        DebugExtensions.SceneLoaderScreenError printME = new DebugExtensions.SceneLoaderScreenError(i);
                        printME.LogThisNow();
                        Global.AssetsPlacedIndex++;
                    }
                }
            }
        }
        catch (Exception e)
        {

            // Reached when reading the admin or asset variables throws. Defaults go into adminObj
            // only; the Global flag ints set above keep whatever values they already held.
            Debug.Log("error in scene loader line 143. error: " + e.ToString()); //temp fix
            if (Global.adminObj == null)
            {
                Global.adminObj = new SFSObject();
            }
            Global.adminObj.PutBool("firearms",true);
            Global.adminObj.PutBool("invulnerability", false);
            Global.adminObj.PutBool("printing", false);
            Global.adminObj.PutInt("tagtype", 0);
            Global.adminObj.PutInt("AI", 0);
        }
       
        // Need to initialize BEFORE calling Load Patient
        Global.doors.SetAllDoorsInLocalDictionary();

        // FindObjectOfType returns null when the scene has no PatientStartPoint; OnLoadPatients
        // then places every patient at its stored coordinates unchanged.
        startPoint = (PatientStartPoint)UnityEngine.Object.FindObjectOfType(typeof(PatientStartPoint));

        // Load Patients
        if (dep_baby != null && simpleBoy != null && simpleGirl != null && simpleMan != null && simpleWoman != null && dep_oldMan != null && dep_oldWoman != null)
        {
            // Clearing first keeps a repeated load from doubling the list. If any of the seven
            // checked prefabs is unset, this branch is skipped and nothing after it loads,
            // including the completion step.
            Global.Patient.Patients.Clear();

            Global.ShowMessage("Task 2 - Load() is complete");

            LoadPatients();
        }
    }
    #endregion

    #region public_methods

    /// <summary>
    /// Sends six requests back to back without waiting for replies. Because the replies can arrive
    /// in any order, each handler reports to LoadCompletedCheck instead of chaining to the next
    /// step.
    /// </summary>
    void LoadRemainingData()
    {
        LoadTarps();
        CheckMedModuleTables();
        GetTreatmentTable();
        GetInjuryTable();
        LoadHospitals();
        GetAssets();

        
    }

    /// <summary>
    /// t only labels the log line. Every reply handler that finished its load calls this method; no
    /// caller checks whether the load succeeded, so error replies count as well.
    /// </summary>
    void LoadCompletedCheck(string t)
    {
	
        loadCallsDone++;
		Debug.Log("Loaded: " + t + ", "+loadCallsDone + " of " + loadCalls);
		// Equality fires once, on the ninth report. GetPlayers, panel setup and transform sync run
		// only after patients, tables, tarps, hospitals, assets, tag vars and events have all
		// replied.
		if(loadCalls == loadCallsDone)
		{
			GetPlayers();
            SetupInjurySubpanels(); // setup templates
            LoadSFSSynchedObjects();

            MyPlayer.main.frameRateManager.isActive = true;
        }
		// Logs the current quality level on every report, not only the last.
		string[] names = QualitySettings.names;
        Debug.LogWarning("Current Quality Level: " + QualitySettings.GetQualityLevel());
    }

    /******************************************************************
     * Finds every patient based on jurisdictionID, creates the patient
     * and adds it to bult object Global.Patient.Patient's list
     * 
    ******************************************************************/
    void LoadPatients()
    {
        //------Local Load()------
        Global.ShowMessage("Task 3 - LoadPatients() is executing");
        // Uses the key given to the constructor; the reply is handled by OnLoadPatients.
        string query = dbQueries.GetPatients(sim);

        SFSObject sfsObj = new SFSObject();
        sfsObj.PutUtfString("command", SFSCommand.GET_DATA);
        sfsObj.PutUtfString("query", query);
        // The text after the leading number is OnLoadPatients, one of the names SortSFSCalls
        // dispatches; every request in this class follows the same pattern.
        sfsObj.PutUtfString("response", "5 OnLoadPatients");

        Global.SendExtensionRequest(SFSCommand.QUERY, sfsObj);

    }

    /******************************************************************
    * if not a player, will create patient for the patient based on 
    *age and sex and these prepermaded variables.
    * 
    * 
    * players are created through the simulation, which receives the
    * avatar_id as reference instead of model names
    * 
    *******************************************************************/
	void OnLoadPatients(BaseEvent e)
	{
		//------Local OnLoadPatients()------
        Global.ShowMessage("Task 4 - OnLoadPatients() is executing");
		Global.SFS.ProcessEvents();
		// Only "cmd" equal to SFSCommand.QUERY is handled; any other reply is ignored, and nothing
		// further loads.
		string dt = (string)e.Params["cmd"];
		SFSObject incomingObject = (SFSObject)e.Params["params"];
        if (dt == SFSCommand.QUERY)
        {
            // An "error" command shows the status text and stops the chain: none of the other
            // eight requests go out, so the completion step never runs.
            SFSArray sfsArray = (SFSArray)incomingObject.GetSFSArray("results");
            string _command = incomingObject.GetUtfString("command").Trim();
            if (_command == SFSCommand.GET_DATA)
            {
                int len = sfsArray.Size();
                for (int i = 0; i < len; i++)
                {
                    SFSObject sfsObj = (SFSObject)sfsArray.GetSFSObject(i);
                    int id = sfsObj.GetInt("id");
                    int tag_id = sfsObj.GetInt("tag_id");
                    int player_id = sfsObj.GetInt("player_id");
                    int avatar_id = sfsObj.GetInt("avatar_id");
                    int age = sfsObj.GetInt("age");
                    string _name = sfsObj.GetUtfString("name").Trim();
                    string ribbon = sfsObj.GetUtfString("ribbon_color").Trim();
                    string pres = sfsObj.GetUtfString("presentation").Trim();
                    string triage = sfsObj.GetUtfString("triage_level").Trim();
                    // Sex is trimmed and upper-cased first, so "male", "Man" and "MALE" all become
                    // "M", and "female" and "woman" become "F". Any other value stays as given,
                    // leaves _patient null below unless the name suffix picks a prefab, and that
                    // patient is then skipped.
                    string sex = sfsObj.GetUtfString("sex").Trim().ToUpper();
                    float pos_x = (float)sfsObj.GetDouble("pos_x");
                    float pos_y = (float)sfsObj.GetDouble("pos_y");
                    float pos_z = (float)sfsObj.GetDouble("pos_z");
                    float rot_x = (float)sfsObj.GetDouble("rot_x");
                    float rot_y = (float)sfsObj.GetDouble("rot_y");
                    float rot_z = (float)sfsObj.GetDouble("rot_z");
                    int moved = sfsObj.GetInt("moved");
                    int inUsebyPID = sfsObj.GetInt("InUseBy");
                    int weight = sfsObj.GetInt("weight");
                    int line = sfsObj.GetInt("line");
                    int slot = sfsObj.GetInt("slot");
                    string tag_color = sfsObj.GetUtfString("tag_color");

                    // check for player being a man, if it male the m, for model reasons
                    if (sex == "MALE")
                    {
                        sex = "M";
                    }
                    if (sex == "MAN")
                    {
                        sex = "M";
                    }
                    if (sex == "FEMALE")
                    {
                        sex = "F";
                    }
                    if (sex == "WOMAN")
                    {
                        sex = "F";
                    }


                    // see if this is a Player - actually a PlayerAvatarModel
                    if (avatar_id >= 0)
                    {
                        // Rows with an avatar id of 0 or more become player-avatar patients built
                        // by the simulation; they are not added to Global.Patient.Patients here.
                        simulation.CreatePatientFromPlayer(_name, id, avatar_id, new Vector3(pos_x, pos_y, pos_z), new Vector3(rot_x, rot_y, rot_z), sex, age, weight, player_id);
                    }
                    else
                    {
                        PatientBase _patient = null; ;
                        // Age bands are under 16, 16 to 59 and 60 or over. For example, "F" at age
                        // 60 picks dep_oldWoman, and "M" at 15 picks simpleBoy.
                        if (sex.Trim() == "M" && age >= 16 && age < 60)
                        {
                            _patient = simpleMan;
                        }
                        else if (sex.Trim() == "M" && age < 16)
                        {
                            _patient = simpleBoy;
                        }
                        else if (sex.Trim() == "M" && age >= 60)
                        {
                            _patient = dep_oldMan;
                        }
                        else if (sex.Trim() == "F" && age >= 16 && age < 60)
                        {
                            _patient = simpleWoman;
                        }
                        else if (sex.Trim() == "F" && age < 16)
                        {
                            _patient = simpleGirl;
                        }
                        else if (sex.Trim() == "F" && age >= 60)
                        {
                            _patient = dep_oldWoman;
                        }
                        // if the patient was made in the instructor panel, determine if its and EMS/FF/PO, 
                        // there are no unique identifers from the instructor panel, so we use the end of
                        // the name, appended by the instructor panel when made.
                        if(_name.Substring(_name.Length - 1, 1) == ")")
                        { 
                            // If the name ends in ")", the character before it overrides the age
                            // and sex choice; "Smith (3)" picks simpleCop. Any other character
                            // there keeps the earlier choice. This needs a name of at least two
                            // characters, since Substring throws on a negative start.
                            if (_name.Substring(_name.Length - 2, 1) == "0")
                                _patient = simpleFireFighter;
                            if (_name.Substring(_name.Length - 2, 1) == "1")
                                _patient = simpleEMS;
                            if (_name.Substring(_name.Length - 2, 1) == "2")
                                _patient = dep_fireFighter;
                            if (_name.Substring(_name.Length - 2, 1) == "3")
                                _patient = simpleCop;
                            if (_name.Substring(_name.Length - 2, 1) == "4")
                                _patient = simpleBadGuy3;
                            if (_name.Substring(_name.Length - 2, 1) == "5")
                                _patient = simpleBadGuy1;
                            if (_name.Substring(_name.Length - 2, 1) == "6")
                                _patient = simpleBadGuy2;
                        }
                        if (_patient != null)
                        {
                            #region makes_patient
                            // The clone is renamed with the patient name in brackets so it can be
                            // told apart in the hierarchy.
                            PatientBase creaturePoser = (PatientBase)UnityEngine.Object.Instantiate(_patient);
                            creaturePoser.gameObject.name += "[" + _name + "]";
                            // fix rotation of patients. we rotate 180 to fix look rotation
                            Vector3 tempRot = creaturePoser.transform.rotation.eulerAngles;
                            // Adds 180 degrees to the clone's starting yaw; a prefab at Euler (0,
                            // 90, 0) ends at (0, 270, 0).
                            Vector3 rot180 = new Vector3(0f, 180f, 0f);
                            creaturePoser.transform.rotation = Quaternion.Euler(tempRot + rot180);




                            creaturePoser.Id = id;
                            creaturePoser.TagId = tag_id;
                            creaturePoser.DialogName = _name;
                            creaturePoser.PlayerId = player_id;
                            creaturePoser.RibbonLevel = ribbon;
                            creaturePoser.DialogPresentation = pres;
                            creaturePoser.Age = age;
                            creaturePoser.Sex = sex;
                            // Any nonzero "moved" counts as moved; this flag decides below whether
                            // the start-point offset applies.
                            creaturePoser.MovedByPlayer = (moved == 0 ? false : true);
                            creaturePoser.PlayerIdusing = inUsebyPID;
                            creaturePoser.Weight = weight;
                            creaturePoser.Line = line;
                            creaturePoser.Slot = slot;
                            creaturePoser.IsPickUp = false;
                            // Handed to PickupStatusMonitor with IsPickUp already false, before
                            // any Pickup call below.
                            PickupStatusMonitor.MonitorPickup(creaturePoser);
                            Vector3 mod_pos = new Vector3(pos_x, pos_y, pos_z);
                            // Unmoved patients sit relative to the start point: with the start
                            // point at (10, 0, 5) and stored (1, 0, 2), the patient lands at (11,
                            // 0, 7). Moved patients, or any patient when no start point exists,
                            // use the stored value as a world position.
                            if (startPoint != null && creaturePoser.MovedByPlayer == false)
                            {
                                Vector3 origin = startPoint.transform.position;
                                creaturePoser.transform.position = mod_pos + origin;
                            }
                            else
                            {
                                creaturePoser.transform.position = mod_pos;
                            }
                            // FollowScript receives the raw stored position even when the
                            // transform was offset by the start point. The patient must carry a
                            // FollowScript, or this throws and ends the whole handler.
                            creaturePoser.GetComponent<FollowScript>().position = mod_pos;
                            // A player id above 0 means the patient was being carried when the
                            // data was saved, so the pickup is restored.
                            if (player_id > 0)
                            {
                                creaturePoser.Pickup(player_id);
                            }

                            Global.Patient.Patients.Add(creaturePoser); // add patient to the patient list
                            #endregion
                        }
                    }
                }

                Global.ShowMessage("Task 5 - OnLoadPatients() is complete");
                // The flag is raised before the remaining data loads. Patients report first, the
                // six requests in LoadRemainingData go out before that report, and the tag-var and
                // event requests go out after it.
                Global.SceneLoaderComplete = true;
                LoadRemainingData();
                LoadCompletedCheck("Patients");
                LoadPatientTagVars();
                LoadPatientEvents();
            }
            else if (_command == "error")
            {
                Global.ShowError(incomingObject.GetUtfString("status").Trim());
            }
        }
    }

    //load pat tagvars - loads all patients age, sex and tag_id from patient table
    void LoadPatientTagVars()
    {
        // Sets loadType right before sending, so OnLoadPatientTagVars accepts only a reply that
        // follows this call.
        Global.ShowMessage("Task 22 - LoadPatientTagVars() is executing");
        string query = dbQueries.GetPatientTagVars(sim);

        SFSObject sfsObj = new SFSObject();
        sfsObj.PutUtfString("command", SFSCommand.GET_DATA);
        sfsObj.PutUtfString("query", query);
        sfsObj.PutUtfString("response", "5 OnLoadPatientTagVars");
        loadType = LOAD_TAGVARS;
        Global.SendExtensionRequest(SFSCommand.QUERY, sfsObj);
    }	

	/// <summary>
	/// Updates each loaded patient's age and sex from the tag-var query. The tag passed is always
	/// null, because tag_id is never assigned from the row. Rows for ids with no loaded patient
	/// make SetInfo throw on null; that exception is logged and the loop continues. A discarded
	/// reply, one with a different cmd, or one with any other command never reports to
	/// LoadCompletedCheck.
	/// </summary>
	void OnLoadPatientTagVars(BaseEvent e)
    {
        Global.ShowMessage("Task 23 - OnLoadPatientTagVars() is executing");
        //------Local OnLoadPatientTagVars()------
        if (loadType != LOAD_TAGVARS)
			return;
        Global.SFS.ProcessEvents();
        string dt = (string)e.Params["cmd"];
        SFSObject incomingObject = (SFSObject)e.Params["params"];
        if (dt == SFSCommand.QUERY)
        {
            SFSArray sfsArray = (SFSArray)incomingObject.GetSFSArray("results");
            string table_name = incomingObject.GetUtfString("command").Trim();
            if (table_name == SFSCommand.GET_DATA)
            {
                int len = sfsArray.Size();
                for (int i = 0; i < len; i++)
				{
                    SFSObject sfsObject = (SFSObject)sfsArray.GetSFSObject(i);
                    int id = sfsObject.GetInt("id");
                    int age = sfsObject.GetInt("age");
                    string sex = sfsObject.GetUtfString("sex").Trim();
                    string triage = sfsObject.GetUtfString("triage_level").Trim();
                    string tag_id = null;

                    // Linear search through Global.Patient.Patients; avatar patients are not in
                    // that list, so their rows find nothing.
                    PatientBase p = GetPatientById(id);
                    try
                    {
                        p.SetInfo(age, sex, tag_id);
                    }
                    catch(Exception ex)
                    {
                        Debug.LogError(ex.Message);
                    }
                }
                Global.ShowMessage("Task 24 - OnLoadPatientTagVars() is complete");
                LoadCompletedCheck("PatientTagVars");
            }
            else if (table_name == "error")
            {
                Global.ShowError(incomingObject.GetUtfString("status").Trim());
                LoadCompletedCheck("PatientTagVars");
            }
        }
        //--------------------------------------
    }

    //loads EVERY patient event from patient_event
    void LoadPatientEvents()
    {
        // Requests every event row for the simulation; the rows are matched to patients by
        // patient_id.
        Global.ShowMessage("Task 25 - LoadPatientEvents() is executing");
        string query = dbQueries.GetPatientEvents(sim);

        SFSObject sfsObj = new SFSObject();
        sfsObj.PutUtfString("command", SFSCommand.GET_DATA);
        sfsObj.PutUtfString("query", query);
        sfsObj.PutUtfString("response", "5 OnLoadPatientEvents");


        Global.SendExtensionRequest(SFSCommand.QUERY, sfsObj);
    }

    //loads every patient's event and adds it to the matching patient
    void OnLoadPatientEvents(BaseEvent e)
    {
        Global.ShowMessage("Task 26 - OnLoadPatientEvents() is executing");
        //------Local OnLoadPatientEvents()------
        Global.SFS.ProcessEvents();
        string dt = (string)e.Params["cmd"];
        SFSObject incomingObject = (SFSObject)e.Params["params"];
        if (dt == SFSCommand.QUERY)
        {
            SFSArray sfsArray = (SFSArray)incomingObject.GetSFSArray("results");
            string table_name = incomingObject.GetUtfString("command").Trim();
            if (table_name == SFSCommand.GET_DATA)
            {
                int len = sfsArray.Size();

                for (int i = 0; i < len; i++)
                {
                    SFSObject sfsObject = (SFSObject)sfsArray.GetSFSObject(i);
                    int patient_id = sfsObject.GetInt("patient_id");
                    string type = sfsObject.GetUtfString("type").Trim();
                    // DateTime.Parse throws on an unparsable datetime, and nothing here catches
                    // it, so one bad row ends the handler before it reports completion.
                    DateTime datetime = DateTime.Parse(sfsObject.GetUtfString("datetime"));
                    string descrip = sfsObject.GetUtfString("descrip").Trim();

                    int body_region = sfsObject.GetInt("body_region");
                    double rate = sfsObject.GetDouble("rate");
                    double eff = sfsObject.GetDouble("eff");

                    int max_anim = sfsObject.GetInt("max_anim");
                    int max_verb = sfsObject.GetInt("max_verb");
                    int max_eyeOpen = sfsObject.GetInt("max_eyeOpen");
                    int max_motor = sfsObject.GetInt("max_motor");


                    #region "game_type insertion"
                    // These three values are always passed as 0, because the rows carry no columns
                    // for them.
                    int id = 0, speed_lvl = 0, time = 0;
                    #endregion

                    PatientBase p = GetPatientById(patient_id);

                    // Rows whose patient is not in the list, including avatar patients, are
                    // dropped silently.
                    if (p != null)
                    {
                        #region "game_type insertion"
                        p.AddEventToPatient(id, speed_lvl, time, type, datetime, descrip, body_region, rate, eff, max_anim, max_verb, max_eyeOpen, max_motor);
                        #endregion
                    }
                }
                Global.ShowMessage("Task 27 - OnLoadPatientEvents() is complete");
                LoadCompletedCheck("PatientEvents");
            }
            else if (table_name == "error")
            {
                Global.ShowError(incomingObject.GetUtfString("status").Trim());
                LoadCompletedCheck("PatientEvents");
            }
        }
        //--------------------------
    }
    #endregion
    #region Injury and Treatment
    /// <summary>
    /// Loads the body-region table; its reply is handled by OnCheckMedModuleTables.
    /// </summary>
    public void CheckMedModuleTables()
    {
        Global.ShowMessage("Task 9 - CheckMedModuleTables() is executing");
        string query = "SELECT " +
					"med_body.id, " +
					"med_body.region " +
				"FROM " +
					"med_body";

        SFSObject sfsObj = new SFSObject();
        sfsObj.PutUtfString("command", SFSCommand.GET_DATA);
        sfsObj.PutUtfString("query", query);
        sfsObj.PutUtfString("response", "5 OnCheckMedModuleTables");

        Global.SendExtensionRequest(SFSCommand.QUERY, sfsObj);
	}

    /// <summary>
    /// Fills MedModule.BodyTable with id-to-region pairs. It reports completion whatever the reply
    /// was, even a non-QUERY one, so this load always counts once its reply arrives.
    /// </summary>
    public void OnCheckMedModuleTables(BaseEvent e)
    {
        Global.ShowMessage("Task 10 - OnCheckMedModuleTables() is executing");
        //------Local OnCheckMedModuleTables()------
        string dt = (string)e.Params["cmd"];
        SFSObject incomingObject = (SFSObject)e.Params["params"];
        if (dt == SFSCommand.QUERY)
        {

            string command = incomingObject.GetUtfString("command").Trim();
            SFSArray sfsArray = (SFSArray)incomingObject.GetSFSArray("results");
            if (command == "error")
            {
                Global.ShowError(incomingObject.GetUtfString("status").Trim());
            }
            else if (command == SFSCommand.GET_DATA)
            {
                int len = sfsArray.Size();
                for (int i = 0; i < len; i++)
                {
                    SFSObject sfsObject = (SFSObject)sfsArray.GetSFSObject(i);
                    int id = sfsObject.GetInt("id");
                    string region = sfsObject.GetUtfString("region").Trim();
                    Global.MyPlayer.MedModule.BodyTable.Add(id, region);
                }
            }
        }
        //------------------------
        Global.ShowMessage("Task 11 - OnCheckMedModuleTables() is complete");
        LoadCompletedCheck("CheckMedModuleTables");
    }

    /// <summary>
    /// Fetches the whole treatment bank, including an encoded image per row; the reply goes to
    /// OnGetTreatmentTable.
    /// </summary>
    public void GetTreatmentTable()
    {
        Global.ShowMessage("Task 11 - GetTreatmentTable() is executing");
        string query = "SELECT " +
					"med_treat_bank.id, " +
					"med_treat_bank.body_id, " +
					"med_treat_bank.button, " +
					"med_treat_bank.bleed_eff, " +
					"med_treat_bank.air_fix, " +
					"med_treat_bank.breath_fix, " +
					"med_treat_bank.video, " +
					"med_treat_bank.length, " +
					"med_treat_bank.graphic_id, " +
					"med_treat_bank.max_anim, " +
					"med_treat_bank.image, " +
					"med_treat_bank.is_basic " +
				"FROM " +
					"med_treat_bank";

        SFSObject sfsObj = new SFSObject();
        sfsObj.PutUtfString("command", SFSCommand.GET_DATA);
        sfsObj.PutUtfString("query", query);
        sfsObj.PutUtfString("response", "5 OnGetTreatmentTable");

        Global.SendExtensionRequest(SFSCommand.QUERY, sfsObj);

    }


    /// <summary>
    /// called when player loads scene. populates list of treatments in Med Module. Calls CreateTreatmentOptionTemplate
    /// in PanelLoaderScript, which sets up the overlay options.
    /// </summary>
    public void OnGetTreatmentTable(BaseEvent e)
    {
        // Treatment options must exist before SetupInjurySubpanels runs; the completion count
        // guarantees this reply has been processed by then.
        Global.ShowMessage("Task 12 - OnGetTreatmentTable() is executing");
        //------Local OnGetTreatmentTable()------
        string dt = (string)e.Params["cmd"];
        SFSObject incomingObject = (SFSObject)e.Params["params"];
        if (dt == SFSCommand.QUERY)
        {

            string command = incomingObject.GetUtfString("command").Trim();
            SFSArray sfsArray = (SFSArray)incomingObject.GetSFSArray("results");
            if (command == "error")
            {
                Global.ShowError(incomingObject.GetUtfString("status").Trim());
            }
            else if (command == SFSCommand.GET_DATA)
            {
                int len = sfsArray.Size();
                for (int i = 0; i < len; i++)
                {
                    SFSObject sfsObj = (SFSObject)sfsArray.GetSFSObject(i);
                    int id = sfsObj.GetInt("id");
                    int bdID = sfsObj.GetInt("body_id");
                    string name = sfsObj.GetUtfString("button").Trim();
                    double bleedEff = sfsObj.GetDouble("bleed_eff");
                    double airFix = sfsObj.GetDouble("air_fix");
                    double breathFix = sfsObj.GetDouble("breath_fix");
                    string videoName = sfsObj.GetUtfString("video").Trim();
                    double videoLength = sfsObj.GetDouble("length");
                    int graphicID = sfsObj.GetInt("graphic_id");
                    int maxAnim = sfsObj.GetInt("max_anim");
                    // Throws if the row has no image bytes, which ends the handler before it
                    // reports completion.
                    byte[] image = sfsObj.GetByteArray("image").Bytes;
                    int isBasic = sfsObj.GetInt("is_basic");

                    // The 256 by 256 size only seeds the texture; LoadImage replaces the size and
                    // pixels with the decoded PNG or JPG, and Apply uploads them.
                    Texture2D img = new Texture2D(256, 256, TextureFormat.RGBA32, false);
                    img.LoadImage(image);
                    img.Apply();

                    // The UI template is created before the table entry, and both share the same
                    // Texture2D instance.
                    MyPlayer.main.panelLoaderScript.CreateTreatmentOptionTemplate(id,isBasic,bdID,name,img);
                    Global.MyPlayer.MedModule.TreatmentTable.Add(new MedicalModuleSync.Treatments
                    {
                        tID = id,
                        isBasic = isBasic,
                        bdID = bdID,
                        name = name,
                        bleedEff = bleedEff,
                        airFix = airFix,
                        breathFix = breathFix,
                        videoName = videoName,
                        videoLength = videoLength,
                        graphicID = graphicID,
                        maxAnim = maxAnim,
                        texture = img
                    });
                }
            }
        }
        //------------------------
        Global.ShowMessage("Task 13 - OnGetTreatmentTable() is complete");
        // Reports completion for error and data replies alike.
        LoadCompletedCheck("GetTreatmentTable");
    }

    /// <summary>
    /// Builds one row per injury-bank entry. It joins the injury type name and the body region's
    /// reveal time, and uses GROUP_CONCAT to list the ids of every treatment on the same body
    /// region as one comma-separated string. The INNER JOINs drop any injury whose body region has
    /// no treatments or no med_body row.
    /// </summary>
    public void GetInjuryTable()
    {
        Global.ShowMessage("Task 14 - GetInjuryTable() is executing");
        string query = "SELECT "+
					    "ib.*, "+
					    "it.name AS injury_type, "+
					    "b.reveal_timestamp, "+
					    "GROUP_CONCAT(tb.id) as treatments "+
				    "FROM "+
					    "med_inj_bank ib "+
					    "INNER JOIN med_injury_type it ON it.id = ib.med_injury_type_id " +
                        "INNER JOIN med_treat_bank tb ON ib.body_id = tb.body_id " +
                        "INNER JOIN med_body b ON ib.body_id = b.id " +
						"GROUP BY ib.id";

        SFSObject sfsObj = new SFSObject();
        sfsObj.PutUtfString("command", SFSCommand.GET_DATA);
        sfsObj.PutUtfString("query", query);
        sfsObj.PutUtfString("response", "5 OnGetInjuryTable");

        Global.SendExtensionRequest(SFSCommand.QUERY, sfsObj);

    }

    /// <summary>
    /// Builds injury panel templates and InjBank entries from the grouped injury rows; like the
    /// other table handlers, it reports completion for any reply.
    /// </summary>
    public void OnGetInjuryTable(BaseEvent e)
    {
        Global.ShowMessage("Task 15 - OnGetInjuryTable() is executing");
        //------Local OnGetInjuryTable()------
        string dt = (string)e.Params["cmd"];
        SFSObject incomingObject = (SFSObject)e.Params["params"];
        if (dt == SFSCommand.QUERY)
        {

            string command = incomingObject.GetUtfString("command").Trim();
            SFSArray sfsArray = (SFSArray)incomingObject.GetSFSArray("results");
            if (command == "error")
            {
                Global.ShowError(incomingObject.GetUtfString("status").Trim());
            }
            else if (command == SFSCommand.GET_DATA)
            {
                int len = sfsArray.Size();
                for (int i = 0; i < len; i++)
                {
                    SFSObject sfsObject = (SFSObject)sfsArray.GetSFSObject(i);
                    int id = sfsObject.GetInt("id");
                    int body_id = sfsObject.GetInt("body_id");
                    string title = sfsObject.GetUtfString("title").Trim();
                    string desc = sfsObject.GetUtfString("descrip").Trim();
                    double bleed = sfsObject.GetDouble("bleed");
                    double air_comp = sfsObject.GetDouble("air_comp");
                    double breath_comp = sfsObject.GetDouble("breath_comp");
                    int max_anim = sfsObject.GetInt("max_anim");
                    int max_verb = sfsObject.GetInt("max_verb");
                    int max_eye = sfsObject.GetInt("max_eyeOpen");
                    int max_motor = sfsObject.GetInt("max_motor");
                    string injury_type = sfsObject.GetUtfString("injury_type");
                    // The reveal timestamp arrives as a double and is narrowed to float.
                    float reveal_timestamp = (float)sfsObject.GetDouble("reveal_timestamp");
                    string unparsedTreatments = sfsObject.GetUtfString("treatments");
                    char[] delimiterChars = { ',' };
                    // Split keeps at most 12 pieces, and the twelfth holds the unsplit rest.
                    // "1,2,3" gives three ids, but 14 ids give 11 single ids followed by one piece
                    // of three comma-joined ids.
                    string[] treatments = unparsedTreatments.Split(delimiterChars, 12);
                    byte[] image = sfsObject.GetByteArray("image").Bytes;

                    Texture2D img = new Texture2D(256, 256, TextureFormat.RGBA32, false);
                    img.LoadImage(image);
                    img.Apply();

                    // The template and the InjBank entry share the treatment id strings and the
                    // texture.
                    Global.MyPlayer.panelLoaderScript.CreateInjuryPanelTemplate(id,body_id,treatments,img,title);
                    Global.MyPlayer.InjBank.Add(new MedicalModuleSync.InjuryBank
                    {
                        injID = id,
                        bdID = body_id,
                        name = title,
                        desc = desc,
                        bleedRate = bleed,
                        airComp = air_comp,
                        breathComp = breath_comp,
                        maxAnim = max_anim,
                        maxVerb = max_verb,
                        maxEye = max_eye,
                        maxMotor = max_motor,
                        injury_type = injury_type,
                        reveal_timestamp = reveal_timestamp,
                        treatments = treatments,
                        texture = img
                    });
                }
            }
        }
        //------------------------
        Global.ShowMessage("Task 16 - OnGetInjuryTable() is complete");
        LoadCompletedCheck("GetInjuryTable");
    }

	
	/// <summary>
	/// Returns the first patient in Global.Patient.Patients with the given Id, or null when none
	/// matches; callers decide how to handle null.
	/// </summary>
	PatientBase GetPatientById(int id)
    {
        int i = 0;
        int cnt = Global.Patient.Patients.Count;
        PatientBase patient = null;
        for (i = 0; i < cnt; ++i)
        {
            if (Global.Patient.Patients[i].Id == id)
            {
                patient = Global.Patient.Patients[i];
                break;
            }
        }
        return patient;
    }

    #endregion
    #region tarps

    //loads all tarps
    void LoadTarps()
    {
        // Uses Global.SimulationName rather than sim; the reply goes to OnLoadTarps.
        Global.ShowMessage("Task 6 - LoadTarps() is executing");
        //------Local loadTarps()------
        string query = dbQueries.GetTarps(Global.SimulationName);

        SFSObject sfsObj = new SFSObject();
        sfsObj.PutUtfString("command", SFSCommand.GET_DATA);
        sfsObj.PutUtfString("query", query);
        sfsObj.PutUtfString("response", "5 OnLoadTarps");

        Global.SendExtensionRequest(SFSCommand.QUERY, sfsObj);
    }

    //called after loading tarps
    void OnLoadTarps(BaseEvent evt)
    {
        Global.ShowMessage("Task 7 - OnLoadTarps() is executing");
        Global.SFS.ProcessEvents();
        string type = (string)evt.Params["cmd"];
        SFSObject incomingObject = (SFSObject)evt.Params["params"];
        if (type == SFSCommand.QUERY)
        {
            SFSArray sfsArray = (SFSArray)incomingObject.GetSFSArray("results");
            string command = incomingObject.GetUtfString("command").Trim();
            if (command == SFSCommand.GET_DATA)
            {
                int len = sfsArray.Size();
                for (int i = 0; i < len; i++)
                {
                    SFSObject sfsObj = (SFSObject)sfsArray.GetSFSObject(i);
                    int id = sfsObj.GetInt("id");
                    string tColor = sfsObj.GetUtfString("color").Trim();
                    float pos_x = (float)sfsObj.GetDouble("pos_x");
                    float pos_y = (float)sfsObj.GetDouble("pos_y");
                    float pos_z = (float)sfsObj.GetDouble("pos_z");
                    float rot_x = (float)sfsObj.GetDouble("rot_x");
                    float rot_y = (float)sfsObj.GetDouble("rot_y");
                    float rot_z = (float)sfsObj.GetDouble("rot_z");

                    // load a tarp where the loaded coordinates are, set it to the corresponding color, with its index,
                    // add it to the tarp list
                    Vector3 modTarpPos = new Vector3(pos_x, pos_y, pos_z);
                    Quaternion modTarpRot = Quaternion.Euler(rot_x, rot_y, rot_z);
                    // The tarp prefab must carry a HelixColor component, which receives the
                    // database id and color string; each clone is kept in Global.Tarps.
                    if (tarp != null)
                    {
                        GameObject draggedTarp = UnityEngine.Object.Instantiate(tarp);
                        draggedTarp.transform.position = modTarpPos;
                        draggedTarp.transform.rotation = modTarpRot;
                        draggedTarp.GetComponent<HelixColor>().SetTarpID(id);
                        draggedTarp.GetComponent<HelixColor>().SetColor(tColor);
                        Global.Tarps.Add(draggedTarp);
                    }
                }
            }
            else if (command == "error")
            {
                Global.ShowError(incomingObject.GetUtfString("status").Trim());
            }
        }
        Global.ShowMessage("Task 8 - OnLoadTarps() is complete");
        // Reports completion even when the reply was an error or not a QUERY.
        LoadCompletedCheck("Tarps");
        //--------------------------
    }
    #endregion tarps
    #region hospitals
    //--------- LOAD Hospitals ----------

    /// <summary>
    /// This method loads all hospitals of the current jurisdiction at the start of a scene,
    /// ordered by hospital name.
    /// </summary>
    void LoadHospitals()
    {
        // The jurisdiction id is concatenated into the SQL, and the rows come back ordered by
        // hospital name.
        Global.ShowMessage("Task 17 - LoadHosptials() is executing");
        //------Local loadHospitals()------
        string query = "SELECT * FROM hospital WHERE jurisdiction_id = " + Global.Jurisdiction + "  ORDER BY hospital ASC";

        SFSObject sfsObj = new SFSObject();
        sfsObj.PutUtfString("command", SFSCommand.GET_DATA);
        sfsObj.PutUtfString("query", query);
        sfsObj.PutUtfString("response", "5 OnLoadHospitals");

        Global.SendExtensionRequest(SFSCommand.QUERY, sfsObj);
    }
    // called after loading hospitals. puts all data into the globalHolder
	
    void OnLoadHospitals(BaseEvent evt)
    {
        Global.ShowMessage("Task 18 - OnLoadHospitals() is executing");
        Global.SFS.ProcessEvents();
        string type = (string)evt.Params["cmd"];
        SFSObject incomingObject = (SFSObject)evt.Params["params"];
        if (type == SFSCommand.QUERY)
        {
            SFSArray sfsArray = (SFSArray)incomingObject.GetSFSArray("results");
            string command = incomingObject.GetUtfString("command").Trim();
            if (command == SFSCommand.GET_DATA)
            {
                int len = sfsArray.Size();
                // HospitalCount is set to the row count, and rows are written by position i. The
                // Global hospital arrays must hold at least that many entries, or the assignment
                // below throws.
                Global.HospitalCount = len;

                for (int i = 0; i < len; i++)
                {
                    SFSObject sfsObj = (SFSObject)sfsArray.GetSFSObject(i);
                    int id = sfsObj.GetInt("id");
                    int jID = sfsObj.GetInt("jurisdiction_id");
                    string hospital = sfsObj.GetUtfString("hospital").Trim();
                    Global.HospitalId[i] = id;
                    Global.HospitalNames[i] = hospital;
                    Global.HospitalJuridiction[i] = jID;
                    // Reads a TravelTime column, which the SELECT * query returns from the
                    // hospital table.
                    Global.HospitalTravelTimeMinutes[i] = sfsObj.GetInt("TravelTime");
                }
            }
        }
        Global.ShowMessage("Task 19 - OnLoadHospitals() is complete");
        // An error reply is not shown here, but it still counts toward completion.
        LoadCompletedCheck("LoadHospitals");
    }
    #endregion hospitals

    #region assets
    /// <summary>
    /// Instantiates the placed asset matching the asset index at the given position and rotation,
    /// then sets it up as the last placed IED
    /// </summary>
    /// <param name="_name"> the name of the asset object</param>
    /// <param name="_assetIndex"> the type of asset to be placed</param>
    /// <param name="_pos"> position</param>
    /// <param name="_rot"> rotation</param>
    public void PlaceAssetOnLoad(string _name, int _assetIndex, Vector3 _pos, Quaternion _rot,SFSObject data)
    {
        // The counter advances before the index check, so an index outside 0 to 4 spawns nothing
        // but still consumes a slot.
        Global.AssetsPlacedIndex++;
        // Index 0 is IED_Munition_A, 1 is IED_Munition_B, 2 is IED_Box, 3 is IED_Breifcase and 4
        // is IED_Car. Each branch sets LastPlacedAsset before OnPlaceIED, which reads it.
        if (_assetIndex == 0)
        {
            GameObject bomb = UnityEngine.Object.Instantiate(IED_Munition_A);
            bomb.transform.position = _pos;
            bomb.transform.rotation = _rot;
            bomb.transform.name = _name;
            Global.LastPlacedAsset = bomb;
            OnPlaceIED(data);
        }
        if (_assetIndex == 1)
        {
            GameObject bomb = UnityEngine.Object.Instantiate(IED_Munition_B);
            bomb.transform.position = _pos;
            bomb.transform.rotation = _rot;
            bomb.transform.name = _name;
            Global.LastPlacedAsset = bomb;
            OnPlaceIED(data);
        }
        if (_assetIndex == 2)
        {
            GameObject bomb = UnityEngine.Object.Instantiate(IED_Box);
            bomb.transform.position = _pos;
            bomb.transform.rotation = _rot;
            bomb.transform.name = _name;
            Global.LastPlacedAsset = bomb;
            OnPlaceIED(data);
        }
        if (_assetIndex == 3)
        {
            GameObject bomb = UnityEngine.Object.Instantiate(IED_Breifcase);
            bomb.transform.position = _pos;
            bomb.transform.rotation = _rot;
            bomb.transform.name = _name;
            Global.LastPlacedAsset = bomb;
            OnPlaceIED(data);
        }
        if (_assetIndex == 4)
        {
            GameObject bomb = UnityEngine.Object.Instantiate(IED_Car);
            bomb.transform.position = _pos;
            bomb.transform.rotation = _rot;
            bomb.transform.name = _name;
            Global.LastPlacedAsset = bomb;
            OnPlaceIED(data);
        }
        
    }

	/// <summary>
	/// Registers the last placed IED and passes its stored data to the scorch handler
	/// </summary>
	public void OnPlaceIED (SFSObject data)
	{
		// Relies on LastPlacedAsset having been set and carrying an IEDHandler; otherwise go is
		// null and the next lines throw.
		IEDHandler go = Global.LastPlacedAsset.GetComponent<IEDHandler>();
        MyPlayer.main.iedController.SetIED(go);
        // Find IEDScortch
        IEDScorchHandler myIEDScortch = go.GetComponentInChildren<IEDScorchHandler>(true);
        // The scorch handler is searched among children, inactive ones included. It receives the
        // nested "IEDObject" data and applies it only when both the handler and that key exist.
        if (myIEDScortch != null)
        {
            if (data.ContainsKey("IEDObject"))
            {
                SFSObject pObj = (SFSObject)data.GetSFSObject("IEDObject");
                myIEDScortch.dataHolder = pObj;
                myIEDScortch.SetParameters();
            }
        }
        
    }
    
	//This function is used for simulation-dependent data.
	//Currently it does Death Bodies only. Which are objects that spawn Wreak Cars
	public void PlaceDeathCloneOnLoad (string _name, int _assetIndex, Vector3 _pos, Quaternion _rot )
	{
        // Global Assets Index
        Global.AssetsPlacedIndex++;
        // Spawns IED_Car without calling OnPlaceIED, so the clone is not registered with the IED
        // controller.
        GameObject cloneBomb = UnityEngine.Object.Instantiate(IED_Car);
        // _pos is added to the clone's spawn position, so it acts as an offset from the prefab's
        // own position rather than a world position.
        cloneBomb.transform.position = cloneBomb.transform.position + _pos;
        cloneBomb.transform.rotation = _rot;
        cloneBomb.transform.name = _name;
        Global.LastPlacedAsset = cloneBomb;

    }
    #endregion assets

    #region callback_and_players
    /// <summary>
    /// sets the callback that is run once the player or vehicle loading is done.
    /// </summary>
    /// <param name="a"></param>
    public void AddCallback(System.Action a)
    {
        // Replaces any earlier callback; only the most recent one runs.
        this.callback = a;
    }

    /// <summary>
    /// Requests every asset of the simulation; the reply goes to OnGetAssets, which fills
    /// Global.Assets for LoadVehicle to check.
    /// </summary>
    void GetAssets()
    {
        Global.ShowMessage("Task 19 - GetAssets() is executing");
        //--------Local getAssets()-------
        string query = dbQueries.GetAssets(Global.SimulationName);

        SFSObject sfsObj = new SFSObject();
        sfsObj.PutUtfString("command", SFSCommand.GET_DATA);
        sfsObj.PutUtfString("query", query);
        sfsObj.PutUtfString("response", "5 OnGetAssets");

        Global.SendExtensionRequest(SFSCommand.QUERY, sfsObj);

        //------------------------------------
    }

    //stores every asset name with its arrival time
	
	void OnGetAssets(BaseEvent e)
    {
        Global.ShowMessage("Task 20 - OnGetAssets() is executing");
        Global.SFS.ProcessEvents();
        string dt = (string)e.Params["cmd"];
        SFSObject incomingObject = (SFSObject)e.Params["params"];
        // Only decides whether the completion message is shown; LoadCompletedCheck runs either
        // way.
        bool doNotCompleteCall = false;
        if (dt == SFSCommand.QUERY)
        {
            SFSArray sfsArray = (SFSArray)incomingObject.GetSFSArray("results");
            string command = incomingObject.GetUtfString("command").Trim();
            if (command == SFSCommand.GET_DATA)
            {
                int len = sfsArray.Size();
                for (int i = 0; i < len; i++)
                {
                    SFSObject sfsObj = (SFSObject)sfsArray.GetSFSObject(i);
                    try
                    {
                        // Maps each asset name to its arrival time text. Any exception in a row,
                        // including an unparsable time, shows the message and moves on to the next
                        // row.
                        Global.Assets.Add(sfsObj.GetUtfString("name"), sfsObj.GetUtfString("ArrivalTime"));
                        // "00:00:00" means no arrival time. Otherwise a time-only string parses to
                        // today at that time, so "14:30:00" checked at 15:00 counts as already
                        // arrived.
                        if (
                            sfsObj.GetUtfString("ArrivalTime") != "00:00:00" &&
                            DateTime.Now > DateTime.Parse(sfsObj.GetUtfString("ArrivalTime"))
                            )
                        {
                            doNotCompleteCall = true;
                        }
                    }
                    catch{ Global.ShowMessage("COULD NOT FIND AN ARRIVAL TIME"); }
                }
            }
            else if (command == "error")
            {
                Global.ShowError(incomingObject.GetUtfString("status").Trim());
            }
        }
        //------------------------------------
        if (!doNotCompleteCall)
        {
            Global.ShowMessage("Task 21 - OnGetAssets() is complete");
        }
        // Always reports, so an empty or failed asset load still lets the count reach nine.
        LoadCompletedCheck("GetAssets");
    }

    //requests the players of the simulation
    //calls back OnGetPlayers
    void GetPlayers()
    {
        // Sent only from LoadCompletedCheck once all nine loads have reported.
        Global.ShowMessage("Task 28 - GetPlayers() is executing");
        //--------Local getPlayers()--------
        string query = dbQueries.GetPlayers(Global.SimulationName);

        SFSObject sfsObj = new SFSObject();
        sfsObj.PutUtfString("command", SFSCommand.GET_DATA);
        sfsObj.PutUtfString("query", query);
        sfsObj.PutUtfString("response", "5 OnGetPlayers");

        Global.SendExtensionRequest(SFSCommand.QUERY, sfsObj);
    }

    // finds my player, if its name is that of an ambulance, fireengine, or copcar
    // loads the player near that vehicle, if not, calls callback
    void OnGetPlayers(BaseEvent e)
    {
        // Only the row whose id equals Global.PlayerId acts, and it invokes the callback once,
        // either directly or through LoadPlayerNearVehicle. If no row matches, the callback is
        // never invoked from here.
        Global.ShowMessage("Task 29 - OnGetPlayers() is executing");
        Global.SFS.ProcessEvents();
        string dt = (string)e.Params["cmd"];
        SFSObject incomingObject = (SFSObject)e.Params["params"];
        if (dt == SFSCommand.QUERY)
        {
            SFSArray sfsArray = (SFSArray)incomingObject.GetSFSArray("results");
            string command = incomingObject.GetUtfString("command").Trim();
            Global.ShowMessage("OnGetPlayers found, " + sfsArray.Size() + " results.");
            if (command == SFSCommand.GET_DATA)
            {

                int len = sfsArray.Size();
                for (int i = 0; i < len; i++)
                {
                    SFSObject sfsObj = (SFSObject)sfsArray.GetSFSObject(i);
                    int ID = sfsObj.GetInt("id");
                    string name = sfsObj.GetUtfString("name");
                    // Spaces become underscores, then TrimEnd strips any trailing run of '_', 'a'
                    // and 'b' characters: "Amb 12 a" becomes "Amb_12", and a name ending in "_ab"
                    // loses all three.
                    name = name.Replace(' ', '_');
                    char[] chars = { '_', 'a', 'b' };
                    name = name.TrimEnd(chars);

                    //check to see if player is mine
                    if (ID == Global.PlayerId)
                    {
                        // The names checked are the trimmed form, so vehicle lookup in
                        // LoadPlayerNearVehicle uses the underscored name.
                        if (name.StartsWith("Amb") || name.StartsWith("Eng") || name.StartsWith("Ptr") || name.StartsWith("X"))
                        {
                            Global.ShowMessage("Task 30 - OnGetPlayers() completes loading MyPlayer");
                            LoadPlayerNearVehicle(name);
                        }
                        else
                        {
                            Global.ShowMessage("Task 31 - OnGetPlayers() completes loading another Player");
                            callback();
                        }


                    }

                }
            }
            else if (command == "error")
            {
                Global.ShowError(incomingObject.GetUtfString("status").Trim());
            }
        }
    }

    #endregion callback_and_players

    #region vehicles_loading
    //standard IScreen 
    public void OnScreenActivate()
    {
    }

    /// <summary>
    /// Entering and leaving the screen need no work; Draw supplies the only per-frame output.
    /// </summary>
    public void OnScreenDeactivate()
    {
    }

    #region loading_text_in_middle

    /// <summary>
    /// center and labelRect are reused every frame; Draw overwrites their positions each call, and
    /// the size stays 150 by 35.
    /// </summary>
    Vector2 center = Vector2.zero;
    Rect labelRect = new Rect(0.0f, 0.0f, 150.0f, 35.0f);
    GUIStyle style = new GUIStyle();

    /// <summary>
    /// Centers the label on the current screen size: on a 1920 by 1080 screen the rect starts at
    /// (885, 522.5).
    /// </summary>
    public void Draw()
    {
        //align to center of screen
        center.x = Screen.width * 0.5f;
        center.y = Screen.height * 0.5f;
        labelRect.x = center.x - (labelRect.width * 0.5f);
        labelRect.y = center.y - (labelRect.height * 0.5f);

        GUI.Label(labelRect, "LOADING SCENE.", style);
    }

    #endregion loading_text_in_middle
    #region vehicles

    // find a vehilce by its name and calls loadPlayerPos which checks location
    // and sets postion accordingly
    public void LoadPlayerNearVehicle(string vehName)
    {
        // The callback runs before the vehicle lookup. An unknown vehicle name leaves the player
        // where the callback put them.
        callback();
        // The position timer on the vehicle's getInCar component moves the player once it fires;
        // this method does not wait for it.
        IVehicle v = Global.vehicles.GetVehicle(vehName);
        if (v != null)
        {
            v.getInCar.StartMyPlayerLoadPositionTimer(vehName);
        }
    }

    /**
     * takes in an int determine what vehicle to spawn the player into. since the player is spawned
     * after the call back in myPlayerscreen, loadVehicle is called as the call back method. If the player
     * isNotDriving, move the player to an empty location
     * 
     * if (this is amb)
     * 	check if this ambulance has a driver under the variable name (set in addAsset()), if it does, isSomeoneDriving = true
     * 	else
     * 		load amb at location
     *	(same for ftruck), cop car is based off the full player name
     * 
     */
    public void LoadVehicle(int type)
    {
        // Invokes the callback first. If a vehicle is created, AddAsset's reply invokes it a
        // second time through OnAddAsset.
        Global.ShowMessage("Task 32 - LoadVehicle() is execuing");
        callback();
        GameObject loc = new GameObject();
        GameObject[] locs = null;
        int numberOfViableSpawnLocations = 40;

        // Probes for "Location40": if it is missing, Find returns null, reading its name throws,
        // and the search uses 20 spots instead of 40.
        try
        {
            loc = GameObject.Find("Location" + numberOfViableSpawnLocations);
            string name = loc.name;
        }
        catch (Exception e)
        {
            Debug.Log("error in scene loader line 1201. error: " + e.ToString());
            numberOfViableSpawnLocations = 20;
        }
        // locs is still null at this point, so it is always filled with every object tagged
        // "Vehicle".
        if (locs == null)
        {
            locs = GameObject.FindGameObjectsWithTag("Vehicle");
        }
        // Picks the first LocationN, counting from 1, with no Vehicle-tagged object within 5
        // units. If none qualifies, loc ends as the last one checked. Every LocationN up to the
        // count must exist, because a missing one throws here.
        for (int i = 0; i < numberOfViableSpawnLocations; i++)
        {
            loc = GameObject.Find("Location" + (i + 1));
            bool isValidSpot = true;
            foreach (GameObject l in locs)
            {
                if (Vector3.Distance(loc.transform.position, l.transform.position) < 5)
                {
                    isValidSpot = false;
                }
            }
            if (isValidSpot)
            {
                break;
            }
        }
        
        if (type == 1)
        {
            // Type 1 uses the second space-separated word of the player name: "Medic 7" gives
            // "Ambulance 7". The name needs at least two words, or u[1] throws.
            string[] u = Global.PlayerName.Split(' ');
            // An existing asset with this name means the vehicle is already present, so only
            // isSomeoneDriving is set and nothing is spawned.
            if (!Global.Assets.ContainsKey("Ambulance " + u[1]))
            {
                GameObject inst = (GameObject)GameObject.Instantiate(dep_5);

                // If placing at loc throws, the vehicle goes 4 units along x and 3 up from the
                // player, with no rotation.
                try
                {
                    inst.transform.position = loc.transform.position;
                    inst.transform.rotation = loc.transform.rotation;
                }
                catch
                {
                    inst.transform.position = Global.MyPlayer.transform.position + new Vector3(4, 3, 0);
                    inst.transform.rotation = Quaternion.Euler(0f, 0f, 0f);
                }
                inst.transform.name = "Ambulance " + u[1];
                AddAsset(inst.transform.name);
            }
            else
            {
                Global.MyPlayer.isSomeoneDriving = true;
            }
        }
        if (type == 2)
        {
            string[] u = Global.PlayerName.Split(' ');
            if (!Global.Assets.ContainsKey("FireTruck " + u[1]))
            {
                GameObject inst = (GameObject)GameObject.Instantiate(FireTruck);
                try
                {
                    inst.transform.position = loc.transform.position;
                    inst.transform.rotation = loc.transform.rotation;
                }
                catch
                {
                    inst.transform.position = Global.MyPlayer.transform.position + new Vector3(4, 3, 0);
                    inst.transform.rotation = Quaternion.Euler(0f, 0f, 0f);
                }
                inst.transform.name = "FireTruck " + u[1];
                AddAsset(inst.transform.name);
            }
            else
            {
                Global.MyPlayer.isSomeoneDriving = true;
            }
        }
        // Type 3 keys the cop car on the full player name instead of its second word, and marks
        // its GetInCar with logintocar.
        if (type == 3)
        {
            if (!Global.Assets.ContainsKey("CopCar " + Global.PlayerName))
            {
                GameObject inst = (GameObject)GameObject.Instantiate(CopCar);
                try
                {
                    inst.transform.position = loc.transform.position;
                    inst.transform.rotation = loc.transform.rotation;
                }
                catch
                {
                    inst.transform.position = Global.MyPlayer.transform.position + new Vector3(4, 3, 0);
                    inst.transform.rotation = Quaternion.Euler(0f, 0f, 0f);
                }
                inst.transform.name = "CopCar " + Global.PlayerName;
                inst.GetComponent<GetInCar>().logintocar = true;
                AddAsset(inst.transform.name);
            }
            else
            {
                Global.MyPlayer.isSomeoneDriving = true;

            }
        }
    }

    /// <summary>
    /// Inserts the new vehicle's name as an asset row using SEND_DATA; its reply runs OnAddAsset,
    /// which invokes the callback again.
    /// </summary>
    public void AddAsset(string Ambname)
    {
        Global.ShowMessage("Task 33 - AddAsset() is executing");
        string query = dbQueries.AddNewAsset(Ambname);

        SFSObject sfsObj = new SFSObject();
        sfsObj.PutUtfString("command", SFSCommand.SEND_DATA);
        sfsObj.PutUtfString("query", query);
        sfsObj.PutUtfString("response", "5 OnAddAsset");

        Global.SendExtensionRequest(SFSCommand.QUERY, sfsObj);
		
    }

    //Call Back OnNewAsset
	
	void OnAddAsset(BaseEvent e)
    {
        // Shows any error status, then invokes the callback on every reply, error or not.
        Global.ShowMessage("Task 34 - OnAddAsset() is executing");
        //------- local onAddAsset() --------

        Global.SFS.ProcessEvents();
        string type = (string)e.Params["cmd"];
        SFSObject incomingObject = (SFSObject)e.Params["params"];
        if (type == SFSCommand.QUERY)
        {
            string command = incomingObject.GetUtfString("command").Trim();
            if (command == "error")
            {
                Global.ShowError(incomingObject.GetUtfString("status").Trim());
            }
            else
            {
                Global.ShowMessage("Amb ID: Sent to DB.");

            }
        }
        //--------------
        Global.ShowMessage("Task 35 - OnAddAsset() is complete");
        callback();
    }

    #endregion vehicles
    #endregion vehicles_loading

    #region sfs calls
    /// <summary>
    /// Routes a reply by exact handler name, the same text placed after the number in each
    /// request's "response". Names with no branch are only logged, so a new request needs a branch
    /// here.
    /// </summary>
    public void SortSFSCalls(String name, BaseEvent e)
    {
        if (name == "OnLoadPatients")
        {
            this.OnLoadPatients(e);
        }
        else if (name == "OnAddAsset")
        {
            this.OnAddAsset(e);
        }
        else if (name == "OnLoadPatientTagVars")
        {
            this.OnLoadPatientTagVars(e);
        }
        else if (name == "OnGetPlayers")
        {
            this.OnGetPlayers(e);
        }
        else if (name == "OnGetAssets")
        {
            this.OnGetAssets(e);
        }
        else if (name == "OnLoadHospitals")
        {
            this.OnLoadHospitals(e);
        }
        else if (name == "OnLoadTarps")		   // on load tarps from refreshes
        {
            this.OnLoadTarps(e);
        }
        else if (name == "OnLoadPatientEvents")
        {
            this.OnLoadPatientEvents(e);
        }
        else if (name == "OnCheckMedModuleTables")
        {
            this.OnCheckMedModuleTables(e);
        }
        else if (name == "OnGetTreatmentTable")
        {
            this.OnGetTreatmentTable(e);
        }
        else if (name == "OnGetInjuryTable")
        {
            this.OnGetInjuryTable(e);
        }
        else
        {
            Debug.Log("no function named: " + name);
        }

    }
    #endregion

    /// <summary>
    /// Treatment options and injury panels are set up before the saved panel states are read and
    /// applied, since applying them looks up those options.
    /// </summary>
    private void SetupInjurySubpanels()
    {
        Global.MyPlayer.panelLoaderScript.SetupTreatmentOptions();
        Global.MyPlayer.panelLoaderScript.SetupInjuryPanels();
        LoadPatientPanelTemplates();
        FormatLoadedPatientPanels();
    }

    #region INJURIESREFRESH
    void AssignInjuryMarkersOnLoad()
    {
    }

    void LoadPatientPanelTemplates()
    {
        // "patientsStatus" maps patient ids to their saved panel state. Each key must parse as an
        // int, or int.Parse throws and ends the method.
        ISFSObject roomVar = Global.SimulationRoom.GetVariable("patientsStatus").GetSFSObjectValue();
        string[] keys = roomVar.GetKeys();

        // How to iterate on a list of objects
        for (int i = 0; i < keys.Length; ++i)
        {
            LoadPatientPanelTemplate panelObj = new LoadPatientPanelTemplate();
            panelObj.injuries = new List<LoadInjuryTemplate>();
            panelObj.treatments = new List<LoadTreatmentTemplate>();

            string key = keys[i];
            panelObj.id = int.Parse(key);

            // evaluate the current panel object
            ISFSObject roomValue = roomVar.GetSFSObject(key);
            bool status = roomValue.GetBool(SFSVariable.PANEL);
            panelObj.status = status;
            string _tag = (string)roomValue.GetUtfString(SFSVariable.TAG);
            // An empty or non-numeric tag becomes -1, which FormatPanelTag treats as no tag.
            panelObj.tag = ConvertNullToInt(_tag);

            // evaluate the injuries
            ISFSObject roomInjuryValue = roomValue.GetSFSObject(SFSVariable.INJURIES);
            string[] injuries = roomInjuryValue.GetKeys();

            for (int j = 0; j < injuries.Length; ++j)
            {
                LoadInjuryTemplate injuryObj = new LoadInjuryTemplate();
                string keyInjuries = injuries[j];
                injuryObj.id = int.Parse(keyInjuries);

                // check the value ( SFSVariable.IS_VISIBLE)
                ISFSObject roomInjuryBool = roomInjuryValue.GetSFSObject(keyInjuries);
                // Injury and treatment keys are also parsed as int ids; each nested object
                // supplies the visibility flag or the player, state and start time.
                bool isVisibile = roomInjuryBool.GetBool(SFSVariable.IS_VISIBLE);
                injuryObj.isVisibile = isVisibile;
                // Add injury object
                panelObj.injuries.Add(injuryObj);

            }
            // evaluates the treatments
            ISFSObject roomTreatmentValue = roomValue.GetSFSObject(SFSVariable.TREATMENTS);
            string[] treatmentKeys = roomTreatmentValue.GetKeys();

            for (int k = 0; k < treatmentKeys.Length; ++k)
            {
                LoadTreatmentTemplate treatment = new LoadTreatmentTemplate();

                // Store the ID's foreach
                string keyTreatment = treatmentKeys[k];
                treatment.id = int.Parse(keyTreatment);

                ISFSObject roomTreatments = roomTreatmentValue.GetSFSObject(keyTreatment);
                int playerID = roomTreatments.GetInt(SFSVariable.PLAYER_ID);
                treatment.playerID = playerID;

                int state = roomTreatments.GetInt(SFSVariable.TREATMENT_STATE);
                treatment.state = state;

                string _startTime = roomTreatments.GetUtfString(SFSVariable.TREATMENT_STARTTIME);
                // DateTime.Parse throws on an unparsable start time, which ends the whole method.
                treatment.startTime = DateTime.Parse(_startTime);

                panelObj.treatments.Add(treatment);
            }
            // Templates are appended to the field without clearing it, so a second call adds
            // duplicate entries.
            patientPanelTemplates.Add(panelObj);
        }
    }

   

    // tag -1 do nothing
    // status --> ActionOpenPatientPanel()
    // if injury object isVisible --> PopulateInjuriesOnLoad(Injury_Object)
    // treatment players --> FormatVideoPlayer(TreatmentTemplate)
	
    void FormatLoadedPatientPanels()
    {
        // Patients missing from the list are skipped.
        foreach (LoadPatientPanelTemplate template in patientPanelTemplates)
        {
            // An exception in one patient's steps skips the rest of that patient but not the loop;
            // for example, a missing treatment option makes FormatTreatments throw.
            try
            {
                // Get the Patient
                PatientBase p = GetPatientById(template.id);
                if (p != null)
                {
                    // Panel (Status)
                    CreatePatientPanel(p); // open the panel
                    // Tags
                    FormatPanelTag(p,template.tag); // show tag
                    //Injuries
                    FormatInjuries(p,template.injuries); // populate injuries on load
                    //Treatments
                    FormatTreatments(p,template.treatments); // show treatment player and set treatment option state
                    
                    // Status is applied last, after the panel was opened for formatting, so a
                    // false status closes it again.
                    FormatPanelStatus(p,template.status); // toggle the panel state
                    FormatSortingLayer(p); // rehome the patient on load
                }
            }
            catch (Exception)
            {
                Debug.Log("SceneLoaderScene//FormatLoadedPatientPanels//FAILED~Ln.1875");
            }
        }
    }

    /// <summary>
    /// Opens the patient's panel; FormatLoadedPatientPanels calls it before the tag, injury and
    /// treatment steps, which all work through activePatientPanel.
    /// </summary>
    void CreatePatientPanel(PatientBase _p)
    {
        _p.ActionOpenPatientPanel();
    }

    /// <summary>
    /// true reopens the panel through ActionOpenPatientPanel; false closes the active one.
    /// </summary>
    void FormatPanelStatus(PatientBase _p, bool _status)
    {
        // open/close the panel
        if (_status == true)
        {
            _p.ActionOpenPatientPanel();
        }
        else
        {
            _p.activePatientPanel.ClosePanel();
        }
    }

    /// <summary>
    /// A tag of -1 leaves the patient untouched; any other value becomes the triage level, is
    /// shown, and is mirrored on the panel's tag buttons.
    /// </summary>
    void FormatPanelTag(PatientBase _p, int _tag)
    {
        // format the tag
        if (_tag != -1)
        {
            _p.TriageLevel = _tag;
            _p.ShowTag(true);
            _p.SetTag(_tag);
            _p.activePatientPanel.UpdateTagButtons(_tag);
        }
    }
    /// <summary>
    /// Restores injuries only when at least one is visible, and then passes every id: injuries {4
    /// hidden, 9 visible} give [4, 9].
    /// </summary>
    void FormatInjuries(PatientBase _p, List<LoadInjuryTemplate> _injuries)
    {
        bool activeFlag = false;
        // Find out if there are any active injuries
        foreach (LoadInjuryTemplate injury in _injuries)
        {
            if (injury.isVisibile == true)
            {
                activeFlag = true;
                break;
            }
        }
        // open injury panel if true
        if (activeFlag == true)
        {
            // Add injuries to LoadInjuryTemplate
            int[] injuryIDs = new int[_injuries.Count];
            for (int i = 0; i < injuryIDs.Length; ++i)
            {
                injuryIDs[i] = _injuries[i].id;
            }

            _p.activePatientPanel.PopulateInjuriesOnLoad(injuryIDs);
        }
    }
    /// <summary>
    /// Each saved treatment is looked up by id on the patient's panel. Its button state, stored
    /// state and description are set together, so all three always agree.
    /// </summary>
    void FormatTreatments(PatientBase _p, List<LoadTreatmentTemplate> _treatments)
    {
        // populate treatment data
        foreach (LoadTreatmentTemplate treatment in _treatments)
        {
            UIActionButtonNew currentTreatmentOption = _p.activePatientPanel.GetTreatmentOption(treatment.id);
            switch (treatment.state)
            {
                // treatment is ongoing
                case 0:
                    currentTreatmentOption.SetButtonState(UIActionButtonNew.State.TREATMENT_ONGOING);
                    currentTreatmentOption.state = UIActionButtonNew.State.TREATMENT_ONGOING;
                    currentTreatmentOption.descriptionHandler.SetDescription(_p.activePatientPanel, currentTreatmentOption.template.name + " is IN-PROGRESS by player " + treatment.playerID);
                     // set up active non-damaged video player at current video time
                    FormatVideoPlayer(_p, treatment.id, treatment.startTime);
                        break;
                case 1:
                    currentTreatmentOption.SetButtonState(UIActionButtonNew.State.TREATMENT_COMPLETED);
                    currentTreatmentOption.state = UIActionButtonNew.State.TREATMENT_COMPLETED;
                    currentTreatmentOption.descriptionHandler.SetDescription(_p.activePatientPanel, currentTreatmentOption.template.name + " is was COMPLETED by player " + treatment.playerID);
                        break;
                default:
                    currentTreatmentOption.SetButtonState(UIActionButtonNew.State.BUTTON_CLEAR);
                    currentTreatmentOption.state = UIActionButtonNew.State.BUTTON_CLEAR;
                    currentTreatmentOption.descriptionHandler.SetDescription(_p.activePatientPanel, "Apply " + currentTreatmentOption.template.name + "?");
                    break;
            }
        }
    }

    /// <summary>
    /// Gives each restored panel its own mask index taken from a shared counter.
    /// </summary>
    void FormatSortingLayer(PatientBase _p)
    {
        UISortingLayerHandler patientHandler = _p.activePatientPanel.sortingLayerHandler;
        // Post-increment: with Global.sortingLayerIndex at 3, this panel gets "3" and the counter
        // becomes 4.
        int newIndex = Global.sortingLayerIndex++;
        patientHandler.SetMaskProperties(newIndex.ToString());
    }

    /// <summary>
    /// Hands the treatment id and saved start time to the panel, which resumes that treatment's
    /// video.
    /// </summary>
    void FormatVideoPlayer(PatientBase _p, int _tID, DateTime _startTime)
    {
        _p.activePatientPanel.AssignVideoOnLoad(_tID,_startTime);
    }

	
	/// <summary>
	/// Returns the parsed int, or -1 for null, empty or non-numeric text: "12" gives 12 and "abc"
	/// gives -1.
	/// </summary>
	int ConvertNullToInt(string _null)
    {
        int i;
        if (int.TryParse(_null, out i))
        {
            i = int.Parse(_null);
        }
        else
        {
            i = -1;
        }
        return i;
    }

    /// <summary>
    /// Runs last in the completion step, after the player request is sent and the panels are
    /// rebuilt.
    /// </summary>
    void LoadSFSSynchedObjects()
    {
        MyPlayer.main.sfsMyPlayer.SFSRequest_TransformsOnLoad();
    }

    
    #endregion INJURIESREFRESH
}
