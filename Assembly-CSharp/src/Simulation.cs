/*
 * Runs the client side of a networked, multi-user Unity simulation on top of SmartFoxServer
 * events. Initialize registers the server listeners, builds the screens, hands prefab references
 * to the scene loader, and then either shows the start-point picker or picks a point itself.
 * Choosing a point starts the scene load, and the load callback runs SetupPlayer once. After that,
 * Update creates and removes remote Player objects every three seconds and drains the queued
 * object messages once the scene and players are ready. Object messages are dispatched on their
 * "msg" string, while user and room variable updates drive remote avatars, doors, admin flags,
 * placed assets and vehicles. Patients come back from database queries sent as extension requests
 * and are cloned from prefabs chosen by sex, age or a name suffix.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using Sfs2X.Entities;
using Sfs2X.Core;
using Sfs2X.Entities.Variables;
using Sfs2X.Entities.Data;
using Sfs2X.Entities.Managers;


// This is primary driver that is used when building HELIX for immersive systems (CAVE, etc)
// The SceneLoaderScreen and the functions within that screeen is the main driver in the simulation setup
public class Simulation : MonoBehaviour {

	/// <summary>
	/// Serializable so Unity can show the list in the inspector. Nothing in this class adds, reads
	/// or removes entries; it only creates the empty list.
	/// </summary>
	[System.Serializable]
	public class LockedPatient{
		public string pid;
		public int tid;
		public int player;
	}
	/// <summary>
	/// Starts empty and is never filled in this class; any entries come from elsewhere through the
	/// public field.
	/// </summary>
	public List<LockedPatient>lockedPatients = new List<LockedPatient>();
	
	/// <summary>
	/// LoadPatientLocally uses this prefab for any patient younger than 2, whatever sex is
	/// recorded. Initialize also passes it to the scene loader.
	/// </summary>
	public PatientBase dep_baby;
	
	/// <summary>
	/// Prefabs for ages 2 to 15 (boy, girl) and 16 to 59 (man, woman), chosen in LoadPatientLocally
	/// from the normalised sex letter and the age.
	/// </summary>
	public PatientBase simpleBoy;
	public PatientBase simpleGirl;
	public PatientBase simpleMan;
	public PatientBase simpleWoman;
	
	/// <summary>
	/// The two old-age prefabs cover ages 60 and up. The cop, firefighter and EMS prefabs are
	/// picked by digits 3, 0, 2 and 1, either from a patient name suffix or from an avatar id in
	/// CreatePatientFromPlayer.
	/// </summary>
	public PatientBase dep_oldMan;
	public PatientBase dep_oldWoman;
	public PatientBase simpleCop;
	public PatientBase simpleFireFighter;
	public PatientBase simpleEMS;
	public PatientBase dep_fireFighter;
	
	/// <summary>
	/// Chosen by digits 4 (BadGuy3), 5 (BadGuy1) and 6 (BadGuy2), in both the name-suffix lookup
	/// and the avatar-id switch.
	/// </summary>
	public PatientBase simpleBadGuy3;
	public PatientBase simpleBadGuy1;
	public PatientBase simpleBadGuy2;
	
	/// <summary>
	/// PlaceAsset picks these by asset index: 0 Munition_A, 1 Munition_B, 2 Box, 3 Briefcase, 4
	/// Car.
	/// </summary>
	public GameObject IED_Munition_A;
	public GameObject IED_Munition_B;
	public GameObject IED_Box;
	public GameObject IED_Briefcase;
	public GameObject IED_Car;

	/// <summary>
	/// Passed to the scene loader in Initialize. dep_7, dep_8 and dep_9 become its SUV, van and
	/// bleacher fields. dep_5 is also cloned for a vehicle entry whose name contains "Ambulance"
	/// but whose scene object can't be found.
	/// </summary>
	public GameObject dep_4;
	public GameObject dep_5;
	public GameObject dep_6;
	public GameObject dep_8;
	public GameObject dep_7;
	public GameObject dep_9;
	
	/// <summary>
	/// Cloned only when a "JoinUp" message finds no existing group object in the scene.
	/// </summary>
	public GameObject MTC;
	
	/// <summary>
	/// Cloned by the Vehicles room-variable handler when a named entry has no scene object and its
	/// name contains "FireTruck" or "CopCar".
	/// </summary>
	public GameObject FireTruck;
	public GameObject CopCar;

	/// <summary>
	/// Set by OnStartPointSelected and applied to MyPlayer in SetupPlayer.
	/// </summary>
	private Vector3 playerStartPos = Vector3.zero;
	/// <summary>
	/// Stays zero in this class. It is added to every synced remote gun position.
	/// </summary>
	private Vector3 playerOffset = Vector3.zero;
	
	/// <summary>
	/// Builds the query text that records a shot when this client is the shooter.
	/// </summary>
	SFSDBQueries dbQueries = new SFSDBQueries();

	/// <summary>
	/// Starts true, so Update returns at once until something outside this class sets Stop to
	/// false.
	/// </summary>
	private bool stopped = true;

	/// <summary>
	/// runonce makes SetupPlayer run only on the first scene-loaded callback. trymessageagain
	/// counts how many times a failing object message has been re-handled.
	/// </summary>
	private bool runonce = false;
	/// <summary>
	/// Reset to 0 after any message that is handled without an exception, and after the third
	/// failed retry.
	/// </summary>
	private int trymessageagain = 0;

	/// <summary>
	/// Exposes the stopped flag that gates all per-frame work in Update.
	/// </summary>
	public bool Stop{
		get { return stopped; }
		set { stopped = value; }
	}

	/// <summary>
	/// Raised by AddPlayers after the new remote Player has been built, hidden and added to
	/// Global.Players.
	/// </summary>
	public delegate void PlayerAddedEvent(Player p);
	public static event PlayerAddedEvent OnPlayerAdded;

	/// <summary>
	/// Raised by RemovePlayers after Destroy and list removal. Unity destroys objects at the end of
	/// the frame, so handlers still get a usable reference.
	/// </summary>
	public delegate void PlayerRemovedEvent(Player p);
	public static event PlayerRemovedEvent OnPlayerRemoved;


	/// <summary>
	/// Static values that every ShotFired message overwrites: the fire point and the hit point.
	/// </summary>
	public static Vector3 shotfired = Vector3.zero;
	/// <summary>
	/// Holds the bhpx/bhpy/bhpz position from the most recent ShotFired message.
	/// </summary>
	public static Vector3 bullethit = Vector3.zero;
	
	/// <summary>
	/// Euler angles from bhrx/bhry/bhrz of the last shot.
	/// </summary>
	public static Vector3 bullethitROT = Vector3.zero;

    /// <summary>
    /// Updated only when a ShotFired message carries a "BodyPart" entry. Otherwise it keeps the
    /// previous shot's direction.
    /// </summary>
    public static Vector3 bulletDirection = Vector3.zero;

	/// <summary>
	/// Cloned for each THROW_TARP message. It is also given to the scene loader when set, whether
	/// or not the patient prefabs are present.
	/// </summary>
	public GameObject tarp;


	//for firing animations
	public static string bulletHitObject = "";
	/// <summary>
	/// Stays at -1 until a ShotFired message with a body part arrives, and then keeps the last
	/// reported index.
	/// </summary>
	public static int bulletHitObjectIndex = -1;
	/// <summary>
	/// Written from "AnimValue" on every ShotFired message.
	/// </summary>
	public static int patientMaxAnim = -1;

	/// <summary>
	/// Set to true on every received shot. Nothing in this class sets it back to false.
	/// </summary>
	public static bool FIRED = false;
	// Bullet Shot/ Everyone hears

	bool playerReady = false;
	
	// Use this for initialization
	public void Initialize()
	{
		// Activate Keyboard shortcuts
		setJoystickNames();
		
		// This just means that the start screen is done
		Global.simstarted = true;
		
		// Must run before the scene loads: it sets up the listeners, screens and callbacks that
		// the later steps (OnStartPointSelected, OnSceneLoaded, SetupPlayer) depend on.
		Global.ShowMessage("Simulation Initializing.");
		// Get the screens started up
		Global.MyPlayer = FindObjectOfType(typeof(MyPlayer)) as MyPlayer;
		// MyPlayer is found in the scene rather than created. It is tied to the logged-in user and
		// starts hidden, paused and outside the simulation; SetupPlayer reverses each of these
		// flags.
		Global.MyPlayer.User = Global.MyUser;
		Global.MyPlayer.SetVisible(false);
		Global.MyPlayer.InSimulation = false;
		Global.MyPlayer.IsPauseData = true;
		Global.MyPlayer.IsPaused = true;
		Global.ShowMessage("Found MyPlayer from scene.");

		// User variable updates move remote avatars directly. Object messages are not handled on
		// arrival: AddToMessageQueue stores them until Update drains the queue after the scene and
		// players are loaded.
		Global.SFS.AddEventListener(SFSEvent.USER_VARIABLES_UPDATE, OnUserVariablesUpdate);
		Global.SFS.AddEventListener(SFSEvent.OBJECT_MESSAGE, AddToMessageQueue);
		Global.SFS.AddEventListener(SFSEvent.ROOM_VARIABLES_UPDATE, OnRoomVarsUpdate);
		
		// Setup the screens
		screen = null;
		// The scene loader gets the simulation name at construction, so Global.SimulationName must
		// be set before Initialize runs.
		sfsextentionresponses = new SFSExtentionRespones();
		selectStartPointScreen = new SelectStartPointScreen();
		sceneLoaderScreen = new SceneLoaderScreen(Global.SimulationName);
		// Get other simulation scripts that we need
		timeSynch = gameObject.AddComponent<TimeSynch>();
		// Initialize them now
		sfsextentionresponses.Initialize();
		// Shown during fast start and during SetupPlayer, and replaced by null once setup
		// finishes.
		loadingScreen = new LoadingScreen();
		
		// Setup Callbacks
		selectStartPointScreen.AddCallback(new System.Action<Vector3, Quaternion>(OnStartPointSelected));
		// These two callbacks chain the startup: picking a point calls OnStartPointSelected, which
		// starts the load, and the load's completion calls OnSceneLoaded.
		sceneLoaderScreen.AddCallback(new System.Action(OnSceneLoaded));
		
		// Only the seven civilian patient prefabs are checked. Once they are all assigned, every
		// other reference (uniformed and bad-guy prefabs, IEDs, vehicles) is copied as it stands,
		// even if unassigned. If any of the seven is missing, the loader gets none of these
		// references.
		if(dep_baby != null && simpleBoy != null && simpleGirl != null && 
			simpleMan != null && simpleWoman != null && dep_oldMan != null &&
			dep_oldWoman != null){	

			sceneLoaderScreen.dep_baby = dep_baby;
			
			sceneLoaderScreen.simpleBoy = simpleBoy;
			sceneLoaderScreen.simpleGirl = simpleGirl;
			sceneLoaderScreen.simpleMan = simpleMan;
			sceneLoaderScreen.simpleWoman = simpleWoman;
			
			sceneLoaderScreen.dep_oldMan = dep_oldMan;
			sceneLoaderScreen.dep_oldWoman = dep_oldWoman;
			
			sceneLoaderScreen.simpleCop = simpleCop;
			sceneLoaderScreen.simpleFireFighter = simpleFireFighter;
			sceneLoaderScreen.simpleEMS = simpleEMS;
			
			sceneLoaderScreen.dep_fireFighter = dep_fireFighter;
			
			
			sceneLoaderScreen.simpleBadGuy3 = simpleBadGuy3;
			sceneLoaderScreen.simpleBadGuy1 = simpleBadGuy1;
			sceneLoaderScreen.simpleBadGuy2 = simpleBadGuy2;
			
			sceneLoaderScreen.IED_Munition_A = IED_Munition_A;
			sceneLoaderScreen.IED_Munition_B = IED_Munition_B;
			sceneLoaderScreen.IED_Box = IED_Box;
			sceneLoaderScreen.IED_Breifcase = IED_Briefcase;
			sceneLoaderScreen.IED_Car = IED_Car;
			
			sceneLoaderScreen.dep_4 = dep_4; 
			sceneLoaderScreen.dep_5 = dep_5;
			sceneLoaderScreen.dep_6 = dep_6;
			// dep_7, dep_8 and dep_9 fill the loader's SUV, van and bleacher slots.
			sceneLoaderScreen.PlaceableSUV = dep_7;
			sceneLoaderScreen.PlaceableVan = dep_8;
			sceneLoaderScreen.PlaceableBleacher = dep_9;
			
			sceneLoaderScreen.FireTruck = FireTruck;
			sceneLoaderScreen.CopCar = CopCar;
		}
		else{
			Global.ShowError("One or more Patient Avatars are missing.");
			Global.ShowMessage("Patient Avatar/s missing.");
		}
		
		// Handed over separately so a tarp prefab reaches the loader even when the avatar check
		// fails.
		if (tarp != null){
			sceneLoaderScreen.tarp = tarp;
		}
		
		Global.ShowMessage("Screens initialized.");
		Global.ShowMessage("Showing start points.");

		// The empty list is replaced at once by the screen's own list of start points.
		List<PlayerStartPoint> pts = new List<PlayerStartPoint>();
		pts = selectStartPointScreen.GetStartPoints();
		// Fast start skips the picker. Without fast-start player info, every start point is
		// selected in turn. With it, only points whose Name equals entry 7 of that info are
		// selected. The loop never breaks, so every selected point restarts the load and
		// overwrites playerStartPos; the last one selected wins.
		if (Global.FastStarting)
		{
			//Loop through and select the appropriate starting point
			for (int i = 0; i < pts.Count; i++)
			{
				// Entry 7 is read only when the list is non-empty, so a non-empty list must have
				// at least eight entries.
				if(StartMenu.FastPlayerInfo.Count != 0)
				{
					if(StartMenu.FastPlayerInfo[7] == pts[i].Name)
					{
						OnStartPointSelected(pts[i].transform.position,pts[i].transform.rotation);
						// Replaces the loader screen that OnStartPointSelected just set, so fast
						// start shows the loading screen during the load.
						screen = loadingScreen;
					}
				}
				else
				{
					OnStartPointSelected(pts[i].transform.position,pts[i].transform.rotation);
					screen = loadingScreen;
				}
			}
		}
		else
		{
			// Normal start: the picker is drawn until the user chooses a point, which triggers
			// OnStartPointSelected through the registered callback.
			screen = selectStartPointScreen;
		}
		
	}

	/// <summary>
	/// Must be called before SetupPlayer and AddPlayers, which index this array by Global.AvatarId
	/// and by each remote user's "avatar" variable.
	/// </summary>
	public void SetAvatars(GameObject[]avatars)
	{
		this.avatars = avatars;
		Global.ShowMessage("Avatars set for simulation.");
	}

	//-----------------------------------------------------
	private void OnStartPointSelected(Vector3 point, Quaternion rotation)
	{
		// Stores the chosen pose for SetupPlayer, switches the drawn screen to the loader, and
		// starts loading. The load's completion arrives later through OnSceneLoaded.
		playerStartPos = point;
		playerStartRot = rotation;
		Global.ShowMessage("Start Point selected: " + point.ToString());
		Global.ShowMessage("Loading Scene Assets now...");
		screen = sceneLoaderScreen;
		sceneLoaderScreen.Load();
	}
    
    //-----------------------------------------------------
    private void OnSceneLoaded()
	{
		Global.ShowMessage("Scene Assets Loaded.");

        // The loader can report completion more than once (fast start may call Load several
        // times). This flag keeps player setup to the first report.
        if (!runonce)
        {
            runonce = true;
            SetupPlayer();
        }
    }

	/// <summary>
	/// Moves the local player into the loaded scene. Its steps run in order: copy the identity from
	/// Global, attach the avatar and start pose, apply avatar-specific camera and VR rules, unpause
	/// and show the player, restore carried patients, start the server-response and time-sync
	/// helpers, and finally set playerReady, which lets Update begin its work.
	/// </summary>
	private void SetupPlayer()
	{
		// Show the loading screen while we finish setup
		screen = loadingScreen;
		
		// Setup MyPlayer
		if(Global.MyPlayer != null){
			Global.ShowMessage("Found MyPlayer.");
			Global.ShowMessage("Player Name: " + Global.PlayerName);
			Global.ShowMessage("Player Id: " + Global.PlayerId);
			

			// These identity fields come from Global, which the login flow fills before the
			// simulation starts.
			Global.MyPlayer.Id = Global.PlayerId;
			Global.MyPlayer.GuestName = Global.GuestName;
			Global.MyPlayer.PlayerName = Global.PlayerName;
			Global.MyPlayer.LastName = Global.StudentLastName;
			
			// Throws if SetAvatars was not called or Global.AvatarId is outside the array.
			GameObject obj = avatars[Global.AvatarId];
			Global.MyPlayer.SetAvatar(Global.AvatarId, obj, NamePlate);
			Global.MyPlayer.transform.position = playerStartPos;
			// The rotation is stored in Global rather than applied to the transform here.
			Global.startrot = playerStartRot;

			// Avatar 4 raises the main camera by 0.1 and pushes it 0.125 along world Z, in world
			// axes rather than the camera's own.
			if(Global.AvatarId == 4)
			{
				Camera.main.transform.position = Camera.main.transform.position + new Vector3 (0f, 0.1f, 0.125f);
			}

			
			// The VR headset path is kept only for avatar 3. For any other avatar the flag is
			// cleared, so OculusStart is skipped.
			if(Global.Oculus && Global.AvatarId != 3)
			{
				Global.Oculus = false;
			}
			if (Global.Oculus)
			{
				Global.MyPlayer.OculusStart();
			}
			
			
			// Clears the paused, hidden and out-of-simulation flags that Initialize set, and turns
			// on the HUD.
			Global.MyPlayer.IsPaused = false;
			Global.MyPlayer.IsPauseData = false;
			Global.MyPlayer.SetVisible(true);
			Global.MyPlayer.InSimulation = true;
			Global.MyPlayer.ShowHUD(true);
			// Update user with appropriate carrier needed.
			for (int i= 0; i < Global.Patient.Patients.Count; i++)
			{
				// Any loaded patient already recorded with this player's id is put back into the
				// player's carry, so patients held before setup stay held.
				PatientBase p = Global.Patient.Patients[i];
				if(p.PlayerId == Global.PlayerId)
				{
					Global.MyPlayer.PickupPatient(p);
				}
			}
			Global.ShowMessage("Player Setup complete.");
			
		}
		else{
			Global.ShowError("Could not find, MyPlayer.");
			Global.ShowMessage("Could not find, MyPlayer.");
		}
		
		// Initialize other player related things
		sfsextentionresponses.InitializePlayer();

		// Starts time sync only after the player's server-side handlers are ready
		// (InitializePlayer runs just before).
		timeSynch.Initialize();


		//Hide it now
		screen = null;
        // Update does nothing with players or messages until this is true, so AddPlayers and the
        // message queue never run against a half-built player.
        playerReady = true;
    }
	
	
	//----------------
	// Update is called once per frame
	void Update()
	{
		// The first gate is Stop and the second is playerReady. Both must pass before any polling
		// happens.
		if (stopped) { return; } // if the simulation is stopped at scene change do nothing

		if (playerReady == true)
		{
			// Accumulates seconds between frames; once it reaches 3, the roster is synced and the
			// counter resets to 0. Any excess is dropped, so a tick at 3.02 s starts the next wait
			// from zero rather than 0.02.
			counter += 1f * Time.deltaTime;
			//
			if(counter>=3f){
				// AddPlayers runs first because it sets userManager, which RemovePlayers reads.
				AddPlayers();
				RemovePlayers();
				counter = 0;	
			}
		
			// Messages that arrive before the scene and the first roster pass are complete stay in
			// the static queue and are handled together on the first frame after both flags are
			// set.
			if(Global.SceneLoaderComplete && Global.PlayersLoaded){
				processMsgQueue();
			}
		}
	}
	
	//--------------------
	// This is used to determine whether or not a player is new, visible, invisible, or gone
	void AddPlayers()
	{
		// Skips scene build index 0 and runs only once MyPlayer exists. It refreshes the cached
		// user manager that RemovePlayers also uses.
		if(SceneManager.GetActiveScene().buildIndex != 0 && Global.MyPlayer != null){
			userManager = (SFSUserManager)Global.SFS.UserManager;  

			int j = 0;
			List<User> users = userManager.GetUserList();

			int userCount = users.Count;
			for(j = 0; j < userCount; j++) {
				SFSUser user = (SFSUser)users[j];
				UserVariable in_sim_var = user.GetVariable("in_sim");
		
				// Steps past users with no "in_sim" variable. If it runs off the end of the list,
				// in_sim_var stays null and the continue below ends the pass.
				while (in_sim_var == null)
				{
					j++;
					if (j == userCount)
					{
						break;
					}
					user = (SFSUser)users[j];
					in_sim_var = user.GetVariable("in_sim");
				}
				
				
				// Only users whose "in_sim" flag is true get a Player. Users still in menus are
				// left for a later tick.
				if (in_sim_var == null || !in_sim_var.GetBoolValue())
				{
					continue;
				}

				// Skips the local user (matched by guest name) and anyone who already has a
				// Player. Of the rest, only the first new user is built in a tick.
				if(user.Name != Global.GuestName && GetPlayerByGuestName(user.Name) == null){
					UserVariable id_var = user.GetVariable("id");
					UserVariable name_var = user.GetVariable("name");
					UserVariable last_var = user.GetVariable("last");
					UserVariable avatar_var = user.GetVariable("avatar");
					UserVariable currenthealth_var = user.GetVariable("currenthealth");
					UserVariable px_var = user.GetVariable("px");
					UserVariable py_var = user.GetVariable("py");
					UserVariable pz_var = user.GetVariable("pz");
					UserVariable rx_var = user.GetVariable("rx");
					UserVariable ry_var = user.GetVariable("ry");
					UserVariable rz_var = user.GetVariable("rz");
					
					// Missing position or rotation variables default to zero. A user who has set
					// only px = 5 spawns at (5, 0, 0) facing world forward.
					float x = 0;
					float y = 0;
					float z = 0;
					
					float rx = 0.0f;
					float ry = 0.0f;
					float rz = 0.0f;
					
					if (px_var != null)
					{
						x = (float)px_var.GetDoubleValue();
					}
					if (py_var != null)
					{
						y = (float)py_var.GetDoubleValue();
					}
					if (pz_var != null)
					{
						z = (float)pz_var.GetDoubleValue();
					}
					if (rx_var != null)
					{
						rx = (float)rx_var.GetDoubleValue();
					}
					if (ry_var != null)
					{
						ry = (float)ry_var.GetDoubleValue();
					}
					if (rz_var != null)
					{
						rz = (float)rz_var.GetDoubleValue();;
					}
					
					
					Vector3 pos = new Vector3(x, y, z);
					Quaternion rot = Quaternion.Euler(rx, ry, rz);
					
					int id = 0;
					if (id_var != null){
						id = id_var.GetIntValue();
					}
					
					string nm = "";
					if (name_var != null){
						nm = name_var.GetStringValue();
					}
					
					int avatar_index = 0;
					if (avatar_var != null){
						avatar_index = avatar_var.GetIntValue();
					}
					
					// The GameObject is named after the guest name. ShotFired later finds a
					// shooter's gun by matching GameObject names against the shooter's name.
					GameObject p_obj = new GameObject(user.Name);
					Player p = p_obj.AddComponent<Player>();
					
					p.transform.position = pos;
					p.transform.rotation = rot;
					// Seeds the movement target with the spawn pose so the player doesn't move
					// toward an old target. LerpHandler is added afterwards for smoothing later
					// updates.
					p.MoveUpdate(pos, rot);
					p_obj.AddComponent<LerpHandler>();
					
					p.GuestName = user.Name;

					p.Id = id;
					p.PlayerName = nm;
					p.LastName = last_var.GetStringValue();
					p.CurrentHealth = currenthealth_var.GetIntValue();
					// The avatar index picks from the avatars array given to SetAvatars. The
					// player stays hidden until a "visible" variable arrives in
					// OnUserVariablesUpdate.
					p.SetAvatar(avatar_index, avatars[avatar_index], NamePlate);
					p.SetVisible(false);
					
					Global.Players.Add(p);

					if(OnPlayerAdded != null)
					{
						OnPlayerAdded(p);
					}
					// Adds at most one player per three-second tick. Five users joining together
					// take about 15 seconds to appear.
					break;
				}
			}
			// Set after the first completed pass, whether or not any player was added. Together
			// with SceneLoaderComplete it allows the object-message queue to be processed.
			if(!Global.PlayersLoaded)
			{
				Global.PlayersLoaded = true;
				
			}
		}
	}

	//-------------------
	// This is where remote players are eliminated when they are logged out
	void RemovePlayers()
	{
		// Looks for local Player objects whose guest name the server no longer knows. It depends
		// on userManager, which AddPlayers set earlier in the same tick.
		if(SceneManager.GetActiveScene().buildIndex != 0){

			int i = 0;
			int len = Global.Players.Count;
			for(i = 0; i < len; i++)
			{
				Player p = Global.Players[i];
				// A missing server user means that player logged out. The steps below release what
				// they held before their object is destroyed.
				if (userManager.GetUserByName(p.GuestName) == null){
					
					//Loop through and return any patient that the player has to their original location.
					
					foreach(PatientBase pb in Global.Patient.Patients)
					{
						// Each patient is handled inside its own try, so one failing patient
						// doesn't stop the release of the others.
						try
						{
							if(pb.PlayerId == p.Id)
							{
								// A patient the departed player was carrying stays where it is, is
								// written back to the database with player_id 0 and moved = 1 by
								// PatientUpdate, and has its local owner cleared.
								pb.MoveToPos(pb.transform.position,"Simulation.RemovePlayers()");
								PatientUpdate(pb.Id, pb.transform.position);
								pb.PlayerId = 0;
							}
							// Also clears the in-use marker if the departed player was using this
							// patient.
							if(pb.PlayerIdusing == p.Id)
							{
								pb.PlayerIdusing = 0;
							}
						}
						catch (System.Exception ex)
						{
							Debug.Log("failed to find patient. error: " + ex);
						}
					}
					
					//Return the AI if it belongs to them.
					if(p.Id == Global.AI)
					{
						// Global.AI holds the id of the player that owns the AI (read from the
						// admin room variable). If that player left, the owner is set back to 0
						// for every client.
						List<RoomVariable> rVariables = new List<RoomVariable>();
						Global.adminObj.PutInt("AI",0);
						rVariables.Add(new SFSRoomVariable("admin", Global.adminObj));
						Global.SendRoomVariableRequest(rVariables,Global.SimulationRoom);
					}
					
					// Destroy, Remove and the event run in that order. The break that follows is
					// needed because the list has just shrunk while the loop still uses the old
					// count, so at most one player is removed per tick.
					Destroy(p.gameObject);
					Global.Players.Remove(p);
					if (OnPlayerRemoved != null)
					{
						OnPlayerRemoved(p);
					}
					break;
				}
			}
		}
    }
	
	//---
	// This messaging is the most important portion of the code. Every message is decoded in this section based on its "msg" value.
	// Most of these are handled in the script below; however, some are sent out to other scripts that deal with them.
	private void OnObjectMessage(BaseEvent e) {
		// Handles one queued server message. Every branch below is a separate if keyed on the
		// trimmed "msg" string. The whole dispatch sits in a try: on an exception it calls itself
		// again with the same event up to three times, and each retry starts from the top,
		// repeating any steps that had already completed.
		ISFSObject dataObj = (SFSObject)e.Params["message"];
		string msg = dataObj.GetUtfString("msg").Trim();


        try
        {
            // Detaches the patient from any parent and attaches it to the carrier. Only when the
            // carrier is this client does it mark IsPickUp and start PickupStatusMonitor. An
            // unknown remote carrier id makes GetPlayerById return null, the call throws, and the
            // retry logic takes over.
            if (msg == SFSMessage.PATIENT_PICKUP)
            {
                int patientid = dataObj.GetInt("id");
                int player_id = dataObj.GetInt ("player_id");                
				PatientBase p = GetPatientById(patientid);
				// Debug
				string outString = "Simulation.OnObjectMessage().PATIENT_PICKUP:" ;
				outString += "\nPatientId: " + patientid;
				outString += "\nPlayerId: " + player_id;
				if (p != null)
				{
					outString += "\nPatientBase is not null.";
					p.transform.parent = null;
					if (player_id == Global.MyPlayer.Id)
					{
						Global.MyPlayer.PickupPatient(p);
						p.Pickup(player_id);
						p.IsPickUp = true;
						PickupStatusMonitor.MonitorPickup(p);
					}
					else
					{
						GetPlayerById(player_id).PickupPatient(p);
						p.Pickup(player_id);
					}
				}
                //No more Pickup messages need to be sent (things handle themselves from here)
            }
            // Messages this client sent are ignored, since the local side has already acted.
            // Others attach the patient to the remote sender, as a remote pickup does.
            if (msg == SFSMessage.PATIENT_SHOUT)
            {
                int patientid = dataObj.GetInt("id");
                int player_id = dataObj.GetInt("player_id");
                if (player_id != Global.PlayerId)
                {
                    PatientBase p = GetPatientById(patientid);
                    if (p != null)
                    {
                        p.transform.parent = null;
                        GetPlayerById(player_id).PickupPatient(p);
                        p.Pickup(player_id);
                    }
                }
            }
            // Handled the same way as a shout: ignored when sent by this client, otherwise the
            // patient is detached and given to the sending player.
            if (msg == SFSMessage.PATIENT_LINEUP)
            {
                int patientid = dataObj.GetInt("id");
                int player_id = dataObj.GetInt("player_id");
                if (player_id != Global.PlayerId)
                {
                    PatientBase p = GetPatientById(patientid);
					string outString = "Simulation.OnObjectMessage().PATIENT_LINEUP:" ;
					outString += "\nPatientId: " + patientid;
					outString += "\nPlayerId: " + player_id;
					outString += "\nMyPlayerId: " + Global.PlayerId;
                    if (p != null)
                    {
                        p.transform.parent = null;
                        GetPlayerById(player_id).PickupPatient(p);
                        p.Pickup(player_id);
                    }
                }
            }
            // The patient is first removed from its recorded owner's inventory, then from the
            // sender's, and is then moved to the dropped position. Releasing the glance panel with
            // false runs only when the patient has one.
            if (msg == SFSMessage.PATIENT_DROPPED)
            {
                int patientid = dataObj.GetInt("id");
                int player_id = dataObj.GetInt("player_id");
                float x = (float)dataObj.GetDouble("px");
                float y = (float)dataObj.GetDouble("py");
                float z = (float)dataObj.GetDouble("pz");
                Vector3 pos = new Vector3(x, y, z);
                PatientBase patientBase = GetPatientById(patientid);
                
                // Reads the owner through the lower-case playerId member, separate from the
                // PlayerId property used elsewhere in this handler.
                int owner_id = patientBase.playerId;
                
                Player playerof = Global.MyPlayer.GetPlayerById(owner_id);
                if(playerof != null)
                {
                    playerof.RemovePatientFromInventory(patientBase);
                }


                
                if (patientBase != null)
                {
                    if (player_id == Global.MyPlayer.Id)
                    {
                        Global.MyPlayer.RemovePatientFromInventory(patientBase);
                        
                        patientBase.MoveToPos(pos, "Simulation.msg=PATIENT_DROP.MyPlayer"); }
                    else
                    {
                        GetPlayerById(player_id)?.RemovePatientFromInventory(patientBase);
                        patientBase.MoveToPos(pos, "Simulation.msg=PATIENT_DROP.Player");
                    }
                    
                    if(patientBase.activeGlancePanel != null)
                    {
                        patientBase.activeGlancePanel.CheckGlanceUnavailable(false);
                    }
                }

                
            }
            // Applies the final rotation and then hands the position to PatientDropped, so the
            // patient comes to rest where the sender placed it.
            if (msg == SFSMessage.PATIENT_FINAL_SYNC)
            {
                int patientid = dataObj.GetInt("id");
                float x = (float)dataObj.GetDouble("px");
                float y = (float)dataObj.GetDouble("py");
                float z = (float)dataObj.GetDouble("pz");
                float rx = (float)dataObj.GetDouble("rx");
                float ry = (float)dataObj.GetDouble("ry");
                float rz = (float)dataObj.GetDouble("rz");
                Vector3 pos = new Vector3(x, y, z);
                Vector3 rot = new Vector3(rx, ry, rz);
                PatientBase p = GetPatientById(patientid);
                p.transform.rotation = Quaternion.Euler(rot);
                p.PatientDropped(pos);
                
            }
            // Moves only patients carried by another player (PlayerId above 0 and not this
            // client's). Patients this client carries, or nobody carries, ignore remote movement.
            if (msg == SFSMessage.PATIENT_MOVE)
            {
                int patientid = dataObj.GetInt("id");
                int player_id = dataObj.GetInt("player_id");
                float x = (float)dataObj.GetDouble("px");
                float y = (float)dataObj.GetDouble("py");
                float z = (float)dataObj.GetDouble("pz");
                float rx = (float)dataObj.GetDouble("rx");
                float ry = (float)dataObj.GetDouble("ry");
                float rz = (float)dataObj.GetDouble("rz");
                Vector3 pos = new Vector3(x, y, z);
                PatientBase p = GetPatientById(patientid);
                if (p != null)
                {
                    if (p.PlayerId != Global.MyPlayer.Id)
                    {
						if (p.PlayerId >0){
							Vector3 oldPos = p.transform.position;

							// The rotation is applied at once. The position snaps if the patient
							// is more than 5 units away and is otherwise queued for smoothing: a
							// 6-unit gap teleports, a 2-unit gap glides.
							p.transform.eulerAngles = new Vector3(rx, ry, rz);
							Quaternion startRot = p.transform.rotation;
							Quaternion endRot = Quaternion.Euler(rx, ry, rz);

							if (Vector3.Distance(oldPos, pos)>5){
							p.transform.position = pos;}
							else {
								p.lerpScript.AddTransform(pos, endRot);
							}
						}
                    }
                }
            }
            #region Pickup_Walking
            if (msg == SFSCommand.PICKUP_WALKING)
            {
                // Here "id" is the carrying player and "array" lists patient ids. Each one is
                // picked up as in PATIENT_PICKUP, with the same local-versus-remote split.
                SFSArray patientBaseArr = (SFSArray)dataObj.GetSFSArray("array");
                int player_id = dataObj.GetInt("id");
                int numPatients = patientBaseArr.Size();

                for(int i = 0; i < numPatients; i++  )
                {
                    int patientid = patientBaseArr.GetInt(i);

                    PatientBase p = GetPatientById(patientid);
                    if (p != null)
                    {
                        p.transform.parent = null;
                        if (player_id == Global.MyPlayer.Id)
                        {
                            Global.MyPlayer.PickupPatient(p);
                            p.Pickup(player_id);
                            p.IsPickUp = true;
                            PickupStatusMonitor.MonitorPickup(p);
                        }
                        else
                        {
                            GetPlayerById(player_id).PickupPatient(p);
                            p.Pickup(player_id);
                        }
                    }
                }

            }
            #endregion
            // Clones the tarp prefab at the sent pose, tags it with its network id and color, and
            // records it in Global.Tarps so REMOVE_TARP can find it by id.
            if (msg == SFSMessage.THROW_TARP)
            {
                int id = dataObj.GetInt("id");
                string color = dataObj.GetUtfString("color").Trim();
                float x = (float)dataObj.GetDouble("px");
                float y = (float)dataObj.GetDouble("py");
                float z = (float)dataObj.GetDouble("pz");
                float rx = (float)dataObj.GetDouble("rx");
                float ry = (float)dataObj.GetDouble("ry");
                float rz = (float)dataObj.GetDouble("rz");

                Vector3 pos = new Vector3(x, y, z);
                Quaternion rot = Quaternion.Euler(rx, ry, rz);
                if (tarp != null)
                {
                GameObject clone = (GameObject)Instantiate(tarp);
                clone.transform.position = pos;
                clone.transform.rotation = rot;
                HelixColor script = clone.GetComponent<HelixColor> ();
                script.SetTarpID(id);
                script.SetColor(color);
                Global.Tarps.Add(clone);
                    Global.ShowMessage("Tarp Thrown.  ID: " + id);
                }
                else
                {
                    Global.ShowError("Tarp Prefab was NULL at Simulation. Missing Prefab.");
                    Global.ShowMessage("Missing Tarp Prefab.");
                }
            }
            // Scans Global.Tarps for the matching id and destroys the match. The loop runs to the
            // count taken before any removal, so once an entry is removed the last index can be
            // past the end; the catch absorbs that.
            if (msg == SFSMessage.REMOVE_TARP)
            {
                int id = dataObj.GetInt("id");

				int len = Global.Tarps.Count;
                for (int i = 0; i < len; i++)
                {
					try{
						GameObject g = Global.Tarps[i];
						if(g.GetComponent<HelixColor>().GetTarpID() == id){
							Global.Tarps.Remove(g);
							Destroy(g.gameObject);
                        Global.ShowMessage("Tarp Removed. ID: " + id);
						}
					}
					catch(System.ArgumentOutOfRangeException ex)
					{
						Debug.Log(ex.ToString());
					}
                }
            }
            // Passes the other player's id and "unit_id" string to the patient's InUse call.
            if (msg == SFSMessage.PatientInUse)
            {
                int patientid = dataObj.GetInt("id");
                string playerid = dataObj.GetUtfString("unit_id").Trim();
                int other_player_id = dataObj.GetInt("player_id");
                PatientBase p = GetPatientById(patientid);
                if (p != null)
                {
                    p.InUse(other_player_id, playerid);
                }
            }
            // The remote gun effect plays on the shooter's GameObject, found by tag "Player" and
            // by name. It is skipped for this client's own shots and for the "ammoempty" and
            // "reloading" hit types.
            if (msg == "ShotFired")
            {
				HitType = dataObj.GetUtfString("hittype");
				int _id = 0;
				int _curHealth = 0;
				string _shooterName = "None";
				string _targetName = "None";
				string _targetClass = "None";
				_shooterName = dataObj.GetUtfString("shooterName");

				if (_shooterName != Global.GuestName && HitType != "ammoempty" && HitType != "reloading") {

					try {

						GameObject[] players_go = GameObject.FindGameObjectsWithTag ("Player");
						foreach (GameObject g in players_go) {
							if (g.name == _shooterName) {
								g.GetComponentInChildren<Gun> ().remoteShot ();
							}
						}
					} catch(System.Exception ex) {
						Global.ShowMessage ("shooterName error: " + ex);
					}
				}

                // These statics hold the last shot for other scripts. Zero in either id means no
                // player or no patient was hit.
                playershotId = dataObj.GetInt("playershotid");
                patientshotId = dataObj.GetInt("patientshotid");
                HitMat = dataObj.GetUtfString("hitmat");

                float fx = (float)dataObj.GetDouble("bfpx");
                float fy = (float)dataObj.GetDouble("bfpy");
                float fz = (float)dataObj.GetDouble("bfpz");

                float hx = (float)dataObj.GetDouble("bhpx");
                float hy = (float)dataObj.GetDouble("bhpy");
                float hz = (float)dataObj.GetDouble("bhpz");

                float rotx = (float)dataObj.GetDouble("bhrx");
                float roty = (float)dataObj.GetDouble("bhry");
                float rotz = (float)dataObj.GetDouble("bhrz");

				



				// Body-part data is read only when present. Otherwise bulletHitRegion,
				// bulletHitObject and its index keep the previous shot's values.
				if (dataObj.GetUtfString ("BodyPart") != null) {
                    bulletHitRegion = dataObj.GetInt("bodyRegion");
                    bulletHitObject = dataObj.GetUtfString("BodyPart");
					bulletHitObjectIndex = dataObj.GetInt("BodyPartIndex");
                    float bdx= (float)dataObj.GetDouble("ShotDirectionX");
                    float bdy = (float)dataObj.GetDouble("ShotDirectionY");
                    float bdz= (float)dataObj.GetDouble("ShotDirectionZ");
                    bulletDirection = new Vector3(bdx, bdy, bdz);
				}

				patientMaxAnim= dataObj.GetInt("AnimValue");


                shotfired = new Vector3(fx, fy, fz);
                bullethit = new Vector3(hx, hy, hz);
                bullethitROT = new Vector3(rotx, roty, rotz);
                
                // Damage applies only while invulnerability is 0. This client lowers its own
                // Global.CurHealth; for anyone else it lowers only the local copy of that player's
                // health.
                if (playershotId != 0 && Global.invulnerability == 0)
                {
                    if (playershotId == Global.MyPlayer.Id)
                    {
                        Global.CurHealth -= 1;
                        // Handled in SFSExtensionRespones-- OnPlayerChangeState
                    }
                    else
                    {
                        Player p = GetPlayerById(playershotId);
                        // Returning here also skips the patient handling, the shot effect, the
                        // FIRED flag and the database registration below.
                        if (p == null) { return; } // if target not in room return

                        p.CurrentHealth -= 1;
                        _targetClass = "Player";
                        _id = playershotId;
                        _curHealth = p.CurrentHealth;
						_targetName = p.PlayerName;
						
                    }
                }
                
                // A patient hit records the target for the shot log and places an injury marker in
                // the reported body region.
                if(patientshotId != 0)
                {
					_targetClass = "Patient";
                    _id = patientshotId;
					_targetName = GetPatientById (patientshotId).DialogName;
                    MyPlayer.main.AssignInjuryMarker(GetPatientById(patientshotId), bulletHitRegion);
                }
                FIRED = true;

				MyPlayer.main.SERVERShotEffect();


				// Only the shooter's client writes the shot row, so each shot is stored once
				// however many clients receive the message.
				if (_shooterName == Global.MyUser.Name)
				{
					string _query = dbQueries.RegisterShot(Global.PlayerId,_shooterName,Global.PlayerName,_targetClass,_id,_targetName,_curHealth);
					ISFSObject _parms = new SFSObject();
					// Register the shot in the database when this user fired it
					_parms.PutUtfString("command", SFSCommand.INSERT_GET_ID);
					_parms.PutUtfString("query", _query);
					_parms.PutUtfString("response", "NOTNEEDED");
					Global.SendExtensionRequest(SFSCommand.QUERY, _parms);
				}
            }

            // Sends an asynchronous query; the patient is built later, when OnLoadPatient receives
            // the rows.
            if (msg == SFSMessage.NEW_PATIENT)
            {
                int id = dataObj.GetInt("id");
                LoadPatient(id);
            }
            // Changes presentation and escalates triage through UpdatePatient without reloading
            // the patient.
            if (msg == SFSMessage.UPDATE_PATIENT)
            {
                int id = dataObj.GetInt("id");
                int age = dataObj.GetInt("age");
                string pres = dataObj.GetUtfString("pres");
                UpdatePatient(id, age, pres);
            }
            if (msg == SFSMessage.LOG_OFF)
            {
                string loggedOff = dataObj.GetUtfString("name");
                // Drops the last three characters of the name, so "Medic(1)" becomes "Medic".
                // OnLoadPatientTagVar sends this message with a patient's DialogName, and the
                // stripped name is compared with this player's display name.
                loggedOff = loggedOff.Substring(0, loggedOff.Length - 3);
                if (loggedOff == Global.PlayerName)
                {
                    // A match ends this player's own activity: with health of 2 or less it counts
                    // as shot too much, otherwise as rescued by someone else, and any treatment in
                    // progress stops.
                    if (Global.CurHealth <= 2)
                    {
                        Global.shotTooMuch = true; ;
                    }
                    else
                    {
                        Global.rescuedbyother = true;
                    }
                    Global.MyPlayer.StopAnyTreatment();
                }

				// Any remote Player with the stripped display name is destroyed and removed,
				// without the patient release that RemovePlayers performs.
				Player player = GetPlayerByName(loggedOff);
                if (player != null)
                {
                    Destroy(player.gameObject);
                    Global.Players.Remove (player);
                }
            }
            if (msg == "JoinUp")
            {
                MTC mtc;
                int point_id = dataObj.GetInt("point");
                int joining_id = dataObj.GetInt("joining");
                try
                {
                    // The existing group object is found by its scene name. If it is missing,
                    // GetComponent on null throws and the catch creates the group instead.
                    mtc = GameObject.Find("MoveToContact(Clone)").GetComponent<MTC>();

                    // If the point player is not yet a member, only the joining player is added to
                    // the current group. If the point player is already a member, CreateGroup runs
                    // with both ids.
                    if (!mtc.CheckMembers(point_id))
                    {
                        mtc.AddMember(joining_id);
                    }
                    else
                    {
                        mtc.CreateGroup(point_id, joining_id);
                    }

                }
                catch
                {
                    // Unity names clones after their prefab with "(Clone)" appended, so later
                    // lookups find this instance only if the prefab is named MoveToContact.
                    MTC prefab = Instantiate(MTC).GetComponent<MTC>();
                    mtc = prefab;
                    mtc.CreateGroup(point_id, joining_id);

                }
                // Only the local player's group flag is set here; remote players' flags are not
                // tracked in this handler.
                if(joining_id == Global.PlayerId)
                {
                    Global.MyPlayer.isInGroup = true;
                }
            }

            if (msg == "leavegroup")
            {
                // A missing group object or non-member is absorbed by the catch. The local flags
                // are cleared even then when this player is the one leaving.
                int leaveid = dataObj.GetInt("leaving");
                try
                {
                    MTC mtc = GameObject.Find("MoveToContact(Clone)").GetComponent<MTC>();
                    if (mtc.CheckMembers(leaveid))
                    {
                        mtc.RemoveMember(leaveid);
                    }
                }
                catch
                {
                    Debug.Log("did not leave group/catch");
                }
                if(leaveid == Global.PlayerId)
                {
                    Global.MyPlayer.isInGroup = false;
                    Global.MyPlayer.isGroupMoving = false;
                }
            }

            if (msg == "RemoveVehicle")
            {
                // Destroys the scene object by name, then removes the same key from the shared
                // Vehicles room variable and pushes it back so other clients drop it too.
                string vehicletodelete = dataObj.GetUtfString("name");
                Destroy(GameObject.Find(vehicletodelete));
                try
                {
                    List<RoomVariable> rVariables = new List<RoomVariable>();

                    SFSObject obj = (SFSObject)Global.SimulationRoom.GetVariable("Vehicles").GetSFSObjectValue();
                    obj.RemoveElement(vehicletodelete);
                    rVariables.Add(new SFSRoomVariable("Vehicles", obj));
                    Global.SendRoomVariableRequest(rVariables, Global.SimulationRoom);
                }
                catch
                {
                    Global.ShowMessage("Ambulance not found");
                }
                // If this client is the named player, it pauses, unloads unused assets and quits
                // the application.
                if(Global.PlayerId == dataObj.GetInt("PlayerID"))
                {
                    Global.MyPlayer.IsPaused = true;
                    Resources.UnloadUnusedAssets();
                    Application.Quit();
                }
            }
            if (msg == "Add_Pat_Event")
            {
                int patien_id = dataObj.GetInt("patient_id");
                int play_id = dataObj.GetInt("player_id");
                int meddy_id = dataObj.GetInt("MED_id");
                string datapoint_type = dataObj.GetUtfString("type").Trim();
                // DateTime.Parse uses the current culture, so the "datetime" text must be in a
                // format that culture accepts.
                System.DateTime datapoint_time = System.DateTime.Parse(dataObj.GetUtfString("datetime"));
                string datapoint_descrip = dataObj.GetUtfString("descrip").Trim();
                int datapoint_bodyregion = dataObj.GetInt("body_region");

                double rate = dataObj.GetDouble("rate");
                double eff = dataObj.GetDouble("eff");

                int anim = dataObj.GetInt("max_anim");
                int verb = dataObj.GetInt("max_verb");
                int eyes = dataObj.GetInt("max_eyeOpen");
                int motor = dataObj.GetInt("max_motor");

                PatientBase p = GetPatientById(patien_id);
                if (p != null)
                {
                    p.AddEventToPatient(0, play_id, meddy_id, datapoint_type, datapoint_time, datapoint_descrip, datapoint_bodyregion, rate, eff, anim, verb, eyes, motor);
                }
                // A "Treat" event from this client also closes the local medical module after the
                // event is recorded.
                if (play_id == Global.PlayerId && datapoint_type == "Treat")
                {
                    MyPlayer.main.MedModule.ShutDownModule();
                }
            }
            if (msg == "convert_player_to_shot_patient")
            {
				// Builds the patient from the embedded "patientInfo" first, so the GetPatientById
				// call below can find it.
				int patien_id = dataObj.GetInt("patient_id");
				LoadPatientLocally(dataObj.GetSFSObject("patientInfo"));
                int play_id = dataObj.GetInt("player_id");
                int inj_id = dataObj.GetInt("inj_id");
                string datapoint_type = "PlayerToPatient";
                System.DateTime datapoint_time = System.DateTime.Parse(dataObj.GetUtfString("timestamp"));
                string datapoint_descrip = dataObj.GetUtfString("descrip").Trim();
                int datapoint_bodyregion = dataObj.GetInt("body_id");
                double datapoint_rate = dataObj.GetDouble("bleed");
				double datapoint_eff = 0;

                int anim = dataObj.GetInt("max_anim");
                int verb = dataObj.GetInt("max_verb");
                int eyes = dataObj.GetInt("max_eyeOpen");
                int motor = dataObj.GetInt("max_motor");

                PatientBase p = GetPatientById(patien_id);
                if (p != null)
                {
                    p.AddEventToPatient(0, play_id, inj_id, datapoint_type, datapoint_time, datapoint_descrip, datapoint_bodyregion, datapoint_rate, datapoint_eff, anim, verb, eyes, motor);
                }
                // Places an injury marker for each of regions 1 to 6 that the patient reports as
                // injured.
                for(int i=1; i<7; i++)
                {
                    if (p.CheckInjuries(i))
                    {
                        MyPlayer.main.AssignInjuryMarker(p,i);
                    }
                }
            }
            if (msg == "Change_Patient_Anim")
            {
                string current_status = dataObj.GetUtfString("state");
                int PatientID = dataObj.GetInt("patient_id");

                PatientBase PB = GetPatientById(PatientID);
                // The Animator is switched on if needed before any state change.
                Animator animator = PB.GetComponent<Animator>();
                if (!animator.enabled)
                {
                    animator.enabled = true;
                }

                // "Assess" sets Dead and fires the Assess trigger once; a patient already marked
                // Dead is left alone.
                if (current_status == "Assess")
                {
                    if (!animator.GetBool("Dead"))
                    {
                        animator.SetBool("Dead", true);
                        animator.SetTrigger("Assess");
                    }
                }
                else if (current_status == "Reset")
                {
                    // A "Reset" is ignored while any treatment is still running on the patient.
                    if (GetPatientById(PatientID).ongoingTreatments.Count > 0) { return; }
                    PB.GetComponent<SimplePatient>().ResetPatientAnimState();
                }
            }
            if (msg == "Action_Take_Patient")
            {
                    string action = dataObj.GetUtfString("action");
                    int acting_player_id = dataObj.GetInt("acting_player_id");
                    int patient_id = dataObj.GetInt("patient_id");
                    int other_player_id = dataObj.GetInt("other_player_id");
                    // On confirm, the acting player's client marks the patient picked up and
                    // others mark it not picked up; both start the pickup monitor. The other
                    // player named in the message also has the patient shown as dropped in its
                    // follow display.
                    if(action == "confirm")
                    {
						if(acting_player_id == Global.PlayerId)
						{
							PatientBase patientBase = GetPatientById(patient_id);
							patientBase.IsPickUp = true;
							PickupStatusMonitor.MonitorPickup(patientBase);
						}
						else
						{
							 PatientBase patientBase = GetPatientById(patient_id);
							patientBase.IsPickUp = false;
							PickupStatusMonitor.MonitorPickup(patientBase);
						}

						if(other_player_id == Global.PlayerId)
						{
							MyPlayer.main.UpdatePatientFollowDisplay(GetPatientById(patient_id), "drop");
						}

                    }
                    // On cancel, every client marks the patient as picked up again and restarts
                    // the monitor.
                    if(action == "cancel")
                    {
						PatientBase patientBase = GetPatientById(patient_id);
						patientBase.IsPickUp = true;
						PickupStatusMonitor.MonitorPickup(patientBase);
                    
					}
            }
            // A clean pass resets the retry counter so the next message starts with a full set of
            // retries.
            trymessageagain = 0;
        }
        catch (System.Exception ex)
        {
            Debug.Log("****Failed to complete sending message: " + msg + ". Trying again: Attempt " + trymessageagain + ".****\n" + ex);
                // The counter is shared across messages and reset only at the end of a pass. A
                // message that keeps failing is handled four times in all before it is dropped.
                if(trymessageagain < 3)
                {
                    trymessageagain += 1;
                    OnObjectMessage(e);
                }
                else
                {
                    Debug.Log("*!*!*Failed to send message: " + msg + ". Ignoring*!*!*");
                    trymessageagain = 0;
                }
         }
    }

	//-----------------------------------------------------
	private void OnUserVariablesUpdate(BaseEvent e) {
		// Applies another user's variables to the matching remote Player. Updates about the local
		// user, updates in scene 0, and updates before MyPlayer and its User exist are ignored.
		SFSUser user = (SFSUser)e.Params["user"];

		//-------------------
		// Scene 0 is the lobby for all users; nothing should update here in terms of the state of the user until battery is selected
		if(SceneManager.GetActiveScene().buildIndex == 0) {return;}
		if(Global.MyPlayer == null) {return;} // The simulation is not loaded at this point. No need to update anything.
		if(Global.MyPlayer.User == null) {return;}

        int i = 0; //index of Global.Players
        int Size = 0; //amount of players in scene
        // A user with no Player yet is skipped here; AddPlayers creates it on a later tick, hidden
        // until its next visibility update.
        if (user.Name != Global.MyPlayer.User.Name){
			Size = Global.Players.Count;
			for(i = 0; i < Size; i++) {
				Player p = Global.Players[i];
				if (p.GuestName == user.Name){
					// Everything for one player sits in one try, so a bad variable stops that
					// player's remaining updates and is only logged.
					try
					{
					//variables
					UserVariable in_sim_var = user.GetVariable("in_sim");
					//private player data
					UserVariable id_var = user.GetVariable("id");
					// SmartFoxServer keeps each user's variables, so these reads return the last
					// value set, not only the ones changed by this event.
					UserVariable name_var = user.GetVariable("name");
					UserVariable visible_var = user.GetVariable("visible");
					UserVariable anim_var = user.GetVariable("anim");
					UserVariable px_var = user.GetVariable("px");
					UserVariable py_var = user.GetVariable("py");
					UserVariable pz_var = user.GetVariable("pz");
					UserVariable rx_var = user.GetVariable("rx");
					UserVariable ry_var = user.GetVariable("ry");
					UserVariable rz_var = user.GetVariable("rz");
					
					//private player gun data
					UserVariable gpx_var = user.GetVariable("gpx");
					UserVariable gpy_var = user.GetVariable("gpy");
					UserVariable gpz_var = user.GetVariable("gpz");
					UserVariable grx_var = user.GetVariable("grx");
					UserVariable pt_w = user.GetVariable("pt_w");
					UserVariable pt_b = user.GetVariable("pt_b");
					UserVariable pt_r = user.GetVariable("pt_r");
					UserVariable pt_y = user.GetVariable("pt_y");
					UserVariable pt_g = user.GetVariable("pt_g");

					//private player looking data
					UserVariable lpx_var = user.GetVariable("lpx");
					UserVariable lpy_var = user.GetVariable("lpy");
					UserVariable lpz_var = user.GetVariable("lpz");
										
					UserVariable godmode_var = user.GetVariable("godmode");
					UserVariable currenthealth_var = user.GetVariable("currenthealth");
					UserVariable vr_var = user.GetVariable("vr");
					UserVariable vro_var = user.GetVariable("vro");
					UserVariable gclr_var = user.GetVariable("gclr");
					UserVariable hclr_var = user.GetVariable("hclr");
					UserVariable scl_var = user.GetVariable("scl");

					UserVariable gv_var = user.GetVariable("gv");
					UserVariable hu_var = user.GetVariable("hu");

					UserVariable gPos = user.GetVariable("gPos");
					UserVariable gRot = user.GetVariable("gRot");
					UserVariable gTra = user.GetVariable("gTra");
					UserVariable ght = user.GetVariable("ght");

					UserVariable lft = user.GetVariable("lft"); //left finger targets
					UserVariable rft = user.GetVariable("rft"); //right finger targets

					UserVariable cmp = user.GetVariable("cmp");
					UserVariable cmr = user.GetVariable("cmr");

					// The main camera pose is applied only when both the position and rotation
					// variables are present.
					if (cmr!= null && cmp != null){
						ISFSArray _p = cmp.GetSFSArrayValue ();
						ISFSArray _r = cmr.GetSFSArrayValue ();
						SFSVector3 svCmp = new SFSVector3(_p.GetSFSArray(0));
						SFSVector3 svCmr = new SFSVector3 (_r.GetSFSArray (0));
						p.MainCamPos = svCmp.getVal ();
						p.MainCamRot = Quaternion.Euler (svCmr.getVal ());
					}


					
					//calibration variables
					if (vr_var != null){
						// "vr" holds six vectors: head, right hand and left hand, each as a
						// position followed by Euler angles. The offsets, gun tracker and finger
						// targets are read only inside this block.
						ISFSArray _vr = vr_var.GetSFSArrayValue ();
						SFSVector3 h = new SFSVector3 (_vr.GetSFSArray (0));
						SFSVector3 hr = new SFSVector3 (_vr.GetSFSArray (1));
						SFSVector3 r = new SFSVector3 (_vr.GetSFSArray (2));
						SFSVector3 rr = new SFSVector3 (_vr.GetSFSArray (3));
						SFSVector3 l = new SFSVector3 (_vr.GetSFSArray (4));
						SFSVector3 lr = new SFSVector3 (_vr.GetSFSArray (5));

						p.Head.position = h.getVal ();
						p.Head.rotation = Quaternion.Euler (hr.getVal ());

						p.RightHand.position=r.getVal ();
						p.RightHand.rotation=Quaternion.Euler (rr.getVal ());

						p.LeftHand.position=l.getVal ();
						p.LeftHand.rotation=Quaternion.Euler (lr.getVal ());

						
						// "vro" uses the same six-entry layout for the offset transforms.
						if (vro_var!= null){
							ISFSArray _vro = vro_var.GetSFSArrayValue ();
							SFSVector3 ho = new SFSVector3 (_vro.GetSFSArray (0));
							SFSVector3 hro = new SFSVector3 (_vro.GetSFSArray (1));
							SFSVector3 ro = new SFSVector3 (_vro.GetSFSArray (2));
							SFSVector3 rro = new SFSVector3 (_vro.GetSFSArray (3));
							SFSVector3 lo = new SFSVector3 (_vro.GetSFSArray (4));
							SFSVector3 lro = new SFSVector3 (_vro.GetSFSArray (5));
							
							p.HeadOffset.position = ho.getVal ();
							p.HeadOffset.rotation = Quaternion.Euler (hro.getVal ());
							
							p.RightHandOffset.position=ro.getVal ();
							p.RightHandOffset.rotation=Quaternion.Euler (rro.getVal ());
							
							p.LeftHandOffset.position=lo.getVal ();
							p.LeftHandOffset.rotation=Quaternion.Euler (lro.getVal ());
						}

						// Gun tracker data is applied only when position, rotation and tracker
						// flag are all present. The hand index then comes from "ght".
						if (gPos != null && gRot != null && gTra != null){
							ISFSArray _gp = gPos.GetSFSArrayValue ();
							ISFSArray _gr = gRot.GetSFSArrayValue ();
							SFSVector3 gp = new SFSVector3 (_gp.GetSFSArray (0));
							SFSVector3 gr = new SFSVector3 (_gr.GetSFSArray (0));
							p.GunPosition = gp.getVal();
							p.GunTrackerRotation = Quaternion.Euler (gr.getVal());

							p.GunTracker = gTra.GetBoolValue();
							p.GunHandIndex = ght.GetIntValue();
						}

						// determinefinger targets from array
						if (lft != null) {
							// Each side holds exactly five strings, one per finger, stored by
							// index.
							ISFSArray arr = lft.GetSFSArrayValue();
							p.LeftFingersTarget[0] = arr.GetUtfString(0);
							p.LeftFingersTarget[1] = arr.GetUtfString(1);
							p.LeftFingersTarget[2] = arr.GetUtfString(2);
							p.LeftFingersTarget[3] = arr.GetUtfString(3);
							p.LeftFingersTarget[4] = arr.GetUtfString(4);
						}

						if (rft != null) {
							ISFSArray arr = rft.GetSFSArrayValue();
							p.RightFingersTarget[0] = arr.GetUtfString(0);
							p.RightFingersTarget[1] = arr.GetUtfString(1);
							p.RightFingersTarget[2] = arr.GetUtfString(2);
							p.RightFingersTarget[3] = arr.GetUtfString(3);
							p.RightFingersTarget[4] = arr.GetUtfString(4);
						}



					}

					// Applied outside the VR block, so non-VR users also report these.
					if (gv_var!= null){
						bool gv = gv_var.GetBoolValue();
						p.GunActive = gv;
					}
					if (hu_var!= null){
						bool handsup = hu_var.GetBoolValue();
						p.HandsUp = handsup;
					}

					// Scale and both brush colors come from the first nested vector's three
					// floats.
					if (scl_var!= null){
						SFSVector3 factor = new SFSVector3 (scl_var.GetSFSArrayValue ().GetSFSArray (0));
						p.Scale = new Vector3 (factor.GetFloat (0), factor.GetFloat (1), factor.GetFloat (2));
					}

					if (gclr_var!= null){
						SFSVector3 color = new SFSVector3 (gclr_var.GetSFSArrayValue ().GetSFSArray (0));
						p.GunBrush = new Color (color.GetFloat(0),color.GetFloat (1),color.GetFloat (2));
					}
					if (hclr_var!= null){
						SFSVector3 color = new SFSVector3 (hclr_var.GetSFSArrayValue ().GetSFSArray (0));
						p.HeadBrush = new Color (color.GetFloat(0),color.GetFloat (1),color.GetFloat (2));
					}


					// Sets the flag and then runs the player's own god-mode update with the same
					// value.
					if(godmode_var!=null){
						p.GodMode = godmode_var.GetBoolValue();
						p.GodModeUpdate(godmode_var.GetBoolValue());
					}
					
					
					if (in_sim_var != null){
						p.InSimulation = in_sim_var.GetBoolValue();
					}
					// Other Player Variables
					if (id_var != null){
						p.Id = id_var.GetIntValue();
					}
					if (name_var != null){
						p.PlayerName = name_var.GetStringValue();
					}
					// Only this branch makes a remote player visible after AddPlayers created it
					// hidden.
					if (visible_var != null){
						p.SetVisible(visible_var.GetBoolValue());
					}
					
					// Unset position or rotation variables read as 0, so a player that has never
					// sent "py" moves toward height 0.
					float x = 0;
					float y = 0;
					float z = 0;
					
					float rx = 0;
					float ry = 0;
					float rz = 0;
					if (px_var != null)
					{
						x = (float)px_var.GetDoubleValue();
					}
					if (py_var != null)
					{
						y = (float)py_var.GetDoubleValue();
					}
					if (pz_var != null)
					{
						z = (float)pz_var.GetDoubleValue();
					}
					if (rx_var != null)
					{
						rx = (float)rx_var.GetDoubleValue();
					}
					if (ry_var != null)
					{
						ry = (float)ry_var.GetDoubleValue();
					}
					if (rz_var != null)
					{
						rz = (float)rz_var.GetDoubleValue();;
					}
					
					float gpx = 0, gpy = 0, gpz = 0;
					int grxInt = 0;

					// Copies the five per-color patient counts when present.
					if (pt_w != null)
					{
						p.PatientsWhite = pt_w.GetIntValue();
					}

					if (pt_b != null)
					{
						p.PatientsBlack = pt_b.GetIntValue();
					}

					if (pt_r != null)
					{
						p.PatientsRed = pt_r.GetIntValue();
					}

					if (pt_y != null)
					{
						p.PatientsYellow = pt_y.GetIntValue();
					}

					if (pt_g != null)
					{
						p.PatientsGreen = pt_g.GetIntValue();
					}

					if(gpx_var != null)
						{gpx = (float)gpx_var.GetDoubleValue();}
					if(gpy_var != null)
						{gpy = (float)gpy_var.GetDoubleValue();}
					if(gpz_var != null)
						{gpz = (float)gpz_var.GetDoubleValue();}
					if(grx_var != null)
						{grxInt = grx_var.GetIntValue();}

					float lx = 0, ly = 0, lz = 0;
					if(lpx_var != null)
						{lx = (float)lpx_var.GetDoubleValue();}
					if(lpy_var != null)
						{ly = (float)lpy_var.GetDoubleValue();}
					if(lpz_var != null)
						{lz = (float)lpz_var.GetDoubleValue();}

					Vector3 syncPos = new Vector3(x, y, z);

					Vector3 transPos = p.transform.position;
					Quaternion transRot = p.transform.rotation;


					Quaternion syncRot = Quaternion.Euler(rx,ry, rz);

					Vector3 GPos = new Vector3(lx, ly, lz);
					try
					{
						// The pose is queued for smoothing rather than applied, and a failure here
						// is logged without stopping the rest of the update.
						p.lerpScript.AddTransform(syncPos, syncRot);
					}
					catch
					{
						Debug.Log("Simulation:OnUserVariableChange:Lerp Catch");
					}
					p.CurrentHealth = currenthealth_var.GetIntValue();
					
					// gun is one field on this class, filled from the first remote player with
					// AvatarIndex above 2. Once set, every later update of any remote player calls
					// GunMoveUpdate.
					if (gun == null && p.AvatarIndex > 2){
						gun = p.transform.root.GetComponentInChildren<Gun> ();
					}

					
					if(gun != null)
						{
						// The received gun position is shifted by playerOffset, which stays zero
						// in this class.
						Vector3 syncGPos = new Vector3(gpx, gpy, gpz)+ playerOffset;
						p.GunMoveUpdate(syncGPos, grxInt);
						}
					
					// A missing or blank animation variable falls back to "Idle", so the player
					// always receives a state name.
					string cur_state = "Idle";
					if (anim_var != null)
					{
						cur_state = anim_var.GetStringValue().Trim();
					}
					if (cur_state == "") 
					{cur_state = "Idle";}
					p.Animate (cur_state);
				}
					catch (System.Exception ex){
						Debug.Log("Simulation.OnUserVariablesUpdate() error: " + ex);
						Debug.Log("Simulation.OnUserVariablesUpdate() Event val: " + e);
						Debug.Log("Simulation.OnUserVariablesUpdate() Event.Params val: " + e.Params);
						Debug.Log("Simulation.OnUserVariablesUpdate() Event.Type: " + e.Type);
						Debug.Log("Simulation.OnUserVariablesUpdate() Event.Target: " + e.Target);
					}
				}
			}
		}
	}

	//=====================================================
	// This function touches the globally known dictionary
	// (careful as it only triggers after the event is fired and dispatched)
	private void OnRoomVarsUpdate(BaseEvent evt) {
		Room room = (Room) evt.Params ["room"];
		ArrayList changedVars = (ArrayList) evt.Params ["changedVars"];

		// Doors, slots and IED descriptions reload their own data from the room when their
		// variable changes.
		if (changedVars.Contains (SFSCommand.DOOR)) {
			Global.doors.ReceiveDoorsFromSFS ();
		}
		if(changedVars.Contains(SFSCommand.SLOT)){
			Global.slots.ReceiveUpdateFromSFS();
		}

		if(changedVars.Contains(SFSMessage.IED_DESCRIPTION)){
			AdminMenuManager.ReceiveAllIEDDescriptions();
		}

		// Any changed variable whose name contains "Amb", "Eng", "Ptrl" or a capital "X" is handed
		// to the vehicle receiver. Matching is by substring.
		foreach (string key in changedVars) {
			if(key.Contains("Amb") || key.Contains("Eng") || key.Contains("Ptrl") || key.Contains("X")) 
			{
				Global.vehicles.ReceiveVehicleFromSFS(key);
			}
		}


		// Admin flags become ints in Global. Global.AI identifies the player owning the AI, which
		// RemovePlayers checks.
		if (changedVars.Contains("admin")) {
			Global.adminObj = (SFSObject)room.GetVariable ("admin").GetSFSObjectValue ();

			if(Global.adminObj != null){
				if(Global.adminObj.GetBool("firearms")){
					Global.firearmshot = 1;
				}
				else{
					Global.firearmshot = 0;
				}
				if(Global.adminObj.GetBool("invulnerability")){
					Global.invulnerability = 1;
				}
				else{
					Global.invulnerability = 0;
				}
				
				if(Global.adminObj.GetBool("printing"))
				{
					// adprinting remembers the last admin printing value, so Global.printing is
					// set only on a change. If admin printing goes false to true, printing becomes
					// 1; if it then stays true, a local reset of printing to 0 is not undone.
					if(Global.adprinting == 0)
					{
						Global.printing =1;
						Global.adprinting =1 ;
					}
				}
				else if(Global.adprinting == 1)
				{
					Global.printing = 0;
					Global.adprinting = 0;
				}

					
				Global.tagtype = Global.adminObj.GetInt("tagtype");
				Global.AI = Global.adminObj.GetInt("AI");
			}
			else{
				// With no admin object, local defaults are used (firearms on, invulnerability off,
				// printing off, tag type 0, AI 0). They are not sent to the server, and the Global
				// ints above keep their values.
				Global.adminObj = new SFSObject();
				Global.adminObj.PutBool ("firearms", true);
				Global.adminObj.PutBool ("invulnerability", false);
				Global.adminObj.PutBool ("printing", false);
				Global.adminObj.PutInt ("tagtype", 0);
				Global.adminObj.PutInt ("AI", 0);
			}
		
		}
		if (changedVars.Contains (SFSVariable.ROOMVAR_ASSETS)) {
			try {
				// Reads the entry "Asset_N", where N is Global.AssetsPlacedIndex, the next asset
				// this client expects. Each processed entry adds one to the index, so index 2
				// reads "Asset_2" and leaves 3.
				Global.PlacedAssets = (SFSObject)room.GetVariable (SFSVariable.ROOMVAR_ASSETS).GetSFSObjectValue ();
				
                //the command should be a new sfs object with Asset_index as the key this prevents vars from being updated when printing appears
                //this happens after the effect because either the printing is done or the device is destroyed by the firearm

                SFSObject obj = (SFSObject)Global.PlacedAssets.GetSFSObject("Asset_" + Global.AssetsPlacedIndex.ToString());
                string _name = obj.GetUtfString("name");
                int _assetIndex = obj.GetInt("assetIndex");
                // IED entries arm an already placed device and change its blast values. Only the
                // placing player's client also sets up physics. Non-IED entries create the object
                // through PlaceAsset, which raises the index itself.
                if (obj.GetBool("isIED"))
                {
                    try
                    {
                        SFSObject IEDObject = (SFSObject)obj.GetSFSObject("IEDObject");
                        int playerID = IEDObject.GetInt("playerID");
                        int iedID = IEDObject.GetInt("IEDID");
                        int armType = IEDObject.GetInt("armType");
                        float sootScale = IEDObject.GetFloat("sootScale");
                        float particleScale = IEDObject.GetFloat("particleScale");

                        float radius = IEDObject.GetFloat("radius");
                        float force = IEDObject.GetFloat("force");

                        if (playerID == Global.PlayerId)
                        {
                            Global.AssetsPlacedIndex++;
                            MyPlayer.main.iedController.SetIEDPhysics(iedID);
                            MyPlayer.main.iedController.OverrideIEDValues(iedID, sootScale, particleScale, radius, force);
                            MyPlayer.main.iedController.ArmIED(iedID, (IED.ArmType)armType, obj);

                        }
                        else
                        {
                            Global.AssetsPlacedIndex++;
                            MyPlayer.main.iedController.OverrideIEDValues(iedID, sootScale, particleScale, radius, force);

                            MyPlayer.main.iedController.ArmIED(iedID, (IED.ArmType)armType, obj);
                        }
                    }
                    catch (System.Exception ex)
                    {
                        // Failures while arming are logged with the entry's JSON and do not reach
                        // the outer catch.
                        Debug.LogError("OnRoomVarChanged//ROOMVAR_ASSETS//Arm Call already made " + ex + obj.ToJson());
                    }
                }
                else
                {
                    Vector3 _pos = new Vector3(obj.GetFloat("px"), obj.GetFloat("py"), obj.GetFloat("pz"));
                    Quaternion _rot = Quaternion.Euler(new Vector3(obj.GetFloat("rx"), obj.GetFloat("ry"), obj.GetFloat("rz")));
                    PlaceAsset(_name, _assetIndex, _pos, _rot, obj);
                }
               
				
			} catch (System.Exception ex) {
				// Reached when the expected entry is missing or malformed. The loops below destroy
				// "IED_i" objects that have no matching entry, lowering the index when the last
				// one is gone, and then reposition every remaining "IED_i" from its stored pose.
				Debug.Log ("Had to create IED error: " + ex);
				
				//place existing iweds
				for (int i = 0; i < Global.AssetsPlacedIndex; i++) {
					// When the last index is missing, the counter drops by one and the scan starts
					// over, so a run of missing trailing entries is trimmed one at a time.
					if (!Global.PlacedAssets.ContainsKey ("IED_" + i.ToString ())) {
						Destroy (GameObject.Find ("IED_" + i.ToString ()));
						if (i == Global.AssetsPlacedIndex - 1) {//if we find the last IED
							Global.AssetsPlacedIndex--;//lets move back on known IEDS, mainly if all IEDs disappear when loosing connection
							i = 0;
						}
					}
				}
                // For each "IED_i" still in PlacedAssets, moves the scene object of the same name
                // to the stored position and Euler rotation.
                for (int i = 0; i < Global.AssetsPlacedIndex; i++)
                {
                    if (Global.PlacedAssets.ContainsKey("IED_" + i.ToString()))
                    {
                        GameObject IED = GameObject.Find("IED_" + i.ToString());
                        SFSObject obj = (SFSObject)Global.PlacedAssets.GetSFSObject("IED_" + i.ToString());
                        Vector3 theNewPos = new Vector3(0f, 0f, 0f);
                        theNewPos.x = obj.GetFloat("px");
                        theNewPos.y = obj.GetFloat("py");
                        theNewPos.z = obj.GetFloat("pz");
                        Quaternion theNewRot = Quaternion.Euler(obj.GetFloat("rx"), obj.GetFloat("ry"), obj.GetFloat("rz"));
                        IED.transform.position = theNewPos;
                        IED.transform.rotation = theNewRot;
                    }
                }
			}
		}
		
		if (changedVars.Contains ("Vehicles")) {
			try {
				SFSObject vehicles = (SFSObject)room.GetVariable ("Vehicles").GetSFSObjectValue ();
				string [] keys = vehicles.GetKeys();
				for(int i =0; i< keys.Length; i++){
					SFSObject curVeh = (SFSObject)vehicles.GetSFSObject(keys[i]);
					// An entry is processed only if its userID belongs to this client or to a
					// known remote player. Entries from anyone else are skipped entirely.
					bool createCar = true;  
					
					int userID = curVeh.GetInt("userID");
					for(int j = 0; j < Global.Players.Count; j++) {
						if(Global.Players[j].Id == userID) {
							createCar = false;
						}
					}
					if(userID == Global.PlayerId){
						createCar = false;//dont create a car if it is from a user in the game
					}

					if(createCar == false){

						try{
							// The scene object is found by the entry key. If it is missing, the
							// catch below builds it from a prefab.
							GameObject tmp = GameObject.Find(keys[i]);
							
							// Gets the GetInCar script to modify the Unity representation information
							GetInCar tmpGetCarScript = tmp.GetComponent<GetInCar>();
							// The object with this exact name skips steering, wheel rotation and
							// engine pitch; every other vehicle must have an IVehicleOperate
							// component.
							if(tmp.transform.name != "33_SPCLE_3DS")
							{
								IVehicleOperate tmpCarScript = tmp.GetComponent<IVehicleOperate>();
								
								tmpCarScript.currentSteering = curVeh.GetFloat("wheels");
								
								// Wheel/Tire data rotation
								tmpCarScript.tireXRot = new Vector3(curVeh.GetFloat("dx"), curVeh.GetFloat("dy"), curVeh.GetFloat("dz"));
								
								// Get wheel/tire rotation
								float engineRpm = curVeh.GetFloat("rpm");
								tmpCarScript.receivedPitch = engineRpm;
							}
							
							Vector3 tmpPos = new Vector3(0,0,0);
							
							tmpPos.x = curVeh.GetFloat("px");
							tmpPos.y = curVeh.GetFloat("py");
							tmpPos.z = curVeh.GetFloat("pz");
							
							Quaternion tmpRot = Quaternion.Euler(
								curVeh.GetFloat("rx"), curVeh.GetFloat("ry"), curVeh.GetFloat("rz"));
							
							
							
							// Vehicles this client drives are not moved here. Others move 10% of
							// the way toward the received pose per update, so a 10-unit gap closes
							// by 1 unit each time, and their driver and passenger counts are
							// copied.
							if(curVeh.GetInt("userID") != Global.PlayerId)
							{
								tmp.transform.position = Vector3.Lerp(tmp.transform.position, 
									tmpPos, 0.1f);
								tmp.transform.rotation = Quaternion.Lerp(tmp.transform.rotation, 
									tmpRot, 0.1f);
								
								tmpGetCarScript.driver = curVeh.GetBool("full");
								tmpGetCarScript.passengers = curVeh.GetInt("pass");
							}
							// The driver id is written for every processed vehicle, including this
							// client's own.
							tmpGetCarScript.driverID = curVeh.GetInt("userID");
							
							
						}	
					
						
						catch (System.Exception ex) {
							Debug.Log ("creat car. error: " + ex);
							
							
							// The prefab is chosen by a substring of the entry's "name" and the
							// clone takes that name. Later updates look it up by the entry key, so
							// the key and the name must match for it to be found again.
							string carName = curVeh.GetUtfString("name");
							if(carName.Contains("Ambulance") == true)
							{
								GameObject carPrefab = (GameObject)Instantiate(dep_5);
								carPrefab.transform.position = new Vector3(curVeh.GetFloat("px"), curVeh.GetFloat("py"), curVeh.GetFloat("pz"));
								carPrefab.transform.rotation = Quaternion.Euler(curVeh.GetFloat("rx"), curVeh.GetFloat("ry"), curVeh.GetFloat("rz"));
								
								carPrefab.transform.name = carName;
							}
							if(carName.Contains("FireTruck") == true)
							{
								GameObject carPrefab = (GameObject)Instantiate(FireTruck);
								carPrefab.transform.position = new Vector3(curVeh.GetFloat("px"), curVeh.GetFloat("py"), curVeh.GetFloat("pz"));
								carPrefab.transform.rotation = Quaternion.Euler(curVeh.GetFloat("rx"), curVeh.GetFloat("ry"), curVeh.GetFloat("rz"));
								
								carPrefab.transform.name = carName;
							}
							if(carName.Contains("CopCar") == true)
							{
								GameObject carPrefab = (GameObject)Instantiate(CopCar);
								carPrefab.transform.position = new Vector3(curVeh.GetFloat("px"), curVeh.GetFloat("py"), curVeh.GetFloat("pz"));
								carPrefab.transform.rotation = Quaternion.Euler(curVeh.GetFloat("rx"), curVeh.GetFloat("ry"), curVeh.GetFloat("rz"));
								
								carPrefab.transform.name = carName;
							}
						}
					}
				}
			}
			catch (System.Exception ex){
				Debug.Log("Amb needs to be removed " + ex);
			}
		}
	}

	/// <summary>
	/// Draw this instance. This function eventually calls the current screen's Draw() function
	/// which is where the screens display their stuff.
	/// </summary>
	public void Draw()
	{
		// Called from outside each GUI pass. It applies the shared skin and is silent while the
		// error or end screen is up. After setup, screen is null and nothing is drawn.
		if (Global.Skin != null){
			GUI.skin = Global.Skin;
		}
		
		if(Global.ShowErrorScreen){return;}
		if(Global.ShowEndScreen){return;}
		
		if(screen != null){
			screen.Draw();
		}
	}
	
	// Helper function to get a player by guest name
	private Player GetPlayerByGuestName(string name){
		
		// Linear search over Global.Players for the first player with this guest name; returns
		// null if none match.
		int i = 0;
		int len = Global.Players.Count;
		Player p = null;
		for(i = 0; i < len; i++) {
			Player player = Global.Players[i];
			if(player.GuestName == name){
				p = player;
				break;
			}
		}
		return p;
	}

	//------
	// Helper function to get a player by their display name
	private Player GetPlayerByName(string name){
		// Same search keyed on the display name, which LOG_OFF uses.
		int i = 0;
		int len = Global.Players.Count;
		Player p = null;
		for(i = 0; i < len; i++) {
			Player player = Global.Players[i];
			if(player.PlayerName == name){
				p = player;
				break;
			}
		}
		return p;
	}
	
	// Helper function for getting a player by user id
	public Player GetPlayerById(int id){
		// Same search keyed on the numeric id. Many message handlers call members on the result
		// without a null check.
		int i = 0;
		int len = Global.Players.Count;
		Player p = null;
		for(i = 0; i < len; i++) {
			Player player = Global.Players[i];
			if(player.Id == id){
				p = player;
				break;
			}
		}
		return p;
	}
	
	// Helper function to get a patient by id
	public static PatientBase GetPatientById(int id){
		// Static, so other scripts can look up a loaded patient. Returns the first match in
		// Global.Patient.Patients, or null.
		int i = 0;
		int len = Global.Patient.Patients.Count;
		PatientBase p = null;
		for(i = 0; i < len; i++) {
			PatientBase PatientBase = Global.Patient.Patients[i];
			if(PatientBase.Id == id){
				p = PatientBase;
				break;
			}
		}
		return p;
	}

	// Escapes a value that is placed inside a quoted SQL string
	private static string EscapeSql(string value){
		// Doubles backslashes and single quotes so the value can sit inside a quoted query string.
		// O'Neil\x becomes O''Neil\\x, and null becomes an empty string.
		if (value == null) { return ""; }
		return value.Replace("\\", "\\\\").Replace("'", "''");
	}

	// Load single patient and add to list
	private void LoadPatient(int id){
		// The reply is routed by the "response" string to OnLoadPatient, which builds the patient
		// once the rows arrive.
		string query = "SELECT * FROM patient WHERE id = '" + id + "' AND simulation = '" + EscapeSql(Global.SimulationName) + "'";
		ISFSObject parms = new SFSObject();
		parms.PutUtfString("command", SFSCommand.GET_DATA);
		parms.PutUtfString("query", query);
		parms.PutUtfString("response", "3 OnLoadPatient");
		Global.SendExtensionRequest(SFSCommand.QUERY, parms);
	}
	
	// invoked when a response is received from a patients request
	public void OnLoadPatient(BaseEvent e){
		// Builds one patient per returned row. An "error" command shows its status text instead.
		string cmd = (string) e.Params ["cmd"];
		ISFSObject dataObj = (SFSObject)e.Params ["params"];
		if (cmd == SFSCommand.QUERY){
			SFSArray results =(SFSArray)dataObj.GetSFSArray("results");
			string command = dataObj.GetUtfString("command").Trim();
			
			if(command == SFSCommand.GET_DATA){
				int len = results.Size();
				int i = 0;
				for(i = 0; i < len; i++) {
					SFSObject result = (SFSObject)results.GetSFSObject(i);
					LoadPatientLocally(result);
				}
			}
			else if(command == "error"){
				Global.ShowError(dataObj.GetUtfString("status").Trim());
			}
		}
	}
	
	// Uses the netowrk germane to the format of the HELIX VR scenario
  	public void LoadPatientLocally(ISFSObject result){
		// Turns one database row into a live patient. It picks a prefab from sex and age or from a
		// name suffix, clones it, copies the row's fields, registers it, and then requests its tag
		// data.
		int _id = result.GetInt("id");
		int _tag_id = result.GetInt("tag_id");
		int _player_id = result.GetInt("player_id");
		int _age = result.GetInt("age");
		string _name = result.GetUtfString("name").Trim();
		string _ribbon_color = result.GetUtfString("ribbon_color").Trim();
		string _presentation = result.GetUtfString("presentation").Trim();
		string _triage_level = result.GetUtfString("triage_level").Trim();
		string _sex = result.GetUtfString("sex").Trim().ToUpper();
		float _pos_x = (float)result.GetDouble("pos_x");
		float _pos_y = (float)result.GetDouble("pos_y");
		float _pos_z = (float)result.GetDouble("pos_z");
		int _moved = result.GetInt("moved");
		int _used = result.GetInt("InUseBy");
		int _weight = result.GetInt("weight");


        PatientBase patientBase = null;
        // Sex is upper-cased first, so "female", "Woman" and "F" all end up as "F".
        if (_sex == "MALE"){
            _sex = "M";
        }
        if(_sex == "MAN"){
            _sex = "M";
        }
        if (_sex == "FEMALE"){
            _sex = "F";
        }
        if(_sex == "WOMAN"){
            _sex = "F";
        }
        // Bands for M and F: 2 to 15 child, 16 to 59 adult, 60 and up old. Any sex under 2 gets
        // the baby. An unrecognised sex aged 2 or more gets no prefab unless the name suffix
        // supplies one.
        if(_sex.Trim() == "M" && _age >= 16 && _age < 60){
            patientBase = simpleMan;
        }
        else if(_sex.Trim() == "M" && _age >= 2 && _age < 16){
            patientBase = simpleBoy;
        }
        else if(_sex.Trim() == "M" && _age >= 60 ){
            patientBase = dep_oldMan;
        }
        else if(_sex.Trim() == "F" && _age >= 16 && _age < 60){ 
            patientBase = simpleWoman;
        }
        else if(_sex.Trim() == "F" && _age >= 2  && _age < 16){
            patientBase = simpleGirl;
        }
        else if(_sex.Trim() == "F" && _age >= 60 ) {
            patientBase = dep_oldWoman;
        }
        else if(_age < 2 ) {
            patientBase = dep_baby;
        }
        // A name ending in ')' with a digit before it overrides the age choice: "Unit(3)" gives
        // simpleCop. The digits 0 to 6 map to the same prefabs as avatar ids in
        // CreatePatientFromPlayer.
        if(_name.Substring(_name.Length-1, 1) == ")")
         {
              if(_name.Substring(_name.Length-2, 1) == "0"){ 
                   patientBase = simpleFireFighter;
              }
              if(_name.Substring(_name.Length-2, 1) == "1"){ 
                   patientBase = simpleEMS;
              }
              if(_name.Substring(_name.Length-2, 1) == "2"){ 
                   patientBase = dep_fireFighter;
              }
              if(_name.Substring(_name.Length-2, 1) == "3"){ 
                   patientBase = simpleCop;
              }
              if(_name.Substring(_name.Length-2, 1) == "4"){ 
                   patientBase = simpleBadGuy3;
              }
              if(_name.Substring(_name.Length-2, 1) == "5"){ 
                   patientBase = simpleBadGuy1;
              }
              if(_name.Substring(_name.Length-2, 1) == "6"){ 
                   patientBase = simpleBadGuy2;
              }
         }
        

        // Rows that match no prefab are skipped silently; no patient is created and no tag query
        // is sent.
        if (patientBase != null)
        {
            PatientBase p = (PatientBase)Instantiate(patientBase);

            Vector3 _rot = p.transform.rotation.eulerAngles;
            // Adds 180 degrees of yaw to the prefab's own rotation, so a prefab facing 0 faces
            // 180.
            Vector3 rotationToAdd = new Vector3(0, 180, 0);
            p.transform.rotation = Quaternion.Euler(_rot + rotationToAdd);

            p.Id = _id;
            p.TagId = _tag_id;
            p.DialogName = _name;
            p.PlayerId = _player_id;
            p.RibbonLevel = _ribbon_color;
            p.DialogPresentation = _presentation;
            p.InstructorTriageLevel = _triage_level.Trim().ToUpper();
            p.Age = _age;
            p.Sex = _sex;
            // The database stores moved as an int; any non-zero value means moved.
            p.MovedByPlayer = _moved == 0 ? false : true;
            p.PlayerIdusing = _used;
            p.Weight = _weight;

            Vector3 pos = new Vector3(_pos_x, _pos_y, _pos_z);

            p.transform.position = pos;

            // FollowScript gets the same start position so it doesn't pull the patient away from
            // where it was placed.
            p.GetComponent<FollowScript>().position = pos;

            Global.Patient.Patients.Add(p);

			// Runs after the patient is in the list, because the tag reply finds it there by id.
			LoadPatientTagVar(p.Id);

        }
  }
	
	/// <summary>
	/// Creates the patient from player.
	/// This function creates a patient when a player is in 'stretcher' mode
	/// and they perform an action that characterizes themselves as a patient.
	/// This should be originated in the avatarCollision Script via SFSExtensionResponses
	/// </summary>
	/// <param name="_unitName">_unit name.</param>
	/// <param name="_pID">_p I.</param>
	/// <param name="_avatarID">_avatar I.</param>
	/// <param name="_pos">_position.</param>
	/// <param name="_rot">_rotation.</param>
	/// <param name="_sex">_sex.</param>
	/// <param name="_age">_age.</param>
	/// <param name="_weight">_weight.</param>
	/// <param name="_player_id">_player I.</param>
	public void CreatePatientFromPlayer(string _unitName, int _pID, int _avatarID, Vector3 _pos, Vector3 _rot, string _sex, int _age, int _weight, int _player_id){
		
		// Picks the prefab from avatar ids 0 to 6. Any other id leaves the template null, and
		// Instantiate then throws.
		PatientBase npcPatientTemp = null;
		
		
		switch(_avatarID){
		case 0:
			npcPatientTemp = simpleFireFighter;
			break;
		case 1:
			npcPatientTemp = simpleEMS;
			break;
		case 2:
			npcPatientTemp = dep_fireFighter;
			break;
		case 3:
			npcPatientTemp = simpleCop;
			break;
		case 4:
			npcPatientTemp = simpleBadGuy3;
			break;
		case 5:
			npcPatientTemp = simpleBadGuy1;
			break;
		case 6:
			npcPatientTemp = simpleBadGuy2;
			break;
		}
		
		PatientBase npcPatient = Instantiate(npcPatientTemp);
		
		npcPatient.DialogName = _unitName;
		npcPatient.Id = _pID;
		npcPatient.transform.position = _pos;
		npcPatient.transform.eulerAngles = _rot;
		npcPatient.Sex = _sex;
		npcPatient.Age = _age;
		npcPatient.Weight = _weight;
		npcPatient.PlayerId = _player_id;
		npcPatient.GetComponent<FollowScript>().position = _pos;
		
		
		
		// Replaces Unity's "(Clone)" suffix with the unit name in brackets, so a clone named
		// "X(Clone)" for unit "Bravo" becomes "X[Bravo]".
		npcPatient.transform.name = npcPatient.name.Replace("(Clone)", "[" + _unitName + "]");
		
		npcPatient.ChangePatientAnim("Reset", npcPatient.Id);		
		
		// The patient is added to the list locally only; unlike LoadPatientLocally, no tag query
		// is sent.
		Global.Patient.Patients.Add(npcPatient);
	}

	// 
	private void LoadPatientTagVar(int id){

		string query ="";
		QuickFix = id;
		// Tag type 0 joins the first tag table and any other value joins the second. The left join
		// makes a missing tag give an empty triage level.
		if (Global.tagtype == 0) {
			query = "SELECT patient.id AS id, patient.id AS patient_id, patient.age, patient.sex, IF(ISNULL(florida_tag.triage_level),'',florida_tag.triage_level) AS triage_level, patient.simulation FROM patient LEFT JOIN florida_tag ON patient.tag_id = florida_tag.id WHERE patient.id = '" + id + "' AND simulation = '" + EscapeSql(Global.SimulationName) + "'";
		} else {
			query = "SELECT patient.id AS id, patient.id AS patient_id, patient.age, patient.sex, IF(ISNULL(smart_tag.triage_level),'',smart_tag.triage_level) AS triage_level, patient.simulation FROM patient LEFT JOIN smart_tag ON patient.tag_id = smart_tag.id WHERE patient.id = '" + id + "' AND simulation = '" + EscapeSql(Global.SimulationName) + "'";
		}
		ISFSObject parms = new SFSObject();
		parms.PutUtfString("command", SFSCommand.GET_DATA);
		parms.PutUtfString("query", query);
		// The reply goes to OnLoadPatientTagVar.
		parms.PutUtfString("response", "3 OnLoadPatientTagVar");
		Global.SendExtensionRequest(SFSCommand.QUERY, parms);
	}
	
	// invoked when a response is received from a patients request
	public void OnLoadPatientTagVar(BaseEvent e){
		string cmd = (string) e.Params ["cmd"];
		ISFSObject dataObj = (SFSObject)e.Params ["params"];
		if (cmd == SFSCommand.QUERY){
			SFSArray results =(SFSArray)dataObj.GetSFSArray("results");
			string command = dataObj.GetUtfString("command").Trim();
			
			if(command == SFSCommand.GET_DATA){
				
				int len = results.Size();
				
				int i = 0;
				
				for(i = 0; i < len; i++) {
					SFSObject result = (SFSObject)results.GetSFSObject(i);
					
					int _age = result.GetInt ("age");
					string _sex = result.GetUtfString("sex").Trim();
					string _triage_level = result.GetUtfString("triage_level").Trim();

					string _triage_tag_url = null;
					
					// The patient must already be in Global.Patient.Patients, which
					// LoadPatientLocally ensures before it sends this query.
					PatientBase p = GetPatientById(result.GetInt("id"));
					
					// The tag URL argument is always null here.
					p.SetInfo(_age, _sex, _triage_tag_url);


                    // After the info is set, a LOG_OFF message carrying the patient's DialogName
                    // goes to all simulation users. It removes any remote player whose display
                    // name matches that name minus its last three characters.
                    SFSObject _obj = new SFSObject();
                    _obj.PutUtfString("msg", SFSMessage.LOG_OFF);
                    _obj.PutUtfString("name", p.DialogName);
                    Global.SendObjectMessageRequest_AllSimulationUsers(_obj);
                }
			}
			else if(command == "error"){
				Global.ShowError(dataObj.GetUtfString("status").Trim());
			}
		}
	}
	
	/// <summary>
	/// Update the patient vars without loading the entire patient
	/// This should come over the network with ints and strings settings
	/// covering - age, presentation
	/// </summary>
	/// <param name="id">Patient id.</param>
	/// <param name="age">Age.</param>
	/// <param name="pres">Presentation.</param>
    private void UpdatePatient(int id, int age, string pres){
        // "Adult (16-60), Child(2-15), and Infant (1)"
        PatientBase p = GetPatientById(id);
        
        // Unless the presentation starts with "uninjured", triage rises one step. The checks run
        // from BLACK to GREEN, so each level moves once: RED becomes BLACK, YELLOW becomes RED,
        // GREEN becomes YELLOW.
        if (p.DialogPresentation.Substring(0, 9) != "uninjured")
        {
            if (p.InstructorTriageLevel == "BLACK")
                p.InstructorTriageLevel = "BLACK";
            if (p.InstructorTriageLevel == "RED")
                p.InstructorTriageLevel = "BLACK";
            if (p.InstructorTriageLevel == "YELLOW")
                p.InstructorTriageLevel = "RED";
            if (p.InstructorTriageLevel == "GREEN")
                p.InstructorTriageLevel = "YELLOW";
        }
        
        // The new presentation is written after the check, so the escalation decision uses the old
        // one.
        p.DialogPresentation = pres;
    }
	
	/// <summary>
	/// This places an asset - IEDs and future assets
	/// </summary>
	/// <param name="_name">_name.</param>
	/// <param name="_assetIndex">_asset index.</param>
	/// <param name="_pos">_position.</param>
	/// <param name="_rot">_rotation.</param>
    public void PlaceAsset(string _name, int _assetIndex, Vector3 _pos, Quaternion _rot, SFSObject data)
    {

        // The counter rises for any index, including ones that match no prefab, so the next
        // "Asset_N" lookup moves on either way.
        Global.AssetsPlacedIndex++;

        if (_assetIndex == 0)
        {
            GameObject newIED = (GameObject)Instantiate(IED_Munition_A);
            // The received position is added to the prefab's own position: a prefab at (0, 0.5, 0)
            // placed at (10, 0, 3) ends at (10, 0.5, 3).
            newIED.transform.position = newIED.transform.position + _pos;
            newIED.transform.rotation = _rot;
            newIED.transform.name = _name;
            Global.LastPlacedAsset = newIED;
            // Runs after LastPlacedAsset is set, because OnPlaceIED reads the device from that
            // global.
            OnPlaceIED(data);
        }

        if (_assetIndex == 1)
        {
            GameObject newIED = (GameObject)Instantiate(IED_Munition_B);
            newIED.transform.position = newIED.transform.position + _pos;
            newIED.transform.rotation = _rot;
            newIED.transform.name = _name;
            Global.LastPlacedAsset = newIED;
            OnPlaceIED(data);
        }

        if (_assetIndex == 2)
        {
            GameObject newIED = (GameObject)Instantiate(IED_Box);
            newIED.transform.position = newIED.transform.position + _pos;
            newIED.transform.rotation = _rot;
            newIED.transform.name = _name;
            Global.LastPlacedAsset = newIED;
            OnPlaceIED(data);
        }

        if (_assetIndex == 3)
        {
            GameObject newIED = (GameObject)Instantiate(IED_Briefcase);
            newIED.transform.position = newIED.transform.position + _pos;
            newIED.transform.rotation = _rot;
            newIED.transform.name = _name;
            Global.LastPlacedAsset = newIED;
            OnPlaceIED(data);
        }

        if (_assetIndex == 4)
        {
            GameObject newIED = (GameObject)Instantiate(IED_Car);
            newIED.transform.position = newIED.transform.position + _pos;
            newIED.transform.rotation = _rot;
            newIED.transform.name = _name;
            Global.LastPlacedAsset = newIED;
            OnPlaceIED(data);

        }
    }

    /// <summary>
    /// Sets the values that are needed when an IED is placed via helix instead of from the network overseer
    /// </summary>
    /// <param name="data"></param>
    public void OnPlaceIED(SFSObject data) 
    {
        // Works on Global.LastPlacedAsset, so it must be called right after PlaceAsset sets it.
        IEDHandler handler = Global.LastPlacedAsset.GetComponent<IEDHandler>();
        MyPlayer.main.iedController.SetIED(handler);
        IEDScorchHandler scorcher = handler.GetComponentInChildren<IEDScorchHandler>(true);
        // Scorch settings are applied only when the device has a scorch handler (inactive children
        // included) and the data carries an "IEDObject".
        if (scorcher != null && data.ContainsKey("IEDObject"))
        {
            SFSObject IEDObject = (SFSObject)data.GetSFSObject("IEDObject");
            scorcher.dataHolder = IEDObject;
            scorcher.SetParameters();
        }
    }

    /// <summary>
    /// Writes a released patient back to the database: no owner, the given position, moved set to
    /// 1.
    /// </summary>
    private void PatientUpdate(int id, Vector3 pos)
    {
        string query = "";
        // Invariant culture keeps '.' as the decimal separator, so 1.5 isn't written as "1,5" on
        // locales that use commas.
        query = "UPDATE patient SET player_id = 0, " +
            " pos_x = " + pos.x.ToString(CultureInfo.InvariantCulture) + ", " +
                " pos_y = " + pos.y.ToString(CultureInfo.InvariantCulture) + ", " +
                " pos_z = " + pos.z.ToString(CultureInfo.InvariantCulture) + ", " +
                " moved = 1 " +
                " WHERE id = " + id + " AND simulation = '" + EscapeSql(Global.SimulationName) + "'";

        ISFSObject parms = new SFSObject();
        parms.PutUtfString("command", SFSCommand.SEND_DATA);
        parms.PutUtfString("query", query);
        // Sent as a data change; the "response" string names OnDropPatient as the reply handler.
        parms.PutUtfString("response", "OnDropPatient");
        Global.SendExtensionRequest(SFSCommand.QUERY, parms);
    }

    // Object messages are queued here and processed once the scene and players are loaded
    private void AddToMessageQueue(BaseEvent evt)
    {
        // The queue is static, so every Simulation instance shares it. Messages wait here until
        // processMsgQueue runs.
        incomingMessageQueue.Add(evt);
    }

    private void processMsgQueue()
    {
        // Handles every queued message in arrival order and then empties the list, so each message
        // is processed once per drain.
        if (incomingMessageQueue.Count > 0)
        {
            foreach (BaseEvent evt in incomingMessageQueue)
            {
                OnObjectMessage(evt);
            }
            incomingMessageQueue.Clear();
        }
    }

    // Finds the flight stick and throttle quadrant among the connected joysticks
    private void setJoystickNames()
    {
        // Matches each connected device by the first seven characters of its name. Names that are
        // null or shorter than seven characters are skipped.
        for (int i = 0; i < Input.GetJoystickNames().Length; i++)
        {
            string joystickName = Input.GetJoystickNames()[i];
            if (joystickName == null || joystickName.Length < 7)
            {
                continue;
            }
            switch (joystickName.Substring(0, 7))
            {
                case "Pro-Fli":
                    // Unity numbers joysticks from 1, so device index 0 becomes "Joystick1".
                    Global.FlightStick = "Joystick" + (i + 1).ToString();
                    // The joystick prefix is prepended to each axis name. Each call prepends
                    // again, which is why this belongs to the one-time Initialize.
                    Global.FlightControls.CyclicX.InputString = Global.FlightStick + Global.FlightControls.CyclicX.InputString;
                    Global.FlightControls.CyclicY.InputString = Global.FlightStick + Global.FlightControls.CyclicY.InputString;
                    Global.FlightControls.Collective.InputString = Global.FlightStick + Global.FlightControls.Collective.InputString;
                    Global.FlightControls.CollectiveThrottle.InputString = Global.FlightStick + Global.FlightControls.CollectiveThrottle.InputString;
                    Global.FlightControls.Pedal.InputString = Global.FlightStick + Global.FlightControls.Pedal.InputString;
                    Global.FSpresent = true;
                    break;
                case "BU0836X":
                    // Only the device number and a presence flag are recorded for this second
                    // device.
                    Global.ThrottleQuad = "Joystick" + (i + 1).ToString();
                    Global.TQpresent = true;
                    break;
            }
        }
    }

/// <summary>
/// Set by SetAvatars and indexed by avatar id for both the local player and remote players.
/// </summary>
GameObject[] avatars;
	/// <summary>
	/// The screen that Draw forwards to. It is null before setup and again once SetupPlayer
	/// finishes.
	/// </summary>
	IScreen screen;
	LoadingScreen loadingScreen;
	SelectStartPointScreen selectStartPointScreen;
	/// <summary>
	/// Public so the prefab references and callbacks can be reached from outside; Initialize
	/// creates it with the simulation name.
	/// </summary>
	public SceneLoaderScreen sceneLoaderScreen;
	SFSExtentionRespones sfsextentionresponses;
	/// <summary>
	/// Static, added as a component in Initialize and started at the end of SetupPlayer.
	/// </summary>
	public static TimeSynch timeSynch;
	/// <summary>
	/// Set in AddPlayers and read by RemovePlayers, which always runs after it in the same tick.
	/// </summary>
	SFSUserManager userManager;

	/// <summary>
	/// Paired with playerStartPos; SetupPlayer copies it into Global.startrot.
	/// </summary>
	Quaternion playerStartRot;
	
	// Globals used to hold onto the id of the player and patient that have been most recently shot
	public static int playershotId;
	public static int patientshotId;
	/// <summary>
	/// Raw strings from the last shot message. HitType also decides whether the shooter's gun
	/// effect plays.
	/// </summary>
	public static string HitMat;

	public static string HitType;

	//Where the player was hit
	public static int bulletHitRegion;

	public bool dead = false;
	/// <summary>
	/// Filled by AddToMessageQueue from the server listener and drained by processMsgQueue from
	/// Update.
	/// </summary>
	public static List<BaseEvent> incomingMessageQueue = new List<BaseEvent>();
	int QuickFix = 0;

	// Used for the player name plate above the players' avatar's head for faster access to other players
	public GameObject NamePlate;
	
	public GameObject zoneIndicatorPrefab;
	public GameObject indicatorContextPrefab;

	/// <summary>
	/// Seconds since the last roster sync, reset at 3.
	/// </summary>
	private float counter = 0;
	/// <summary>
	/// Filled from the first remote player with AvatarIndex above 2 and then kept for all later
	/// updates.
	/// </summary>
	private Gun gun = null;

	public System.Action Logout;
}
