/*
 * Runs scene 0 of the triage client as a user would: it types into and clicks its GUI by label,
 * then steps frames with Until until the drawn text or Global's user, room and level fields match.
 * OtherClient and OtherSim open second connections that take a user name or make and fill a room.
 * Each failure fact checks the error text drawn for its case.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.StandIn;
using Xunit;

// The triage client's start and menus (scene 0), with the server side up.
public class MenuTests : LevelTest
{
    /// <summary>
    /// The enum's number doubles as a build index, so METRA must equal the level scene's index for
    /// this to hold.
    /// </summary>
    static bool LevelLoaded => SceneManager.GetActiveScene().buildIndex == (int)Global.LEVEL.METRA;

    // As a user clicks them: a new simulation, level Metra, player "Rescue 1", first avatar.
    void PlayToLevel()
    {
        ToPlayerList();
        Click("Rescue 1");
        Click("Select");
        Until(() => LevelLoaded, "the level load");
    }

    [Fact]
    public void ConnectAndLogIn_ReachesTheLobby()
    {
        // Unique keeps reruns on the long-lived server from colliding with a user name used
        // earlier.
        var user = Unique("j1");
        LogIn(user);
        Assert.Equal(user, Global.GuestName);
        Assert.Equal("The Lobby", Global.SimulationRoom.Name);
        Assert.True(Drawn("JOIN A SIMULATION"));
    }

    [Fact]
    public void NewSimulation_PicksALevelAndListsThePlayersCopiedFromTheTemplate()
    {
        ToPlayerList();
        // Only Rescue 4 is waited for; the other three are asserted at once, so they must already
        // be drawn by then.
        Until(() => Drawn("Rescue 4"), "the template's players");
        Assert.Equal(Sim, Global.SimulationRoom.Name);
        Assert.Equal((int)Global.LEVEL.METRA, Global.SimulationRoom.GetVariable("levelselect").GetIntValue());
        Assert.True(Drawn("Rescue 1") && Drawn("Rescue 2") && Drawn("Rescue 3"));
    }

    // Joining lists the simulation's players; "Residential_3D" reads them as "Residential 3D".
    [Fact]
    public void JoinAnExistingSimulation_ListsItsPlayers()
    {
        // OtherSim keeps an existing room, so the same name works on reruns; the level asserted
        // below comes from its levelselect variable.
        OtherSim("Residential_3D");
        LogIn(Unique("j2join"));
        Host.ClickGUI("Residential_3D");
        Until(() => Drawn("Rescue 1"), "the simulation's players");
        Assert.Equal("Residential_3D", Global.SimulationRoom.Name);
        Assert.Equal((int)Global.LEVEL.METRA, Global.LevelSelect);
    }

    [Fact]
    public void PlayerAndAvatar_SetTheUserVariablesAndLoadTheLevel()
    {
        PlayToLevel();
        // The user variables come from the server in later frames, so they are waited for; Rescue
        // 1 gives player_type 2.
        Until(() => Global.SFS.MySelf.GetVariable("player_type") != null, "the server's user variables");
        Assert.Equal("Rescue 1", Global.SFS.MySelf.GetVariable("name").GetStringValue());
        Assert.Equal(2, Global.SFS.MySelf.GetVariable("player_type").GetIntValue());
        Assert.Equal(0, Global.AvatarId);
    }

    [Fact]
    public void FastLogin_ListsTheRosterAndLogsInAsThePickedPerson()
    {
        OtherSim("trainer sim");
        // This is set only once the trainer sim room exists, so the roster can list it.
        Scenes.FastLogin = true;
        Until(() => Drawn("Roe, Rick\nRescue 2 | trainer sim"), "the roster");
        Host.ClickGUI("Roe, Rick\nRescue 2 | trainer sim");
        Until(() => Me != null && Me.InSimulation, "the player set up", 30f);
        Assert.True(Near(Me.transform.position, GameObject.Find("Staging").transform.position, 0.5f));
        // The guest name is 2, not the roster label, and the pick also sets avatar 3.
        Assert.Equal("2", Global.GuestName);
        Assert.Equal("trainer sim", Global.SimulationRoom.Name);
        Assert.Equal("Rescue 2", Global.PlayerName);
        Assert.Equal(3, Global.AvatarId); // PoliceSWAT
    }

    [Fact]
    public void PauseResume_ThenEndOfSessionExits()
    {
        ToPlayerList();
        IntoLevel();
        Host.PressKey(KeyCode.Escape);
        Until(() => Drawn("resume") && Drawn("exit"), "the exit screen");
        Assert.True(Global.MyPlayer.IsPaused);
        Host.ClickGUI("resume");
        Until(() => !Drawn("resume"), "the exit screen closed");
        Assert.False(Global.MyPlayer.IsPaused);

        Global.shotTooMuch = true; // as this player's convert_player sets it; MyPlayer logs out
        Until(() => Says("you are now a victim") && Drawn("exit"), "the end screen");
        Host.ClickGUI("exit");
        Until(() => Host.QuitRequested, "quit");
    }

    // A login refused (name in use) shows the reason and replaces the client (NIMSPro3.OnConnectionLost);
    // the new client, logged in, still notices a lost connection in the level.
    [Fact]
    public void ConnectionLostInTheLevel_AfterARefusedLogin_BackToSceneZeroWithTheError_ThenLogInAgain()
    {
        var user = Unique("dup");
        // The name is taken first on another connection, so the login is refused and its reason is
        // shown.
        OtherClient(user);
        Until(() => Drawn("Connect"), "the connect screen");
        Host.TypeGUI(0, user);
        Host.ClickGUI("Connect");
        Until(() => Says("Login Error: \nUser name '" + user + "' is already logged in"), "the login error");
        Host.ClickGUI("close");
        PlayToLevel();
        // Disconnecting the client inside the level must send it back to scene 0 with the error.
        Global.SFS.Disconnect();
        Until(() => SceneManager.GetActiveScene().buildIndex == 0 && Says("Connection Lost. Server may have shutdown."), "scene 0 with the error");
        Host.ClickGUI("close");
        Until(() => Drawn("Connect"), "the connect screen");
        // A fresh name is used because the refused one is still taken.
        LogIn(Unique("again"));
    }

    [Fact]
    public void RoomJoinError_FullSimulation_ShowsTheReason()
    {
        var room = Unique("full");
        // OtherSim's creator joins its own room, so a limit of one leaves no place for this
        // client.
        OtherSim(room, 1);
        LogIn(Unique("j2full"));
        Host.ClickGUI(room);
        Until(() => Says("Could not join " + room + ": \nThe room " + room + " is full"), "the join error");
    }

    [Fact]
    public void WrongServer_NothingListening_CouldNotConnect()
    {
        var configured = Environment.GetEnvironmentVariable("SFS_PORT");
        // Scene 0 reads SFS_PORT, so the variable points at a dead port for one frame. It is
        // restored in finally, even if the step throws, for later tests and for Port.
        Environment.SetEnvironmentVariable("SFS_PORT", FreePort().ToString());
        try { Host.Step(); }
        finally { Environment.SetEnvironmentVariable("SFS_PORT", configured); }
        Host.ClickGUI("Connect");
        Until(() => Says("Could not connect. Server may be unavailable."), "the connect error");
        Host.ClickGUI("close");
        Until(() => Drawn("Connect"), "the connect screen");
    }

    [Fact]
    public void DebugLogAndErrorPopup_KeepEarlierLines_F7TogglesTheLog()
    {
        Host.Step();
        Global.ShowError("first");
        // The second ShowError keeps the first, so both lines are drawn as one text joined by a
        // newline.
        Global.ShowError("second");
        Host.Step();
        Assert.True(Drawn("Debugging on start.") && Drawn("Setting Host: 127.0.0.1"));
        Assert.True(Drawn("first\nsecond"));
        // F7 hides the log, which the wait checks through the log's first line.
        Host.PressKey(KeyCode.F7);
        Until(() => !Drawn("Debugging on start."), "the log hidden");
    }
}
