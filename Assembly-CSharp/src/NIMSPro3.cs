/*
 * Bootstraps the client and keeps one persistent object that hosts the StartMenu and Simulation
 * components, switching between them through their Stop flags. Awake copies inspector settings
 * into the static Global class; Start wires avatars, the logout delegate, the exit screen and a
 * SmartFox connection-lost listener. Loading a scene other than build index 0 or 7 stops the menu
 * and initializes the simulation. A server disconnect or a forced logout clears per-session Global
 * state and returns to scene 0. Events queued by the SmartFox client are dispatched from the
 * ProcessEvents call in FixedUpdate, and OnGUI draws whichever screens Global currently enables.
 */
using Sfs2X;
using Sfs2X.Core;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

[RequireComponent(typeof(StartMenu))]
[RequireComponent(typeof(Simulation))]
public class NIMSPro3 : MonoBehaviour 
{

	public GUISkin Skin;
	public bool ShowDebugOnStart = true;
	public string SimulationName = "MCISimulation1";
	public int Port = 9933;
	public string Zone = "NIMSPro3.2";

	public bool Production = false;//change to false if using test build
	public Boolean showRooms = false;
	public GameObject[] avatars;
	public string ConfigProduction = "http://www.training-host.example/nimspro3/";
	public string ConfigTesting = "http://127.0.0.1/";
	public string ConfigXML = "nimspro3.xml";
	
	//Start MISC
	public float ClickDistance = 3.0f;
	public float DropDistanceMin = 2.0f;
	public float DropDistanceMax = 4.0f;
	public float CallDistance = 20.0f;
	//End MISC

    private StartMenu startMenu;
	/// <summary>
	/// Static so other code can reach the Simulation component; it is assigned only in Start, so it
	/// is null until then.
	/// </summary>
	public static Simulation simulation;
	private ExitScreen exitScreen;
    private Boolean screenWasLocked = false;
    private Boolean myPlayerPaused = false;
	/// <summary>
	/// Set when F7 toggles the debug screen and cleared when Escape or F7 is released; the toggle
	/// is skipped while it is set.
	/// </summary>
	private Boolean keyDown = false;

    //Start Jurisdiction
    public Boolean Oculus;
    public int Jurisdiction;
    public Boolean Metra;
    public Boolean UNF_Campus;
    public Boolean CruiseShip;
    public Boolean Wildwood;
    public Boolean Villages;
    public Boolean Airport;
    public Boolean Mall;
    public Boolean JewishCommunityCtr;
    public Boolean CommuterRail;
    public Boolean Courthouse;
    public Boolean Galvestion;
    public Boolean IntlAirport;
    public Boolean ThresholdEval;
    //End Jurisdiction

    void Awake()
	{
        //Start MISC
        Global.ClickDistance = ClickDistance;
        Global.DropDistanceMin = DropDistanceMin;
        Global.DropDistanceMax = DropDistanceMax;
        Global.CallDistance = CallDistance;
        //End MISC

        Global.Skin = Skin;//Set global GUIskin
        Global.ShowDebugOnStart = ShowDebugOnStart;//Set whether to show debug screen on start
		Global.SimulationName = SimulationName;
		Global.Port = Port;
		Global.Zone = Zone;
        // Host is cleared on every Awake instead of being taken from the inspector.
        Global.Host = "";
		Global.Production = Production;//change to false if using test build
		Global.showRooms = showRooms;
		Global.ConfigProduction = ConfigProduction;
		Global.ConfigTesting = ConfigTesting;
		Global.ConfigXML = ConfigXML;

        //Start Jurisdiction
        Global.Metra = Metra;
        Global.UNF_Campus = UNF_Campus;
        Global.CruiseShip = CruiseShip;
        Global.Wildwood = Wildwood;
        Global.Villages = Villages;
        Global.Airport = Airport;
        Global.Mall = Mall;
        Global.JewishCommunityCtr = JewishCommunityCtr;
        Global.Jurisdiction = Jurisdiction;
        Global.CommuterRail = CommuterRail;
        Global.Courthouse = Courthouse;
        Global.Galvestion = Galvestion;
        Global.Oculus = Oculus;
        Global.IntlAirport = IntlAirport;
        Global.ThresholdEval = ThresholdEval;
        //End Jurisdiction
        DontDestroyOnLoad (this);
		// With this set, Update and FixedUpdate, and therefore SmartFox event processing, keep
		// running while the window is unfocused.
		Application.runInBackground = true;//Let the app run in the background.
	}
	
	void Start()
	{
		// Both components are required on this object, so GetComponent finds them; the menu starts
		// active and the simulation stays stopped until a gameplay scene loads.
		startMenu = GetComponent<StartMenu>();
		startMenu.Stop = false;
		startMenu.SetAvatars(avatars);
		startMenu.Initialize();

		simulation = GetComponent<Simulation>();
		simulation.SetAvatars(avatars);//& premade avatars to simulation object
		simulation.Stop = true;
		// The simulation calls this delegate to log out, which tears the session down locally.
		simulation.Logout = ForceConnectionLost;

		Global.ShowExit = false;
		exitScreen = new ExitScreen();
		exitScreen.AddCallback(OnResume);
		// The listener is bound to the client instance present now; any replacement assigned to
		// Global.SFS needs its own registration.
		Global.SFS.AddEventListener(SFSEvent.CONNECTION_LOST, OnConnectionLost);
	}

	void OnEnable()
	{
		// Paired with the removal in OnDisable so a disabled or destroyed object no longer
		// receives scene-load callbacks.
		SceneManager.sceneLoaded += OnLevelFinishedloading;
	}

	void OnDisable()
	{
		SceneManager.sceneLoaded -= OnLevelFinishedloading;
	}

    /// <summary>
    /// Ends the session locally. The shotTooMuch and rescuedbyother flags are read before
    /// ResetAllVariables and written back afterwards, so the end message chosen below still sees
    /// them.
    /// </summary>
    private void ForceConnectionLost()
    {
        // Moving the object out of the DontDestroyOnLoad scene into the active scene lets the
        // LoadScene(0) below unload it with that scene.
        SceneManager.MoveGameObjectToScene(gameObject, SceneManager.GetActiveScene());
        Boolean pt = Global.shotTooMuch;
        Boolean rsc = Global.rescuedbyother;
        // Example: pt true and rsc false shows only the wounds message; both false gives "Simple
        // Logout"; both true shows two end messages in turn.
        Boolean normallogout = !(pt || rsc);
        startMenu.Stop = false;
        simulation.Stop = true;
        Global.SFS.Disconnect();
        Global.ResetAllVariables();
        Global.shotTooMuch = pt;
        Global.rescuedbyother = rsc;
        SceneManager.MoveGameObjectToScene(gameObject, SceneManager.GetActiveScene());
        SceneManager.LoadScene(0);
        Resources.UnloadUnusedAssets();
        if (pt) {
            Global.ShowEnd("Your wounds have become too severe\n and you are now a victim.\nYour session is complete.");
        }
        if (rsc)
        {
            Global.ShowEnd("You have been rescued by another player.\nYour session is now complete.");
        }
        if (normallogout)
        { 
            Global.ShowEnd("Simple Logout"); 
        }
    }

    /// <summary>
    /// Handles a server-side disconnect. Outside scene 0 it clears session state, destroys this
    /// persistent object and reloads scene 0; in scene 0 it clears the same state but keeps the
    /// object and reinitializes the menu.
    /// </summary>
    private void OnConnectionLost(BaseEvent e)
	{
		string reason = (string)e.Params["reason"];
		if (SceneManager.GetActiveScene().buildIndex != 0)
		{
			// No listener is added to this new client because this object is destroyed a few lines
			// below.
			Global.SFS = new SmartFox(false);
            Global.MyPlayer = null;
			Global.MyUser = null;
			Global.PlayerId = 0;
			Global.AvatarId = 0;
			Global.GuestName = "";
			Global.PlayerName = "";
			Global.SimulationRoom = null;
			Global.Players = new List<Player>();
			Global.Patient.Patients = new List<PatientBase>();
			startMenu.Stop = false;
			simulation.Stop = true;
			Destroy(gameObject);

            SceneManager.LoadScene(0);
		}
		else
		{
			// In the menu scene the client is replaced; its connection-lost listener is added again.
			Global.SFS = new SmartFox(false);//To override multiple SmartFoxConection instance error upon successive login attempts.
			Global.SFS.AddEventListener(SFSEvent.CONNECTION_LOST, OnConnectionLost);
			Global.MyPlayer = null;
			Global.MyUser = null;
			Global.PlayerId = 0;
			Global.AvatarId = 0;
			Global.GuestName = "";
			Global.PlayerName = "";
			Global.SimulationRoom = null;
			Global.Players = new List<Player>();
			Global.Patient.Patients = new List<PatientBase>();
			startMenu.Stop = false;
			startMenu.Initialize();
			simulation.Stop = true;
		}
		// ForceLogout suppresses the error messages for one disconnect and is then cleared.
		if (!Global.ForceLogout)
		{
			Global.ShowMessage("Connection Lost. Reason: " + reason);
			Global.ShowError("Connection Lost. Server may have shutdown.");
		}
		else
		{
			Global.ForceLogout = false;
		}
	}
	
	/// <summary>
	/// Runs on every scene load. For example, loading build index 3 stops the menu, optionally
	/// shows the debug screen and starts the simulation, while indices 0 and 7 leave both states
	/// unchanged.
	/// </summary>
	private void OnLevelFinishedloading(Scene scene, LoadSceneMode mode)
	{
		if (scene.buildIndex != 0 && scene.buildIndex != 7)//Not one of the main menu scene
		{
			startMenu.Stop = true;
			if (Global.ShowDebugOnStart)
			{
				Global.ShowDebugScreen = true;
			}
			Global.ShowMessage("Level Loaded: " + scene.name);
			simulation.Initialize();
			simulation.Stop = false;
		}
	}
	
	void Update()
	{
		// The error and end screens fade their tint toward white; at 60 fps the factor 6 × 1/60 =
		// 0.1 closes 10% of the remaining colour gap each frame.
		if (Global.ShowErrorScreen)
		{
			Global.ErrorColor = Color.Lerp(Global.ErrorColor, Color.white, 6.0f * Time.deltaTime);
		}
			if (Global.ShowEndScreen)
			{
				Global.ErrorColor = Color.Lerp(Global.ErrorColor, Color.white, 6.0f * Time.deltaTime);
			}
			
			// Escape toggles pause, cursor lock and ShowExit together; without a local player it
			// changes nothing.
			if (Input.GetKeyDown (KeyCode.Escape))
			{
				if (Global.MyPlayer != null && !Global.MyPlayer.IsPaused)
				{
					Global.MyPlayer.IsPaused = true;
					Cursor.lockState = CursorLockMode.None;
					Cursor.visible = true;
					Global.ShowExit = true;
				}
				else if (Global.MyPlayer != null && Global.MyPlayer.IsPaused) {
					Global.MyPlayer.IsPaused = false;
					Cursor.lockState = CursorLockMode.Locked;
					Cursor.visible = false;
					Global.ShowExit = false;
				}

				if (Global.MyPlayer != null)
				{
					Debug.Log(Global.MyPlayer.IsPaused);
				}
			}
			
			if (Input.GetKeyUp(KeyCode.Escape))
			{
				keyDown = false;
			}
			
			if (Input.GetKeyDown(KeyCode.F7) && !keyDown)
			{
				Global.ShowDebugScreen = !Global.ShowDebugScreen;
				keyDown = true;
			}
			
			if (Input.GetKeyUp(KeyCode.F7))
			{
				keyDown = false;
			}
		}
		
		/// <summary>
		/// Callback from the exit screen: it unpauses and hides the exit screen but leaves the
		/// cursor unlocked and visible.
		/// </summary>
		void OnResume()
		{
		if (Global.MyPlayer != null && Global.MyPlayer.IsPaused == true)
		{
			Global.MyPlayer.IsPaused = false;
		}
		
		
		Global.ShowExit = false;
		}
		
		/// <summary>
		/// Screens are drawn in order, so later ones appear on top; while ShowExit is set only the
		/// exit screen is drawn.
		/// </summary>
		void OnGUI()
		{
		if (Global.Skin != null)
		{
			GUI.skin = Global.Skin;
		}

		if (!Global.ShowExit)
		{
			if (startMenu != null && !startMenu.Stop)
			{
				startMenu.Draw();
			}

			if (simulation != null && !simulation.Stop)
			{
				simulation.Draw();
			}

			if (Global.ShowDebugScreen)
			{
				Global.DebugScreen.Draw();
			}

			if (Global.ShowErrorScreen)
			{
				GUI.color = Global.ErrorColor;//Temporarily apply the error screen color
				Global.ErrorScreen.Draw();
				GUI.color = Color.white;//Change back to default color
			}
			if (Global.ShowEndScreen)
			{
				GUI.color = Global.ErrorColor;//Temporarily apply the end screen color
				Global.EndScreen.Draw();
				GUI.color = Color.white;//Change back to default color
			}
		}

		if (Global.ShowExit)
		{
			exitScreen.Draw();
		}
	}

	/// <summary>
	/// Exceptions during disconnect are swallowed so they cannot interrupt shutdown; the client is
	/// cleared only if it was connected.
	/// </summary>
	void OnApplicationQuit()
	{
		try
		{
			if (Global.SFS.IsConnected)
			{
				Global.SFS.Disconnect();
				Global.SFS = null;
			}
		}
		catch
		{
		}
	}
	
	/// <summary>
	/// SmartFox listeners, including OnConnectionLost, run from this call, so they execute on
	/// Unity's main thread at the physics rate.
	/// </summary>
	void FixedUpdate()
	{
		if (Global.SFS != null)
		{
			Global.SFS.ProcessEvents();
		}
	}
}
