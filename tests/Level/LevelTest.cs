using System;
using System.Linq;
using MySqlConnector;
using Sfs2X.Entities.Data;
using UnityEngine;
using UnityEngine.StandIn;

// Drives the triage client from scene 0 through the menus into the level as a user does: log in as
// a new user, create a simulation of the first level, pick the first player and avatar, then a
// start point. Each test has its own user, so its own simulation room.
public abstract class LevelTest : GameTest
{
    protected readonly string User = Unique("lv");
    protected string Sim => User + " sim";

    // Up to the player list of the new simulation: its room exists from here on.
    protected void ToPlayerList()
    {
        LogIn(User);
        Host.ClickGUI("new simulation");
        Click("Metra");
        Until(() => Drawn("Rescue 1"), "the player list");
    }

    // Player, avatar (the n-th: the arrow clicked as a user does) and start point; returns once the
    // player is set up in the level.
    protected void IntoLevel(string startPoint = "Start A", int avatar = 0)
    {
        Click("Rescue 1");
        for (int i = 0; i < avatar; i++)
        {
            Click("<ArrowRight>");
            Host.Step();
        }
        Click("Select");
        Click(startPoint);
        Until(() => Global.MyPlayer != null && Global.MyPlayer.InSimulation, "the player set up", 30f);
    }

    protected void Click(string label)
    {
        Until(() => Drawn(label), "'" + label + "' on screen");
        Host.ClickGUI(label);
    }

    // Runs SQL on the game's database (as the instructor's tools would), values as @p0, @p1 ...;
    // returns the inserted id.
    protected static int Sql(string sql, params object[] values) =>
        Db(sql, values, cmd => { cmd.ExecuteNonQuery(); return (int)cmd.LastInsertedId; });

    // One value from the game's database; as a number.
    protected static object Scalar(string sql, params object[] values) => Db(sql, values, cmd => cmd.ExecuteScalar());
    protected static int Int(string sql, params object[] values) => Convert.ToInt32(Scalar(sql, values));

    // The database the server stand-in runs on (its setting NIMS_DB).
    static T Db<T>(string sql, object[] values, Func<MySqlCommand, T> run)
    {
        using var conn = new MySqlConnection(Environment.GetEnvironmentVariable("NIMS_DB") ?? "Server=127.0.0.1;Port=3306;Database=nimspro3;User ID=nims;Password=nims");
        conn.Open();
        using var cmd = new MySqlCommand(sql, conn);
        for (int i = 0; i < values.Length; i++) cmd.Parameters.AddWithValue("@p" + i, values[i]);
        return run(cmd);
    }

    // Another player of this simulation, named after this test's user.
    protected Peer Other(string prefix) => new Peer(OtherClient(prefix + User), Sim);

    protected static PatientBase Patient(string name) => Global.Patient.Patients.First(p => p.DialogName == name);

    protected static MyPlayer Me => Global.MyPlayer;

    // A room variable of the simulation (an object; empty while it is not set).
    protected static ISFSObject RoomVar(string name) => Global.SimulationRoom.GetVariable(name)?.GetSFSObjectValue() ?? new SFSObject();

    protected static bool Near(Vector3 a, Vector3 b, float by = 0.01f) => Vector3.Distance(a, b) < by;
}
