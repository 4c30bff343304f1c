/*
 * End-to-end checks of carrying, dropping, crew commands, flags, rescue, joining and the boards,
 * played through the host's mouse, keys and frames. Every test enters the level with ToPlayerList
 * and IntoLevel, acts through the helpers and waits with Until for the scene, and often the stored
 * rows, to show the result. The helpers stack: ClickAt aims with AimAt and then clicks, Command
 * opens the panel with M for PanelButton, and PickUp waits for the carry after ClickPickUp. Where
 * a second player is needed he comes from Other and is moved by setting his fields and sending
 * messages.
 */
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

// The jobs from the program's start, and the rules they rest on.
public class CarryTests : LevelTest
{
    // A casualty of this test's simulation, bleeding (Scalp cut) for that many minutes: about an
    // hour makes MedMath's triage GREEN (walking wounded), eight days RED, none WHITE (uninjured).
    int Casualty(string name, float x, float z, int minutes = 0, int line = 0, int slot = 0)
    {
        // The starting triage matches what the bleeding time gives for the values these tests
        // pass: 0 gives WHITE, 60 gives GREEN and 11520 (eight days of 1440 minutes) gives RED;
        // 1000 only separates them.
        string level = minutes == 0 ? "WHITE" : minutes < 1000 ? "GREEN" : "RED";
        int id = Sql("INSERT INTO patient (simulation, name, triage_level, sex, age, weight, pos_x, pos_z, line, slot) VALUES (@p0, @p1, @p2, 'M', 40, 80, @p3, @p4, @p5, @p6)", Sim, name, level, x, z, line, slot);
        // An uninjured casualty gets no injury row; otherwise the injury is dated that many
        // minutes back, so the bleeding has already lasted that long when the level loads.
        if (minutes > 0) Sql("INSERT INTO med_injuries (simulation, patient_id, inj_id, `timestamp`) VALUES (@p0, @p1, 1, NOW() - INTERVAL @p2 MINUTE)", Sim, id, minutes);
        return id;
    }

    static bool Carries(PatientBase p) => Me.PlayerPatientInventory.Contains(p);

    // Turns the view with the mouse axes until the crosshair has rested on the target a while.
    static void AimAt(Vector3 target, Func<bool> on = null)
    {
        // By default the target counts as aimed at when it lies within 1° of the camera's forward
        // direction.
        on ??= () => Vector3.Angle(Global.cam.transform.forward, target - Global.cam.transform.position) < 1f;
        int held = 0;
        Until(() =>
        {
            // The target in camera space: Atan2(x, z) is its angle to the side and Atan2(y, z) its
            // angle up or down.
            Vector3 l = Global.cam.transform.InverseTransformPoint(target);
            held = on() ? held + 1 : 0;
            // Axis input grows with the angle: 6° off gives 0.2, and 15° or more is clamped to
            // 0.5; it is zero while on target, so the view stops moving.
            Host.SetAxis("Mouse X", held > 0 ? 0 : Mathf.Clamp(Mathf.Atan2(l.x, l.z) * Mathf.Rad2Deg / 30f, -0.5f, 0.5f));
            Host.SetAxis("Mouse Y", held > 0 ? 0 : Mathf.Clamp(Mathf.Atan2(l.y, l.z) * Mathf.Rad2Deg / 30f, -0.5f, 0.5f));
            // Finishes after 21 checks in a row on target; a single check off target sets the
            // count back to 0.
            return held > 20;
        }, "aimed at " + target);
    }

    static void ClickAt(Vector3 target, Func<bool> on)
    {
        AimAt(target, on);
        Click();
    }

    // A click a frame after any other (the button is let go in between).
    static void Click()
    {
        Frames(2);
        Host.ClickMouse(0);
        Host.Step();
    }

    // M, then a click on the command panel's button of that label.
    static void Command(string label)
    {
        Host.PressKey(KeyCode.M);
        Until(() => Core.activeCommandPanel != null, "the command panel");
        PanelButton(label);
    }

    static void PanelButton(string label)
    {
        // Single throws unless exactly one button on the panel has this label.
        var button = Core.activeCommandPanel.GetComponentsInChildren<UIActionButtonNew>().Single(b => b.boundAction.displayName == label);
        // The click is sent only once the crosshair highlights this very button.
        ClickAt(button.transform.position, () => Core.clickableHighlighted == (IClickable)button);
        // The panel closing shows that the click was taken.
        Until(() => Core.activeCommandPanel == null, "the panel closed by " + label);
    }

    // Walks up to the patient, clicks her (her panel opens), steps before the panel and clicks its
    // Pick Up.
    static void ClickPickUp(PatientBase p)
    {
        Scenes.WalkTo(p.transform.position, 1.2f);
        ClickAt(p.transform.position + Vector3.up * 0.5f, () => Me.patientSelected == p);
        Until(() => p.activePatientPanel != null && p.activePatientPanel.gameObject.activeInHierarchy, p.DialogName + "'s panel");
        Transform panel = p.activePatientPanel.transform;
        Scenes.WalkTo(panel.position - panel.forward * 0.9f, 0.2f);
        // Find gives null if the panel has no Treatment/PickUp child, and GetComponent then
        // throws.
        var button = panel.Find("Treatment/PickUp").GetComponent<UIActionButtonNew>();
        ClickAt(button.transform.position, () => Core.clickableHighlighted == (IClickable)button);
    }

    /// <summary>
    /// ClickPickUp alone serves the tests where the pickup must be refused; this one also waits for
    /// the inventory to hold her.
    /// </summary>
    static void PickUp(PatientBase p)
    {
        ClickPickUp(p);
        Until(() => Carries(p), p.DialogName + " carried");
    }

    // Walks to (0, 0, z), facing +z.
    static void WalkOn(float z) => Scenes.WalkTo(new Vector3(0, 0, z), 0.3f);

    // Looks down at the ground in drop range (2-4 m) and clicks.
    static void ClickGround()
    {
        // The point 3 m ahead of the player is aimed at until the game reports the crosshair over
        // droppable ground.
        ClickAt(Me.transform.position + Me.transform.forward * 3, () => Me.IsDroppableArea);
    }

    [Fact]
    public void A_patient_picked_up_follows_the_player_and_is_dropped_where_he_looks()
    {
        int id = Casualty("Rita Red", 1, 3, 11520);
        ToPlayerList();
        IntoLevel();
        var rita = Patient("Rita Red");
        PickUp(rita);
        Assert.Contains("is now following you", Scenes.UIText());
        // The carrier is stored as the patient's player_id.
        Until(() => Int("SELECT player_id FROM patient WHERE id = @p0", id) == Me.Id, "the pickup stored");

        WalkOn(8);
        Until(() => Vector3.Distance(rita.transform.position, Me.transform.position) < 2.5f, "she followed");
        // The stored pos_z keeps up with her, within 0.5 m, while she is carried.
        Until(() => Math.Abs(Convert.ToDouble(Scalar("SELECT pos_z FROM patient WHERE id = @p0", id)) - rita.transform.position.z) < 0.5, "her place stored while carried");
        ClickGround();
        Until(() => !Carries(rita), "dropped");
        Assert.Contains("stopped following you", Scenes.UIText());
        Until(() => rita.PlayerId == 0, "she walked to the drop point", 20);
        Vector3 at = rita.transform.position;
        // At least 1.5 m ahead along the player's facing and under 4 m away, inside the 2-4 m drop
        // range.
        Assert.True(Vector3.Dot(at - Me.transform.position, Me.transform.forward) > 1.5f && Vector3.Distance(at, Me.transform.position) < 4, "dropped in front: " + at);
        Until(() => Int("SELECT player_id FROM patient WHERE id = @p0", id) == 0, "the drop stored");
        // Equal once both are rounded to one decimal place.
        Assert.Equal(at.z, Convert.ToDouble(Scalar("SELECT pos_z FROM patient WHERE id = @p0", id)), 1);
    }

    [Fact]
    public void A_drop_is_stored_on_a_machine_that_writes_decimal_commas()
    {
        int id = Casualty("Wanda White", 0, 4);
        ToPlayerList();
        IntoLevel();
        var wanda = Patient("Wanda White");
        PickUp(wanda);
        WalkOn(8);
        // The drop must store the same pos_z while the current culture writes 8.5 as 8,5.
        CultureInfo.CurrentCulture = new CultureInfo("de-DE");
        try
        {
            ClickGround();
            Until(() => !Carries(wanda) && wanda.PlayerId == 0, "dropped", 20);
            Until(() => Int("SELECT player_id FROM patient WHERE id = @p0", id) == 0, "the drop stored");
            Assert.Equal(wanda.transform.position.z, Convert.ToDouble(Scalar("SELECT pos_z FROM patient WHERE id = @p0", id)), 1);
        }
        finally
        {
            // Set back to the invariant culture, not to the one before, even if the drop fails.
            CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        }
    }

    [Fact]
    public void With_more_than_one_carried_the_drop_menu_drops_one_or_all()
    {
        // Only Wanda is inserted by this test; John Walker and Ruth Elder are looked up among the
        // level's patients too.
        Casualty("Wanda White", 0, 4);
        ToPlayerList();
        IntoLevel();
        var carried = new[] { "Wanda White", "John Walker", "Ruth Elder" }.Select(Patient).ToArray();
        foreach (var p in carried) PickUp(p);
        WalkOn(9);
        Frames(60);

        ClickGround();
        Until(() => Me.dropMenu.activeSelf && Me.IsPaused, "the drop menu");
        // The menu lists the carried patients in pickup order, by their dialog names.
        Assert.Equal(carried.Select(p => p.DialogName), Me.dropMenu.GetComponentsInChildren<DropID>().Select(d => d.text.text));
        // The second entry, so John is the one dropped.
        Press("DropPatient2");
        Until(() => !Carries(carried[1]) && !Me.dropMenu.activeSelf && !Me.IsPaused, "John dropped from the list");

        ClickGround();
        Until(() => Me.dropMenu.activeSelf, "the drop menu again");
        Press("DropAll");
        // DropAll empties the inventory and unpauses the game.
        Until(() => Me.PlayerPatientInventory.Count == 0 && !Me.IsPaused, "all dropped");
    }

    [Fact]
    public void Crew_commands_ribbon_line_up_call_and_pick_up_the_walking()
    {
        int id = Casualty("Gil Green", 2, 6, 60, 1);
        ToPlayerList();
        IntoLevel();
        var gil = Patient("Gil Green");
        var whites = new[] { "John Walker", "Ruth Elder" }.Select(Patient).ToArray();
        // The walking-wounded commands can find Gil only once his bleeding has made him GREEN.
        Until(() => gil.InstructorTriageLevel == "GREEN", "Gil's bleeding counted");

        Command("Ribbon Walking Wounded");
        Until(() => (string)Scalar("SELECT ribbon_color FROM patient WHERE id = @p0", id) == "GREEN", "the walking wounded ribboned");
        Command("Line Up");
        Until(() => gil.PlayerId == 0 && Vector3.Distance(gil.transform.position, GameObject.Find("Line [1] Slot [0]").transform.position) < 0.1f, "lined up", 20);
        Command("Pick Up Walking Wounded");
        // Only the walking wounded are picked up; the two uninjured stay behind.
        Until(() => Carries(gil) && !whites.Any(Carries), "the walking wounded following");
        Assert.Equal(Me.Id, Int("SELECT player_id FROM patient WHERE id = @p0", id));

        Vector3 spot = new Vector3(-3, 0, 2);
        // The shout calls to the spot in the crosshair; the uninjured must end within 1.5 m of it.
        AimAt(spot);
        Command("Shout");
        Until(() => whites.All(p => p.PlayerId == 0 && Vector3.Distance(p.transform.position, spot) < 1.5f), "the uninjured came to the call", 20);
        Command("Pick Up Uninjured");
        Until(() => whites.All(Carries), "the uninjured following");
    }

    [Fact]
    public void A_flag_thrown_from_the_command_panel_is_a_coloured_tarp_that_a_click_removes()
    {
        ToPlayerList();
        IntoLevel();
        AimAt(new Vector3(0, 0, 1.3f));
        Command("Yellow Flag");
        // One tarp is in the list before the throw, so the thrown one is the second entry.
        Until(() => Global.Tarps.Count == 2, "the tarp thrown");
        GameObject tarp = Global.Tarps[1];
        var color = tarp.GetComponent<HelixColor>();
        Assert.Equal("YELLOW", color.TriageColor());
        Assert.Equal(Color.yellow, tarp.GetComponent<Renderer>().material.color);
        // It lands within 0.1 m of the ground point aimed at.
        Assert.True(Vector3.Distance(new Vector3(0, 0, 1.3f), tarp.transform.position) < 0.1f);
        Assert.Equal("YELLOW", Scalar("SELECT color FROM tarp WHERE id = @p0", color.GetTarpID()));

        ClickAt(tarp.transform.position, () => Me.tarpSelected == tarp);
        Until(() => tarp == null && Global.Tarps.Count == 1, "the tarp removed");
        // Removing the tarp deletes its row as well.
        Assert.Null(Scalar("SELECT color FROM tarp WHERE id = @p0", color.GetTarpID()));
    }

    [Fact]
    public void The_menu_over_a_player_closes_for_the_command_panel_and_rescues_him()
    {
        ToPlayerList();
        IntoLevel();
        using var peer = Other("p");
        peer.InSim("Rescue 2", 2, 0, 1.5f);
        peer.Set("currenthealth", 3);
        // Waits until the peer's lowered health has reached this client.
        Until(() => Global.Players.Count == 1 && Global.Players[0].CurrentHealth == 3, "the injured player shown");
        Player other = Global.Players[0];
        Vector3 chest = other.transform.position + Vector3.up * 1.4f;

        ClickAt(chest, () => Me.playerSelected == other);
        Until(() => Core.actionMenuActive != null && Shows("Rescue"), "the menu over the player");
        // Opens the tag choices for Ruth Elder while the player's menu is still open.
        Core.ExecuteAction(null, Core.Action.ADD_TAG, Patient("Ruth Elder"));
        var tags = Core.actionMenuActive.canvasRoot.GetComponentsInChildren<UIActionButton>();
        Assert.Equal(new[] { "Minor", "Delayed", "Immediate", "Expectant", "No Tag" }, tags.Select(t => t.displayText.text));
        // Rows are 0.355 apart going down, so the fifth tag sits at -1.42.
        Assert.Equal(-0.355f * 4, tags[4].GetComponent<RectTransform>().anchoredPosition.y, 3);

        // The first M only closes the player's menu; a second M is needed for the command panel.
        Host.PressKey(KeyCode.M);
        Until(() => Core.actionMenuActive == null, "the menu closed by M");
        Assert.Null(Core.activeCommandPanel);
        Host.PressKey(KeyCode.M);
        Until(() => Core.activeCommandPanel != null, "the command panel on the next M");
        PanelButton("Close");

        ClickAt(chest, () => Me.playerSelected == other);
        Until(() => Core.actionMenuActive != null, "the menu again");
        var rescue = Core.actionMenuActive.GetComponentsInChildren<UIActionButtonNew>().Single(b => b.boundAction.displayName == "Rescue");
        ClickAt(rescue.transform.position, () => Core.clickableHighlighted == (IClickable)rescue && Me.playerSelected == other);
        // Rescue turns the player into a patient of his name and hides his player object.
        Until(() => Global.Patient.Patients.Any(p => p.DialogName == "Rescue 2") && !other.gameObject.activeSelf, "the player made a patient");
        Assert.Null(Core.actionMenuActive);
    }

    [Fact]
    public void J_or_the_menu_s_Join_follows_the_player_in_the_crosshair_until_J_again()
    {
        ToPlayerList();
        IntoLevel();
        using var peer = Other("p");
        peer.InSim("Rescue 2", 2, 0, 1.5f);
        Until(() => Global.Players.Count == 1, "the other player shown");
        Vector3 chest = Global.Players[0].transform.position + Vector3.up * 1.4f;
        AimAt(chest, () => Me.playerSelected != null);
        Host.PressKey(KeyCode.J);
        Until(() => Me.isJoined && Shows("Rescue 2"), "following, shown on the HUD");

        peer.Set("px", 6.0, "pz", 8.0);
        // Peer at (6, 8) and player at (6, 6.5): the 1.5 m gap behind him is kept.
        Until(() => Vector3.Distance(Me.transform.position, new Vector3(6, 0, 6.5f)) < 0.3f, "kept the offset behind him");
        Frames(2);
        Host.PressKey(KeyCode.J);
        Until(() => !Me.isJoined && !Me.GetComponent<PlayerFollow>().enabled, "left him");
        peer.Set("px", 6.0, "pz", 10.0);
        Frames(60);
        // No longer joined, the player stays put when the peer moves on to z 10.
        Assert.True(Vector3.Distance(Me.transform.position, new Vector3(6, 0, 6.5f)) < 0.3f);

        // Brings him back near the player so he can be clicked again.
        peer.Set("px", 6.0, "pz", 7.7);
        Until(() => Global.Players[0].transform.position.z < 7.8f, "he came back");
        ClickAt(Global.Players[0].transform.position + Vector3.up * 1.4f, () => Me.playerSelected != null);
        Until(() => Core.actionMenuActive != null && Shows("Join"), "his menu");
        var join = Core.actionMenuActive.GetComponentsInChildren<UIActionButtonNew>().Single(b => b.boundAction.displayName == "Join");
        ClickAt(join.transform.position, () => Core.clickableHighlighted == (IClickable)join && Me.playerSelected != null);
        // Join from the menu also closes the menu and turns on PlayerFollow.
        Until(() => Me.isJoined && Core.actionMenuActive == null && Me.GetComponent<PlayerFollow>().enabled, "following by the menu");
    }

    [Fact]
    public void The_boards_list_who_is_missing_from_the_line_and_who_is_in_the_witness_room()
    {
        Casualty("Gil Green", 2, 6, 60, 1, 0);
        Casualty("Lena Lined", 1, 12.65f, 60, 1, 1);
        // An uninjured casualty, expected on the witness room board.
        Casualty("Will Witness", -10, 0);
        ToPlayerList();
        IntoLevel();
        // The two boards stand at x -3 and x 3, 1.6 m up.
        ClickAt(new Vector3(-3, 1.6f, 0), () => Me.interactableSelected?.name == "Line Up Board");
        Until(() => Shows("Missing From Line 1") && Me.IsPaused, "the missing persons");
        Assert.Contains("Gil Green", Scenes.UIText());
        Assert.DoesNotContain("Lena Lined", Scenes.UIText());
        Click();
        Until(() => !Shows("Gil Green") && !Me.IsPaused, "the list hidden by a click");

        ClickAt(new Vector3(3, 1.6f, 0), () => Me.interactableSelected?.name == "Witness Room Board");
        Until(() => Shows("Will Witness") && Me.IsPaused, "the witnesses");
        Click();
        Until(() => !Shows("Will Witness") && !Me.IsPaused, "the witnesses hidden by a click");
    }

    [Fact]
    public void A_second_stretcher_patient_or_one_over_the_limit_is_not_picked_up()
    {
        Casualty("Rita Red", 1, 3, 11520);
        Casualty("Rob Red", -1, 3, 11520);
        ToPlayerList();
        IntoLevel();
        var reds = new[] { "Rita Red", "Rob Red" }.Select(Patient).ToArray();
        Until(() => reds.All(p => p.InstructorTriageLevel == "RED"), "their bleeding counted");
        PickUp(reds[0]);
        // The second RED is refused while the first is carried.
        ClickPickUp(reds[1]);
        // With the limit lowered to one, even a walking patient is over it.
        Global.maxPatientsPickup = 1;
        ClickPickUp(Patient("John Walker"));
        Frames(60);
        Assert.Equal(new[] { reds[0] }, Me.PlayerPatientInventory);
        Assert.Equal(0, reds[1].PlayerId);
    }

    [Fact]
    public void A_click_with_no_ground_in_drop_range_drops_at_the_last_ground_marked()
    {
        ToPlayerList();
        IntoLevel();
        var ruth = Patient("Ruth Elder");
        PickUp(ruth);
        WalkOn(8);
        Frames(60);
        Vector3 marked = new Vector3(3, 0, 8);
        // Held on ground in range until it is droppable, which leaves this point as the marker.
        AimAt(marked, () => Me.IsDroppableArea);
        // Then aimed high, 10 m ahead, where nothing is droppable.
        ClickAt(Me.transform.position + new Vector3(0, 1.6f, 10), () => !Me.IsDroppableArea);
        // The marker is the last ground in range the crosshair crossed on its way up.
        Until(() => !Carries(ruth) && ruth.PlayerId == 0 && Vector3.Distance(ruth.transform.position, marked) < 1.2f, "dropped at the marker", 20);
    }

    [Fact]
    public void A_patient_another_player_carries_is_refused_with_his_name()
    {
        Casualty("Pat Taken", 0, 1.2f);
        ToPlayerList();
        IntoLevel();
        using var peer = Other("p");
        // 77 is the peer's player id, the number both messages below use.
        peer.InSim("Rescue 2", 77, 2, 0);
        Until(() => Global.Players.Count == 1, "the other player shown");
        var ruth = Patient("Pat Taken");
        // A pickup command and the matching message make this client see her carried by player 77.
        peer.Send("patient", "command", "pickup", "player_id", 77, "patient_id", ruth.Id);
        peer.Send("message", "msg", "patient_pickup", "id", ruth.Id, "player_id", 77);
        Until(() => ruth.PlayerId == 77 && Global.Players[0].PlayerPatientInventory.Contains(ruth), "she follows him");

        // Clicking her alone brings up the refusal; no Pick Up is pressed.
        ClickAt(ruth.transform.position + Vector3.up * 0.5f, () => Me.patientSelected == ruth);
        Until(() => Me.errorMenu.activeSelf, "the refusal");
        Assert.Contains("This patient is following Rescue 2 ", Scenes.UIText());
        Assert.False(Carries(ruth));
    }
}
