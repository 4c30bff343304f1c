// The scenes the host builds, as the Unity editor's scene files would hold them: the objects,
// their components and their inspector values. Placeholders stand in for art (blank textures,
// empty prefabs carrying the components the scripts use).
using System;
using System.IO;
using UnityEngine;
using UnityEngine.StandIn;

public static partial class Scenes
{
    public const int Menu = 0;
    public const int FireSimMainMenu = 7;

    // The project's root folder (the one holding NIMSPro3.slnx).
    public static readonly string Root = FindRoot();

    public static void Register()
    {
        Host.StreamingAssetsPath = Path.Combine(Root, "001_DWP2MiConvexHull", "StreamingAssets");
        // The player runs in its folder, where the flight-stick calibration FlightControls/ is.
        Directory.SetCurrentDirectory(Path.Combine(Root, "001_DWP2MiConvexHull"));
        RegisterMenuResources();
        Host.RegisterScene(Menu, "Menu", BuildMenu);
        foreach (Global.LEVEL level in Enum.GetValues(typeof(Global.LEVEL)))
        {
            Host.RegisterScene((int)level, level.ToString(), BuildLevel);
        }
        RegisterFireSim();
    }

    // The fire-sim client's scenes (FireSim.cs).
    static partial void RegisterFireSim();

    // Scene 0 of the triage client: one object carrying NIMSPro3, StartMenu and Simulation
    // (NIMSPro3 requires the other two).
    static void BuildMenu()
    {
        var nims = new GameObject("NIMSPro3").AddComponent<NIMSPro3>();
        nims.Port = int.Parse(Environment.GetEnvironmentVariable("SFS_PORT") ?? "9933");
        nims.Zone = "NIMSPro3.2";
        nims.Production = false;
        nims.ConfigTesting = Path.Combine(Root, "001_DWP2MiConvexHull", "config") + Path.DirectorySeparatorChar;
        nims.ConfigXML = "nimspro3.xml";
        nims.Skin = new GUISkin { name = "NIMSSkin" };
        nims.avatars = menuAvatars;
        nims.Metra = true;
        nims.GetComponent<StartMenu>().FastLogin = FastLogin;
        new GameObject("TimerManager").AddComponent<TimerManager>();
        SetSimulationPrefabs(nims.GetComponent<Simulation>());
    }

    // A level scene of the triage client: each part adds what its jobs look up.
    static void BuildLevel()
    {
        AddLevelPlayer();
        AddLevelPatients();
        AddLevelVehicles();
        AddLevelProps();
        AddLevelVR();
        AddLevelCarry();
    }

    // The player, start points, HUD and the prefabs the loader spawns (Level.cs).
    static partial void AddLevelPlayer();
    // Patient prefabs and panels (Patients.cs).
    static partial void AddLevelPatients();
    // Vehicles and hospitals (Vehicles.cs).
    static partial void AddLevelVehicles();
    // Doors, rooms, weapons, admin menu, IEDs, HUD helpers (Props.cs).
    static partial void AddLevelProps();
    // The VR rig and the gloves (VR.cs).
    static partial void AddLevelVR();
    // Carrying, crew commands, player menus, line-up and witness boards (Carry.cs).
    static partial void AddLevelCarry();

    static string FindRoot()
    {
        var dir = new DirectoryInfo(AppContext.BaseDirectory);
        while (dir != null && !File.Exists(Path.Combine(dir.FullName, "NIMSPro3.slnx"))) dir = dir.Parent;
        return dir?.FullName ?? Directory.GetCurrentDirectory();
    }
}
