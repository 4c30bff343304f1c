/*
 * Drives the fire-sim client through FireSimTest's helpers. Each fact fills fields, presses named
 * buttons or sets dropdowns and toggles, then steps frames with Until until the client's
 * singletons reach the expected state. The login facts read the form and its error objects. The
 * rest enter a simulation with StartAs or PickSimulation, move between locations, and check the
 * fetched videos by the placeholder text in _scene.mp4 and _preview.mp4 under Root.
 */
using System.IO;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.StandIn;
using UnityEngine.UI;
using Xunit;

// The fire-sim client's jobs. All but the subscription check's own begin behind the check.
public class FireSimTests : FireSimTest
{
    /// <summary>
    /// GameObject.Find sees only active objects, so a hidden or missing field throws here and fails
    /// the test at that step.
    /// </summary>
    static void Fill(string field, string text) => Active(field).GetComponent<TMP_InputField>().text = text;

    /// <summary>
    /// Setting value on the returned dropdown raises its onValueChanged, as a user's pick would.
    /// </summary>
    static TMP_Dropdown Dropdown(string name) => Active(name).GetComponent<TMP_Dropdown>();

    /// <summary>
    /// The refusal must come with its side effects: the code's error marker is active, no SFS
    /// connection is open, and useLegacyConfig is still false.
    /// </summary>
    [Fact]
    public void SubscriptionStandInRefusesTheCode()
    {
        Fill("Username", "Trainee");
        Fill("Password", "secret");
        Fill("SubscriptionCode", "ABC-123");
        Press("LoginButton");
        Until(() => Shows("ERROR: Subscription Code Invalid"), "refusal shown");
        Assert.True(Active("SubscriptionCodeError") != null && !Global.SFS.IsConnected && !GameManager.main.useLegacyConfig);
    }

    [Fact]
    public void MissingFieldsShowTheirErrors()
    {
        Fill("Username", "Trainee");
        // The errors are asserted right after the press, without stepping frames; UsernameError
        // stays inactive because that field was filled.
        Press("LoginButton");
        Assert.True(Shows("ERROR: Missing Login Info") && Active("UsernameError") == null && Active("PasswordError") != null && Active("SubscriptionCodeError") != null);
    }

    // A successful login is not reset by the 10 s timeout check.
    [Fact]
    public void LoginListsTheSimulationsAndStays()
    {
        // A unique name keeps the long-lived server from refusing the login as a name already
        // logged in.
        LogInBehindCheck(Unique("fs_j49"));
        Until(() => Find<SimulationRoomOptionHandler>()?.text.text == "Faust" && Active("LoginMenu") == null, "simulation list");
        float listed = Time.time;
        // Eleven seconds after the list appears passes the 10 s timeout check by one second and
        // stays inside Until's 15 s default.
        Until(() => Time.time > listed + 11f, "11 s later");
        Assert.False(Find<MainMenuManager>().loginMenu.transform.Find("LoginContent/LoginError").gameObject.activeSelf);
    }

    [Fact]
    public void LoginErrorBringsBackTheForm()
    {
        string name = Unique("fs_j49_twin");
        // The same name logged in first on another connection makes this client's login fail.
        OtherClient(name);
        LogInBehindCheck(name);
        Until(() => Active("LoginContent") != null && Active("LoadingContent") == null, "login form back");
        // With Time.time below 10, the form came back through the error path and not through the
        // timeout check.
        Assert.True(Time.time < 10f);
    }

    // Nothing listening on the SFS port: the failed connection brings the form back with its error.
    [Fact]
    public void ServerDownBringsBackTheForm()
    {
        // This is set before LogInBehindCheck runs Init; FreePort's listener is already stopped,
        // so nothing accepts the connection.
        SFSManager.main.defaultTcpPort = FreePort();
        LogInBehindCheck(Unique("fs_j49_down"));
        Until(() => Active("LoginContent") != null && Active("LoadingContent") == null, "login form back");
        Assert.True(Shows("ERROR: Could not connect. Server may be unavailable."));
    }

    [Fact]
    public void SimulationAndUnitChoiceStartsTheSimulation()
    {
        StartAs(Unique("fs_j50"), 1);
        Assert.True(Active("UnitSelectionScreen") == null && Active("_MenuAdminPivot_") == null && Shows("Engine 1"));
        Until(() => SFSManager.main.thisUser.GetVariable(SFSUserVariables.CALLSIGN)?.GetStringValue() == "E1", "callsign variable");
    }

    [Fact]
    public void UnitTakenByAnotherUserIsRefused()
    {
        PickSimulation(Unique("fs_j50_late"));
        using var first = Crew(Unique("fs_j50_first"), 2, "L1");
        Take(2);
        // RunUntil is called directly because the condition must never hold: it returns false
        // after the 2 s bound.
        Assert.False(Host.RunUntil(() => GameManager.main.isSimInProgress, 2f));
        // The unit list is still shown, so a free unit can be taken without picking the simulation
        // again.
        Take(1);
        Until(() => GameManager.main.isSimInProgress, "a free unit is granted");
    }

    // The moving screen is gone and the location's video (for the room's situation) has been fetched.
    static bool Playing(string video) =>
        Active("MovingScreen") == null && File.Exists(Path.Combine(Root, "_scene.mp4")) && Video("_scene.mp4").StartsWith(video);

    [Fact]
    public void DirectionButtonsMoveAndFetchTheLocationVideos()
    {
        StartAs(Unique("fs_j51"), 1);
        MoveTo("Forward", 1);
        // Playing uses StartsWith, so A matches either the A_smoke or the A_fire placeholder,
        // whichever the room's situation fetched.
        Until(() => Shows("A") && Active("EquipmentMenu") != null && !Active("Button_Back").GetComponent<Button>().enabled && Playing("A"), "at A with its video and the equipment menu");
        MoveTo("Forward", 2);
        Until(() => Playing("B"), "B's video playing");
        Assert.True(Shows("B") && Active("EquipmentMenu") == null && Active("SCBAMask") != null);
    }

    [Fact]
    public void TrainerMenus()
    {
        StartAs(Unique("fs_j52"), 3);
        var fire = FireMenuManager.main;
        Press("MenuButtonAdmin");
        Until(() => File.Exists(Path.Combine(Root, "_preview.mp4")) && Find<PlayerOptionHandler>() != null, "preview video, player rows");
        // Situation level "Fire"; reopened, the menu keeps the preview location (the trainer is nowhere yet).
        Dropdown("SituationLevel").value = 1;
        // Until compares references, so each wait ends only when the client assigns a new
        // previewStates object.
        var previews = fire.previewStates;
        Press("Button_SetFire");
        Until(() => fire.previewStates != previews, "previews after the set");
        Press("MenuButtonAdmin");
        // Pressed twice, the menu closes and reopens; the wait below is for the reopened menu's
        // refresh.
        Press("MenuButtonAdmin");
        previews = fire.previewStates;
        Until(() => fire.previewStates != previews, "menus refreshed");
        Assert.True(Dropdown("SituationLevel").value == 1 && Dropdown("PreviewLocation").value == 0);
        // Ceiling fire at A, placed at its spawn point.
        MoveTo("Forward", 1);
        Active("CeilingFire").GetComponent<Toggle>().isOn = true;
        Press("Button_SetFire");
        // Vector3 == allows a small tolerance, so the type 1 magnet only has to sit on the spawn
        // point's position.
        Until(() => Find<UI_MagnetControls>(m => m.data.typeId == 1 && m.transform.position == SimulationManager.main.ceiling_fire_spawn.position) != null, "ceiling fire");
        // Players: a message, a move.
        Find<PlayerOptionHandler>(p => p.data.user.IsItMe).OnButtonPressed();
        Fill("PlayerMessage", "Ventilate");
        Press("Button_SendMessage");
        Until(() => Shows("Ventilate"), "direct message");
        // Index 1 of MoveLocation leads to location id 2, B, as the wait below checks.
        Dropdown("MoveLocation").value = 1;
        Press("Button_MovePlayer");
        Until(() => SimulationManager.main.currentLocationId == 2, "moved to B");
        // Overlays: a victim placed, listed, removed.
        Press("Button_AddVictim");
        // One frame lets the new victim appear unconfirmed, with instanceId 0; confirming it gives
        // it a positive id.
        Host.Step();
        Find<UI_MagnetControls>(m => m.data.instanceId == 0).OnConfirmObject();
        Until(() => Find<UI_MagnetControls>(m => m.data.typeId == 8 && m.data.instanceId > 0) != null, "victim placed");
        int victim = Find<UI_MagnetControls>(m => m.data.typeId == 8).data.instanceId;
        Press("MenuButtonAdmin");
        Until(() => Find<OverlayOptionHandler>(o => o.data.instanceId == victim) != null, "victim listed");
        Find<OverlayOptionHandler>(o => o.data.instanceId == victim).OnRemove();
        Until(() => Find<UI_MagnetControls>(m => m.data.typeId == 8) == null, "victim removed");
    }

    [Fact]
    public void EquipmentScbaAndFireHose()
    {
        StartAs(Unique("fs_j53"), 1);
        MoveTo("Forward", 1);
        Press("Button_Ladder");
        // Type 1102 is the carried ladder; its instanceId is kept so the placed object can be
        // found afterwards.
        Until(() => UI_ButtonHelper.main.cachedPlayerOverlay?.typeId == 1102, "ladder carried");
        int ladder = UI_ButtonHelper.main.cachedPlayerOverlay.instanceId;
        Find<UI_CarryingHelper>().UseOrDropEquipment();
        Host.Step();
        Find<UI_MagnetControls>(m => m.data.instanceId == 0).OnConfirmObject();
        Until(() => Find<UI_MagnetControls>(m => m.data.instanceId == ladder) != null && Shows("E1's Ladder"), "ladder placed");
        // Hose 1 after its unloading delay: the right button sprays, the aim kept; then set down.
        Press("Button_Hose1");
        var hose = UI_ButtonHelper.main.toolFireHose1;
        Until(() => hose.activeSelf, "hose unloaded");
        // The button is held until spraying starts and the aim is checked, then released before
        // the hose is set down.
        Host.SetMouseButton(1, true);
        Until(() => hose.GetComponentInChildren<ParticleSystem>().isPlaying, "spraying");
        Assert.True(hose.transform.localEulerAngles == new Vector3(10f, 30f, 0f));
        Host.SetMouseButton(1, false);
        Find<UI_CarryingHelper>().UseOrDropEquipment();
        Until(() => Shows("E1's Hose"), "hose set down at A");
        // SCBA refill after its delay: the air lights read full.
        Press("Button_SCBA");
        // The refill screen must both appear and close before the mask's state and lights are
        // read.
        Until(() => Active("TimedTaskScreen") != null, "refilling");
        Until(() => Active("TimedTaskScreen") == null, "refilled");
        Assert.True(UI_ButtonHelper.main.scbaMask.currentStateId == 0 && UI_ButtonHelper.main.scbaMask.transform.Find("Light (4)").GetComponent<Image>().color == Color.green);
        // Pike pole, used where the mouse clicks.
        Press("Button_PikePole");
        Press("Button_PikePoleUse");
        // The pike pole (type 300) is expected at the raw click coordinates, the same Vector3
        // given to the mouse.
        Host.SetMousePosition(new Vector3(480f, 270f, 0f));
        Host.ClickMouse(0);
        Until(() => Find<UI_MagnetControls>(m => m.data.typeId == 300 && m.transform.position == new Vector3(480f, 270f, 0f)) != null, "pike pole placed");
    }

    // Worn at B (a location needing SCBA), the air runs down; taken off at A, 6 s later, it reads
    // below 75 %: one light goes out.
    [Fact]
    public void ScbaAirRunsDownWhileWorn()
    {
        StartAs(Unique("fs_j53_air"), 1);
        MoveTo("Forward", 1);
        MoveTo("Forward", 2);
        var mask = UI_ButtonHelper.main.scbaMask;
        Until(() => mask.currentStateId == 0, "mask on, full");
        // The condition never holds, so this only runs six seconds of frames; the false result is
        // ignored.
        Host.RunUntil(() => false, 6f);
        MoveTo("Back", 1);
        Until(() => mask.currentStateId == 1, "air below 75 %");
        Assert.True(mask.transform.Find("Light (4)").GetComponent<Image>().color == Color.black);
    }

    [Fact]
    public void CrewListAndEndOfSimulation()
    {
        StartAs(Unique("fs_j54"), 3);
        MoveTo("Forward", 1);
        var crew = SimulationManager.main.crewManager;
        using (var peer = Crew(Unique("fs_j54_peer"), 1, "E1"))
        {
            // The peer moves to location 1, where this player already is, so both of them appear
            // in the crew.
            peer.Send("fire", "command", "move", "moveTo", 1);
            Until(() => crew.crewInScene.Count == 2 && Shows("E1"), "crew: C1 and E1");
        }
        // Once the peer is disposed, the crew must drop back to this player alone.
        Until(() => crew.crewInScene.Count == 1, "E1 left");
        // The toggle comes before the button; ending must both request a quit and return to
        // MainMenu.
        Press("Toggle_EndSimulation");
        Press("Button_EndSimulation");
        Until(() => Host.QuitRequested && SceneManager.GetActiveScene().name == "MainMenu", "simulation ended");
    }
}
