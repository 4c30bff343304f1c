/*
 * Drives the client as a user through the patient jobs of the level. Each test creates the
 * simulation with ToPlayerList, may change that simulation's rows in the database, and only then
 * enters with IntoLevel, so the level starts with those rows. The checks read the patients'
 * components, their panels, the room variable patientsStatus and the database, and Until steps
 * frames until a condition holds. A Peer stands in for a second client where another player's
 * messages or user variables are needed.
 */
using System;
using System.Linq;
using Sfs2X.Entities.Data;
using UnityEngine.UI;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

// The jobs from the program's start, and the rules they rest on.
public class PatientTests : PatientTest
{
    [Fact]
    public void An_injured_patient_bleeds_and_shows_it()
    {
        ToPlayerList();
        // Injury 5 is dated twenty minutes back before entering, so Ruth's loss has already built
        // up when the level starts.
        Injure("Ruth Elder", 5, 20);
        IntoLevel();
        var ruth = (SimplePatient)Patient("Ruth Elder");
        // Waits on what the user sees, the cross's fill, before checking the numbers behind it.
        Until(() => ruth.activeBloodCross.bloodCrossFill.fillAmount < 0.3f, "Ruth's blood cross down to 30%");
        Assert.InRange(ruth.PercOfBloodLoss, 0.28, 0.29);
        Assert.Equal("RED", ruth.InstructorTriageLevel);
        Assert.True(ruth.activeBloodCross.bloodCrossRoot.activeSelf);
        Assert.True(ruth.GetComponent<InjuryMarkerHandler>().marker_legLeft.activeSelf);
        // John has no injury, so his loss stays exactly zero.
        Assert.Equal(0, ((SimplePatient)Patient("John Walker")).PercOfBloodLoss);
    }

    [Fact]
    public void A_glance_card_shows_a_nearby_patient_and_goes_when_the_player_leaves()
    {
        ToPlayerList();
        // Gives John a presentation with a statement; his card is then expected to mark him as a
        // witness.
        Sql("UPDATE patient SET presentation = 'Saw it all. STATEMENT: A van hit the bus stop.' WHERE simulation = @p0 AND name = 'John Walker'", Sim);
        IntoLevel();
        var john = Patient("John Walker");
        Assert.Null(john.activeGlancePanel);
        // The point (0, 0, -4) from John is near enough for his card; (3, 0, -3) below is expected
        // far enough to close it.
        WalkTo(john.transform.position + new Vector3(0, 0, -4));
        Until(() => john.activeGlancePanel != null, "John's card");
        var card = john.activeGlancePanel.elements;
        Assert.Equal("John Walker", card.textInfoName.text);
        Assert.Equal("35  M", card.textInfoSecondary.text);
        Assert.Equal("WITNESS", card.textWitness.text);
        Assert.Null(Patient("Ruth Elder").activeGlancePanel);
        WalkTo(new Vector3(3, 0, -3));
        Until(() => john.activeGlancePanel == null, "the card gone");
    }

    [Fact]
    public void Clicking_a_free_patient_opens_its_panel_and_its_close_button_closes_it()
    {
        ToPlayerList();
        IntoLevel();
        var john = Patient("John Walker");
        OpenPanel(john);
        Assert.Same(john, Core.activePatient);
        Assert.Equal("John Walker", john.activePatientPanel.patientName.text);
        // John has no injury here, so his panel holds a single treatment button.
        Assert.Single(john.activePatientPanel.treatmentButtons);
        Press(Button(john, "Treatment/ClosePanel"));
        Until(() => !john.activePatientPanel.gameObject.activeSelf, "the panel closed");
        Assert.Null(Core.activePatient);
    }

    [Fact]
    public void A_tag_button_tags_the_patient()
    {
        ToPlayerList();
        IntoLevel();
        var john = Patient("John Walker");
        OpenPanel(john);
        // P3 sets triage level 3: a green tag on the model, the glow on tag button 3, and the tag
        // as the string "3" in John's entry of patientsStatus, keyed by his id.
        Press(Button(john, "Treatment/P3"));
        Until(() => john.TriageLevel == 3, "John tagged minor");
        var tag = john.transform.Find("Tag");
        Assert.True(tag.gameObject.activeSelf);
        Assert.Equal(Color.green, tag.GetComponent<MeshRenderer>().material.color);
        Assert.True(john.activePatientPanel.tagButtons[3].highlightGlowObject.activeSelf);
        Assert.Equal("3", RoomVar("patientsStatus").GetSFSObject(john.Id.ToString()).GetUtfString("tag"));
    }

    [Fact]
    public void The_assessment_reveals_the_injuries_region_by_region()
    {
        ToPlayerList();
        // Injury 6, one minute old; region 6 is where its subpanel, Leg bleed, shows.
        Injure("John Walker", 6, 1);
        IntoLevel();
        var john = Patient("John Walker");
        OpenPanel(john);
        var leg = Assess(john, 6);
        Assert.Equal("Leg bleed", leg.subpanelNameText.text);
        var option = Assert.Single(leg.subpanelOptionButtons);
        // The injury's option is also listed among the panel's treatment buttons.
        Assert.Contains(option, john.activePatientPanel.treatmentButtons);
        Assert.Equal("Apply Tourniquet?", option.descriptionHandler.desc);
    }

    [Fact]
    public void A_treatment_plays_its_video_and_when_done_stops_the_bleeding()
    {
        ToPlayerList();
        Injure("John Walker", 6, 1);
        IntoLevel();
        var john = (SimplePatient)Patient("John Walker");
        OpenPanel(john);
        var option = Assess(john, 6).subpanelOptionButtons[0];
        // BATH itself sets isTreating, so the option is pressed only after it ends.
        Until(() => !Me.isTreating, "the assessment done");
        Press(option);
        Until(() => option.state == UIActionButtonNew.State.TREATMENT_ONGOING, "the tourniquet going on");
        Assert.True(Me.isTreating);
        Assert.EndsWith("tourniquet.mp4", option.template.videoPlayer.url);
        Assert.True(option.template.videoPlayer.isPlaying);
        Until(() => option.state == UIActionButtonNew.State.TREATMENT_COMPLETED, "the tourniquet on", 20);
        Assert.True(john.CheckTreatments(6, "Tourniquet"));
        Assert.True(john.tourniquets.RLT.activeSelf);
        Assert.False(Me.isTreating);
        double lost = john.medMath.Condition(john.Weight).Key;
        // Runs frames for one second with a condition that never holds; the share must stay equal
        // to six places, so the bleeding has stopped.
        Host.RunUntil(() => false, 1);
        Assert.Equal(lost, john.medMath.Condition(john.Weight).Key, 6);
    }

    [Fact]
    public void An_injury_from_another_client_reaches_the_patient()
    {
        ToPlayerList();
        IntoLevel();
        var john = (SimplePatient)Patient("John Walker");
        // A second client, named p plus this test's user, joined to the same simulation room.
        using var peer = Other("p");
        // Sends add_injury for injury 3 on region 3 through the server extension, as another
        // player's panel would; health is an empty object.
        peer.Send("action_patient_panel", "command", "add_injury", "patient_id", john.Id, "player_id", 0, "injury_id", 3, "body_region_id", 3,
            "health", new SFSObject());
        Until(() => john.CheckInjuries(3), "John injured");
        Assert.True(john.GetComponent<InjuryMarkerHandler>().marker_armLeft.activeSelf);
        Until(() => john.PercOfBloodLoss > 0, "John bleeding");
        // The injury is stored exactly once; MySQL's COUNT comes back as a long, hence 1L.
        Assert.Equal(1L, Scalar("SELECT COUNT(*) FROM med_injuries WHERE simulation = @p0 AND patient_id = @p1 AND inj_id = 3", Sim, john.Id));
    }

    [Fact]
    public void Leaving_the_patient_warns_then_aborts_the_treatment_and_closes_the_panel()
    {
        ToPlayerList();
        IntoLevel();
        var john = Patient("John Walker");
        OpenPanel(john);
        Press(Button(john, "Treatment/BATH"));
        Until(() => Me.isTreating, "assessing");
        // 4.5 units to John's side is expected inside the outer ring, so the warning and ring
        // show; 7 units is beyond it, so the panel closes and the assessment aborts.
        WalkTo(john.transform.TransformPoint(new Vector3(4.5f, 0, 0)));
        Until(() => Me.treatmentAbortWarningDisplay.activeSelf && john.outerZoneIndicatorHandler != null, "the warning and the ring");
        WalkTo(john.transform.TransformPoint(new Vector3(7, 0, 0)));
        Until(() => !john.activePatientPanel.gameObject.activeSelf, "the panel closed");
        Assert.True(Me.panelClosedNoticeDisplay.activeSelf);
        Assert.False(Me.treatmentAbortWarningDisplay.activeSelf);
        Until(() => !Me.isTreating, "the assessment aborted");
    }

    [Fact]
    public void A_treatment_aborted_by_closing_the_panel_is_never_applied()
    {
        ToPlayerList();
        IntoLevel();
        var john = Patient("John Walker");
        OpenPanel(john);
        var bath = Button(john, "Treatment/BATH");
        Press(bath);
        Until(() => Me.isTreating, "assessing");
        // Closing the panel mid-BATH aborts it: the button returns to BUTTON_CLEAR and the player
        // stops treating.
        Press(Button(john, "Treatment/ClosePanel"));
        Until(() => !Me.isTreating && bath.state == UIActionButtonNew.State.BUTTON_CLEAR, "the assessment aborted");
        // Four more seconds, in which a treatment still due would have been recorded.
        Host.RunUntil(() => false, 4);
        Assert.False(john.CheckTreatmentsExist());
        var status = RoomVar("patientsStatus").GetSFSObject(john.Id.ToString());
        // The room variable keeps the aborted treatment under key 7, with treatment_state 2.
        Assert.Equal(2, status.GetSFSObject("treatments").GetSFSObject("7").GetInt("treatment_state"));
    }

    [Fact]
    public void The_2D_medical_module_treats_one_at_a_time_and_is_free_again_after()
    {
        ToPlayerList();
        Injure("John Walker", 6, 1);
        IntoLevel();
        var john = Patient("John Walker");
        // The 2D module works from the player, not from a patient panel: clicking John fills
        // Panel1 with his injured region.
        var module = Me.MedModule;
        StandBy(john);
        ClickPatient(john);
        Assert.Equal("Right Leg", module.Panel1.transform.Find("Title").GetComponent<Text>().text);
        Press("MedModule/BATH");
        Until(() => john.CheckTreatmentsExist(), "assessed");
        ClickPatient(john);
        Until(() => module.Panel1.activeSelf, "the injury panel shown");
        Assert.Equal("Tourniquet", module.Panel1.transform.Find("Button3/Text").GetComponent<Text>().text);
        // TreatmentActive is set at once on pressing and cleared only after the tourniquet is
        // recorded.
        Press("MedModule/Panel1/Button3");
        Assert.True(module.TreatmentActive);
        Until(() => john.CheckTreatments(6, "Tourniquet") && !module.TreatmentActive, "treated, the module free");
        Assert.True(module.RLT.activeSelf);
    }

    [Fact]
    public void The_paper_tag_opens_from_the_glance_card_and_keeps_what_is_written_on_it()
    {
        ToPlayerList();
        // Sql returns the id of the new florida_tag row, which John then gets as his tag_id.
        int tag = Sql("INSERT INTO florida_tag (patient_name) VALUES ('J. Walker')");
        Sql("UPDATE patient SET tag_id = @p0 WHERE simulation = @p1 AND name = 'John Walker'", tag, Sim);
        IntoLevel();
        var john = Patient("John Walker");
        StandBy(john);
        Until(() => john.activeGlancePanel != null, "John's card");
        Aim(john.activeGlancePanel.transform.position);
        Until(() => ReferenceEquals(Core.clickableHighlighted, john.activeGlancePanel), "crosshair on the card");
        Host.ClickMouse(0);
        // The sheet shows the tag id padded to eight digits, e.g. 42 as 00000042.
        Until(() => GameObject.Find("TagID")?.GetComponent<UILabel>().text == tag.ToString("D8"), "the tag sheet");
        Assert.Equal("J. Walker", GameObject.Find("patient_name").GetComponent<UIInput>().text);
        Press("breathing");
        Program.Commands["fill"]("notes Cut, walking.");
        Press("tearoff_yellowL");
        // Polls the database until the three fields read back joined by '|'.
        Until(() => (string)Scalar("SELECT CONCAT(breathing, '|', notes, '|', tearoff_yellowL) FROM florida_tag WHERE id = @p0", tag) == "True|Cut, walking.|removed", "the sheet saved");
        Assert.False(GameObject.Find("tearoff_yellowL").transform.Find("Strip").gameObject.activeSelf);
        // Tearing off the yellow strip hides it and sets the tag colour.
        Assert.Equal("yellow", Global.tagcolor);
    }

    [Fact]
    public void A_patient_following_another_player_is_refused_then_taken_over()
    {
        ToPlayerList();
        // Rescue 2's player id in this simulation; John is given to that player before entering,
        // so he follows someone else.
        int other = Int("SELECT id FROM player WHERE simulation = @p0 AND name = 'Rescue 2'", Sim);
        Sql("UPDATE patient SET player_id = @p0 WHERE simulation = @p1 AND name = 'John Walker'", other, Sim);
        IntoLevel();
        using var peer = Other("p");
        // The peer publishes Rescue 2 as in the simulation at (6, 6), as that player's client
        // would.
        peer.InSim("Rescue 2", other, 6, 6);
        // Global.Players is expected to hold only the other players, so its single entry is the
        // peer.
        Until(() => Global.Players.Count == 1, "the other player");
        var john = Patient("John Walker");
        StandBy(john);
        ClickPatient(john);
        Until(() => Me.errorMenu.activeSelf, "the patient refused");
        Assert.Equal("This patient is following Rescue 2 ", Me.errorMenu.GetComponentInChildren<Text>().text);
        Assert.Null(john.activePatientPanel);
        Press("TakePatient");
        Until(() => Me.patientFollowingButtons.activeSelf, "the take-over offered");
        // The take-over menu names the peer's user, not the player Rescue 2.
        Assert.Equal("p" + User, Me.patientFollowingMenuPlayerText.text);
        Press("ConfirmTake");
        // Confirming moves John to this player and marks him picked up.
        Until(() => john.PlayerId == Me.Id && john.IsPickUp, "John following me");
        Assert.False(Me.errorMenu.activeSelf);
    }
}
