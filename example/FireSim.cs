// The fire-sim client's scenes, as the Unity editor's scene files would hold them: MainMenu (build
// index 7: MainMenuManager, GameManager, SFSManager and the login and simulation menus) and Faust
// (the simulation view, the 2D board with its menus, magnets and tools). Blank placeholders stand in
// for art. Settings point every host at this machine: the SFS host 127.0.0.1 and port SFS_PORT,
// the subscription URL at the subscription stand-in and the video server URL at loopback.
using System;
using System.Collections.Generic;
using System.Linq;
using RenderHeads.Media.AVProVideo;
using TMPro;
using UnityEngine;
using UnityEngine.StandIn;
using UnityEngine.UI;

public static partial class Scenes
{
    /// <summary>
    /// The scene number that Faust is registered under in RegisterFireSim.
    /// </summary>
    public const int Faust = 12;

    // Setting: the video server's URL (the subscription check's is the stand-in's).
    public static string VideoServerUrl = "http://127.0.0.1:8080/";

    /// <summary>
    /// Passes BuildMainMenu and BuildFaust as delegates, not their results, so registering creates
    /// no objects; a scene's objects are made only when its builder is invoked.
    /// </summary>
    static partial void RegisterFireSim()
    {
        Host.RegisterScene(FireSimMainMenu, "MainMenu", BuildMainMenu);
        Host.RegisterScene(Faust, "Faust", BuildFaust);
    }

    static void BuildMainMenu()
    {
        var core = new GameObject("GameManager");
        var game = core.AddComponent<GameManager>();
        game.loginConfig = new GameManager.LoginConfigData { subscriptionUrl = Subscription.Url, loginAuthorizationToken = "" };
        // VideoServerUrl is read here, at build time, so changing the static field later affects
        // only scenes built after the change.
        game.serverConfig = new GameManager.ServerConfigData { videoServerUrl = VideoServerUrl, videoBucketPath = "sims/faust3/", videoAuthorizationToken = "" };
        game.useLegacyConfig = false;
        // Each build makes four new option prefabs, in the order simulation, unit, overlay,
        // player.
        game.prefabBank = new List<GameObject> { SimulationOption(), UnitOption(), OverlayOption(), PlayerOption() };
        var sfs = core.AddComponent<SFSManager>();
        sfs.host = "127.0.0.1";
        // Falls back to 9933 when SFS_PORT is unset. A value that isn't an integer makes int.Parse
        // throw FormatException, and the build stops there.
        sfs.defaultTcpPort = int.Parse(Environment.GetEnvironmentVariable("SFS_PORT") ?? "9933");
        sfs.zone = "NIMSPro3.2";

        // A null parent puts the MainMenuManager at the top of the scene, and every later menu
        // object hangs below it.
        var menu = Node<MainMenuManager>("MainMenu", null);
        menu.loginMenu = Node("LoginMenu", menu.transform);
        var login = Node("LoginContent", menu.loginMenu.transform).transform;
        Text("Title", login, "NIMS Fire Sim");
        menu.userField = Node<TMP_InputField>("Username", login);
        // Each input field is followed by its error group; the groups are handed to the manager by
        // the Set call at the end.
        var userError = Group("UsernameError", login, false, "Enter your username");
        menu.passwordField = Node<TMP_InputField>("Password", login);
        var passwordError = Group("PasswordError", login, false, "Enter your password");
        menu.codeField = Node<TMP_InputField>("SubscriptionCode", login);
        var codeError = Group("SubscriptionCodeError", login, false, "Check your subscription code");
        var loginError = Node<TextMeshProUGUI>("LoginError", login, false);
        Btn("LoginButton", login, "Log in", menu.OnLogin);
        // The loading group sits beside LoginContent under the login menu, not inside it.
        var loading = Group("LoadingContent", menu.loginMenu.transform, false, "Connecting...");
        menu.simulationMenu = Group("SimulationMenu", menu.transform, false, "Select a simulation");
        Node<VerticalLayoutGroup>("SimulationList", menu.simulationMenu.transform);
        var versionError = Group("VersionError", menu.transform, false, "A newer version is available");
        // Field names are passed as strings paired with values, so the compiler won't catch a
        // renamed or misspelt manager field; the names stand exactly as the manager spells them.
        Set(menu, "loginContent", login.gameObject, "loadingContent", loading, "loadingPrecentageText", Text("Percentage", loading.transform),
            "userErrorContent", userError, "passwordErrorContent", passwordError, "subscriptionCodeErrorContent", codeError,
            "loginErrorContent", loginError, "versionErrorContent", versionError);
    }

    static GameObject SimulationOption()
    {
        var p = Host.Prefab("SimulationOption");
        var h = p.AddComponent<SimulationRoomOptionHandler>();
        h.text = Text("Name", p.transform);
        // Option prefabs are copied with Instantiate, which carries serialized listeners but not
        // ones added with AddListener, so their buttons get persistent listeners. A scene button
        // such as LoginButton instead has its handler passed straight to Btn.
        Host.AddPersistentListener(p.AddComponent<Button>().onClick, h.OnButtonClicked);
        return p;
    }

    static GameObject UnitOption()
    {
        var p = Host.Prefab("UnitOption");
        // Set hands back the component it was given, so h is the UnitOptionHandler whose
        // OnButtonClicked the button calls.
        var h = Set(p.AddComponent<UnitOptionHandler>(), "title", Text("Title", p.transform), "id", Text("Id", p.transform));
        Host.AddPersistentListener(p.AddComponent<Button>().onClick, h.OnButtonClicked);
        return p;
    }

    static GameObject OverlayOption()
    {
        var p = Host.Prefab("OverlayOption");
        var h = p.AddComponent<OverlayOptionHandler>();
        Set(h, "instanceText", Text("Instance", p.transform), "typeText", Text("Type", p.transform), "displayText", Text("Display", p.transform),
            "typeDisplayText", Text("TypeDisplay", p.transform), "locationText", Text("Location", p.transform));
        Host.AddPersistentListener(Btn("RemoveButton", p.transform, "Remove").onClick, h.OnRemove);
        return p;
    }

    static GameObject PlayerOption()
    {
        var p = Host.Prefab("PlayerOption");
        // Location is made before the handler because both LocationObject and the Name text under
        // it refer to it.
        var location = Node("Location", p.transform, false);
        var h = Set(p.AddComponent<PlayerOptionHandler>(), "selectedTab", Node<Image>("SelectedTab", p.transform, false), "playerText", Text("Unit", p.transform),
            "LocationObject", location, "LocationText", Text("Name", location.transform));
        Host.AddPersistentListener(p.AddComponent<Button>().onClick, h.OnButtonPressed);
        return p;
    }

    // Faust: the simulation view under "Simulation", the board and its menus under "UI".
    static void BuildFaust()
    {
        var view = Node<SimulationManager>("Simulation", null);
        var v = view.transform;
        // CrewManager shares the SimulationManager's object and is also linked through
        // view.crewManager below.
        var crew = view.gameObject.AddComponent<CrewManager>();
        var units = Group("UnitSelectionScreen", v, true, "Select your unit");
        Node<GridLayoutGroup>("UnitGrid", units.transform);
        var header = Node<LocationManager>("LocationHeader", v);
        var unitName = Text("PlayerUnitName", header.transform);
        Set(header, "BackgroundPanelNoLocation", Node("NoLocationPanel", header.transform), "BackgroundPanelLocation", Node("LocationPanel", header.transform),
            "playerLocation", Text("PlayerLocation", header.transform), "playerName", unitName);
        // These are screen coordinates. The player spawn at x 960 sits midway between the crew
        // spots at 600 and 1320, 360 to each side, and all three are at y 200.
        crew.playerSpawn = Spot("PlayerSpawn", v, 960, 200);
        crew.crewTransforms = new List<Transform> { Spot("CrewSpot (1)", v, 600, 200), Spot("CrewSpot (2)", v, 1320, 200) };
        // Two lists of two hoses each. All four are made with other set to true, which Hose stores
        // as isOtherHose.
        crew.fireHoses1 = new List<FireHose> { Hose("CrewHose1 (1)", v, true), Hose("CrewHose1 (2)", v, true) };
        crew.fireHoses2 = new List<FireHose> { Hose("CrewHose2 (1)", v, true), Hose("CrewHose2 (2)", v, true) };
        view.crewManager = crew;
        view.ceiling_fire_spawn = Spot("CeilingFireSpawn", v, 960, 900);
        // The two hose spawns at 700 and 1220 lie 260 to either side of x 960.
        view.hose_1_spawn = Spot("Hose1Spawn", v, 700, 150);
        view.hose_2_spawn = Spot("Hose2Spawn", v, 1220, 150);
        var video = Node<MediaPlayer>("SceneVideo", v);

        var ui = Node<Animator>("UI", null).transform;
        ui.gameObject.AddComponent<UI_AnimationController>();
        // helper is filled in step by step below, with mayday, admin, tool and magnet parts, as
        // each part it needs is made.
        var helper = ui.gameObject.AddComponent<UI_ButtonHelper>();
        Spot("_Canvas_MagnetBoard_", ui, 960, 540);
        var menus = Node<MenuOrganizer>("_Canvas_Menus_", ui);
        var carry = Node<UI_CarryingHelper>("CarryingHelper", ui);
        // CarryingHelper's button calls UseOrDropEquipment, and the details group under it goes to
        // UI_HoverDetails.
        Host.AddPersistentListener(carry.gameObject.AddComponent<Button>().onClick, carry.UseOrDropEquipment);
        var hover = carry.gameObject.AddComponent<UI_HoverDetails>();
        hover.detailsToShow = Group("CarryDetails", carry.transform, false, "Carrying");
        // Range(1, 7) yields 1 to 7, so the seven icons are named CarryIcon (1) to CarryIcon (7).
        Set(carry, "icons", Enumerable.Range(1, 7).Select(i => Node("CarryIcon (" + i + ")", carry.transform, false)).ToArray());

        var fire = Node<FireMenuManager>("MenuFire", menus.transform, false);
        var f = fire.transform;
        Set(fire, "situLevelDropdown", Node<TMP_Dropdown>("SituationLevel", f), "previewLocationDropdown", Node<TMP_Dropdown>("PreviewLocation", f),
            "ceilingFireToggle", Node<Toggle>("CeilingFire", f), "mediaPlayer", Node<MediaPlayer>("PreviewVideo", f),
            "displayUGUI", Node<DisplayUGUI>("PreviewDisplay", f), "loadingIcon", Node("LoadingIcon", f, false));
        // Buttons made inside the scene get their handler directly through Btn; Preview and Set
        // call the fire menu's handlers.
        Btn("Button_Preview", f, "Preview", fire.OnPreviewFireStatement);
        Btn("Button_SetFire", f, "Set", fire.OnSetButton);

        var players = Node<PlayerMenuManager>("MenuPlayers", menus.transform, false);
        var pl = players.transform;
        // The player list goes to MenuOrganizer, while the dropdowns, the message field and the
        // injury list go to PlayerMenuManager.
        menus.PlayerList = Node<VerticalLayoutGroup>("PlayerList", pl);
        Set(players, "locationDropdown", Node<TMP_Dropdown>("MoveLocation", pl), "injuryDropdown", Node<TMP_Dropdown>("PlayerInjury", pl),
            "inputField", Node<TMP_InputField>("PlayerMessage", pl), "playerInjuries", new List<string> { "Low air", "Trapped", "Injured" });
        Btn("Button_SelectAll", pl, "All", players.SelectAll);
        Btn("Button_SelectNone", pl, "None", players.SelectNone);
        Btn("Button_MovePlayer", pl, "Move", players.OnMovePlayer);
        Btn("Button_SendMessage", pl, "Send", players.OnSendMessage);
        // The mayday toggle and button live in the players menu but are stored on helper; the
        // button itself calls players.OnAssignInjury.
        helper.ConfirmUnitMaydayToggle = Node<Toggle>("Toggle_ConfirmMayday", pl);
        helper.MaydayButton = Btn("Button_Mayday", pl, "Mayday", players.OnAssignInjury);

        // Both victim menus share this one list instance, so a change to it at runtime shows in
        // both.
        var victimInjuries = new List<string> { "Unconscious", "Burned" };
        var overlays = Node<OverlayMenuManager>("MenuOverlays", menus.transform, false);
        menus.OverlayOptionsList = Node<VerticalLayoutGroup>("OverlayList", overlays.transform);
        // The overlay menu gets the victim fields through VictimMenu first, then its own helper
        // fields.
        VictimMenu(overlays, victimInjuries);
        Set(overlays, "buttonHelper", helper, "carryingHelper", carry);
        VictimMenu(Node<VictimMenuManager>("MenuVictims", menus.transform, false), victimInjuries);

        var admin = Node("_MenuAdminPivot_", ui);
        // These three admin buttons are made without a handler.
        Btn("MenuButtonAdmin", admin.transform, "Trainer");
        Btn("Button_AdminHose1", admin.transform, "Hose line 1");
        Btn("Button_AdminHose2", admin.transform, "Hose line 2");
        helper.EndSimulationToggle = Node<Toggle>("Toggle_EndSimulation", admin.transform);
        // End simulation has both a toggle and a button, both kept on helper; the button calls
        // helper.OnEndSimulationClicked.
        helper.EndSimButton = Btn("Button_EndSimulation", admin.transform, "End simulation", helper.OnEndSimulationClicked);
        Btn("MenuButtonBottom", ui, "Equipment");
        Btn("MenuButtonLeft", ui, "Navigation");
        // The order of ways fixes the ids: Forward 0, Back 1, Left 2, Right 3, Up 4, Down 5. The
        // six room buttons follow as ids 6 to 11 (5 + i for i from 1 to 6), twelve buttons in all.
        string[] ways = { "Forward", "Back", "Left", "Right", "Up", "Down" };
        var nav = Node("NavigationMenu", ui).transform;
        // Until the first move, Forward leads to the arrival point (location 1).
        var directions = ways.Select((w, i) => Direction("Button_" + w, nav, i, w, false))
            .Concat(Enumerable.Range(1, 6).Select(i => Direction("Button_Room (" + i + ")", nav, 5 + i, "Room " + i, true))).ToArray();
        var equipment = Node("EquipmentMenu", ui);
        // Five equipment buttons, Button_PikePole to Button_SCBA, made without handlers.
        foreach (string tool in new[] { "PikePole", "Ladder", "Hose1", "Hose2", "SCBA" }) Btn("Button_" + tool, equipment.transform, tool);
        // Btn is given a null label, and an Icon image is placed under the button it returns.
        Node<Image>("Icon", Btn("Button_PikePoleUse", ui, null).transform);
        Node<Image>("Icon", Btn("Button_SCBAToggle", ui, null).transform);
        var carrying = Node("Canvas_Carrying", ui).transform;
        // Four carry slots, CarryVictim (1) to CarryVictim (4).
        for (int i = 1; i <= 4; i++) Node("CarryVictim (" + i + ")", carrying, false);

        var mask = Node<SCBAMask>("SCBAMask", ui);
        // Four lights and four glows, paired by number, plus one colour each for off, red, yellow
        // and green.
        Set(mask, "lights", Enumerable.Range(1, 4).Select(i => Node<Image>("Light (" + i + ")", mask.transform)).ToArray(),
            "glows", Enumerable.Range(1, 4).Select(i => Node<Image>("Glow (" + i + ")", mask.transform)).ToArray(),
            "audioSource", mask.gameObject.AddComponent<AudioSource>(), "offColor", Color.black, "redColor", Color.red,
            "yellowColor", Color.yellow, "greenColor", Color.green);
        var task = Group("TimedTaskScreen", ui, false, "Please wait");
        var message = Group("MessageScreen", ui, false, "Message");
        helper.isAdmin = true;
        helper.toolFireHose1 = Hose("ToolFireHose1", ui, false).gameObject;
        helper.toolFireHose2 = Hose("ToolFireHose2", ui, false).gameObject;
        // The chained assignment gives both tool hoses the same angles; Vector3 is a struct, so
        // each transform gets its own copy.
        helper.toolFireHose1.transform.localEulerAngles = helper.toolFireHose2.transform.localEulerAngles = new Vector3(10f, 30f, 0f);
        // Each magnet's number goes into SFSOverlay.typeId; the four victim magnets also pass
        // poses = 2.
        helper.magnetCeilingFire = Magnet("MagnetCeilingFire", 1);
        helper.magnetCrewMember = Magnet("MagnetCrewMember", 1103);
        Set(helper, "timedTaskScreen", task, "countdownText", Text("Countdown", task.transform), "messageScreen", message,
            "messageContent", Text("Content", message.transform), "magnetPikePole", Magnet("MagnetPikePole", 300),
            "magnetLadder", Magnet("MagnetLadder", 1102), "magnetFireHose1", Magnet("MagnetFireHose1", 134), "magnetFireHose2", Magnet("MagnetFireHose2", 212),
            "magnetAdminFireHose1", Magnet("MagnetAdminFireHose1", 1104), "magnetAdminFireHose2", Magnet("MagnetAdminFireHose2", 1105),
            "magnetVictim1", Magnet("MagnetVictim1", 8, 2), "magnetVictim2", Magnet("MagnetVictim2", 9, 2), "magnetVictim3", Magnet("MagnetVictim3", 10, 2),
            "magnetVictim4", Magnet("MagnetVictim4", 6, 2), "magnetSCBA", Magnet("MagnetSCBA", 1107));

        // This last Set wires the view to objects made throughout the method, so it has to run
        // after all of them.
        Set(view, "simulation", SimulationManager.Simulation.LEGACY, "unitSelectionScreen", units, "victimScreen", Group("VictimScreen", v, false, "MAYDAY: you are down"),
            "movingScreen", Group("MovingScreen", v, false, "Moving..."), "videoErrorScreen", Group("VideoErrorScreen", v, false, "Video unavailable"),
            "directionButtons", directions, "adminMenu", admin, "equipmentMenu", equipment, "mediaPlayer", video,
            "displayUGUI", video.gameObject.AddComponent<DisplayUGUI>(), "playerUnitName", unitName);
    }

    /// <summary>
    /// Takes a MonoBehaviour so that both OverlayMenuManager and VictimMenuManager fit. Their own
    /// methods can't be reached through that type, so the add button and the dropdown call them by
    /// name with SendMessage. SendMessage looks on every component of the menu's object and, by
    /// default, logs an error if none has the method.
    /// </summary>
    static void VictimMenu(MonoBehaviour menu, List<string> victimInjuries)
    {
        var m = menu.transform;
        var victims = Node<TMP_Dropdown>("Victim", m);
        // AddOptions appends the four names to whatever options the dropdown already has.
        victims.AddOptions(new List<string> { "Mark", "Maria", "Gary", "Firefighter" });
        // victimInjuries is the caller's shared list, while fireFighterInjuries is a new list on
        // each call.
        Set(menu, "victimDropdown", victims, "injuryDropdown", Node<TMP_Dropdown>("Injury", m), "victimInjuries", victimInjuries,
            "fireFighterInjuries", new List<string> { "Low air", "Trapped" }, "addButton", Btn("Button_AddVictim", m, "Add",
            () => menu.SendMessage("OnAddVictim")));
        // Each change of the victim selection asks the menu to run CheckAvailableInjuries.
        victims.onValueChanged.AddListener(_ => menu.SendMessage("CheckAvailableInjuries"));
    }

    static DirectionButton Direction(string name, Transform parent, int id, string label, bool room)
    {
        var d = Node<DirectionButton>(name, parent);
        d.id = id;
        // Only id 0, Forward, gets sceneID 1; every other button gets 0.
        d.sceneID = id == 0 ? 1 : 0;
        var b = d.gameObject.AddComponent<Button>();
        // The assignment b.targetGraphic = image evaluates to the Image, so the button's target
        // graphic and the background field are the same Image.
        return Set(d, "isRoomButton", room, "button", b, "text", Text("Label", d.transform, label), "fill", Node<Image>("Fill", d.transform), "background", b.targetGraphic = d.gameObject.AddComponent<Image>());
    }

    static FireHose Hose(string name, Transform parent, bool other)
    {
        var hose = Node<FireHose>(name, parent, false);
        // The four crew hoses pass true here; the two tool hoses under the UI pass false.
        hose.isOtherHose = other;
        hose.isHoseActive = true;
        Node<ParticleSystem>("Spray", hose.transform);
        // Rotation limits run from -60 to 60 on Y and from -90 to 90 on X.
        return Set(hose, "fireHoseOn", Node("HoseOn", hose.transform), "fireHoseOff", Node("HoseOff", hose.transform),
            "clampYMin", -60f, "clampYMax", 60f, "clampXMin", -90f, "clampXMax", 90f);
    }

    // A magnet prefab for an overlay type: the tool with its controls and info panel; a victim's tool
    // holds its pose groups (one per injury), each with its pose images.
    static GameObject Magnet(string name, int typeId, int poses = 0)
    {
        var p = Host.Prefab(name);
        var m = p.AddComponent<UI_MagnetControls>();
        p.AddComponent<UI_Magnet>();
        p.AddComponent<AudioSource>();
        m.data = new SFSOverlay { typeId = typeId };
        m.magnetTool = Node("Tool", p.transform);
        // poses is both the number of groups and the number of images in each group. For example,
        // poses 2 gives Pose (0) and Pose (1), each with Image (0) and Image (1), four images in
        // all. poses 0 gives none and sets isVictim to false.
        for (int g = 0; g < poses; g++)
        {
            var group = Node("Pose (" + g + ")", m.magnetTool.transform);
            for (int i = 0; i < poses; i++) Node<Image>("Image (" + i + ")", group.transform, false);
        }
        Node<Animator>("Animation", p.transform);
        var controls = Node("Controls", p.transform);
        m.sliderRotator = Node<Slider>("Rotate", controls.transform);
        m.sliderScaler = Node<Slider>("Scale", controls.transform);
        m.sliderPos = Node<Slider>("Position", controls.transform);
        m.posObject = Node("Bottom", p.transform);
        // The confirm button is on a prefab, so it gets a persistent listener, as the option
        // buttons do.
        Host.AddPersistentListener(Btn("Button_Confirm", controls.transform, "Confirm").onClick, m.OnConfirmObject);
        var info = Node("HoverInfo", p.transform, false);
        // Range(0, 7) names the seven icons Icon (0) to Icon (6), counting from 0, unlike the
        // carry icons.
        return Set(m, "isVictim", poses > 0, "controlsPanel", controls, "infoPanel", info, "infoTitle", Text("Title", info.transform),
            "callsignText", Text("Callsign", p.transform), "pfxsystem", Node("Fire", p.transform, false),
            "iconImages", Enumerable.Range(0, 7).Select(i => Node("Icon (" + i + ")", p.transform, false)).ToList()).gameObject;
    }

    // A point placed on the screen.
    static Transform Spot(string name, Transform parent, float x, float y)
    {
        // Transform.position is in world space, so x and y land at those world coordinates
        // wherever the parent sits; z is 0.
        var t = Node(name, parent).transform;
        t.position = new Vector3(x, y, 0f);
        return t;
    }
}
