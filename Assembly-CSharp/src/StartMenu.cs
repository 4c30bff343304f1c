/*
 * Runs the start menu's SmartFox login flow, from configuration loading through lobby, simulation
 * room, player and avatar choice to loading the level scene. Initialize builds the screens, reads
 * the host from the XML config, registers the SmartFox event listeners and then either shows the
 * connect screen or, in fast-login mode, connects straight away. Each server reply drives the next
 * step: connection sends a login, login joins "The Lobby", the lobby leads to NewSim, and the room
 * join leads to the player query. Database work goes through extension requests whose handlers are
 * registered in Global.Loading and unregister themselves on arrival. State is shared through
 * static fields and Global.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Sfs2X;
using Sfs2X.Core;
using Sfs2X.Requests;
using Sfs2X.Util;
using Sfs2X.Entities;
using Sfs2X.Entities.Data;
using Sfs2X.Entities.Variables;
using System;
using static DebugExtensions;
using System.Collections.Generic;


//===============================================================================
public class StartMenu : MonoBehaviour
{
	// Simulation Version
	public int VersionMajor = 1;
	public int VersionMinor; //USER DEFINED - MUST BE SET BY THE INDEPENDENT EMERGENCY
	public int VersionPatch = 1;

	/// <summary>
	/// Static, so the value survives a new StartMenu instance; Initialize blanks it after
	/// Global.shotTooMuch or Global.rescuedbyother.
	/// </summary>
	public static string UserName    = "";             // User entered login name that is stored here for SmartFox login
	public static string Password    = "";             // User entered password that is stored here for SmartFox login

	public static string Name        = "";             // This entire section is only used for faststart
	public static string Rank        = "";
	public static string Dept        = "";
	/// <summary>
	/// Indexes read in this class: 0 player id, 1 player name, 2 full name (surname after the first
	/// space), 5 avatar key, 6 simulation name, 8 login name and password, 9 player type.
	/// </summary>
	public static List<string> FastPlayerInfo = new List<string>();

	/// <summary>
	/// When true, the lobby, player and avatar screens are skipped and their choices come from
	/// FastPlayerInfo.
	/// </summary>
	public bool FastLogin            = false;

	private XMLData xmlData;

	private IScreen screen;

	private ConnectScreen connectScreen;

	/// <summary>
	/// Screens() replaces this serialized value with a new instance.
	/// </summary>
	[SerializeField]
	private FastPlayerLoginScreen fastloginScreen;

	private SelectPlayerScreen selectPlayerScreen;
	private SelectAvatarScreen selectAvatarScreen;
	private LoadingScreen loadingScreen;
	private LobbyScreen lobbyScreen;
	private ProfileSetupScreen profileSetupScreen;
	private SelectLevelScreen selectLevelScreen;

	private SFSDBQueries dbQueries;

	private GameObject[] avatars;

	private Vector2 gameScrollPosition = new Vector2();
	private Vector2 userScrollPosition = new Vector2();
	private int roomSelection = -1;

	/// <summary>
	/// Copied into the static FastPlayerLoginScreen.FastPlayerRefreshRate by Initialize.
	/// </summary>
	public float _FastPlayerRefreshRate = 2.0f;

	private string[] roomStrings;
	private bool stopped;
	private bool started = false;
	/// <summary>
	/// Set when the player reply arrives before the matching room join; OnRoomJoin then runs
	/// GetPlayers again once the room matches.
	/// </summary>
	private bool awaitingRoomJoin = false;

	/// <summary>
	/// When true, Update stops forwarding frames to the avatar screen.
	/// </summary>
	public bool Stop
	{
		get { return stopped; }
		set { stopped = value; }
	}

	//=============================================================================
	//===================================PUBLIC FUNCTIONS==========================
	//=============================================================================

	public void Initialize () {
        // Clears the stored credentials and fast-login data so the next login starts fresh, then
        // resets both flags so this happens once.
        if (Global.shotTooMuch || Global.rescuedbyother)
        {
            FastPlayerInfo.Clear();
            UserName = "";
            Password = "";
            Name = "";
            Rank = "";
            Dept = "";
            roomStrings = null;
            Global.shotTooMuch = false;
            Global.rescuedbyother = false;
        }

        FastPlayerLoginScreen.FastPlayerRefreshRate = _FastPlayerRefreshRate;

        // Screens must be built before anything else, since the event handlers and ChangeScreen
        // calls below refer to them.
        dbQueries = new SFSDBQueries ();

        //==========================================REGISTER SCREENS
        Screens();

        //==========================================GET VERSION FILE
        xmlData = new XMLData(OnXMLMessage, OnXMLError);
        string xmlHost = xmlData.GetServerConfig();

        //==========================================DEBUGGING
        Global.ShowDebugScreen = Global.ShowDebugOnStart;

        if (Global.ShowDebugScreen)
        {
            Global.ShowMessage("Debugging on start.");
            Global.ShowMessage("Start Menu, Initializing.");
            Global.ShowMessage("Simulation: " + Global.SimulationName);
        }

        // An empty host stops setup before any SmartFox listener is added, so no connection is
        // attempted.
        if (xmlHost == "")
        {
            Global.ShowError("Configuration File was not loaded.");
            return;
        }

        //==========================================CONNECT TO SERVER

        Global.ShowMessage("Setting Host: " + xmlHost);
        Global.Host = xmlHost; //for reference elsewhre so we don't have to do the xml thing again

		Global.VersionMajor = VersionMajor;
		Global.VersionMinor = VersionMinor;
		Global.VersionPatch = VersionPatch;

        // Listeners are added before either connect path, so the CONNECTION event always reaches
        // OnConnection.
        SFSEvents ();
        if (!FastLogin)
        {
            ChangeScreen(connectScreen);
        } else {
            Global.FastStarting = FastLogin;

            // Login name and password both come from index 8. Any exception in this block,
            // including a name in index 2 with no space such as "Smith", replaces both with
            // "autologin"; "John Smith" gives a last name of "Smith".
            try
            {
                UserName = FastPlayerInfo[8];
                Password = FastPlayerInfo[8];

                Global.StudentLastName = FastPlayerInfo[2].Split(' ')[1];
            }
            catch
            {
                UserName = "autologin";
                Password = "autologin";
            }
            Global.SFS.Connect (Global.Host, Global.Port);
        }
	}

    //=============================================================================
    private void OnGUI () {
        // Always returns here while started is false.
        if (!started) return;
        DrawLobbyGUI();
    }

    //=============================================================================
	public void SetAvatars ( GameObject[] avatars ) {
		this.avatars = avatars;
	}

	//=============================================================================
	//===================================PRIVATE FUNCTIONS=========================
	//=============================================================================

	//=============================================================================
	//==================================CallBacks======================
	//=============================================================================

	//=============================================================================
	private void OnXMLMessage(string msg) {
		Global.ShowMessage(msg);
	}

	//=============================================================================
	private void OnXMLError(string msg) {
		Global.ShowError(msg);
	}

	//=============================================================================
	private void SFSEvents () {
		//Events
		Global.SFS.AddEventListener (SFSEvent.CONNECTION, OnConnection);
		Global.SFS.AddEventListener (SFSEvent.LOGIN, OnLogin);
		Global.SFS.AddEventListener (SFSEvent.LOGIN_ERROR, OnLoginError);
		Global.SFS.AddEventListener (SFSEvent.ROOM_JOIN, OnRoomJoin);
		Global.SFS.AddEventListener (SFSEvent.USER_ENTER_ROOM, OnUserEnter);
		Global.SFS.AddEventListener (SFSEvent.USER_EXIT_ROOM, OnUserExit);
		Global.SFS.AddEventListener (SFSEvent.ROOM_JOIN_ERROR, OnRoomJoinError);
		Global.SFS.AddEventListener (SFSEvent.ROOM_ADD, OnRoomAdded);
		Global.SFS.AddEventListener (SFSEvent.ROOM_CREATION_ERROR, OnRoomAddedError);
	}


    //=============================================================================
    private void Screens()
    {
        //==========================================Create Screens
        connectScreen        = new ConnectScreen();
        selectPlayerScreen   = new SelectPlayerScreen();
        selectAvatarScreen   = new SelectAvatarScreen();
        loadingScreen        = new LoadingScreen();
        lobbyScreen          = new LobbyScreen();
        profileSetupScreen   = new ProfileSetupScreen();
        selectLevelScreen    = new SelectLevelScreen();
        fastloginScreen      = new FastPlayerLoginScreen();

        //==========================================Screen Add Callbacks
        connectScreen       .AddCallback( Connect );
        lobbyScreen         .AddCallback( NewSim );
        selectPlayerScreen  .AddCallback( OnSelectPlayer);
        selectAvatarScreen  .AddCharacterSelectCallback( OnAvatarSelected );
        profileSetupScreen  .AddCallback( Connect );
        selectLevelScreen   .AddCallback( OnSelectLevel);
        fastloginScreen     .AddCallback( FastConnect );
    }

    /// <summary>
    /// Handles two commands from the fast-login screen. "OLDconnect" leaves fast mode, clears the
    /// credentials, forces a logout and returns to the normal connect screen. "FastLogin" stores
    /// the chosen player's data and disconnects with ForceLogout set.
    /// </summary>
    private void FastConnect(string cmd, int id, List<string> tempinfo)
    {
        //in case user clicks connect, this removes the empty array issue with fastlogin, though.
        if (cmd == "OLDconnect")
        {
            FastLogin = false;
            Global.FastStarting = FastLogin;

            Global.ForceLogout = true;

            UserName = "";
            Password = "";

            Global.SFS.Disconnect();

            ChangeScreen(connectScreen);
        }

        if (cmd == "FastLogin") //from fastLoginScreen
        {
            FastPlayerInfo = tempinfo;

            Global.ForceLogout = true;

            Global.SFS.Disconnect();
        }
    }

	//=============================================================================
	public void ChangeScreen ( IScreen _screen ) {
        Debug.Log("Screen Changed From " + (screen == null ? "none" : screen.ToString()) + " to " + (_screen == null ? "none" : _screen.ToString()));
        if ( screen != null ) {
			screen.OnScreenDeactivate ();
		}
		screen = _screen;
		if ( screen != null ) {
			screen.OnScreenActivate ();
		}
	}

	//=============================================================================
	private void Connect (string cmd) {
		if ( cmd == "connect" ) {
			ChangeScreen (loadingScreen);
			Global.ShowMessage( "Connecting as Standalone." );
			Global.SFS.Connect (Global.Host, Global.Port);
		}

		if ( cmd == "profile" ) {
			ChangeScreen ( profileSetupScreen );
		}
		if ( cmd == "cancel" ) {
			ChangeScreen ( connectScreen );


		}
	}

	//=============================================================================
	private void OnConnection (BaseEvent e) {
		Global.ShowMessage( "On Connection." );
		if ((bool)e.Params["success"])
		{
			Global.ShowMessage( "Connected." );

			ISFSObject logparams = new SFSObject();
			logparams.PutInt("versionMajor", VersionMajor);
			logparams.PutInt("versionMinor", VersionMinor);
			logparams.PutInt("versionPatch", VersionPatch);

			Global.SFS.Send (new LoginRequest (UserName, Password, Global.Zone, logparams));

			ChangeScreen (loadingScreen);
		}
		else
		{
			ChangeScreen (connectScreen);

			Global.ShowError("Could not connect. Server may be unavailable.");
			Global.ShowMessage( "Connect Error." );
		}
	}

	//=============================================================================
	private void OnLogin (BaseEvent e) {
        Global.Admin = ((SFSObject)e.Params["data"]).GetInt("admin");

        Global.MyUser = (SFSUser) e.Params["user"];
		Global.GuestName = Global.MyUser.Name;

		Global.ShowMessage( "Logged In as: " + Global.GuestName );

		ChangeScreen (loadingScreen);
		Global.SFS.Send (new JoinRoomRequest ( "The Lobby", "" ));
	}

	//=============================================================================
	public void JoinRoomRequest ( string _roomToJoin ) {
		Global.SFS.Send ( new JoinRoomRequest( _roomToJoin ) );
	}

	//=============================================================================
	private void OnLoginError (BaseEvent e) {
		string error = (string) e.Params["errorMessage"];
		if ( Global.SFS.IsConnected ) {
			Global.SFS.Disconnect ();
		}

		ChangeScreen (connectScreen);

		Global.ShowMessage( "Login Error. Reason: " + error );
		Global.ShowError( "Login Error: \n" + error );
	}

	//=============================================================================
	private void OnRoomJoin (BaseEvent e) {
		Global.SimulationRoom = (SFSRoom) e.Params["room"];
		Global.ShowMessage("Joined Room: "+Global.SimulationRoom.Name);
        BaseError joinRoom = new BaseError("Room: " + (Global.SimulationRoom?.Name ?? "null") + "  User: " + (Global.SFS?.MySelf?.Name ?? "NoName"));
        joinRoom.LogThisNow(LogType.Log);

        if (Global.SimulationRoom.Name == "The Lobby")
		{
            if (!FastLogin)
            {
                lobbyScreen.SetupRoomList();
                ChangeScreen(lobbyScreen);
            } else {
                //try to start faststart
                try
                {
                    Global.SimulationName = FastPlayerInfo[6];
                    lobbyScreen.SetupRoomList();
                    NewSim();
                }
                catch
                {
                    GetPlayersFast();
                }
            }
		}
        // ReceiveAllIEDDescriptions is called unless the simulation name equals "<own user name>
        // sim".
        if (Global.SimulationName != (Global.SFS.MySelf.Name + " sim"))
        {
            AdminMenuManager.ReceiveAllIEDDescriptions();
        }
        // Completes a player query that OnGetPlayers deferred because it arrived before this room
        // join.
        if (awaitingRoomJoin && RoomMatchesSimulation())
        {
            awaitingRoomJoin = false;
            GetPlayers();
        }
	}

	//=============================================================================
	private bool RoomMatchesSimulation()
	{
		string roomName = Global.SimulationRoom?.Name ?? "badsim";
		if (roomName == "Residential_3D")
			roomName = "Residential 3D";
		return Global.SimulationName == roomName || Global.SimulationName == Global.SimulationRoom?.Name;
	}

	//=============================================================================
	private void OnRoomJoinError (BaseEvent e) {
		string error = (string) e.Params["errorMessage"];
		if ( Global.SFS.IsConnected ) {
			Global.SFS.Disconnect ();
		}
		loadingScreen.label = "LOADING.";
		started = false;
		awaitingRoomJoin = false;
		ChangeScreen (connectScreen);

		Global.ShowMessage( "Room Join Error. Reason: " + error );
		Global.ShowError( "Could not join "+Global.SimulationName+": \n" + error );
	}

	//=============================================================================
	private void OnUserEnter (BaseEvent e) {
        SFSUser newUser = (SFSUser)e.Params["user"];
		Global.ShowMessage (newUser.Name + ": Entered Simulation.");
	}

	//=============================================================================
	private void OnUserExit (BaseEvent e) {
		//another player participates or exits simulation
		lobbyScreen.SetupRoomList();
        SFSUser exitedUser = (SFSUser)e.Params["user"];
        if (exitedUser != Global.MyUser)
        {
            Global.ShowMessage(exitedUser.Name + ": Exited Simulation.");
        }
	}

	//=============================================================================
	private void GetPlayers()
	{
		Global.ShowMessage( "Getting DB Player list." );

		string simName = Global.SimulationName == "Residential_3D" ? "Residential 3D" : Global.SimulationName;

		string sqlQuery = dbQueries.GetPlayers ( simName );
		SFSObject data = new SFSObject();
		data.PutUtfString ("command", SFSCommand.GET_DATA);
		data.PutUtfString ("query", sqlQuery);
		data.PutUtfString ("response", "OnGetPlayers");
		Global.Loading.AddModifyExtensionResponse(OnGetPlayers, "OnGetPlayers", "From Function StartMenu.cs_GetPlayers()");
		Global.SendExtensionRequest (SFSCommand.QUERY, data);
	}

	/// <summary>
	/// The handler unregisters first. If the current room does not match the simulation yet, it
	/// sets awaitingRoomJoin and returns; OnRoomJoin then calls GetPlayers again, which
	/// re-registers it.
	/// </summary>
	private void OnGetPlayers (BaseEvent e) {
		Global.Loading.RemoveModifyExtensionResponse(OnGetPlayers, "OnGetPlayers", "From Function StartMenu.cs _ OnGetPlayers()");
		string cmd = (string) e.Params ["cmd"];
		SFSObject dataIn = (SFSObject) e.Params ["params"];

        if (!RoomMatchesSimulation())
        {
            Debug.LogError("Attempted to get players before room was joined. Waiting for room join.");
            awaitingRoomJoin = true;
            return;
        }

        Global.SFS.ProcessEvents();

        if (cmd == SFSCommand.QUERY) {
			SFSArray sfsArray = (SFSArray) dataIn.GetSFSArray ("results");
			string cmd_name = dataIn.GetUtfString("command").Trim();
			Global.ShowMessage("OnGetPlayers found, " + sfsArray.Size() +" results.");
			if (cmd_name == SFSCommand.GET_DATA) {
                if (!FastLogin)
                {
                    // NewSimSelected 1 opens level selection first; otherwise the room's
                    // levelselect variable must exist, or an InvalidOperationException is thrown.
                    if (Global.NewSimSelected == 1) ChangeScreen(selectLevelScreen);
                    else
                    {
                        Global.LevelSelect = ((SFSRoom)Global.SimulationRoom)?.GetVariable("levelselect")?.GetIntValue() ?? throw new InvalidOperationException("The room has no levelselect variable.");
                        ChangeScreen(selectPlayerScreen);
                    }
                    // Rows are added to the player screen in both branches, so they are ready when
                    // OnClearRoomAssets later shows that screen.
                    for (int i = 0, il = sfsArray.Size(); i < il; i++)
                    {
                        SFSObject resObj = (SFSObject)sfsArray.GetSFSObject(i);
                        int id = resObj.GetInt("id");
                        string name = resObj.GetUtfString("name");
                        selectPlayerScreen.AddIdAndName(id, name);
                    }
                } else {
                    // Fast mode skips the player screen: name from index 1, id parsed from index
                    // 0; a non-numeric id throws FormatException.
                    Global.LevelSelect = ((Room)Global.SimulationRoom).GetVariable("levelselect").GetIntValue();
                    OnSelectPlayer(FastPlayerInfo[1], Int32.Parse(FastPlayerInfo[0]));
                }
            }
			else if (cmd_name == "error") {
				Global.ShowError (dataIn.GetUtfString("status").Trim());
			}
		}
	}

	/// <summary>
	/// Doubles each backslash, then each single quote: "O'Brien" becomes "O''Brien" and "a\b"
	/// becomes "a\\b". Null gives "".
	/// </summary>
	private static string EscapeSql(string value)
	{
		if (value == null) return "";
		return value.Replace("\\", "\\\\").Replace("'", "''");
	}

	/// <summary>
	/// Stores the chosen level as the room variable "levelselect", the value later read in
	/// OnGetPlayers and used as the scene build index. It then deletes the simulation's rows from
	/// the assets table.
	/// </summary>
	private void OnSelectLevel(int type)
	{
		//Send RoomVariable Update...
		List<RoomVariable> roomVariableList = new List<RoomVariable> ();
		RoomVariable SmartFoxRoomVariable = new SFSRoomVariable ("levelselect", (object)type);
		roomVariableList.Add (SmartFoxRoomVariable);
		Global.SendRoomVariableRequest (roomVariableList, Global.SimulationRoom);

		//Clear SQL Assets
		string sqlQuery = "DELETE FROM `assets` WHERE `simulation` = '" + EscapeSql(Global.SimulationName) + "'";
		SFSObject data = new SFSObject();
		data.PutUtfString ("command", SFSCommand.SEND_DATA);
		data.PutUtfString ("query", sqlQuery);
		data.PutUtfString ("response", "OnClearRoomAssets");
		Global.Loading.AddModifyExtensionResponse(OnClearRoomAssets, "OnClearRoomAssets", string.Format("From Function StartMenu.cs _ OnSelectLevel({0})", type));
		Global.SendExtensionRequest (SFSCommand.QUERY, data);
	}

	/// <summary>
	/// Moves on to the player screen whether or not the delete reported an error.
	/// </summary>
	private void OnClearRoomAssets(BaseEvent e)
	{
		Global.Loading.RemoveModifyExtensionResponse(OnClearRoomAssets, "OnClearRoomAssets", "From Function StartMenu.cs _ OnClearRoomAssets()");
		Global.SFS.ProcessEvents();
		string cmd = (string) e.Params [ "cmd" ];
		SFSObject dataIn = (SFSObject) e.Params [ "params" ];

		if (cmd == SFSCommand.QUERY) {
			if ( dataIn.GetUtfString ( "command" ).Trim ( ) == "error" )
				Global.ShowError (dataIn.GetUtfString ( "status" ).Trim ( ));
		}
		ChangeScreen(selectPlayerScreen);
	}

   	//=============================================================================
	private void OnSelectPlayer ( string name, int id ) {
		if (name.Trim () == "" || id <= 0) {
			ChangeScreen (selectPlayerScreen);
			Global.ShowError ("A Player was Not Selected.");
			Global.ShowMessage ("Name selected was empty or Id was invalid.");
			return;
		}
		Global.PlayerId = id;
		Global.PlayerName = name;

		Global.ShowMessage( "Player Selected, " + name );

		SFSUserVariable SmartFoxuserVariable = new SFSUserVariable ( "name" , Global.PlayerName );
		List<UserVariable> userVariableList = new List<UserVariable> ();
		userVariableList.Add ( SmartFoxuserVariable );
		Global.SFS.Send ( new SetUserVariablesRequest ( userVariableList ) );

        if (!FastLogin)
        {
            Global.ShowMessage("Showing Avatar screen.");
            ChangeScreen(selectAvatarScreen);

            selectAvatarScreen.SetAvatars(avatars);
        } else {
            // The avatar key picks the avatar id: "PoliceSWAT" gives 3, "Fireman3" gives 2 and
            // anything else gives 0; index 9 must parse as an int.
            int playerType = Int32.Parse(FastPlayerInfo[9]);
            if (FastPlayerInfo[5] == "PoliceSWAT") {
                OnAvatarSelected(3, playerType);
            } else if (FastPlayerInfo[5] == "Fireman3") {
                OnAvatarSelected(2, playerType);
            } else {
                OnAvatarSelected(0, playerType);
            }
        }
    }

	public void ResetLoginScreen()
	{
		ChangeScreen(loadingScreen);
	}

	//=============================================================================
	private void OnAvatarSelected (int _avatarId, int _playerType) {
		selectAvatarScreen.RemoveAvatars();
		Global.AvatarId = _avatarId;
		Global.PlayerType = _playerType;
        SFSUserVariable SmartFoxuserVariable = new SFSUserVariable("player_type", _playerType);
        List<UserVariable> userVariableList = new List<UserVariable>();
        userVariableList.Add(SmartFoxuserVariable);
        Global.SFS.Send(new SetUserVariablesRequest(userVariableList));

        Global.ShowMessage("Avatar Id selected, " + _avatarId);

		Global.ShowMessage( "Loading Simulation level." );

		Global.SFS.RemoveEventListener (SFSEvent.ROOM_ADD, OnRoomAdded);
		ChangeScreen (loadingScreen);
		UnityEngine.SceneManagement.SceneManager.LoadSceneAsync (Global.LevelSelect);
	}

	//=============================================================================
	private void Update () {
		if ( stopped ) {
			return;
		}

		// Only the avatar screen gets per-frame updates.
		if ( screen == selectAvatarScreen ) {
			selectAvatarScreen.Update();
		}
	}

	//=============================================================================
	public void Draw () {
		if ( Global.Skin != null ) {
			GUI.skin = Global.Skin;
		}

		if ( Global.ShowErrorScreen ) return;

		if ( Global.ShowEndScreen ) return;


		if ( screen != null ) screen.Draw();

	}

	//=============================================================================
	private void DrawLobbyGUI () {
	}

	/// <summary>
	/// Refreshes the lobby list only for game rooms.
	/// </summary>
	public void OnRoomAdded(BaseEvent evt)
	{
		if ((bool)((SFSRoom)evt.Params["room"]).IsGame)
		{
			lobbyScreen.SetupRoomList();
        }
    }

    /// <summary>
    /// Same recovery as OnRoomJoinError: disconnect, reset the loading label and started flag, and
    /// return to the connect screen.
    /// </summary>
    public void OnRoomAddedError(BaseEvent evt)
    {
        string error = (string)evt.Params["errorMessage"];
        if (Global.SFS.IsConnected)
        {
            Global.SFS.Disconnect();
        }
        loadingScreen.label = "LOADING.";
        started = false;
        ChangeScreen(connectScreen);

        Global.ShowMessage("Room Join Error. Reason: " + error);
        Global.ShowError("Could not join " + Global.SimulationName + ": \n" + error);
    }

	/// <summary>
	/// Inserts four rows, "Rescue 1" to "Rescue 4", for the room, each with zero position, rotation
	/// and avatar. The room name is escaped in the query but logged unescaped. Success leads to
	/// GetPlayers through OnAddPlayersToDB.
	/// </summary>
	public void AddPlayersToDB(string roomName)
	{
		string safeRoomName = EscapeSql(roomName);
		string sqlQuery = "INSERT INTO player (name, simulation, pos_x, pos_y, pos_z, rot, avatar) VALUES ('Rescue 1', '" + safeRoomName + "', 0, 0, 0, 0, 0),('Rescue 2', '" + safeRoomName + "', 0, 0, 0, 0, 0),('Rescue 3', '" + safeRoomName + "', 0, 0, 0, 0, 0),('Rescue 4', '" + safeRoomName + "', 0, 0, 0, 0, 0)";
		SFSObject dataObj = new SFSObject();
		dataObj.PutUtfString("command", SFSCommand.INSERT_GET_ID);
		dataObj.PutUtfString("query", sqlQuery);
		dataObj.PutUtfString("response", "OnAddPlayersToDB");
		Global.Loading.AddModifyExtensionResponse(OnAddPlayersToDB, "OnAddPlayersToDB", "From Function StartMenu.cs _ OnAddPlayersToDB(\""+roomName+"\")");
		Global.SendExtensionRequest(SFSCommand.QUERY, dataObj);
	}

	private void OnAddPlayersToDB(BaseEvent e)
	{
		Global.Loading.RemoveModifyExtensionResponse(OnAddPlayersToDB, "OnAddPlayersToDB", "From Function StartMenu.cs _ OnAddPlayersToDB()");
		Global.SFS.ProcessEvents();
		string cmd = (string) e.Params [ "cmd" ];
		SFSObject dataIn = (SFSObject) e.Params [ "params" ];

		if (cmd == SFSCommand.QUERY) {
			string cmd_name = dataIn.GetUtfString("command").Trim();
			if (cmd_name == "error") {
				Global.ShowError (dataIn.GetUtfString ( "status" ).Trim ( ));
			} else if (cmd_name == SFSCommand.INSERT_GET_ID) {
				GetPlayers();
			}
		}
	}

    /// <summary>
    /// Fast mode forces roomSelection to 0, so it always joins an existing room. A value of -1 asks
    /// the server extension to create the simulation, and OnNewSim continues. A value of 0 or more
    /// joins the named room, leaving the last joined room, and starts the player query at once.
    /// That query may arrive before the join, which OnGetPlayers handles by deferring.
    /// </summary>
    public void NewSim()
    {
        if (FastLogin)
        {
            lobbyScreen.roomSelection = 0;
        }

        if (lobbyScreen.roomSelection == -1) //create a new one
        {
            SFSObject dataObj = new SFSObject();
            dataObj.PutUtfString("command", SFSCommand.CREATE_SIM);
            dataObj.PutUtfString("room", lobbyScreen.roomSelected);
            dataObj.PutUtfString("response", "OnNewSim");
            Global.Loading.AddModifyExtensionResponse(OnNewSim, "OnNewSim", "From Function StartMenu.cs _ NewSim()");
            Global.SendExtensionRequest(SFSCommand.NEW_SIM, dataObj);
        } else if (lobbyScreen.roomSelection >= 0) { //join an old one
            if (!FastLogin)
            {
                Global.SimulationName = lobbyScreen.roomSelected;
            } else {
                Global.SimulationName = FastPlayerInfo[6];
            }
            Global.SFS.Send(new JoinRoomRequest(Global.SimulationName, null, Global.SFS.LastJoinedRoom.Id));
            loadingScreen.label = "LOADING.";
            ChangeScreen(loadingScreen);

            GetPlayers();
        } else {
            String errorDetails = "ERROR StartMenu.NewSim(): only -1 or >=0 should be possible. Got roomSelection=" + lobbyScreen.roomSelection;
            Global.ShowMessage("Error in StartMenu: Unexpected value.\nYou may need to restart application.");
            Global.ShowError(errorDetails);
        }
    }

	/// <summary>
	/// After the extension confirms CREATE_SIM, creates a game room of up to 20 users and no
	/// spectators. It joins that room automatically, leaving the last joined room, then starts the
	/// player query, which may wait for the join as in NewSim.
	/// </summary>
	private void OnNewSim(BaseEvent e)
	{
		Global.Loading.RemoveModifyExtensionResponse(OnNewSim, "OnNewSim", "From Function StartMenu.cs _ OnNewSim()");
		Global.SFS.ProcessEvents();
		string cmd = (string) e.Params [ "cmd" ];
		SFSObject dataIn = (SFSObject) e.Params [ "params" ];

		if (cmd == SFSCommand.QUERY) {
			string cmd_name = dataIn.GetUtfString("command").Trim();
			if (cmd_name == "error") {
				Global.ShowError (dataIn.GetUtfString ( "status" ).Trim ( ));
			} else if (cmd_name == SFSCommand.CREATE_SIM) {
				Global.SimulationName = lobbyScreen.roomSelected;
				var roomSettings = new RoomSettings(Global.SimulationName)
				{
					GroupId = "default",
					IsGame = true,
					MaxUsers = 20,
					MaxSpectators = 0
				};
				Global.SFS.Send(new CreateRoomRequest(roomSettings, true, Global.SFS.LastJoinedRoom));
				loadingScreen.label = "LOADING.";
				ChangeScreen(loadingScreen);
				GetPlayers();
			}
		}
    }

    //=============================================================================
    //=============================================================================
    // The idea here is to get all the crew and let people choose whatever work they feel are most
    // applicable to them. Not to force people in a certain spot.
    private void GetPlayersFast()
    {
        Global.ShowMessage("Getting DB Player list.");
        string sqlQuery = dbQueries.GetFastLoginInfo();
        SFSObject data = new SFSObject();
        data.PutUtfString("command", SFSCommand.GET_DATA);
        data.PutUtfString("query", sqlQuery);
        data.PutUtfString("response", "OnGetPlayersFast");
        Global.Loading.AddModifyExtensionResponse(OnGetPlayersFast, "OnGetPlayersFast", "From Function StartMenu.cs _ GetPlayersFast()");
        Global.SendExtensionRequest(SFSCommand.QUERY, data);
    }

    private void OnGetPlayersFast(BaseEvent e)
	{
        Global.Loading.RemoveModifyExtensionResponse(OnGetPlayersFast, "OnGetPlayersFast", "From Function StartMenu.cs _ OnGetPlayersFast()");
		Global.SFS.ProcessEvents();
		string cmd = (string) e.Params [ "cmd" ];
		SFSObject dataIn = (SFSObject) e.Params [ "params" ];

        if (cmd == SFSCommand.QUERY)
        {
			SFSArray sfsArray = (SFSArray) dataIn.GetSFSArray ("results");
			string cmd_name = dataIn.GetUtfString("command").Trim();
			if (cmd_name == SFSCommand.GET_DATA) { //Received from the server
                int n = (int)sfsArray.Size();
				for (int i = 0; i < n; i++)
				{
                    // Each row is read in its own try, so a row with a missing or mistyped column
                    // is logged and skipped while the rest are still added. simName is "Staging"
                    // for every row.
                    try
                    {
                        SFSObject resObj = (SFSObject)sfsArray.GetSFSObject(i);
                        int id0 = resObj.GetInt("registration_id");
                        int id1 = resObj.GetInt("registration_assignments.id");
                        int id2 = resObj.GetInt("player_id");
                        string name2 = resObj.GetUtfString("player_name");
                        int playerType = resObj.GetInt("player_type");
                        string rank = resObj.GetUtfString("name");
                        int fa = resObj.GetInt("arrived");
                        int vt = resObj.GetInt("vehicle_type");
                        string av = resObj.GetUtfString("avatar");
                        string scen = resObj.GetUtfString("scenario");
                        string simName = "Staging";
                        fastloginScreen.AddIdAndName(id0, id1, id2, name2, rank, fa, vt, av, scen, simName, playerType);
                    } catch (System.Exception ex) {
                        Debug.Log("error in start menu. Error: " + ex);
                    }
                }
                // Runs after all rows are added, then shows the fast-login screen.
                fastloginScreen.GetPlayersEnteredFast();
                ChangeScreen(fastloginScreen);
			} else if (cmd_name == "error") {
				Global.ShowError (dataIn.GetUtfString ( "status" ).Trim ( ));
			}
		}
	}
}
