// The scenes the host builds, as the Unity editor's scene files would hold them: the objects,
// their components and their inspector values. Placeholders stand in for art (blank textures,
// empty prefabs carrying the components the scripts use). At the end: the helpers every part
// builds with, and the user's input and the screen's uGUI text (Program's commands, the tests).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.StandIn;
using UnityEngine.UI;
using Object = UnityEngine.Object;

public static partial class Scenes
{
    public const int Menu = 0;
    public const int FireSimMainMenu = 7;

    // The project's root folder (the one holding NIMSPro3.slnx).
    public static readonly string Root = FindRoot();

    public static void Register()
    {
        Host.StreamingAssetsPath = Path.Combine(Root, "Assembly-CSharp", "StreamingAssets");
        // The player runs in its folder, where the flight-stick calibration FlightControls/ is.
        Directory.SetCurrentDirectory(Path.Combine(Root, "Assembly-CSharp"));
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
        nims.ConfigTesting = Path.Combine(Root, "Assembly-CSharp", "config") + Path.DirectorySeparatorChar;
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

    // Scene-building helpers, for every part: an object (with a component), a child at a local
    // position, a trigger box, a text, a button, a group holding a text, and inspector values of
    // private serialized fields.
    static GameObject Node(string name, Transform parent, bool active = true)
    {
        var g = new GameObject(name);
        if (parent != null) g.transform.SetParent(parent, false);
        g.SetActive(active);
        return g;
    }

    static T Node<T>(string name, Transform parent, bool active = true) where T : Component => Node(name, parent, active).AddComponent<T>();

    static GameObject Child(GameObject parent, string name, Vector3 localPosition)
    {
        var child = Node(name, parent.transform);
        child.transform.localPosition = localPosition;
        return child;
    }

    static GameObject Trigger(string name, Vector3 position, Vector3 size)
    {
        var g = new GameObject(name);
        g.transform.position = position;
        var box = g.AddComponent<BoxCollider>();
        box.size = size;
        box.isTrigger = true;
        return g;
    }

    static TextMeshProUGUI Text(string name, Transform parent, string text = "")
    {
        var t = Node<TextMeshProUGUI>(name, parent);
        t.text = text;
        return t;
    }

    static Button Btn(string name, Transform parent, string label, UnityAction click = null)
    {
        var b = Node<Button>(name, parent);
        b.targetGraphic = b.gameObject.AddComponent<Image>();
        if (label != null) Text("Label", b.transform, label);
        if (click != null) b.onClick.AddListener(click);
        return b;
    }

    static GameObject Group(string name, Transform parent, bool active, string text)
    {
        var g = Node(name, parent, active);
        Text("Text", g.transform, text);
        return g;
    }

    static T Set<T>(T target, params object[] fieldsAndValues)
    {
        for (int i = 0; i < fieldsAndValues.Length; i += 2)
        {
            string name = (string)fieldsAndValues[i];
            FieldInfo field = null;
            for (var t = target.GetType(); field == null && t != null; t = t.BaseType)
            {
                field = t.GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    ?? t.GetField("<" + name + ">k__BackingField", BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.DeclaredOnly);
            }
            (field ?? throw new MissingFieldException(target.GetType().Name, name)).SetValue(target, fieldsAndValues[i + 1]);
        }
        return target;
    }

    // The user's input and what the screen shows, for Program's commands and the tests.

    // The user's mouse and keys for the commands aim and walk: the mouse moved for half a second
    // until the crosshair is on the point, then held still; forward held until that far from it.
    public static void Aim(Vector3 point)
    {
        for (int pass = 0; pass < 2; pass++)
        {
            Transform cam = Global.cam.transform;
            Vector3 d = point - cam.position;
            float yaw = Mathf.Atan2(d.x, d.z) * Mathf.Rad2Deg, pitch = -Mathf.Atan2(d.y, new Vector2(d.x, d.z).magnitude) * Mathf.Rad2Deg;
            Host.SetAxis("Mouse X", Delta(Global.MyPlayer.transform.eulerAngles.y, yaw) / 50f);
            Host.SetAxis("Mouse Y", -Delta(cam.localEulerAngles.x, pitch) / 50f);
            for (int i = 0; i < 90; i++)
            {
                if (i == 30) { Host.SetAxis("Mouse X", 0); Host.SetAxis("Mouse Y", 0); }
                Host.Step();
            }
        }
    }

    static float Delta(float from, float to) => ((to - from) % 360 + 540) % 360 - 180;

    public static void WalkTo(Vector3 point, float distance = 0.06f)
    {
        Aim(new Vector3(point.x, Global.cam.transform.position.y, point.z));
        Host.SetAxis("Vertical", 1);
        Host.RunUntil(() => Vector3.Distance(Global.MyPlayer.transform.position, new Vector3(point.x, Global.MyPlayer.transform.position.y, point.z)) < distance, 30);
        Host.SetAxis("Vertical", 0);
    }

    // The active object of that name, or else the first whose name holds it (a patient's is
    // "simpleMan(Clone)[John Walker]").
    public static GameObject Named(string name) => GameObject.Find(name) ?? Object.FindObjectsOfType<Transform>().FirstOrDefault(t => t.name.Contains(name))?.gameObject;

    // What the uGUI screen shows: the texts of active text components, "[name: text]" for input
    // fields, "(name)" for buttons that take a press, "[x] name" for toggles.
    public static List<string> UIText()
    {
        var lines = new List<string>();
        foreach (var b in Object.FindObjectsOfType<Behaviour>())
        {
            if (!b.enabled) continue;
            if (b is TMP_InputField f) lines.Add("[" + f.name + ": " + f.text + "]");
            else if (b is Button button && button.interactable) lines.Add("(" + button.name + ")");
            else if (b is Toggle toggle) lines.Add((toggle.isOn ? "[x] " : "[ ] ") + toggle.name);
            else if (b is TMP_Text t && !string.IsNullOrEmpty(t.text)) lines.Add(t.text);
            else if (b is Text x && !string.IsNullOrEmpty(x.text)) lines.Add(x.text);
            else if (b is UILabel l && !string.IsNullOrEmpty(l.text)) lines.Add(l.text);
            else if (b is UIInput i) lines.Add("[" + i.name + ": " + i.text + "]");
            else if (b is UICheckbox c) lines.Add((c.isChecked ? "[x] " : "[ ] ") + c.name);
        }
        return lines;
    }

    // A press on the active uGUI button (or toggle) of that name, or on an NGUI checkbox or other
    // NGUI clickable (an object with a collider: it gets OnClick); false if there is none to press.
    public static bool Press(string name)
    {
        var g = GameObject.Find(name);
        if (g == null) return false;
        var button = g.GetComponent<Button>();
        var toggle = g.GetComponent<Toggle>();
        var checkbox = g.GetComponent<UICheckbox>();
        if (button != null && button.enabled && button.interactable) button.onClick.Invoke();
        else if (toggle != null && toggle.enabled && toggle.interactable) toggle.isOn = !toggle.isOn;
        else if (checkbox != null) checkbox.isChecked = !checkbox.isChecked;
        else if (g.GetComponent<Collider>() != null) g.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
        else return false;
        return true;
    }
}
