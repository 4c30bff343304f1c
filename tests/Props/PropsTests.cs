/*
 * Drives the level through the test host: each test enters it with a chosen avatar and start
 * point, then simulates mouse, keys, axes and VR-hand touches and steps frames. Results are
 * checked in the scene, in the server's room variables (read with RoomVar) and in database tables.
 * A second client made by Other stands in for another player or instructor and sends extension
 * commands, object messages, room variables or user variables. Into has to come first in each
 * test, since the scene lookups and the peer's room all depend on the loaded level. Every wait
 * goes through Until with a label, so a timeout names the state that never came.
 */
using System.Linq;
using System.Reflection;
using Sfs2X.Entities.Data;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

// The jobs from the program's start (start point C, in front of the doors), and the rules they
// rest on. The server's admin list is a setting (SFS_ADMINS); tests that need the instructor set
// Global.Admin as an admin login would.
public class PropsTests : LevelTest
{
    // Into the level with the n-th avatar (3 armed, 4 spectator).
    void Into(int avatar = 0, bool admin = false, string start = "Start C")
    {
        ToPlayerList();
        // The admin flag is set before IntoLevel so it is already in place when the level is
        // entered, as after an admin login.
        if (admin) Global.Admin = 1;
        IntoLevel(start, avatar);
    }

    /// <summary>
    /// Reads a field by reflection, public or not; an unknown name makes GetField return null and
    /// the call throw, and a wrong T fails the cast.
    /// </summary>
    static T Field<T>(object o, string name) => (T)o.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(o);
    /// <summary>
    /// Unity's GameObject.Find returns only active objects and null otherwise, which the door and
    /// admin checks below rely on.
    /// </summary>
    static GameObject Find(string name) => GameObject.Find(name);

    // A VR hand touching the thing at that position (one physics step later).
    static void Touch(Vector3 at)
    {
        // Unity reports a contact only if one side has a Rigidbody; kinematic keeps physics from
        // pushing the hand around.
        var hand = new GameObject("Hand") { tag = "PlayerHand" };
        hand.AddComponent<Rigidbody>().isKinematic = true;
        hand.AddComponent<SphereCollider>().radius = 0.01f;
        hand.transform.position = at;
        Frames(3);
        // Destroy takes effect at the frame's end, so one more step is needed for the hand to be
        // gone before the caller goes on.
        Object.Destroy(hand);
        Host.Step();
    }

    void FirearmsOn(Peer peer, bool on)
    {
        // Only the firearms key of the current admin variable is changed, so the other admin
        // settings are sent back as they were; the wait ends when the client's flag is 1 for on or
        // 0 for off.
        var admin = RoomVar("admin");
        admin.PutBool("firearms", on);
        peer.SetRoom("admin", admin);
        Until(() => Global.firearmshot == (on ? 1 : 0), "firearms " + on);
    }

    [Fact]
    public void A_clicked_door_and_a_touched_handle_open_through_the_doors_variable()
    {
        Into();
        var office = Find("Door_Office").GetComponent<SimplifiedDoors>();
        // The click acts on the door the player looks at, so it waits for the start view to select
        // it.
        Until(() => Global.MyPlayer.doorSelected == office, "the door looked at");
        Host.ClickMouse(0);
        // ContainsKey guards GetBool until the server has written this door; the server state is
        // awaited before the local swing.
        Until(() => RoomVar("doors").ContainsKey("Door_Office") && RoomVar("doors").GetBool("Door_Office"), "the door opened on the server");
        Until(() => office.transform.localEulerAngles.y > 45, "the door swung");

        // The VR door is opened by touching its handle and is recorded under its own key.
        Touch(Find("Handle").transform.position);
        Until(() => RoomVar("doors").ContainsKey("VRDoorRoom_VR") && RoomVar("doors").GetBool("VRDoorRoom_VR"), "the VR door opened by its handle");
    }

    [Fact]
    public void Doors_take_their_state_from_the_doors_room_variable()
    {
        Into();
        using var peer = Other("p");
        // The doors command takes d, the door's name, and o, open; the local client has to follow
        // the room variable it produces.
        peer.Send("doors", "d", "Door_Sliding", "o", true);
        peer.Send("doors", "d", "RailDoor_1", "o", true);
        var panel = Find("Door_Sliding").transform.Find("Panel");
        Until(() => panel.localPosition.x > 0.9f, "the sliding door slid open");
        // The sliding door moves its panel and never rotates.
        Assert.Equal(Quaternion.identity, Find("Door_Sliding").transform.rotation);
        Until(() => !Find("RailDoor_1").transform.Find("OuterDoor").gameObject.activeSelf, "the railway door's leaves hidden");
    }

    [Fact]
    public void Door_sets_room_moves_and_slot_styles_by_touch_and_from_the_slots_variable()
    {
        Into();
        // Touching Mode4 picks the left single door-in setting: its door and wall show and the
        // double door is gone or inactive.
        Touch(Find("Mode4").transform.position);
        var group = Find("DoorGroup_1").GetComponent<DoorGroup>();
        Assert.Equal(DoorGroup.DoorSetting.LeftSingleDoorIn, group.CurrentSetting);
        Assert.True(Find("LeftDoorIn").activeSelf && Find("Wall2").activeSelf && Find("DoubleDoorIn") == null);

        // Z held while 2 is pressed makes the combination; Z is let go after one step so it counts
        // for that frame only.
        Host.SetKey(KeyCode.Z, true);
        Host.PressKey(KeyCode.Alpha2);
        Host.Step();
        Host.SetKey(KeyCode.Z, false);
        Until(() => Find("Room").transform.position == new Vector3(50, 0, 30), "the room moved to spot 2");

        // The style icons are instantiated copies, so the test waits for them before touching one.
        Until(() => Find("icon_door_glass(Clone)") != null, "the style icons");
        Touch(Find("icon_door_glass(Clone)").transform.position);
        var slot = Find("Slot_Door_1").GetComponent<DoorSlot>();
        Assert.Equal("door_glass", slot.CurrentObject.ObjectID);
        // The slots variable maps a slot's name to an object whose s is the style; ?. covers a
        // slot not yet written.
        Until(() => RoomVar("slots").GetSFSObject("Slot_Door_1")?.GetUtfString("s") == "door_glass", "the style sent");
        // The second entry of the option panel is option index 1.
        Touch(Find("OptionPanel_1").transform.Find("Viewport/Content").GetChild(1).position);
        Assert.Equal(1, slot.CurrentObject.CurrentOption);

        using var peer = Other("p");
        // Pairs: n is the slot's name, and the slot's data sits under that same name as an object
        // with s, the style, and o, the option.
        peer.Send("slots", "n", "Slot_Door_1", "Slot_Door_1", Peer.Obj("s", "door_wood", "o", 1));
        Until(() => slot.CurrentObject.ObjectID == "door_wood" && slot.CurrentObject.CurrentOption == 1, "the other client's style loaded");
    }

    [Fact]
    public void A_shot_hits_a_player_and_is_recorded_with_its_sound_direction()
    {
        // Avatar 3 is armed; the peer, id 2, stands at x 30, z 1.2 in front of start C, with
        // health 4 from InSim.
        Into(3);
        using var peer = Other("p");
        peer.InSim("Rescue 2", 2, 30, 1.2f);
        FirearmsOn(peer, true);
        Until(() => Global.MyPlayer.playerSelected != null, "the other player in the sights");
        Host.PressButton("Fire1");
        // The peer is the only other player, so it is Players[0]; one hit takes its health from 4
        // to 3.
        Until(() => Global.Players[0].CurrentHealth == 3, "the other player hurt");
        Until(() => Find("FrontSound").activeSelf, "the compass's front arrow");
        Until(() => Int("SELECT COUNT(*) FROM gunshots WHERE SimulationName = @p0 AND Victim_type = 'Player' AND Victim_id = 2", Sim) == 1, "the gunshot recorded");
    }

    [Fact]
    public void With_firearms_off_fire_only_raises_the_gun()
    {
        // Firearms are never switched on here, unlike in the test above.
        Into(3);
        using var peer = Other("p");
        peer.InSim("Rescue 2", 2, 30, 1.2f);
        Until(() => Global.MyPlayer.isArmed, "armed");
        Host.PressButton("Fire1");
        Frames(60);
        Assert.True(Global.MyPlayer.isAiming);
        // The ammo field stays at its full 30 because no shot was fired.
        Assert.Equal(30, Field<int>(Global.MyPlayer, "ammo"));
        Assert.Equal(0, Int("SELECT COUNT(*) FROM gunshots WHERE SimulationName = @p0", Sim));
    }

    [Fact]
    public void An_injured_player_is_rescued_as_a_patient_and_a_player_shot_down_and_converted_sees_the_end()
    {
        Into();
        using var peer = Other("p");
        peer.InSim("Rescue 2", 2, 30, 1.2f);
        // Health 3 of 4 marks the peer as injured, which offers Rescue in its action menu.
        peer.Set("currenthealth", 3);
        Until(() => Global.Players.Count == 1 && Global.Players[0].CurrentHealth == 3 && Global.MyPlayer.playerSelected != null, "the injured player in the sights");
        Host.ClickMouse(0);
        Until(() => Core.actionMenuActive != null, "the player's action menu");
        var menu = Core.actionMenuActive.gameObject;
        var rescue = menu.transform.Find("Rescue").GetComponent<UIActionButtonNew>();
        // A small downward mouse move takes the crosshair from the menu's centre to Rescue.
        Host.SetAxis("Mouse Y", -0.3f);
        Until(() => Core.clickableHighlighted == rescue, "Rescue highlighted");
        Host.SetAxis("Mouse Y", 0);
        Host.ClickMouse(0);
        Until(() => Global.Patient.Patients.Any(p => p.DialogName == "Rescue 2"), "the rescued player made a patient");
        Assert.False(Global.Players[0].gameObject.activeSelf);
        // Unity's == treats a destroyed object as null, so the menu's removal is checked this way
        // rather than with Assert.Null.
        Assert.True(menu == null);

        // Two ShotFired messages, each with this player as the one hit, bring CurHealth down to 2
        // and show the injured display.
        for (int i = 0; i < 2; i++) peer.Send("message", "msg", "ShotFired", "shooterName", "p" + User, "hittype", "success", "playershotid", Global.MyPlayer.Id, "patientshotid", 0);
        Until(() => Global.CurHealth == 2 && Global.MyPlayer.playerInjuredDisplay.activeSelf, "this player shot down");
        var at = Peer.Floats(0, 0, 0);
        // Converting this player into a patient of unit Rescue 1 at the origin ends its game with
        // the end screen.
        peer.Send("action_patient_panel", "command", "convert_player", "unit_name", "Rescue 1", "player_id", Global.MyPlayer.Id, "avatar_id", 0, "position", at, "rotation", at);
        Until(() => Says("Your wounds have become too severe"), "the end screen");
    }

    [Fact]
    public void The_paint_gun_colour_cycles_in_the_paint_room_and_reaches_the_other_players()
    {
        Into(3);
        var selector = Global.MyPlayer.Avatar.GetComponentInChildren<PaintSelector>();
        // The paint room switches the selector on only once the player is in it.
        Until(() => selector.enabled, "the paint room switched the selector on");
        using var peer = Other("p");
        Host.PressKey(KeyCode.RightControl);
        var me = peer.Sfs.UserManager.GetUserByName(User);
        // The peer has to process its own events to see the new variable; gclr holds an array
        // whose first entry is the colour, and its second float, green, is 0 for red.
        Until(() => { peer.Sfs.ProcessEvents(); return me.GetVariable("gclr")?.GetSFSArrayValue().GetSFSArray(0).GetFloat(1) == 0f; }, "red sent");

        // The same shape as gclr: an array holding one r, g, b array, here 0, 0, 1.
        var blue = new SFSArray();
        blue.AddSFSArray(Peer.Floats(0, 0, 1));
        peer.InSim("Rescue 2", 2, 20, 0, avatar: 3);
        Until(() => Global.Players.Count == 1, "the other player shown");
        peer.Set("gclr", blue);
        Until(() => Global.Players[0].GetComponentInChildren<P3D_Painter>()?.Brush.Color == Color.blue, "the other player's paint gun blue");
    }

    [Fact]
    public void The_admin_menu_sets_firearms_speed_invulnerability_god_view_and_recovers_a_lost_patient()
    {
        Into(0, true);
        Host.PressButton("Admin Menu Toggle");
        Until(() => Global.MyPlayer.adminMenu.activeSelf, "the admin menu");
        foreach (string b in new[] { "AdminFirearms", "AdminSpeed", "AdminInvulnerability", "AdminGodView" }) Press(b);
        Until(() => Global.firearmshot == 1 && Global.invulnerability == 1, "firearms and invulnerability on in the room");
        Assert.True(RoomVar("admin").GetBool("firearms"));
        Assert.True(Global.GodMode == 1 && Find("FirearmsOff") == null);
        Assert.True(Global.AdminSpeed == 0 && Find("SpeedOff") != null); // speed starts on: pressed, it goes off

        var lost = Patient("John Walker");
        // A patient 150 units below the ground stands for one that fell out of the level; the
        // recover button puts it back at the patient start point.
        lost.transform.position = new Vector3(0, -150, 0);
        Press("AdminRecoverPatients");
        Assert.Equal(Object.FindObjectOfType<PatientStartPoint>().transform.position, lost.transform.position);
        Press("AdminClose");
        Assert.False(Global.MyPlayer.adminMenu.activeSelf);
    }

    static int Injuries(string patient)
    {
        // patientsStatus holds one object per patient id, each with an injuries object; a missing
        // status or injuries counts as 0.
        var status = RoomVar("patientsStatus").GetSFSObject(Patient(patient).Id.ToString());
        return status?.GetSFSObject("injuries")?.GetKeys().Length ?? 0;
    }

    [Fact]
    public void An_admin_places_a_box_and_detonates_it_injuring_the_patients_in_sight()
    {
        Into(0, true, "Start A");
        Host.SetAxis("Mouse Y", -1);
        // Looking down puts the placed box near the player, between 1 and 5 units ahead.
        Until(() => Global.cam.transform.forward.y < -0.4f, "looking down");
        Host.SetAxis("Mouse Y", 0);
        Host.PressButton("Admin Menu Toggle");
        // Scenes.Press is retried until the button exists, i.e. until the menu is open.
        Until(() => Scenes.Press("AdminPlaceAsset"), "the admin menu");
        Press("Asset2");
        Until(() => Global.MyPlayer.iedController.IEDsInScene.Count == 1, "the box placed");
        var box = Global.MyPlayer.iedController.IEDsInScene[0].gameObject;
        Assert.True(box.transform.position.z > 1 && box.transform.position.z < 5);

        Host.PressButton("Admin Menu Toggle");
        Until(() => Scenes.Press("AdminManageIEDs"), "the admin menu");
        Assert.Equal("Box", Find("IED0").GetComponentInChildren<UnityEngine.UI.Text>().text);
        Press("IED0");
        Assert.Equal("Box", Find("IED name").GetComponent<TMPro.TextMeshProUGUI>().text);
        Press("ArmDetonate");
        // The blast hides the box's mesh and spawns the fragment blast, death and scorch copies;
        // only patients in sight gain injuries.
        Until(() => !box.transform.Find("Mesh").gameObject.activeSelf && Find("Blast_Frag(Clone)") != null, "the blast");
        Assert.True(Find("DeathClone").activeSelf && Find("ScorchClone").activeSelf);
        Until(() => Injuries("John Walker") > 0 && Injuries("Ruth Elder") > 0, "the patients in sight injured");
    }

    [Fact]
    public void An_IED_armed_as_a_trigger_detonates_when_a_player_walks_into_it()
    {
        Into();
        using var peer = Other("p");
        var box = Peer.Obj("name", "Asset_1", "assetIndex", 2, "px", 30f, "pz", -3f);
        var assets = Peer.Obj("Asset_0", box);
        var arm = Peer.Obj("isIED", true, "IEDObject", Peer.Obj("armType", (int)IED.ArmType.TRIGGER, "sootScale", 1f, "particleScale", 1f, "radius", 1f, "force", 1f));
        // A loaded client expects the next asset as Asset_<assets + 1> (the loader counts one missing).
        foreach (var (key, value) in new[] { ("Asset_1", box), ("Asset_2", arm) })
        {
            assets.PutSFSObject(key, value);
            peer.SetRoom("TestIEDs", assets);
            Until(() => RoomVar("TestIEDs").ContainsKey(key), key);
        }
        var mesh = Find("Asset_1").transform.Find("Mesh").gameObject;
        Until(() => Global.MyPlayer.iedController.IEDsInScene[0].isTriggerIED, "the trigger armed");
        // Ten frames without a player in its bounds must not set it off.
        Frames(10);
        Assert.True(mesh.activeSelf);

        // Walking backwards from start C takes the player toward the box at z -3.
        Host.SetAxis("Vertical", -1);
        Until(() => !mesh.activeSelf, "the IED set off by the player walking into it");
        Assert.Empty(Global.MyPlayer.iedController.IEDsInScene);

        // Out of its bounds and back in: it went off once.
        Host.SetAxis("Vertical", 1);
        Until(() => Me.transform.position.z > -1, "out of its bounds");
        Host.SetAxis("Vertical", -1);
        Until(() => Me.transform.position.z < -2.5f, "back in its bounds");
        Host.SetAxis("Vertical", 0);
        Frames(5);
        // Exactly one fragment blast exists after the player left and re-entered the trigger.
        Assert.Single(UnityEngine.Object.FindObjectsOfType<IEDExplosionHandler>(), h => h.name == "Blast_Frag(Clone)");
    }

    static SFSArray Vector(float x, float y, float z)
    {
        var a = new SFSArray();
        a.AddSFSArray(Peer.Floats(x, y, z));
        return a;
    }

    [Fact]
    public void The_hud_shows_the_unit_turns_the_compass_and_blinks_the_carried_counts_on_a_change()
    {
        Into(0, false, "Start A");
        var hud = Global.MyPlayer.hudScreen;
        Until(() => Find("UnitText").GetComponent<UnityEngine.UI.Text>().text == "Rescue 1", "the unit name");
        var heading = Find("Heading").transform;
        Host.SetAxis("Mouse X", 1);
        Until(() => heading.rotation != Quaternion.identity, "the compass turned with the player");
        Host.SetAxis("Mouse X", 0);

        // Adding to the carried patients changes the counts, which starts the blink.
        Global.MyPlayer.PlayerPatientInventory.Add(Patient("John Walker")); // as a pickup adds it
        // The blink shows as the colour going clear, then white again with the blink flag off.
        Until(() => Field<Color>(hud, "blinkColor") == Color.clear, "the counts blink");
        Until(() => Field<Color>(hud, "blinkColor") == Color.white && !Field<bool>(hud, "blink"), "the blink over");
        var arrow = Field<Rect>(hud, "dropArrowRect");
        // The drop arrow has to lie within the screen, with 40 pixels above its top.
        Assert.True(arrow.y - 40 > 0 && arrow.yMax <= Screen.height);
        Assert.Contains("0", Host.ScreenText); // the per-colour counts
    }

    [Fact]
    public void A_spectator_views_through_another_players_camera()
    {
        // Avatar 4 is a spectator, with a camera that follows another player.
        Into(4);
        Until(() => Global.MyPlayer.CameraSlave, "the spectator camera");
        using var peer = Other("p");
        peer.InSim("Rescue 2", 2, 20, 5);
        Until(() => Global.Players.Count == 1, "the other player shown");
        // cmp and cmr are the other player's camera position and rotation; the spectator's main
        // camera has to come within 0.1 of cmp.
        peer.Set("cmp", Vector(20, 1.6f, 5), "cmr", Vector(0, 90, 0));
        Until(() => Scenes.Press("ViewPlayer(Clone)"), "the other player's button");
        Until(() => Vector3.Distance(Camera.main.transform.position, new Vector3(20, 1.6f, 5)) < 0.1f, "the view from the other player's camera");
        // The label shows the peer's login, p followed by User.
        Assert.Equal("Viewing: p" + User, Find("Viewing").GetComponent<UnityEngine.UI.Text>().text);
    }

    [Fact]
    public void A_low_frame_rate_lowers_the_quality_and_waits_its_lowered_cool_down()
    {
        Into();
        // The level starts at quality level 5.
        Assert.Equal(5, QualitySettings.GetQualityLevel());
        // Fifty steps of 0.05 s are 2.5 s of game time at 20 fps, which lowers the quality by one
        // level.
        for (int i = 0; i < 50; i++) Host.Step(0.05f); // 20 fps, under the data file's 30
        Assert.Equal(4, QualitySettings.GetQualityLevel());
        for (int i = 0; i < 200; i++) Host.Step(0.05f); // past coolDownRaised (120), within coolDownLowered (300)
        Assert.Equal(4, QualitySettings.GetQualityLevel());
    }
}
