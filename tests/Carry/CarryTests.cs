using System;
using System.Linq;
using MySqlConnector;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

// Jobs J21-J25 from the program's start, and the rules they rest on.
public class CarryTests : LevelTest
{
    // A casualty of this test's simulation, bleeding (Scalp cut) for that many minutes: about an
    // hour makes MedMath's triage GREEN (walking wounded), four days RED, none WHITE (uninjured).
    int Casualty(string name, float x, float z, int minutes = 0, int line = 0)
    {
        string level = minutes == 0 ? "WHITE" : minutes < 1000 ? "GREEN" : "RED";
        int id = Sql("INSERT INTO patient (simulation, name, triage_level, sex, age, weight, pos_x, pos_z, line) VALUES (@p0, @p1, @p2, 'M', 40, 80, @p3, @p4, @p5)", Sim, name, level, x, z, line);
        if (minutes > 0) Sql("INSERT INTO med_injuries (simulation, patient_id, inj_id, `timestamp`) VALUES (@p0, @p1, 1, NOW() - INTERVAL @p2 MINUTE)", Sim, id, minutes);
        return id;
    }

    static object Db(string sql, params object[] values)
    {
        using var conn = new MySqlConnection(Environment.GetEnvironmentVariable("NIMS_DB"));
        conn.Open();
        using var cmd = new MySqlCommand(sql, conn);
        for (int i = 0; i < values.Length; i++) cmd.Parameters.AddWithValue("@p" + i, values[i]);
        return cmd.ExecuteScalar();
    }

    static MyPlayer Me => Global.MyPlayer;
    static bool Carries(PatientBase p) => Me.PlayerPatientInventory.Contains(p);

    // Turns the view with the mouse axes until the crosshair has rested on the target a while.
    static void AimAt(Vector3 target, Func<bool> on = null)
    {
        on ??= () => Vector3.Angle(Global.cam.transform.forward, target - Global.cam.transform.position) < 1f;
        int held = 0;
        Until(() =>
        {
            Vector3 l = Global.cam.transform.InverseTransformPoint(target);
            held = on() ? held + 1 : 0;
            Host.SetAxis("Mouse X", held > 0 ? 0 : Mathf.Clamp(Mathf.Atan2(l.x, l.z) * Mathf.Rad2Deg / 30f, -0.5f, 0.5f));
            Host.SetAxis("Mouse Y", held > 0 ? 0 : Mathf.Clamp(Mathf.Atan2(l.y, l.z) * Mathf.Rad2Deg / 30f, -0.5f, 0.5f));
            return held > 20;
        }, "aimed at " + target);
    }

    static void ClickAt(Vector3 target, Func<bool> on)
    {
        AimAt(target, on);
        Host.ClickMouse(0);
        Host.Step();
    }

    // M, then a click on the command panel's button of that label.
    static void Command(string label)
    {
        Host.PressKey(KeyCode.M);
        Until(() => Core.activeCommandPanel != null, "the command panel");
        var button = Core.activeCommandPanel.GetComponentsInChildren<UIActionButtonNew>().Single(b => b.boundAction.displayName == label);
        ClickAt(button.transform.position, () => Core.clickableHighlighted == (IClickable)button);
        Until(() => Core.activeCommandPanel == null, "the panel closed by " + label);
    }

    static void PickUp(PatientBase p)
    {
        Core.ExecuteAction(null, Core.Action.PICK_UP, p);
        Until(() => Carries(p), p.DialogName + " carried");
    }

    // Looks down at the ground in drop range (2-4 m) and clicks.
    static void ClickGround()
    {
        AimAt(Me.transform.position + Me.transform.forward * 3, () => Me.IsDroppableArea);
        Host.ClickMouse(0);
        Host.Step();
    }

    [Fact]
    public void J21_a_patient_picked_up_follows_the_player_and_is_dropped_where_he_looks()
    {
        int id = Casualty("Rita Red", 1, 3, 5760);
        ToPlayerList();
        IntoLevel();
        var rita = Patient("Rita Red");
        PickUp(rita);
        Assert.Contains("is now following you", Scenes.UIText());
        Until(() => Convert.ToInt32(Db("SELECT player_id FROM patient WHERE id = @p0", id)) == Me.Id, "the pickup stored");

        Host.SetAxis("Vertical", 1);
        Until(() => Me.transform.position.z > 8, "walked on");
        Host.SetAxis("Vertical", 0);
        Until(() => Vector3.Distance(rita.transform.position, Me.transform.position) < 2.5f, "she followed");
        ClickGround();
        Until(() => !Carries(rita), "dropped");
        Assert.Contains("stopped following you", Scenes.UIText());
        Until(() => rita.PlayerId == 0, "she walked to the drop point", 20);
        Vector3 at = rita.transform.position;
        Assert.True(at.z > Me.transform.position.z + 1.5f && Vector3.Distance(at, Me.transform.position) < 4, "dropped in front: " + at);
        Until(() => Convert.ToInt32(Db("SELECT player_id FROM patient WHERE id = @p0", id)) == 0, "the drop stored");
        Assert.Equal(at.z, Convert.ToDouble(Db("SELECT pos_z FROM patient WHERE id = @p0", id)), 1);
    }

    [Fact]
    public void J21_with_more_than_one_carried_the_drop_menu_drops_one_or_all()
    {
        Casualty("Wanda White", 0, 4);
        ToPlayerList();
        IntoLevel();
        var carried = new[] { "Wanda White", "John Walker", "Ruth Elder" }.Select(Patient).ToArray();
        foreach (var p in carried) PickUp(p);
        Host.SetAxis("Vertical", 1);
        Until(() => Me.transform.position.z > 9, "walked on");
        Host.SetAxis("Vertical", 0);
        Frames(60);

        ClickGround();
        Until(() => Me.dropMenu.activeSelf && Me.IsPaused, "the drop menu");
        Assert.Equal(carried.Select(p => p.DialogName), Me.dropMenu.GetComponentsInChildren<DropID>().Select(d => d.text.text));
        Assert.True(Scenes.Press("DropPatient2"));
        Until(() => !Carries(carried[1]) && !Me.dropMenu.activeSelf && !Me.IsPaused, "John dropped from the list");

        ClickGround();
        Until(() => Me.dropMenu.activeSelf, "the drop menu again");
        Assert.True(Scenes.Press("DropAll"));
        Until(() => Me.PlayerPatientInventory.Count == 0 && !Me.IsPaused, "all dropped");
    }

    [Fact]
    public void J22_crew_commands_ribbon_line_up_call_and_pick_up_the_walking()
    {
        int id = Casualty("Gil Green", 2, 6, 60, 1);
        ToPlayerList();
        IntoLevel();
        var gil = Patient("Gil Green");
        var whites = new[] { "John Walker", "Ruth Elder" }.Select(Patient).ToArray();
        Until(() => gil.InstructorTriageLevel == "GREEN", "Gil's bleeding counted");

        Command("Ribbon Walking Wounded");
        Until(() => (string)Db("SELECT ribbon_color FROM patient WHERE id = @p0", id) == "GREEN", "the walking wounded ribboned");
        Command("Line Up");
        Until(() => gil.PlayerId == 0 && Vector3.Distance(gil.transform.position, GameObject.Find("Line [1] Slot [0]").transform.position) < 0.1f, "lined up", 20);
        Command("Pick Up Walking Wounded");
        Until(() => Carries(gil) && !whites.Any(Carries), "the walking wounded following");
        Assert.Equal(Me.Id, Convert.ToInt32(Db("SELECT player_id FROM patient WHERE id = @p0", id)));

        Vector3 spot = new Vector3(-3, 0, 2);
        AimAt(spot);
        Command("Shout");
        Until(() => whites.All(p => p.PlayerId == 0 && Vector3.Distance(p.transform.position, spot) < 1.5f), "the uninjured came to the call", 20);
        Command("Pick Up Uninjured");
        Until(() => whites.All(Carries), "the uninjured following");
    }

    static void Frames(int n) { for (int i = 0; i < n; i++) Host.Step(); }
}
