/*
 * Wraps the SmartFoxServer client for the game. Init takes the shared client from Global,
 * registers event handlers, checks the build version against an XML file in the PRODUCTION
 * environment, and then connects with the configured host, ports and zone. Login sends the local
 * version numbers along with the credentials. A successful login joins "The Lobby", which switches
 * the main menu to the simulation list and requests that list. The SFSRequest_ methods pack a
 * command key and its arguments into an SFSObject sent to the FIRE_SIM extension, and
 * SFSEvent_OnExtensionResponse routes each reply by its cmd string into GameManager,
 * SimulationManager and the menu managers. Client-to-client object messages go out through the
 * SFSMessage_ methods and come back in through SFSEvent_OnObjectMessageResponse.
 */
using Sfs2X;
using Sfs2X.Core;
using Sfs2X.Entities;
using Sfs2X.Entities.Data;
using Sfs2X.Entities.Variables;
using Sfs2X.Requests;
using Sfs2X.Util;
using System.Collections;
using System.Collections.Generic;
using System.Xml;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Video;

/// <summary>
/// script managed by the GameManager script containing all Smart Fox Server communication events
/// also loads and reads the version xml file for version validating
/// </summary>
public class SFSManager : MonoBehaviour
{
    [Header("Config")]
    [Tooltip("Uses the remote production IP to connect fenrilix.beldazo.com as of 01/31/23")]

    public string host = "fenrilix.beldazo.com";
    /// <summary>
    /// Zone name used twice: in the ConfigData built by BeginSession and in every LoginRequest sent
    /// by Login.
    /// </summary>
    public string zone = "NIMSPro3.2";


    /// <summary>
    /// BeginSession copies this TCP port into ConfigData.Port.
    /// </summary>
    public int defaultTcpPort = 9933;
    public int defaultWsPort = 8080;
    public int defaultWssPort = 8443;
    /// <summary>
    /// BeginSession copies the HTTP and HTTPS ports into ConfigData.HttpPort and
    /// ConfigData.HttpsPort.
    /// </summary>
    public int defaultHttpPort = 8080;
    public int defaultHttpsPort = 8443;

    /// <summary>
    /// Login overwrites these from its arguments before it builds the request, so they stay empty
    /// until the first Login call.
    /// </summary>
    public string user = "";
    public string password = "";

    [Header("Version Info")]

    [SerializeField] private int VersionMajor = 2;
    /// <summary>
    /// Fields are declared patch before minor. Both InitXML and Login use them by name, so go by
    /// the names, not the declaration order. InitXML compares them with the XML values, and Login
    /// sends them as versionMajor, versionMinor and versionPatch.
    /// </summary>
    [SerializeField] private int VersionPatch = 2;
    [SerializeField] private int VersionMinor = 0;
    public string downloadUrl;

    /// <summary>
    /// InitSingleton assigns main from Start. Every main.SFS, main.thisUser and main.SFSRequest_
    /// call in this class goes through this one instance.
    /// </summary>
    [Header("Singleton")]
    public static SFSManager main;

    /// <summary>
    /// Selects what InitXML does. DEFAULT returns at once, TEST does nothing, and only PRODUCTION
    /// loads and checks the version XML.
    /// </summary>
    [Header("Session")]
    public Environment environment;

    /// <summary>
    /// Holds the XmlDocument and the url it is loaded from; the inspector supplies the url.
    /// </summary>
    [Header("XML Config")]
    [SerializeField] XMLData xmlData;
    /// <summary>
    /// DEFAULT skips the version check entirely; TEST currently behaves the same way.
    /// </summary>
    public enum Environment
    {
        DEFAULT,
        PRODUCTION,
        TEST
    }
    /// <summary>
    /// The constructor creates doc, so InitXML can call Load on it without a null check.
    /// </summary>
    [System.Serializable]
    class XMLData
    {
        public XmlDocument doc;
        public string url;

        public XMLData()
        {
            doc = new XmlDocument();
        }
    }
    /// <summary>
    /// The same client object as Global.SFS, assigned in InitSFS. It stays null until Init runs,
    /// which is why Update checks it before calling ProcessEvents.
    /// </summary>
    public SmartFox SFS;
    /// <summary>
    /// SFSEvent_OnJoinRoom sets this to the user flagged IsItMe. GetThisUserId and the overlay
    /// handling dereference it, so they need a room join to have happened first.
    /// </summary>
    public User thisUser;
    /// <summary>
    /// JoinRoom assigns this before it sends the request, so SFSEvent_OnJoinRoom can tell which
    /// room was asked for.
    /// </summary>
    public Room currentRoom;
    /// <summary>
    /// When true, a successful connection calls InitCrypto; the result then arrives as a
    /// CRYPTO_INIT event.
    /// </summary>
    public bool usesEncryption = false;
    /// <summary>
    /// Copied into ConfigData.Debug when the session begins.
    /// </summary>
    public bool useDebug = false;
    //Used for GameManger to control.
    void Start()
    {
        // Only the singleton is set up here. Connecting waits for an outside call to Init.
        InitSingleton();
    }
    void Update()
    {
        // As Unity is not thread safe, we process the queued up callbacks on every frame
        if (SFS != null) SFS.ProcessEvents();
    }


    #region Initialization

    /// <summary>
    /// The order matters. SFS must be assigned before listeners can be added to it, and the
    /// listeners must be in place before BeginSession calls Connect, or the CONNECTION event goes
    /// unhandled. A failed version check in InitXML reports to the menu but does not stop
    /// BeginSession.
    /// </summary>
    public void Init()
    {
        InitSFS();
        AddSFSListeners();
        InitXML();
        BeginSession();
    }


    /// <summary>
    /// A second SFSManager destroys its own GameObject and returns before reaching
    /// DontDestroyOnLoad. Only the first instance survives, and it persists across scene loads.
    /// </summary>
    private void InitSingleton()
    {
        if (main != null)
        {
            Destroy(gameObject);
            return;
        }
        else
        {
            main = this;
        }
        DontDestroyOnLoad(this);
    }

    /// <summary>
    /// The extension response handler is registered through Global.Loading; every other handler
    /// goes straight onto the client. RemoveSFSListeners undoes each registration made here.
    /// ResetSFS calls it before Init adds the handlers again, so each handler stays registered
    /// once.
    /// </summary>
    private void AddSFSListeners()
    {
        SFS.AddEventListener(SFSEvent.CONNECTION, SFSEvent_OnConnection);
        SFS.AddEventListener(SFSEvent.CONNECTION_LOST, SFSEvent_OnConnectionLost);
        SFS.AddEventListener(SFSEvent.LOGIN, SFSEvent_OnLogin);
        SFS.AddEventListener(SFSEvent.LOGIN_ERROR, SFSEvent_OnLoginError);
        SFS.AddEventListener(SFSEvent.ROOM_JOIN, SFSEvent_OnJoinRoom);
        SFS.AddEventListener(SFSEvent.ROOM_JOIN_ERROR, SFSEvent_OnJoinRoomError);
        SFS.AddEventListener(SFSEvent.USER_ENTER_ROOM, SFSEvent_OnUserJoinRoom);
        SFS.AddEventListener(SFSEvent.USER_EXIT_ROOM, SFSEvent_OnUserExitRoom);
        SFS.AddEventListener(SFSEvent.CRYPTO_INIT, SFSEvent_OnCryptoInit);
        SFS.AddEventListener(SFSEvent.ROOM_VARIABLES_UPDATE, SFSEvent_OnRoomVarsUpdate);
        Global.Loading.AddModifyExtensionResponse(SFSEvent_OnExtensionResponse, "SFSEvent_OnExtensionResponse", "From Function SFSManager.cs_AddSFSListeners()");
        SFS.AddEventListener(SFSEvent.USER_VARIABLES_UPDATE, SFSEvent_OnUserVariablesUpdate);
        SFS.AddEventListener(SFSEvent.OBJECT_MESSAGE, SFSEvent_OnObjectMessageResponse);
    }

    private void RemoveSFSListeners()
    {
        SFS.RemoveEventListener(SFSEvent.CONNECTION, SFSEvent_OnConnection);
        SFS.RemoveEventListener(SFSEvent.CONNECTION_LOST, SFSEvent_OnConnectionLost);
        SFS.RemoveEventListener(SFSEvent.LOGIN, SFSEvent_OnLogin);
        SFS.RemoveEventListener(SFSEvent.LOGIN_ERROR, SFSEvent_OnLoginError);
        SFS.RemoveEventListener(SFSEvent.ROOM_JOIN, SFSEvent_OnJoinRoom);
        SFS.RemoveEventListener(SFSEvent.ROOM_JOIN_ERROR, SFSEvent_OnJoinRoomError);
        SFS.RemoveEventListener(SFSEvent.USER_ENTER_ROOM, SFSEvent_OnUserJoinRoom);
        SFS.RemoveEventListener(SFSEvent.USER_EXIT_ROOM, SFSEvent_OnUserExitRoom);
        SFS.RemoveEventListener(SFSEvent.CRYPTO_INIT, SFSEvent_OnCryptoInit);
        SFS.RemoveEventListener(SFSEvent.ROOM_VARIABLES_UPDATE, SFSEvent_OnRoomVarsUpdate);
        Global.Loading.RemoveModifyExtensionResponse(SFSEvent_OnExtensionResponse, "SFSEvent_OnExtensionResponse", "From Function SFSManager.cs _ RemoveSFSListeners()");
        SFS.RemoveEventListener(SFSEvent.USER_VARIABLES_UPDATE, SFSEvent_OnUserVariablesUpdate);
        SFS.RemoveEventListener(SFSEvent.OBJECT_MESSAGE, SFSEvent_OnObjectMessageResponse);
    }
    #endregion

    #region SFS Management
    /// <summary>
    /// Loads the XML from xmlData.url and compares its major, minor and patch child elements with
    /// the serialized version. MainMenuManager.OnVersionError is called when check.run() returns
    /// true, and also when loading or parsing throws.
    /// </summary>
    private void InitXML()
    {
        if(environment == Environment.DEFAULT)
        {
            return;
        }

        try
        {
            switch (environment)
            {
                case Environment.PRODUCTION:
                    try
                    {
                      
                        // XmlDocument.Load with a url is synchronous, so a remote address blocks
                        // this frame until the file is read or the load throws.
                        xmlData.doc.Load(xmlData.url);

                        XmlElement root = xmlData.doc.DocumentElement;

                        // SelectSingleNode returns null when an element is missing. The InnerText
                        // access below then throws into the catch, and the menu sees it as a
                        // version error.
                        XmlNode major = root.SelectSingleNode("major");
                        XmlNode minor = root.SelectSingleNode("minor");
                        XmlNode patch = root.SelectSingleNode("patch");

                        // Argument order is local major, minor, patch, followed by remote major,
                        // minor, patch. int.Parse throws on non-numeric text, which also lands in
                        // the catch.
                        SFSVersionCheck check = new SFSVersionCheck(VersionMajor, VersionMinor, VersionPatch, int.Parse(major.InnerText), int.Parse(minor.InnerText), int.Parse(patch.InnerText));

                        if (check.run())
                        {
                            MainMenuManager mmm = FindObjectOfType<MainMenuManager>();
                            mmm.OnVersionError();
                        }
                    }
                    catch
                    {
                        // If no MainMenuManager is in the scene, mmm is null and this call throws.
                        // The outer catch then swallows the exception silently.
                        MainMenuManager mmm = FindObjectOfType<MainMenuManager>();
                        mmm.OnVersionError();
                    }
                    break;

                case Environment.TEST:
                default:
                    break;
            }
        }
        catch (System.Exception)
        {}

    }
    /// <summary>
    /// Shares the client owned by Global instead of creating a new one. Handlers registered here
    /// and requests sent through Global.SendExtensionRequest therefore act on the same connection.
    /// </summary>
    private void InitSFS()
    {
        SFS = Global.SFS;
    }

    /// <summary>
    /// Builds the connection settings from the inspector fields. Connect returns immediately, and
    /// the outcome arrives later as a CONNECTION event in SFSEvent_OnConnection once Update
    /// processes the event queue.
    /// </summary>
    private void BeginSession()
    {
        ConfigData cfg = new ConfigData();

        cfg.Host = host;
        cfg.Port = defaultTcpPort;
        cfg.HttpPort = defaultHttpPort;
        cfg.HttpsPort = defaultHttpsPort;
        cfg.Zone = zone;
        cfg.Debug = useDebug;
        cfg.UseBlueBox = false;
        cfg.BlueBoxPollingRate = 500;

        SFS.Connect(cfg);
    }

    /// <summary>
    /// Guarded by IsConnected, so calling this while already disconnected does nothing.
    /// </summary>
    public void EndSession()
    {
        if (SFS.IsConnected)  SFS.Disconnect();

    }

    /// <summary>
    /// Stores the credentials, then sends a LoginRequest whose parameter object carries the three
    /// version numbers. The result comes back as a LOGIN or LOGIN_ERROR event.
    /// </summary>
    public void Login(string _user, string _password)
    {
        user = _user;
        password = _password;

        ISFSObject dataObject = new SFSObject();
        dataObject.PutInt("versionMajor", VersionMajor);
        dataObject.PutInt("versionMinor", VersionMinor);
        dataObject.PutInt("versionPatch", VersionPatch);

        SFS.Send(new LoginRequest(user, password, zone, dataObject));        
    }

    /// <summary>
    /// GetRoomByName searches the client's local room list, and the room it finds is stored in
    /// currentRoom before the join request goes out.
    /// </summary>
    public void JoinRoom(string _room)
    {
        currentRoom = SFS.RoomManager.GetRoomByName(_room);
        SFS.Send(new JoinRoomRequest(currentRoom));
    }
    /// <summary>
    /// Removing the listeners first keeps handlers from being registered twice. Init then repeats
    /// the whole sequence, including the XML check and a new Connect.
    /// </summary>
    public void ResetSFS()
    {
        RemoveSFSListeners();
        Init();
    }

    /// <summary>
    /// Linear scan over every user the client currently knows. Returns null when no user has the
    /// given id.
    /// </summary>
    public User GetUserByID(int _id)
    {
        User retVal = null;
        List<User> users = SFS.UserManager.GetUserList();
        foreach (User user in users)
        {
            if(user.Id == _id)
            {
                retVal = user;
                break;
            }
        }
        return retVal;
    }

    /// <summary>
    /// Dereferences thisUser, so it needs SFSEvent_OnJoinRoom to have run at least once.
    /// </summary>
    public int GetThisUserId()
    {
        return thisUser.Id;
    }

    #endregion
    #region SFS Event Listeners
    /// <summary>
    /// On success with usesEncryption set, crypto initialisation starts; no login is sent from
    /// here. On failure the menu gets the CONNECTION error type, and the null-conditional skips the
    /// call when no MainMenuManager exists.
    /// </summary>
    private void SFSEvent_OnConnection(BaseEvent e)
    {
        bool success = (bool)e.Params["success"];
        if (success)
        {
            if (usesEncryption) SFS.InitCrypto();
        }
        if (!success) FindObjectOfType<MainMenuManager>()?.OnLoginFailed(MainMenuManager.ErrorType.CONNECTION);
    }

    /// <summary>
    /// A lost connection is reported to the menu as a login failure with the default error type.
    /// </summary>
    private void SFSEvent_OnConnectionLost(BaseEvent e)
    {
        FindObjectOfType<MainMenuManager>()?.OnLoginFailed();
    }

    /// <summary>
    /// Every successful login goes straight to the room named "The Lobby".
    /// </summary>
    private void SFSEvent_OnLogin(BaseEvent e)
    {
        JoinRoom("The Lobby");
    }

    private void SFSEvent_OnLoginError(BaseEvent e)
    {
        FindObjectOfType<MainMenuManager>()?.OnLoginFailed();
    }

    /// <summary>
    /// The lobby check uses the name JoinRoom stored in currentRoom, not the room carried in the
    /// event params.
    /// </summary>
    private void SFSEvent_OnJoinRoom(BaseEvent e)
    {
        if (currentRoom.Name == "The Lobby")
        {
            // Hides the login menu and shows the simulation menu. It then requests the simulation
            // list, whose reply reaches GameManager.PopulateSimulationOptions.
            MainMenuManager mmm = FindObjectOfType<MainMenuManager>();
            mmm.loginMenu.SetActive(false);
            mmm.simulationMenu.SetActive(true);
            SFSRequest_SimulationList();
        }

        // thisUser is refreshed on every room join by picking the entry the client flags as
        // IsItMe.
        List<User> users =  main.SFS.UserManager.GetUserList();
        foreach (User user in users)
        {
            if(user.IsItMe == true)
            {
                thisUser = user;
                break;
            }
        }
    }

    private void SFSEvent_OnJoinRoomError(BaseEvent e)
    {
        FindObjectOfType<MainMenuManager>()?.OnLoginFailed();
    }

   
    private void SFSEvent_OnCryptoInit(BaseEvent e)
    {
        bool success = (bool)e.Params["success"];
    }
    private void SFSEvent_OnUserJoinRoom(BaseEvent e)
    {
        Room room = (Room)e.Params["room"];
        User user = (User)e.Params["user"];

    }
    /// <summary>
    /// The leaving user's id goes to the crew manager only while GameManager reports a simulation
    /// in progress; outside a simulation nothing happens.
    /// </summary>
    private void SFSEvent_OnUserExitRoom(BaseEvent e)
    {
        Room room = (Room)e.Params["room"];
        User user = (User)e.Params["user"];
        if (GameManager.main.isSimInProgress)
        {
            SimulationManager.main.crewManager.RemoveAndSetCrewMembers(user.Id);
        }
    }
    private void SFSEvent_OnRoomVarsUpdate(BaseEvent e)
    {
        Room room = (Room)e.Params["room"];
        ArrayList vars = (ArrayList)e.Params["changedVars"];

    }

    private void SFSEvent_OnUserVariablesUpdate(BaseEvent e)
    {
        SFSUser user = (SFSUser)e.Params["user"];
        ArrayList vars = (ArrayList)e.Params["changedVars"];
    }

    #endregion

    #region Requests to Server
    /// <summary>
    /// Every request method follows this shape: COMMAND_KEY carries the command name, optional
    /// fields carry arguments, and Global sends the object to the FIRE_SIM extension. Replies are
    /// handled in SFSEvent_OnExtensionResponse by the branch whose cmd matches.
    /// </summary>
    public void SFSRequest_SimulationList()
    {
        

        SFSObject dataObject = new SFSObject();
        dataObject.PutUtfString(SFSCommands.COMMAND_KEY, SFSCommands.SIM_LIST);

        Global.SendExtensionRequest(SFSExtensions.FIRE_SIM, dataObject);

    }

    public void SFSRequest_UnitList()
    {

        SFSObject dataObject = new SFSObject();
        dataObject.PutUtfString(SFSCommands.COMMAND_KEY, SFSCommands.UNIT_LIST);

        Global.SendExtensionRequest(SFSExtensions.FIRE_SIM, dataObject);

    }

    /// <summary>
    /// A reply with IS_SUCCESS set publishes the player's unit as user variables and starts the
    /// simulation.
    /// </summary>
    public void SFSRequest_UnitRequest(int _requestedUnitID)
    {

        SFSObject dataObject = new SFSObject();
        dataObject.PutUtfString(SFSCommands.COMMAND_KEY, SFSCommands.UNIT_REQUEST);
        dataObject.PutInt(SFSVariables.REQUESTED_UNIT_ID, _requestedUnitID);

        Global.SendExtensionRequest(SFSExtensions.FIRE_SIM, dataObject);

    }

    /// <summary>
    /// The reply loads the returned scene, updates the unit's location and SCBA state, and then
    /// clears overlays and requests the active list again.
    /// </summary>
    public void SFSRequest_MoveToLocation(int _locationID)
    {
        
        SFSObject dataObject = new SFSObject();
        dataObject.PutUtfString(SFSCommands.COMMAND_KEY, SFSCommands.MOVE_TO_LOCATION);
        dataObject.PutInt(SFSVariables.NEW_LOCATION_ID, _locationID);

        Global.SendExtensionRequest(SFSExtensions.FIRE_SIM, dataObject);

    }

    public void SFSRequest_SituationList()
    {

        SFSObject dataObject = new SFSObject();
        dataObject.PutUtfString(SFSCommands.COMMAND_KEY, SFSCommands.SITUATION_LIST);

        Global.SendExtensionRequest(SFSExtensions.FIRE_SIM, dataObject);

    }

    public void SFSRequest_LocationList()
    {

        SFSObject dataObject = new SFSObject();
        dataObject.PutUtfString(SFSCommands.COMMAND_KEY, SFSCommands.LOCATION_LIST);

        Global.SendExtensionRequest(SFSExtensions.FIRE_SIM, dataObject);

    }

    public void SFSRequest_PlayerLocationList()
    {

        SFSObject dataObject = new SFSObject();
        dataObject.PutUtfString(SFSCommands.COMMAND_KEY, SFSCommands.PLAYER_LOCATIONS_LIST);

        Global.SendExtensionRequest(SFSExtensions.FIRE_SIM, dataObject);

    }

    public void SFSRequest_SetSituationLevel(int _situID)
    {

        SFSObject dataObject = new SFSObject();
        dataObject.PutUtfString(SFSCommands.COMMAND_KEY, SFSCommands.SET_SITUATION);
        dataObject.PutInt(SFSVariables.SITU_LEVEL_ID, _situID);

        Global.SendExtensionRequest(SFSExtensions.FIRE_SIM, dataObject);

    }

    /// <summary>
    /// _locationId defaults to -1. At -1 the OVERLAY_LOC_ID field is left out completely; any other
    /// value, including 0, is sent. The two vectors are stored with PutSFSArray, so SFSVector3 is
    /// passed where an SFS array is expected.
    /// </summary>
    public void SFSRequest_OverlayNew(int _objId, string _type, SFSVector3 _vectorA, SFSVector3 _vectorB, int _locationId = -1)
    {
        SFSObject dataObject = new SFSObject();
        dataObject.PutUtfString(SFSCommands.COMMAND_KEY, SFSCommands.OVERLAY);
        dataObject.PutUtfString(SFSVariables.OVERLAY_SUB, SFSCommands.OVERLAY_NEW);
        dataObject.PutInt(SFSVariables.OVERLAY_OBJ_ID, _objId);
        dataObject.PutUtfString(SFSVariables.OVERLAY_TYPE, _type);
        dataObject.PutSFSArray(SFSVariables.OVERLAY_VECTOR_A, _vectorA);
        dataObject.PutSFSArray(SFSVariables.OVERLAY_VECTOR_B, _vectorB);

        if(_locationId != -1)
        {
            dataObject.PutInt(SFSVariables.OVERLAY_LOC_ID, _locationId);
            
        }

        Global.SendExtensionRequest(SFSExtensions.FIRE_SIM, dataObject);

    }

    /// <summary>
    /// Overlay requests all share the OVERLAY command, and the OVERLAY_SUB field picks the
    /// operation.
    /// </summary>
    public void SFSRequest_OverlayList()
    {

        SFSObject dataObject = new SFSObject();
        dataObject.PutUtfString(SFSCommands.COMMAND_KEY, SFSCommands.OVERLAY);
        dataObject.PutUtfString(SFSVariables.OVERLAY_SUB, SFSCommands.OVERLAY_LIST);

        Global.SendExtensionRequest(SFSExtensions.FIRE_SIM, dataObject);

    }

    public void SFSRequest_OverlayUpdate(int _id, SFSVector3 _vector1, SFSVector3 _vector2)
    {

        SFSObject dataObject = new SFSObject();
        dataObject.PutUtfString(SFSCommands.COMMAND_KEY, SFSCommands.OVERLAY);
        dataObject.PutUtfString(SFSVariables.OVERLAY_SUB, SFSCommands.OVERLAY_UPDATE);
        dataObject.PutInt(SFSVariables.OVERLAY_ID, _id);
        dataObject.PutSFSArray(SFSVariables.OVERLAY_VECTOR_A, _vector1);
        dataObject.PutSFSArray(SFSVariables.OVERLAY_VECTOR_B, _vector2);

        Global.SendExtensionRequest(SFSExtensions.FIRE_SIM, dataObject);
    }

    /// <summary>
    /// Sends sub-command OVERLAY_LOC_TO_PLAY, with the overlay id and a user id under
    /// OVERLAY_USER_ID.
    /// </summary>
    public void SFSRequest_OverlaySetLocationToPlayer(int _id, int _userId)
    {
        SFSObject dataObject = new SFSObject();
        dataObject.PutUtfString(SFSCommands.COMMAND_KEY, SFSCommands.OVERLAY);
        dataObject.PutUtfString(SFSVariables.OVERLAY_SUB, SFSCommands.OVERLAY_LOC_TO_PLAY);
        dataObject.PutInt(SFSVariables.OVERLAY_ID, _id);
        dataObject.PutInt(SFSVariables.OVERLAY_USER_ID, _userId);

        Global.SendExtensionRequest(SFSExtensions.FIRE_SIM, dataObject);

    }
    /// <summary>
    /// Sends the mirror sub-command OVERLAY_PLAY_TO_LOC, with the overlay id and a location id
    /// under OVERLAY_LOC_ID.
    /// </summary>
    public void SFSRequest_OverlaySetPlayerToLocation(int _id, int _locationId)
    {
        SFSObject dataObject = new SFSObject();
        dataObject.PutUtfString(SFSCommands.COMMAND_KEY, SFSCommands.OVERLAY);
        dataObject.PutUtfString(SFSVariables.OVERLAY_SUB, SFSCommands.OVERLAY_PLAY_TO_LOC);
        dataObject.PutInt(SFSVariables.OVERLAY_ID, _id);
        dataObject.PutInt(SFSVariables.OVERLAY_LOC_ID, _locationId);

        Global.SendExtensionRequest(SFSExtensions.FIRE_SIM, dataObject);

    }

    public void SFSRequest_OverlayRemove(int _id)
    {

        SFSObject dataObject = new SFSObject();
        dataObject.PutUtfString(SFSCommands.COMMAND_KEY, SFSCommands.OVERLAY);
        dataObject.PutUtfString(SFSVariables.OVERLAY_SUB, SFSCommands.OVERLAY_REMOVE);
        dataObject.PutInt(SFSVariables.OVERLAY_ID, _id);

        Global.SendExtensionRequest(SFSExtensions.FIRE_SIM, dataObject);

    }

    /// <summary>
    /// The location id travels under the OVERLAY_LOC_ID key. The PLAYER_LIST reply fills both the
    /// cached player ids and the crew manager.
    /// </summary>
    public void SFSRequest_PlayerList(int _locationId)
    {

        SFSObject dataObject = new SFSObject();
        dataObject.PutUtfString(SFSCommands.COMMAND_KEY, SFSCommands.PLAYER_LIST);
        dataObject.PutInt(SFSVariables.OVERLAY_LOC_ID, _locationId);

        Global.SendExtensionRequest(SFSExtensions.FIRE_SIM, dataObject);

    }

    public void SFSRequest_PreviewList()
    {

        SFSObject dataObject = new SFSObject();
        dataObject.PutUtfString(SFSCommands.COMMAND_KEY, SFSCommands.PREVIEW_FIRE_STATE);

        Global.SendExtensionRequest(SFSExtensions.FIRE_SIM, dataObject);

    }


    /// <summary>
    /// Called from the MOVE_TO_LOCATION reply handling after overlays are cleared. Its reply goes
    /// to OverlayMenuManager and SimulationManager.
    /// </summary>
    public void SFSRequest_OverlayListActive()
    {

        SFSObject dataObject = new SFSObject();
        dataObject.PutUtfString(SFSCommands.COMMAND_KEY, SFSCommands.OVERLAY);
        dataObject.PutUtfString(SFSVariables.OVERLAY_SUB, SFSCommands.OVERLAY_ACTIVE_LIST);

        Global.SendExtensionRequest(SFSExtensions.FIRE_SIM, dataObject);

    }

    /// <summary>
    /// _subCommand is stored under SCBA_TYPE. The reply carries volume, percentage and pressure,
    /// and the percentage sets the mask state.
    /// </summary>
    public void SFSRequest_SCBA(string _subCommand)
    {
        SFSObject dataObject = new SFSObject();
        dataObject.PutUtfString(SFSCommands.COMMAND_KEY, SFSCommands.SCBA);
        dataObject.PutUtfString(SFSVariables.SCBA_TYPE, _subCommand);
        Global.SendExtensionRequest(SFSExtensions.FIRE_SIM, dataObject);

    }

    #endregion
    #region Server Events
    /// <summary>
    /// Each branch below is a separate if on cmd, so for any one command string only the branches
    /// whose constant equals it run. madeFireUpdates is local and starts false for every event.
    /// </summary>
    private void SFSEvent_OnExtensionResponse(BaseEvent e)
    {
        string cmd = (string)e.Params["cmd"];
        SFSObject responseParams = (SFSObject)e.Params["params"];
        bool madeFireUpdates = false;
        if (cmd == SFSCommands.SIM_LIST)
        {
            List<ISFSData> simulations = new List<ISFSData>();
            // Most list replies put their items in an SFSArray under "results". A missing key
            // gives null, and the foreach then throws.
            SFSArray array = (SFSArray)responseParams.GetSFSArray("results");
            foreach (SFSObject item in array)
            {
                SFSSimulation sim = new SFSSimulation(item.GetUtfString(SFSVariables.SIM_NAME), item.GetInt(SFSVariables.SIM_TYPE), item.GetUtfString(SFSVariables.SIM_PATH));
                simulations.Add(sim);
            }


            GameManager.main.PopulateSimulationOptions(simulations);
        }
        if (cmd == SFSCommands.UNIT_LIST)
        {
            List<ISFSData> units = new List<ISFSData>();
            // This reply is read from the first key GetKeys lists rather than from a fixed name,
            // so the array is expected to be the first or only key.
            string[] Array = responseParams.GetKeys();
            SFSArray array = (SFSArray)responseParams.GetSFSArray(Array[0]);
            foreach (SFSObject item in array)
            {
                SFSUnit unit = new SFSUnit(item.GetInt(SFSVariables.UNIT_ID), item.GetUtfString(SFSVariables.UNIT_NAME), item.GetUtfString(SFSVariables.UNIT_CALLSIGN));
                units.Add(unit);
            }

            GameManager.main.PopulateUnitOptions(units);

        }

        // Because && short-circuits, GetBool is only evaluated for UNIT_REQUEST replies.
        if (cmd == SFSCommands.UNIT_REQUEST && responseParams.GetBool(SFSVariables.IS_SUCCESS))
        {
            List<UserVariable> vars = new List<UserVariable>();

            // The null-conditional guards only SimulationManager.main, not playerUnit. Once
            // SetUserVariablesRequest is sent, the server shares these values with other users in
            // the room.
            SFSUserVariable sfsUnitID = new SFSUserVariable(SFSUserVariables.UNIT_ID, SimulationManager.main?.playerUnit.id);
            SFSUserVariable sfsUnitName = new SFSUserVariable(SFSUserVariables.UNIT_NAME, SimulationManager.main?.playerUnit.name);
            SFSUserVariable sfsUnitCallsign = new SFSUserVariable(SFSUserVariables.CALLSIGN, SimulationManager.main?.playerUnit.callsign);

            vars.Add(sfsUnitID);
            vars.Add(sfsUnitName);
            vars.Add(sfsUnitCallsign);

            Global.SFS.Send(new SetUserVariablesRequest(vars));

            GameManager.main.StartSimulation();
        }

        if (cmd == SFSCommands.MOVE_TO_LOCATION)
        {
            // Each array item is turned into a scene and loaded in turn. After the loop, scene
            // holds the last item, and that item is the one matched against locations below.
            ISFSData scene = null;
            string[] Array = responseParams.GetKeys();
            SFSArray array = (SFSArray)responseParams.GetSFSArray(Array[0]);
            foreach (SFSObject item in array)
            {
                scene = new SFSScene(item.GetInt(SFSVariables.LOCATION_ID), item.GetUtfString(SFSVariables.FILENAME), item.GetInt(SFSVariables.FORWARD), item.GetInt(SFSVariables.BACKWARD), item.GetInt(SFSVariables.LEFT), item.GetInt(SFSVariables.RIGHT), item.GetInt(SFSVariables.UP), item.GetInt(SFSVariables.DOWN), item.GetInt(SFSVariables.DIR_7), item.GetInt(SFSVariables.DIR_8), item.GetInt(SFSVariables.DIR_9), item.GetInt(SFSVariables.DIR_10), item.GetInt(SFSVariables.DIR_11), item.GetInt(SFSVariables.DIR_12));

                SimulationManager.main.LoadSimScene(scene.SFSScene());
            }

                // Finds the location whose id equals the loaded scene's id and sets the unit's
                // location by shortName. The SCBA toggle fires only when scbaToggle differs from
                // previousSCBAID: moving from a location with scbaToggle 1 to another with 1 fires
                // nothing, while moving on to one with 0 fires once.
                if (SimulationManager.main.locations != null)
            {
                foreach (var location in SimulationManager.main.locations)
                {

                    if (location.SFSLocation().id == scene.SFSScene().id)
                    {
                        SimulationManager.main.SetUnitLocation(location.SFSLocation().shortName);
                        if (location.SFSLocation().scbaToggle != SimulationManager.main.previousSCBAID)
                        {
                            SimulationManager.main.previousSCBAID = location.SFSLocation().scbaToggle;
                            UI_ButtonHelper.main.OnToggleSCBAClicked(location.SFSLocation().scbaToggle);


                        }

                        break;
                    }
                }
            }

            // madeFireUpdates only becomes true in the OVERLAY branch, which does not run for this
            // cmd. So a move always clears overlays and asks for the active list.
            if (!madeFireUpdates)
            {
                SimulationManager.main.ClearOverlays();
                main.SFSRequest_OverlayListActive();
            }


        }

        if (cmd == SFSCommands.SITUATION_LIST)
        {
            List<ISFSData> situations = new List<ISFSData>();
            responseParams.GetInt(SFSVariables.SITU_LEVEL_ID);
            // The current level is wrapped in an SFSSituation with the text "null" in both
            // descriptions; only its id carries data.
            SFSSituation curSitu = new SFSSituation(responseParams.GetInt(SFSVariables.SITU_LEVEL_ID), "null", "null");
            SFSArray array = (SFSArray)responseParams.GetSFSArray("results");
            foreach (SFSObject item in array)
            {
                SFSSituation situ = new SFSSituation(item.GetInt(SFSVariables.SITU_LEVEL_ID), item.GetUtfString(SFSVariables.SITU_DESC_SHORT), item.GetUtfString(SFSVariables.SITU_DESC_LONG));
                situations.Add(situ);
            }
            FireMenuManager fmm = FindObjectOfType<FireMenuManager>();
            fmm?.SetSituationLevels(curSitu, situations);
        }

        if (cmd == SFSCommands.LOCATION_LIST)
        {
            List<ISFSData> locations = new List<ISFSData>();

            SFSArray array = (SFSArray)responseParams.GetSFSArray("results");
            foreach (SFSObject item in array)
            {
                // A missing SCBA_TOGGLE field only logs an error; the location is still built from
                // the item.
                if(! item.ContainsKey(SFSVariables.SCBA_TOGGLE) )
                {
                    Debug.LogError("Missing Field");
                }



                SFSLocation location = new SFSLocation(item.GetInt(SFSVariables.LOCATION), item.GetUtfString(SFSVariables.LOCATION_SHORT), item.GetUtfString(SFSVariables.LOCATION_LONG), item.GetInt(SFSVariables.SCBA_TOGGLE));
                locations.Add(location);
            }
            // The same list instance is handed to all three managers.
            SimulationManager.main.SetLocations(locations);
            FireMenuManager.main.SetLocations(locations);
            PlayerMenuManager.main.SetLocations(locations);
            
        }


        // A REMOVE reply deletes only the named overlay. Any other sub-command clears all overlays
        // first, and the results array then rebuilds them.
        if (cmd == SFSCommands.OVERLAY)
        {
            madeFireUpdates = true;
            List<int> newLocationPlayers = new List<int>();
            SFSArray array = (SFSArray)responseParams.GetSFSArray("results");
            
            if (responseParams.GetUtfString(SFSVariables.OVERLAY_SUB) == SFSCommands.OVERLAY_REMOVE)
            {
                // The magnet comes out of locOverlaysInScene, and the player overlay with the same
                // instanceId comes out of plyOverlaysInScene. The break right after Remove
                // matters: continuing a foreach over a list just modified would throw.
                UI_MagnetControls overlayMagnet = SimulationManager.main.GetOverlayByID(responseParams.GetInt(SFSVariables.OVERLAY_ID));
                
                if (overlayMagnet != null)
                {
                    SimulationManager.main.locOverlaysInScene.Remove(overlayMagnet);
                    foreach (SFSOverlay oOverlay in SimulationManager.main.plyOverlaysInScene)
                    {
                        if (oOverlay.instanceId == overlayMagnet.data.instanceId)
                        {
                            SimulationManager.main.plyOverlaysInScene.Remove(oOverlay);
                            break;
                        }
                    }
                   
                    Destroy(overlayMagnet.gameObject);
                }

               
            }
            else
            {
                SimulationManager.main.ClearOverlays();
            }
            

            
            if (array != null && array.Size() > 0)
            {
                // Reset before the loop, so it ends up holding the last overlay in this batch
                // whose vectorB.x matches the local user's id, or null if none does.
                UI_ButtonHelper.main.cachedPlayerOverlay = null;

                foreach (SFSObject item in array)
                {
                    // The p and o arrays are each read as three floats and turned into the two
                    // Vector3 values the overlay is built from.
                    SFSOverlay overlay = new SFSOverlay(item.GetInt("ii"), item.GetInt("oi"), item.GetUtfString("ot"), new Vector3(item.GetSFSArray("p").GetFloat(0), item.GetSFSArray("p").GetFloat(1), item.GetSFSArray("p").GetFloat(2)), new Vector3(item.GetSFSArray("o").GetFloat(0), item.GetSFSArray("o").GetFloat(1), item.GetSFSArray("o").GetFloat(2)));
                    UI_MagnetControls overlayMagnet = SimulationManager.main.GetOverlayByID(overlay.instanceId);

                    // No magnet exists yet for this instanceId. A "loc" overlay is removed from
                    // the player list and shown through SetOverlay; every other display type is
                    // kept as a player overlay.
                    if (overlayMagnet == null)

                    {
                        if(overlay.displayType == "loc")
                        {
                            foreach (SFSOverlay oOverlay in SimulationManager.main.plyOverlaysInScene)
                            {
                                if (oOverlay.instanceId == overlay.instanceId)
                                {
                                    SimulationManager.main.plyOverlaysInScene.Remove(oOverlay);
                                    break;
                                }
                            }
                            UI_ButtonHelper.main.SetOverlay(overlay);
                        }
                        else
                        {
                            // CACHE THE OVERLAY
                            
                            if(overlay.vectorB.x == main.thisUser.Id)
                            {
                                // The int id is promoted to float for the comparison, so a
                                // vectorB.x of 12.0 matches user id 12.
                                UI_ButtonHelper.main.cachedPlayerOverlay = overlay;
                            }
                            // Overlays with typeId 1107 are shown through SetOverlay as well as
                            // being kept in the player list.
                            if(overlay.typeId == 1107)
                            {
                                UI_ButtonHelper.main.SetOverlay(overlay);
                            }


                            // Upsert by instanceId: an existing entry is replaced in place,
                            // otherwise the overlay is appended. The list therefore gains no
                            // second entry for an instanceId it already holds.
                            bool found = false;
                            int index = -1;
                            for(int ii = 0; ii < SimulationManager.main.plyOverlaysInScene.Count; ii++)
                            {
                                if(SimulationManager.main.plyOverlaysInScene[ii].instanceId == overlay.instanceId)
                                {
                                    index = ii;
                                    found = true;
                                    break;
                                }
                            }
                            if(found == false)
                            {
                                SimulationManager.main.plyOverlaysInScene.Add(overlay);
                            }
                            else
                            {
                                SimulationManager.main.plyOverlaysInScene[index] = overlay;
                            }
                            
                        }

                        

                    }
                    else
                    {
                        // A magnet already exists. If the overlay is now a "ply" overlay with a
                        // typeId other than 1107, the magnet is destroyed and the data moves into
                        // the player list. Otherwise the existing magnet is re-initialised with
                        // the new data.
                        if(overlay.displayType == "ply" && overlay.typeId != 1107)
                        {
                            if (overlay.vectorB.x == main.thisUser.Id)
                            {
                                UI_ButtonHelper.main.cachedPlayerOverlay = overlay;
                            }


                            SimulationManager.main.locOverlaysInScene.Remove(overlayMagnet);
                            Destroy(overlayMagnet.gameObject);

                            bool found = false;
                            int index = -1;
                            for (int ii = 0; ii < SimulationManager.main.plyOverlaysInScene.Count; ii++)
                            {
                                if (SimulationManager.main.plyOverlaysInScene[ii].instanceId == overlay.instanceId)
                                {
                                    index = ii;
                                    found = true;
                                    break;
                                }
                            }
                            if (found == false)
                            {
                                SimulationManager.main.plyOverlaysInScene.Add(overlay);
                            }
                            else
                            {
                                SimulationManager.main.plyOverlaysInScene[index] = overlay;
                            }

                        }
                        else
                        {
                            overlayMagnet.Init(overlay);

                        }           
                    }

                }
            }

            // Copies playersAtLocation into a fresh list before passing it to the crew manager.
            foreach(int playerId in SimulationManager.main.playersAtLocation)
            {
                newLocationPlayers.Add(playerId);
            }

            SimulationManager.main.crewManager.SetCrewMembersAtLocation(newLocationPlayers);
            
        }

        if (cmd == SFSCommands.OVERLAY_LIST)
        {
            List<ISFSData> templates = new List<ISFSData>();
            SFSArray array = (SFSArray)responseParams.GetSFSArray("results");
            foreach (SFSObject item in array)
            {
                // Templates are built from the message id, name and filename fields of each item.
                SFSOverlay overlay = new SFSOverlay(item.GetInt("MessageID"), item.GetUtfString("Message_Name"), item.GetUtfString("Message_filename"));
                templates.Add(overlay);
            }
            SimulationManager.main.SetOverlayTemplates(templates);
        }

        if(cmd == SFSCommands.PREVIEW_FIRE_STATE)
        {
            List<ISFSData> states = new List<ISFSData>();

            SFSArray array = (SFSArray)responseParams.GetSFSArray("results");
            if (array != null)
            {
                foreach (SFSObject state in array)
                {

                    // CEILING_FIRE_ID is read as a long and cast to int.
                    SFSPreview prev = new SFSPreview(state.GetInt(SFSVariables.LOCATION), state.GetInt(SFSVariables.SITU_LEVEL_ID), (int)state.GetLong(SFSVariables.CEILING_FIRE_ID), state.GetUtfString(SFSVariables.FILENAME));

                    states.Add(prev);

                }
            }

            // A missing results array still produces a call, with an empty list.
            FireMenuManager fmm = FindObjectOfType<FireMenuManager>();
            fmm?.SetPreviewStates(states);
        }

        if (cmd == SFSCommands.PLAYER_LIST)
        {

            List<int> newLocationPlayers = new List<int>();

            SFSArray array = (SFSArray)responseParams.GetSFSArray("results");

            if (array != null)
            {
                foreach (SFSObject user in array)
                {
                    
                    // Player ids come from the SFS_ID field here, whereas MOVEMENT_NOTICE below
                    // reads OVERLAY_USER_ID.
                    newLocationPlayers.Add(user.GetInt(SFSVariables.SFS_ID));
                }
            }

            // The same ids go both to SimulationManager's cache and to the crew manager.
            SimulationManager.main.CachePlayersAtLocation(newLocationPlayers);
            SimulationManager.main.crewManager.SetCrewMembersAtLocation(newLocationPlayers);
            
        }
        
        if (cmd == SFSCommands.OVERLAY_ACTIVE_LIST)
        {
            List<ISFSData> overlays = new List<ISFSData>();
            SFSArray array = (SFSArray)responseParams.GetSFSArray("results");
            foreach (SFSObject item in array)
            {
                SFSOverlay overlay = new SFSOverlay(item.GetInt(SFSVariables.OVERLAY_ACTIVE_ID), item.GetUtfString(SFSVariables.OVERLAY_NAME), item.GetUtfString(SFSVariables.LOCATION_SHORT), item.GetUtfString(SFSVariables.OVERLAY_ACTIVE_TYPE));
                overlays.Add(overlay);
            }

            OverlayMenuManager omm = FindObjectOfType<OverlayMenuManager>();
            omm?.SetOverlayList(overlays);
            // The same overlay list also goes to SimulationManager.OnRemoveAllOverlaysResponse.
            SimulationManager.main.OnRemoveAllOverlaysResponse(overlays);
        }

        // Same handling as PLAYER_LIST, except that each player id is read from the
        // OVERLAY_USER_ID field.
        if (cmd == SFSCommands.MOVEMENT_NOTICE)
        {
            
            List<int> newLocationPlayers = new List<int>();

            SFSArray array = (SFSArray)responseParams.GetSFSArray("results");
            
            if (array != null)
            {
                
                foreach (SFSObject user in array)
                {
                    
                    newLocationPlayers.Add(user.GetInt(SFSVariables.OVERLAY_USER_ID));
                }
            }

            SimulationManager.main.CachePlayersAtLocation(newLocationPlayers);
            SimulationManager.main.crewManager.SetCrewMembersAtLocation(newLocationPlayers);

        }
        
        if(cmd == SFSCommands.SCBA)
        {
            SFSScba scba = new SFSScba((float)responseParams.GetDouble(SFSVariables.SCBA_VOLUME), (float)responseParams.GetDouble(SFSVariables.SCBA_PERCENTAGE), (float)responseParams.GetDouble(SFSVariables.SCBA_PRESSURE));
            // The mask state steps from 0 to 4 as the percentage falls: above 75 gives 0, between
            // 50 and 75 gives 1, between 35 and 50 gives 2, above 0 up to 35 gives 3, and 0 or
            // below gives 4. For example, 60 gives state 1.
            if ( (float)responseParams.GetDouble(SFSVariables.SCBA_PERCENTAGE) > 75.0f)
            {
                UI_ButtonHelper.main.scbaMask.SetState(0, false);
            }
            else if ((float)responseParams.GetDouble(SFSVariables.SCBA_PERCENTAGE) < 75.0f && (float)responseParams.GetDouble(SFSVariables.SCBA_PERCENTAGE) > 50.0f)
            {
                UI_ButtonHelper.main.scbaMask.SetState(1, false);
            }
            else if ((float)responseParams.GetDouble(SFSVariables.SCBA_PERCENTAGE) < 50.0f && (float)responseParams.GetDouble(SFSVariables.SCBA_PERCENTAGE) > 35.0f)
            {
                UI_ButtonHelper.main.scbaMask.SetState(2, false);
            }
            else if ((float)responseParams.GetDouble(SFSVariables.SCBA_PERCENTAGE) < 35.0f && (float)responseParams.GetDouble(SFSVariables.SCBA_PERCENTAGE) > 0.0f)
            {
                UI_ButtonHelper.main.scbaMask.SetState(3, false);
            }
            else if ((float)responseParams.GetDouble(SFSVariables.SCBA_PERCENTAGE) <= 0.0f)
            {
                UI_ButtonHelper.main.scbaMask.SetState(4, false);
            }
            
           
        }

        if(cmd == SFSCommands.PLAYER_LOCATIONS_LIST)
        {
            // The whole response object is handed to a static method on PlayerMenuManager.
            PlayerMenuManager.ReceivePlayerOptions((SFSObject)responseParams);
        }
    }

    /// <summary>
    /// Static, so it can be called without the singleton. Only "patient_to_hospital" is handled,
    /// and every other cmd is ignored. The patient is looked up by id, flagged as in hospital, and
    /// has renderers and colliders disabled across its whole transform hierarchy.
    /// </summary>
    public static void ProcessSubCommand(string cmd, SFSObject data)
    {
        if(cmd == "patient_to_hospital")
        {
            int patientId = data.GetInt("patient_id");
            int playerId = data.GetInt("player_id");
            int hospitalId = data.GetInt("hospital_Id");

            PatientBase patient = Simulation.GetPatientById(patientId);
            patient.IsInHospital = true;

            Global.TraverseHierarchy(patient.transform, Global.DisableRenderersAndColliders);
            
        }

    }
    #endregion
    #region Messages to Other Clients



    /// <summary>
    /// Ids are resolved to User objects through the client's user manager, and the message goes to
    /// those users in Global.SimulationRoom. The "msg" field selects the branch in
    /// SFSEvent_OnObjectMessageResponse on each receiving client.
    /// </summary>
    public void SFSMessage_AssignInjury(List<int> _playerIds)
    {
        SFSObject dataObject = new SFSObject();

        dataObject.PutUtfString("msg", SFSMessages.ASSIGN_INJURY);

        List<User> users = new List<User>();
        
        foreach(int id in _playerIds)
        {
            users.Add(main.SFS.UserManager.GetUserById(id));
        }

        Global.SendObjectMessageRequest(dataObject, Global.SimulationRoom, users);
    }

    /// <summary>
    /// Recipients are every player id SimulationManager lists at the current location, not a list
    /// the caller supplies. _playerId names the crew member whose hose changes.
    /// </summary>
    public void SFSMessage_ToggleHose(bool _toggle, int _playerId )
    {
        SFSObject dataObject = new SFSObject();

        dataObject.PutUtfString("msg", SFSMessages.TOGGLE_HOSE);
        dataObject.PutBool(SFSVariables.TOGGLE_HOSE, _toggle);
        dataObject.PutInt(SFSVariables.PLAYER_ID, _playerId);

        List<User> users = new List<User>();

        
        foreach(int playerId in SimulationManager.main.playersAtLocation)
        {
            users.Add(main.SFS.UserManager.GetUserById(playerId));
        }

        Global.SendObjectMessageRequest(dataObject, Global.SimulationRoom, users);

    }

    /// <summary>
    /// Each recipient reacts by sending its own SFSRequest_MoveToLocation with this location id.
    /// </summary>
    public void SFSMessage_MovePlayer(List<int> _playerIds, int _locationID)
    {
        SFSObject dataObject = new SFSObject();

        dataObject.PutUtfString("msg", SFSMessages.MOVE_PLAYER);
        dataObject.PutInt(SFSVariables.LOCATION_ID, _locationID);

        List<User> users = new List<User>();

        foreach (int id in _playerIds)
        {
            users.Add(main.SFS.UserManager.GetUserById(id));
        }

        Global.SendObjectMessageRequest(dataObject, Global.SimulationRoom, users);

    }

    public void SFSMessage_SendDirectMessage(List<int> _playerIds, string _content)
    {
        SFSObject dataObject = new SFSObject();

        dataObject.PutUtfString("msg", SFSMessages.DIRECT_MESSAGE);
        dataObject.PutUtfString(SFSVariables.MESSAGE, _content);

        List<User> users = new List<User>();

        foreach (int id in _playerIds)
        {
            users.Add(main.SFS.UserManager.GetUserById(id));
        }

        Global.SendObjectMessageRequest(dataObject, Global.SimulationRoom, users);

    }


    /// <summary>
    /// Goes to every user the client knows, not just a chosen list.
    /// </summary>
    public void SFSMessage_EndSimulation()
    {
        SFSObject dataObject = new SFSObject();

        dataObject.PutUtfString("msg", SFSMessages.END_SIMULATION);
        List<User> users = main.SFS.UserManager.GetUserList();


        Global.SendObjectMessageRequest(dataObject, Global.SimulationRoom, users);

    }




    #endregion
    #region Messages from Other Clients

    /// <summary>
    /// Dispatches on the "msg" string, and each receiving client acts locally. ASSIGN_INJURY
    /// converts the local player into a victim, TOGGLE_HOSE updates the named crew member,
    /// MOVE_PLAYER makes the receiver request its own move, DIRECT_MESSAGE shows the text, and
    /// END_SIMULATION ends the simulation.
    /// </summary>
    private void SFSEvent_OnObjectMessageResponse(BaseEvent e)
    {

        SFSObject dataObject = (SFSObject)e.Params["message"];

        string msg = dataObject.GetUtfString("msg");

        if (msg == SFSMessages.ASSIGN_INJURY)
        {
            SimulationManager.main.ConvertPlayerToVictim();
        }

        if (msg == SFSMessages.TOGGLE_HOSE)
        {
            SimulationManager.main.crewManager.ToggleFireHoseForCrewMember(dataObject.GetBool(SFSVariables.TOGGLE_HOSE), dataObject.GetInt(SFSVariables.PLAYER_ID));
        }

        if(msg == SFSMessages.MOVE_PLAYER)
        {
            main.SFSRequest_MoveToLocation(dataObject.GetInt(SFSVariables.LOCATION_ID));
        }

        if (msg == SFSMessages.DIRECT_MESSAGE)
        {
            UI_ButtonHelper.main.SetMessagePanel(dataObject.GetUtfString(SFSVariables.MESSAGE));
        }
        if (msg == SFSMessages.END_SIMULATION)
        {
            SimulationManager.main.EndSimulation();
        }
    }
    #endregion


}
