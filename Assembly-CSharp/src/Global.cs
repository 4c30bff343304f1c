/*
 * Holds the process-wide static state for a multiplayer training simulation client: SmartFox
 * connection settings, level and scene flags, the local player's identity and health, admin
 * toggles, shared handler objects, and the error, end and debug screens. Static fields outlive
 * scene loads, so ResetAllVariables puts every listed field back to its default and gives
 * collections, SFSObjects and handlers new instances between scenes. The helper methods wrap
 * SmartFox sends, screen display, quitting, asset bundle loading and recursive transform
 * traversal. Nested classes add patient lookup by id, fixed map points, per-type position update
 * rates, and Loading, which swaps the EXTENSION_RESPONSE listener used while a scene loads.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using Sfs2X;
using Sfs2X.Entities;
using Sfs2X.Entities.Data;
using Sfs2X.Entities.Variables;
using Sfs2X.Exceptions;
using Sfs2X.Core;
using Sfs2X.Requests;
using Sfs2X.Logging;
public class Global : MonoBehaviour
{

	//UI layer Global variables
	public static int sortingLayerIndex = 0;

	// Maximum # of IEDs that can be added to a trigger row.
	public static int IEDIndexMax = 5;

	//Distance which a player can select all available objects.
	public static float ClickDistance = 1.5f;
	public static float DropDistanceMin = 2f;
	public static float DropDistanceMax = 4f;
	public static float CallDistance = 20;
	public static float MaxLineupDistance = 50;
	public static int maxPatientsPickup = 10;
	public static GUISkin Skin = null;
	public static bool ShowDebugOnStart = true;
	public static bool simstarted = false;
	public static bool ForceLogout = false;
	public static string SimulationName = "";
	public static bool SceneLoaderComplete = false;
	public static bool PlayersLoaded = false;

	//XML file Variables
	public static int Port = 9933;
	/// <summary>
	/// ResetAllVariables writes these same default values again, so a changed default here needs
	/// the matching change there.
	/// </summary>
	public static string Zone = "NIMSPro3.2";
	public static string Host = "";
	public static bool Production = false;
	public static bool showRooms = false;
	public static string ConfigProduction = "http://www.config-server.example/nimspro3/";
	public static string ConfigTesting = "http://127.0.0.1/";
	public static string ConfigXML = "nimspro3.xml";
	public static int VersionMajor = 1;
	public static int VersionMinor = 0;
	public static int VersionPatch = 1;
	public static int LevelSelect = 1;
	// Scene build indices of the levels; 0 and 7 are menu scenes (NIMSPro3.OnLevelFinishedloading).
	public enum LEVEL
	{
		/// <summary>
		/// Values count up from METRA = 1 to AIRPORT = 6; MALL restarts the count at 8, so
		/// JEWISH_COMMUNITY_CENTER, COMMUTER_RAIL and COURTHOUSE are 9, 10 and 11.
		/// </summary>
		METRA = 1,
		UNF_CAMPUS,
		CRUISE_SHIP,
		WILDWOOD,
		VILLAGES,
		AIRPORT,
		MALL = 8,
		JEWISH_COMMUNITY_CENTER,
		COMMUTER_RAIL,
		COURTHOUSE
	}
	public static int NewSimSelected = 0;


	//Admin selects value from dropdown
	public static bool Metra = false;
	public static bool UNF_Campus = false;
	public static bool CruiseShip = false;
	public static bool Wildwood = false;
	public static bool Villages = false;
	public static bool Airport = false;
	public static bool Mall = false;
	public static bool JewishCommunityCtr = false;
	public static bool CommuterRail = false;
	public static bool Courthouse = false;
	public static bool Galvestion = false;
	public static bool IntlAirport = false;
	public static bool ThresholdEval = false;

	public static bool Oculus = false;
	public static bool SteamVR = false;

	//Core SFS variables
	public static SmartFox SFS = new SmartFox(false);
	/// <summary>
	/// Must be set before CurHealth is lowered to 2, because the setter reads its sfsMyPlayer, Id,
	/// name, avatar index and transform.
	/// </summary>
	public static MyPlayer MyPlayer = null;
	public static SFSUser MyUser = null;
	public static int PlayerId = 0;
	public static int AvatarId = 0;
	public static int PlayerType = 0;
	public static string GuestName = "";
	public static string PlayerName = "";
	public static string StudentLastName = "";
	public static SFSRoom SimulationRoom = null;
	public static GameObject LastPlacedAsset = null;
	public static List<Player> Players = new List<Player>();
	public static List<GameObject> Tarps = new List<GameObject>();
	public static bool OCWarning = true;
	public static bool TarpSelected = false;
	public static string TarpColor = "";

	//Sets error screen
	public static bool ShowErrorScreen = false;
	public static bool ShowEndScreen = false;
	public static bool ShowDebugScreen = false;

	public static ErrorScreen ErrorScreen;
	public static EndScreen EndScreen;

	public static DebugScreen DebugScreen;

	public static Color ErrorColor = Color.clear;

	private static Color debugColor = Color.white;
	/// <summary>
	/// Alternation state for ShowMessage: swap flips between 0 and 1 on each call and picks
	/// debugColor.
	/// </summary>
	private static int swap = 0;

	public static bool ShowExit = false;


	//Read hospitals table
	public static int HospitalCount = 0;

	/// <summary>
	/// The hospital arrays have 100 slots each; ResetAllVariables gives them new arrays instead of
	/// clearing the old ones.
	/// </summary>
	public static int[] HospitalId = new int[100];

	public static int[] HospitalJuridiction = new int[100];

	public static int[] HospitalTravelTimeMinutes = new int[100];

	public static string[] HospitalNames = new string[100];

	public static Dictionary<string,string> Assets = new Dictionary<string,string>();

	public static int Jurisdiction = 0;

	//FL health infomation
	public static Dictionary<string,string> FLTagdata;

	//Stored tag info
	public static int tagtype = 0;
	public static int currenttagid = 0;
	public static int currentpid = 0;
	public static string tagcolor = "green";

	public static bool responseReady = false;

	//Used to determine whether or not to re-center the avatar when all are loaded in
	public static bool StartAdjustOn = true;
	public static Quaternion startrot = Quaternion.identity;

	//Tarp remove status
	public static bool greenLremoved = false;
	public static bool yellowLremoved = false;
	public static bool redLremoved = false;
	public static bool blackLremoved = false;

	public static bool greenRremoved = false;
	public static bool yellowRremoved = false;
	public static bool redRremoved = false;
	public static bool blackRremoved = false;

	public static int firearmshot = 1;

	//-------------Health/Player Control Access-------------
	public static int MaxHealth = 4;
	public static Vector3 currentpos = Vector3.zero;

	private static int curHealth = 4;
	/// <summary>
	/// Latch that keeps the conversion request in the CurHealth setter to at most one per session,
	/// until ResetAllVariables clears it.
	/// </summary>
	private static bool convertedToPatient = false;
	public static int CurHealth
	{
		get
		{
			return curHealth;
		}
		set
		{
			// The raw value is stored first and then clamped into 2..4: setting 7 stores 4,
			// setting 1 stores 2, and setting 3 stores 3.
			curHealth = value;
			if (value > 4)
			{
				curHealth = 4;
			}
			if (value < 2)
			{
				curHealth = 2;
			}
			// The test uses the clamped value, so any input of 2 or less triggers it; with SteamVR
			// set, no conversion request is ever sent.
			if (curHealth == 2 && !SteamVR && !convertedToPatient)
			{
				MyPlayer.sfsMyPlayer.SFSRequest_ConvertPlayerToPatient(MyPlayer.Id, MyPlayer.PlayerName, MyPlayer.AvatarIndex, MyPlayer.transform.position, MyPlayer.transform.eulerAngles);
				convertedToPatient = true;
			}
		}
	}
	public static bool shotTooMuch = false;
	public static bool rescuedbyother = false;


	//-------------Admin Control Access-------------
	//Set by Instructor. 1=Enabled, 0=Disabled
	public static int Admin = 1;
	/// <summary>
	/// True only when Admin is exactly 1; any other value, including 2, reads as not admin.
	/// </summary>
	public static bool IsAdmin
	{
		get
		{
			return (Admin == 1);
		}
	}

	//Speed of avatar (normal speed)
	public static int AdminSpeed = 1;

	//God mode disables threats (no shooting or enemies) and sets Player.cs to invulnerable
	public static int GodMode = 0;

	//AdminInvis takes priority over GodMode
	public static int AdminInvis = 0;

	//Admin approved invulnerability
	public static int invulnerability = 0;

	//Used to determine printer colors
	public static int printing = 0;
	public static int adprinting = 0;
	public static int IEDSelected = 0;
	public static int AssetsPlacedIndex = 0;
	public static bool IEDDropArea = false;

	public static SFSObject adminObj = new SFSObject();

	//Used for the overload in Admin.cs
	public static int PatsTagged = 0;

	//Maritime Temporary Use
	public static bool OnBoat = false;
	public static bool HullTargeted = false;
	public static bool BoatAdjustOn = false;
	public static bool BoatAdjustOff = false;

	//Items Object lists the name of the item and the Spawn location
	public static SFSObject itemsObj = new SFSObject();
	public static SFSObject itemsObjHx = new SFSObject();

	//Ignore exterior/interiorBoxColliders within scale value
	public static float exteriorColliderScale = 11f;
	public static float interiorColliderScale = 6.5f;

	//Doors
	public static DoorHandler doors = new DoorHandler();

	//Assignable Slots
	public static SlotHandler slots = new SlotHandler();

	public static VehicleHandlerCust vehicles = new VehicleHandlerCust();


	public static bool vehicleFullPlayers = false;

	//Placed assets in training scenes
	public static SFSObject PlacedAssets = new SFSObject();

	//Count the amount of AI (if 5+, toggle off pats outside the event)
	public static int AI = 0;

	//Skip the assignment phase at the start of the exercise (don't repideplan)
	public static bool FastStarting = false;

	public static Camera cam = null;

	public static int fontSize = 18;

	//Used to store the currently loaded asset bundle
	public static AssetBundle Bundle = null;

	public static IconLoader iconLoader = new IconLoader ();
	public static VRControlState vrState = VRControlState.TwoControllers;
	public static FlightAxisLibrary FlightControls = new FlightAxisLibrary ();
	public static FlightAxisLoader FlightControlsLoader = new FlightAxisLoader ();
	public static string FlightStick = "Joystick1";
	public static string ThrottleQuad = "Joystick2";
	public static bool TQpresent = false;
	public static bool FSpresent = false;
	public static int interactableId = 0;


	//Misc Global method calls to simplify calls to common used methods
	public static bool ShiftPressed
	{
		get
		{
			return Input.GetKey (KeyCode.LeftShift) || Input.GetKey (KeyCode.RightShift);
		}
	}
	public static bool AltPressed
	{
		get
		{
			return Input.GetKey (KeyCode.LeftAlt) || Input.GetKey (KeyCode.RightAlt);
		}
	}
	public static bool Enter_or_ReturnedPressed
	{
		get
		{
			// GetKeyDown is true only in the frame the key goes down, unlike the GetKey checks
			// above, which stay true while the key is held.
			return Input.GetKeyDown (KeyCode.Return) || Input.GetKeyDown (KeyCode.KeypadEnter);
		}
	}

	public static void ShowMessage (string msg)
	{
		// The debug screen is created on first use, so calling this after ResetAllVariables has
		// nulled it still works.
		DebugScreen ??= new DebugScreen ();
		// Flipping before the checks makes the first message gray (swap 1) and the second white
		// (swap 0), so consecutive lines alternate shades.
		swap = swap == 0 ? 1 : 0;
		if (swap == 0)
		{
			debugColor = Color.white;
		}
		if (swap == 1)
		{
			debugColor = new Color (0.3f, 0.3f, 0.3f, 1.0f);
		}
		DebugScreen.AddItem (msg, debugColor);
		Debug.Log (msg);
	}

	public static void ShowError (string msg)
	{
		string text = msg;
		// While an error is already showing, the new message is appended on a new line to the
		// previous screen's text; after HideError the flag is false, so the next error starts
		// fresh.
		if (ShowErrorScreen)
		{
			text = ErrorScreen.errorMessage + "\n" + msg;
		}
		// Every call builds a new ErrorScreen, so the combined text has to be read from the old
		// instance before this line replaces it.
		ErrorScreen = new ErrorScreen ();
		ErrorScreen.Message (text);
		ShowErrorScreen = true;
	}

	public static void ShowEnd (string msg)
	{
		EndScreen = new EndScreen ();
		string text = msg;
		EndScreen.Message (text);
		// The cursor is unlocked and made visible so the pointer can be used on the end screen.
		Cursor.lockState = CursorLockMode.None;
		Cursor.visible = true;
		ShowEndScreen = true;
	}

	/// <summary>
	/// Runs only when started as a coroutine on some MonoBehaviour; WaitForSeconds uses scaled
	/// time, so a timeScale of 0 holds the quit back.
	/// </summary>
	public static IEnumerator DelayedQuit (float seconds)
	{
		yield return new WaitForSeconds (seconds);
		QuitNow ();
	}

	public static void QuitNow ()
	{
		Application.Quit ();
	}

	public static void HideError ()
	{
		// Only the flag and color are cleared; ErrorScreen keeps its last instance until the next
		// ShowError or ResetAllVariables replaces it.
		ShowErrorScreen = false;
		ErrorColor = Color.clear;
	}

	//Loads the asset bundle from the streaming assets folder
	public static void LoadAssetBundle ()
	{
		string bundlePath = "/AssetBundles/nimsprobundle";
		// LoadFromFile returns null when the bundle cannot be loaded, so Bundle can stay null
		// after this call.
		Bundle = AssetBundle.LoadFromFile (Application.streamingAssetsPath + bundlePath);
	}

	//Sometimes a reset needs to occur between scenes due to the static properties that are left over
	public static void ResetAllVariables ()
	{
		// Code still holding references to the previous collections, SFSObjects or handlers keeps
		// the old data, since the reset gives these fields new instances.
		sortingLayerIndex = 0;
		IEDIndexMax = 5;
		ClickDistance = 1.5f;
		DropDistanceMin = 2f;
		DropDistanceMax = 4f;
		CallDistance = 20;
		maxPatientsPickup = 10;
		Skin = null;
		ShowDebugOnStart = true;
		simstarted = false;
		ForceLogout = false;
		SimulationName = "";
		SceneLoaderComplete = false;
		PlayersLoaded = false;
		Port = 9933;
		Zone = "NIMSPro3.2";
		Host = "";
		Production = false;
		showRooms = false;
		ConfigProduction = "http://www.config-server.example/nimspro3/";
		ConfigTesting = "http://127.0.0.1/";
		ConfigXML = "nimspro3.xml";
		VersionMajor = 1;
		VersionMinor = 0;
		VersionPatch = 1;
		LevelSelect = 1;
		NewSimSelected = 0;
		Metra = false;
		UNF_Campus = false;
		CruiseShip = false;
		Wildwood = false;
		Villages = false;
		Airport = false;
		Mall = false;
		JewishCommunityCtr = false;
		CommuterRail = false;
		Courthouse = false;
		Galvestion = false;
		IntlAirport = false;
		ThresholdEval = false;
		Oculus = false;
		SteamVR = false;
		// Listeners added to the previous client, including those from Global.Loading, are not
		// carried over to this new instance.
		SFS = new SmartFox (false);
		MyPlayer = null;
		MyUser = null;
		PlayerId = 0;
		AvatarId = 0;
		GuestName = "";
		PlayerName = "";
		StudentLastName = "";
		SimulationRoom = null;
		LastPlacedAsset = null;
		Players = new List<Player> ();
		// The patient list lives in the nested Patient class but is reset here along with the
		// rest.
		Patient.Patients = new List<PatientBase> ();
		Tarps = new List<GameObject> ();
		OCWarning = true;
		TarpSelected = false;
		TarpColor = "";
		ErrorScreen = null;
		EndScreen = null;
		DebugScreen = null;
		ShowErrorScreen = false;
		ShowEndScreen = false;
		ShowDebugScreen = false;
		ErrorColor = Color.clear;
		debugColor = Color.white;
		swap = 0;
		ShowExit = false;
		HospitalCount = 0;
		HospitalId = new int[100];
		HospitalJuridiction = new int[100];
		HospitalTravelTimeMinutes = new int[100];
		HospitalNames = new string[100];
		Assets = new Dictionary<string, string> ();
		Jurisdiction = 0;
		tagtype = 0;
		currenttagid = 0;
		currentpid = 0;
		tagcolor = "green";
		FLTagdata = null;
		responseReady = false;
		StartAdjustOn = true;
		startrot = Quaternion.identity;
		greenLremoved = false;
		yellowLremoved = false;
		redLremoved = false;
		blackLremoved = false;
		greenRremoved = false;
		yellowRremoved = false;
		redRremoved = false;
		blackRremoved = false;
		firearmshot = 1;
		MaxHealth = 4;
		// The backing field is written directly, bypassing the CurHealth setter, so the reset
		// never sends a conversion request.
		curHealth = 4;
		convertedToPatient = false;
		shotTooMuch = false;
		rescuedbyother = false;
		Admin = 1;
		AdminSpeed = 1;
		GodMode = 0;
		AdminInvis = 0;
		invulnerability = 0;
		printing = 0;
		adprinting = 0;
		IEDSelected = 0;
		AssetsPlacedIndex = 0;
		IEDDropArea = false;
		adminObj = new SFSObject ();
		PatsTagged = 0;
		OnBoat = false;
		HullTargeted = false;
		BoatAdjustOn = false;
		BoatAdjustOff = false;
		itemsObj = new SFSObject ();
		itemsObjHx = new SFSObject ();
		doors = new DoorHandler ();
		slots = new SlotHandler ();
		vehicles = new VehicleHandlerCust ();
		vehicleFullPlayers = false;
		PlacedAssets = new SFSObject ();
		AI = 0;
		FastStarting = false;
		cam = null;
		fontSize = 18;
		Bundle = null;
		iconLoader = new IconLoader ();
		vrState = VRControlState.TwoControllers;
		FlightControls = new FlightAxisLibrary ();
		FlightControlsLoader = new FlightAxisLoader ();
		FlightStick = "Joystick1";
		ThrottleQuad = "Joystick2";
		TQpresent = false;
		FSpresent = false;
		interactableId = 0;
	}

	//------------------------------------------------
	//   GLOBAL REQUESTS
	//------------------------------------------------
	public static void SendExtensionRequest (string command, ISFSObject dataToSend)
	{
		// Responses to extension commands come back as EXTENSION_RESPONSE events, whose listeners
		// Global.Loading adds and removes.
		SFS.Send (new ExtensionRequest (command, dataToSend));
	}

	public static void SendRoomVariableRequest (List<RoomVariable> roomVars, SFSRoom room)
	{
		SFS.Send (new SetRoomVariablesRequest (roomVars, room));
	}

	public static void SendObjectMessageRequest (ISFSObject dataToSend, SFSRoom room, List<User> users)
	{
		SFS.Send (new ObjectMessageRequest (dataToSend, room, users));
	}

	public static void SendObjectMessageRequest_AllSimulationUsers (ISFSObject dataToSend)
	{
		// Sends to every user the client's UserManager knows about, in SimulationRoom, which must
		// already be set.
		List<User> list = SFS.UserManager.GetUserList ();
		SendObjectMessageRequest (dataToSend, SimulationRoom, list);
	}

	//------------------------------------------------

	//Used for recursion in loops to traverse transform at all children levels. Any level, any depth, any level in the hierarchy
	public static void TraverseHierarchy (Transform transforms, Action<Transform> action)
	{
		// Enumerating a Transform yields its direct children; the recursion makes a depth-first
		// pre-order walk that skips the root itself. For root A with child B and grandchild C, the
		// calls are action(B), then action(C).
		foreach (Transform item in transforms)
		{
			action (item);
			TraverseHierarchy (item, action);
		}
	}

	//In the traversal, if the object has a renderer, collider, etc, then toggle off
	public static void DisableRenderersAndColliders (Transform item)
	{
		// Only the first component of each type on this one transform is disabled; passing this
		// method to TraverseHierarchy silences a whole subtree.
		if (item.GetComponent<Renderer> () != null)
		{
			item.GetComponent<Renderer> ().enabled = false;
		}
		if (item.GetComponent<Collider> () != null)
		{
			item.GetComponent<Collider> ().enabled = false;
		}
		if (item.GetComponent<Canvas> () != null)
		{
			item.GetComponent<Canvas> ().enabled = false;
		}
		if (item.GetComponent<GraphicRaycaster> () != null)
		{
			item.GetComponent<GraphicRaycaster> ().enabled = false;
		}
		if (item.GetComponent<PatientBase> () != null)
		{
			item.GetComponent<PatientBase> ().DisablePatient();
		}
	}

	public class Geometry
	{
		public static Bounds GetMaxBounds (GameObject g)
		{
			// Starting from a zero-size box at the pivot keeps the pivot inside the result. With
			// the pivot at x = 0 and one renderer spanning x 5..7, the result spans x 0..7; with
			// no renderers it stays a point.
			Bounds result = new Bounds (g.transform.position, Vector3.zero);
			Renderer[] componentsInChildren = g.GetComponentsInChildren<Renderer> ();
			foreach (Renderer renderer in componentsInChildren)
			{
				result.Encapsulate (renderer.bounds);
			}
			return result;
		}
	}

	public static class Loading
	{
		/// <summary>
		/// Name of the action last added through AddModifyExtensionResponse, or "none" after a
		/// removal.
		/// </summary>
		public static string LastActionName;

		public static event EventListenerDelegate InvokedEvent;

		public static void Invoker (BaseEvent e)
		{
			//If there was something to invoke, a method will go here
			//For right now, it'll be kept empty as it doesn't serve a purpose
		}

		public static EventListenerDelegate CurrentExtensionResponseAction = null;

		public static bool once = true;

		/// <summary>
		/// Registers action for EXTENSION_RESPONSE and records its name, keeping Invoker registered
		/// as a backup listener beside it.
		/// </summary>
		public static void AddModifyExtensionResponse (EventListenerDelegate action, string ActionName, string Info)
		{
			Debug.Log ("++ " + ActionName + " ++ Added Loading Extension. Info: " + Info);

			if (once)
			{
				//On the first load-in, we make sure to add the Invoker as a backup listener
				Global.SFS.AddEventListener (SFSEvent.EXTENSION_RESPONSE, Invoker);
				once = false;
			}
			else
			{
				//Whenever we modify the loading response, we remove (ignore if fails)
				//and add a new event listener
				Global.SFS.RemoveEventListener (SFSEvent.EXTENSION_RESPONSE, Invoker);
				Global.SFS.AddEventListener (SFSEvent.EXTENSION_RESPONSE, Invoker);
			}

			// Removing before adding means a second call with the same action still leaves a
			// single registration.
			Global.SFS.RemoveEventListener (SFSEvent.EXTENSION_RESPONSE, action);
			Global.SFS.AddEventListener (SFSEvent.EXTENSION_RESPONSE, action);
			LastActionName = ActionName;
		}

		/// <summary>
		/// Removes action, then registers Invoker again so the backup listener stays in place, and
		/// sets LastActionName to "none".
		/// </summary>
		public static void RemoveModifyExtensionResponse (EventListenerDelegate action, string ActionName, string Info)
		{
			Debug.Log ("-- " + ActionName + " -- Removed Loading Extension. Info: " + Info);
			Global.SFS.RemoveEventListener (SFSEvent.EXTENSION_RESPONSE, action);
			Global.SFS.RemoveEventListener (SFSEvent.EXTENSION_RESPONSE, Invoker);
			Global.SFS.AddEventListener (SFSEvent.EXTENSION_RESPONSE, Invoker);
			LastActionName = "none";
		}

	}

	//Patient search utility
	public static class Patient
	{
		public static List<PatientBase> Patients = new List<PatientBase> ();

		/// <summary>
		/// Linear scan that returns the first patient with a matching Id, or null when none matches
		/// or the list is empty.
		/// </summary>
		public static PatientBase GetPatientById (int id)
		{
			int i = 0, n = Patients.Count;
			PatientBase _patient = null;
			for (i = 0; i < n; i++)
			{
				PatientBase p = Patients [i];
				if (p.Id == id)
				{
					_patient = p; //Set reference to screen out of the loop
					break;
				}
			}
			return _patient;
		}
	}

	//Location defintion for module
	public static class Locations
	{
		public static Vector3 HospitalPoint = new Vector3 (-150, -190, -150);
		public static Vector3 EVACPoint = new Vector3 (-160, -190, -160);
	}

	/*Messaging - Set individual update rates (in seconds) for specific object types*/
	public static class Messaging
	{
		/// <summary>
		/// Rates are seconds between position updates: VEHICLE at 0.1 gives ten updates per second,
		/// PATIENT at 1 gives one. Reading the dictionary's indexer with a type not listed here
		/// throws KeyNotFoundException.
		/// </summary>
		static Messaging ()
		{
			PositionUpdateRate = new Dictionary<LerpHandler.ObjectType, float> ();
			PositionUpdateRate.Add (LerpHandler.ObjectType.OBJ, 0.2f);
			PositionUpdateRate.Add (LerpHandler.ObjectType.PLAYER, 0.5f);
			PositionUpdateRate.Add (LerpHandler.ObjectType.PATIENT, 1f);
			PositionUpdateRate.Add (LerpHandler.ObjectType.VEHICLE, 0.1f);
		}

		public static Dictionary<LerpHandler.ObjectType, float> PositionUpdateRate;
	}
}
