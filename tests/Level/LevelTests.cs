/*
 * Plays the triage client through LevelTest's menus into the level, with other SmartFox clients as
 * Peers acting as instructors or players, and checks what the level builds, shows and publishes.
 * Some tests change the game's database directly, renaming a table or inserting patient rows for
 * this test's simulation, and put it back in a finally block. Most checks step frames with Until
 * until the expected state appears.
 */
using System.Linq;
using Sfs2X.Core;
using Sfs2X.Entities.Data;
using TMPro;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

// The jobs from the program's start, and the rules they rest on.
public class LevelTests : LevelTest
{
    [Fact]
    public void The_level_loads_the_player_patients_tarp_and_placed_ied()
    {
        ToPlayerList();
        // The admin leaves before this client enters the level, yet the box must still show at (5,
        // 0, 8) from the px and pz of the room variable.
        using (var admin = Other("a"))
        {
            // An instructor placed a box IED in the simulation: room variable TestIEDs.
            admin.SetRoom("TestIEDs", Peer.Obj("Asset_0", Peer.Obj("name", "Box 1", "assetIndex", 2, "px", 5f, "pz", 8f)));
            Until(() => RoomVar("TestIEDs").ContainsKey("Asset_0"), "the IED placed");
        }
        IntoLevel("Start B");

        MyPlayer me = Global.MyPlayer;
        Assert.True(Near(new Vector3(10, 0, 0), me.transform.position));
        Assert.IsType<HUDScreen>(MyPlayer.screen);
        // The name plate text ends with a space after the player name.
        Assert.Equal("Rescue 1 ", me.Avatar.transform.Find("NamePlate(Clone)").GetComponent<TextMeshPro>().text);
        // The names are sorted so that the check does not depend on the order in which patients
        // load.
        Assert.Equal(new[] { "John Walker", "Ruth Elder" }, Global.Patient.Patients.Select(p => p.DialogName).OrderBy(n => n));
        Assert.StartsWith("simpleMan", Patient("John Walker").name);
        Assert.StartsWith("dep_oldWoman", Patient("Ruth Elder").name);
        Assert.True(Near(new Vector3(-3, 0, 5), Patient("Ruth Elder").transform.position));
        Assert.Equal("RED", Global.Tarps.Single().GetComponent<HelixColor>().TriageColor());
        Assert.True(Near(new Vector3(5, 0, 8), GameObject.Find("Box 1").transform.position));
    }

    [Fact]
    public void Own_state_is_published_and_other_players_appear_move_and_leave()
    {
        ToPlayerList();
        IntoLevel("Start B");
        var peer = Other("p");
        peer.InSim("Rescue 2", 2, 2, 2);
        // Global.Players holds the other players only, so the one peer makes the count 1.
        Until(() => Global.Players.Count == 1, "the other player shown");
        Player other = Global.Players[0];
        Assert.Equal("Rescue 2", other.PlayerName);
        Assert.NotNull(other.Avatar);

        peer.Set("px", 4.0, "pz", 3.0);
        Until(() => Near(other.transform.position, new Vector3(4, 0, 3)), "the other player moved");

        // The peer's client is not pumped by Host frames, so the loop calls ProcessEvents itself
        // before reading the variable.
        var me = peer.Sfs.UserManager.GetUserByName(User);
        Until(() => { peer.Sfs.ProcessEvents(); return me.GetVariable("in_sim")?.GetBoolValue() == true; }, "own state published");
        Assert.Equal("Rescue 1", me.GetVariable("name").GetStringValue());
        Assert.Equal(10.0, me.GetVariable("px").GetDoubleValue(), 3);

        peer.Dispose();
        // As a Unity Object, other compares equal to null once it is destroyed, so this waits for
        // the destruction as well as for the removal from the list.
        Until(() => Global.Players.Count == 0 && other == null, "the other player gone");
    }

    [Fact]
    public void Move_aim_select_and_click()
    {
        ToPlayerList();
        IntoLevel();
        using var peer = Other("p");
        peer.InSim("Rescue 2", 2, 0, 2);
        Until(() => Global.MyPlayer.playerSelected != null, "the player in the crosshair selected");
        Assert.True(Global.MyPlayer.playersPatientsDisplayScript.gameObject.activeSelf);

        Host.ClickMouse(0);
        Until(() => Core.actionMenuActive != null, "the action menu over the player");
        var join = Core.actionMenuActive.GetComponentInChildren<UIActionButtonNew>();
        // -0.3 moves the pointer onto the menu's button and +0.3 moves it off again; the axis goes
        // back to 0 before the click, so the click lands off the menu.
        Host.SetAxis("Mouse Y", -0.3f);
        Until(() => Core.clickableHighlighted == join && join.highlightGlowObject.activeSelf, "its button highlighted");
        Host.SetAxis("Mouse Y", 0.3f);
        Until(() => Core.clickableHighlighted == null && !join.highlightGlowObject.activeSelf, "the button left");
        Host.SetAxis("Mouse Y", 0);
        Host.ClickMouse(0);
        Until(() => Core.actionMenuActive == null, "the menu closed by a click off it");

        // Backwards and turning for 30 frames, half a second at the default step, must leave z
        // below -0.5 and yaw above 10 degrees.
        Host.SetAxis("Vertical", -1);
        Host.SetAxis("Mouse X", 1);
        Frames(30);
        Host.SetAxis("Vertical", 0);
        Host.SetAxis("Mouse X", 0);
        Assert.True(Global.MyPlayer.transform.position.z < -0.5f);
        Assert.True(Global.MyPlayer.transform.eulerAngles.y > 10f);
    }

    [Fact]
    public void Clock_sync_and_networked_object_motion()
    {
        // Zeroed first so that the Until below waits for a fresh value from the server, not one
        // left by an earlier test.
        TimeSynch.ServerTime = 0;
        ToPlayerList();
        IntoLevel();
        Until(() => TimeSynch.ServerTime > 0, "the server's time");
        // Synched time is server time plus half the round trip.
        Assert.Equal(TimeSynch.ServerTime + TimeSynch.ServerTripTime / 2, TimeSynch.SynchedTime);

        using var peer = Other("p");
        // Something pushes the crate (as an IED blast does) and starts its sync.
        var crate = GameObject.Find("Crate");
        var sync = crate.GetComponent<SFSObjSyncHandler>();
        // Moving the crate by hand and starting its sync must send the peer a "move" with id 1 and
        // x = 1.
        crate.transform.position = new Vector3(1, 0.5f, 6);
        sync.StartUpdatingTransform();
        ISFSObject move = peer.Wait(SFSEvent.EXTENSION_RESPONSE, "move").GetSFSArray("transformations").GetSFSObject(0);
        Assert.Equal(1, move.GetInt("id"));
        Assert.Equal(1f, move.GetSFSArray("position").GetFloat(0));
        Until(() => !sync.isUpdating, "the crate's sync stopped once it rests");

        // A first move from the other client that only turns it.
        var at = crate.transform.position;
        // Keeps the current position and sets only yaw 90, so any change seen comes from the
        // rotation.
        var turn = Peer.Obj("id", 1, "type", "obj", "position", Peer.Floats(at.x, at.y, at.z), "rotation", Peer.Floats(0, 90, 0));
        peer.Send("transform", "command", "move", "transform", turn);
        Until(() => Mathf.Abs(crate.transform.eulerAngles.y - 90) < 1, "the other client's turn applied");

        var t = Peer.Obj("id", 1, "type", "obj", "position", Peer.Floats(3, 0.5f, 6), "rotation", Peer.Floats(0, 90, 0));
        peer.Send("transform", "command", "move", "transform", t);
        Until(() => Near(crate.transform.position, new Vector3(3, 0.5f, 6)), "the other client's move applied");
    }

    [Fact]
    public void A_load_that_gets_an_error_reply_shows_it_and_the_level_still_loads()
    {
        // Renaming the table makes the server's injury load fail; the finally block renames it
        // back even if entering the level fails, because the database outlives the test.
        Sql("RENAME TABLE med_injuries TO med_injuries_off");
        try
        {
            ToPlayerList();
            IntoLevel();
        }
        finally
        {
            Sql("RENAME TABLE med_injuries_off TO med_injuries");
        }
        // Checked after the restore: the error shown on screen names the missing table.
        Until(() => Says("med_injuries"), "the server's error shown");
    }

    [Fact]
    public void A_patient_row_the_loader_cannot_use_is_left_out()
    {
        // Sim is derived from User, so this row belongs to the room that ToPlayerList creates;
        // with sex 'U' it is skipped, and the level still has its two patients.
        Sql("INSERT INTO patient (simulation, name, sex, age) VALUES (@p0, 'Pat Unknown', 'U', 40)", Sim);
        ToPlayerList();
        IntoLevel();
        Assert.Equal(2, Global.Patient.Patients.Count);
    }

    [Fact]
    public void Patients_added_later_get_their_own_details_and_from_60_the_elderly_model()
    {
        ToPlayerList();
        IntoLevel();
        using var peer = Other("p");
        peer.InSim("Rescue 2", 2, 8, 0);
        int id = Sql("INSERT INTO patient (simulation, name, sex, age, pos_x, pos_z) VALUES (@p0, 'Walter Old', 'M', 70, 6, 6)", Sim);
        int next = Sql("INSERT INTO patient (simulation, name, sex, age, pos_x, pos_z) VALUES (@p0, 'Nina New', 'F', 30, 7, 6)", Sim);
        // Both announced before either is loaded.
        peer.Send("message", "msg", "new_patient", "id", id);
        // Both announcements are pending at once, and each patient must still end up with its own
        // age.
        peer.Send("message", "msg", "new_patient", "id", next);
        // The second patient is awaited first, the reverse of the order in which they were
        // announced.
        Until(() => (Global.Patient.GetPatientById(next) as SimplePatient)?.infoAge == 30, "the second patient's details");
        Until(() => ((SimplePatient)Global.Patient.GetPatientById(id)).infoAge == 70, "the first patient's details");
        Assert.StartsWith("dep_oldMan", Global.Patient.GetPatientById(id).name);
    }

    [Fact]
    public void A_player_who_stood_a_while_walks_off_a_ledge_and_falls_from_rest()
    {
        ToPlayerList();
        IntoLevel();
        Frames(180); // three seconds on the floor
        Me.transform.position = new Vector3(0, 0, -99.6f); // the floor ends at z = -100
        Host.SetAxis("Vertical", -1);
        Until(() => Me.transform.position.y < -0.001f, "over the edge");
        Host.SetAxis("Vertical", 0);
        // Only just over the edge, y is still above -0.5, so the fall starts from rest and not
        // with speed gathered during the 180 frames of standing.
        Assert.True(Me.transform.position.y > -0.5f);
    }

    [Fact]
    public void Users_listed_after_one_not_in_the_simulation_still_appear()
    {
        ToPlayerList();
        using var menus = Other("a");
        // This user is in the room but not in the simulation, and is listed before the later one.
        menus.Set("in_sim", false, "name", "Rescue 2");
        using var later = Other("b");
        later.InSim("Rescue 3", 3, 2, 2);
        IntoLevel();
        Until(() => Global.Players.Count == 1, "the later user shown");
        // GuestName is the login name, the "b" prefix followed by User.
        Assert.Equal("b" + User, Global.Players[0].GuestName);
        Assert.True(Global.PlayersLoaded);
    }
}
