// The program's start. It plays the Unity host's part and no more: it builds the scenes (Scenes),
// runs the frame loop (60 frames a second, each stepping by the real time since the last), passes
// the user's typed input in and prints what the screen shows (IMGUI, and the uGUI's texts) when it
// changes. Start the server side first (./server-up.sh). Commands, one a line:
//   click <label>        click the IMGUI button (or toggle) drawn with that text (\n: a line break)
//   type <n> <text>      type into the n-th text field of the screen (as shown by [n: ...])
//   key <KeyCode>        press a key for one frame (e.g. key Escape)
//   mouse <n>            click mouse button n for one frame (0 left)
//   hold <KeyCode|mouse n>  hold a key or mouse button down until released (e.g. hold Z, hold mouse 1)
//   release <KeyCode|mouse n>  let a held key or mouse button go
//   point <x> <y>        move the mouse to that screen position (pixels from the bottom left)
//   button <name>        press an input button for one frame (e.g. button Fire1, button Admin Menu Toggle)
//   axis <name> <value>  hold an input axis (e.g. axis Vertical 1, axis Mouse X 0.5; 0 lets go)
//   joystick <name>      connect a joystick (e.g. joystick Pro-Flight Stick; a level looks at load)
//   press <name>         press the uGUI button (or toggle, or NGUI widget) of that object name
//   fill <name> <text>   type the text into the uGUI (or NGUI) input field of that object name
//   choose <name> <option>  choose the option of that text in the TMP dropdown of that object name
//   aim <name>           move the mouse until the crosshair is on that object (a name it holds will do)
//   walk <name> <m>      turn to that object and walk until m metres from it
//   track <n> <x> <y> <z> [yaw]  a tracked VR device's pose in the rig (0 headset, 1/2 left/right
//                        controller, 3/4 left/right arm tracker, 5/6 left/right foot tracker, 7 gun tracker)
//   quit
// Argument "firesim" starts in the fire-sim MainMenu scene instead of scene 0; "fastlogin" starts
// scene 0 with StartMenu's FastLogin box ticked (log in from the registration roster).
// Argument "vr" (also after "fastlogin") makes the VR build: the avatars are VR bodies, so the
// player takes the SteamVR rig (Global.SteamVR); the gloves' readings come from SOLVOMEX_SENSORS.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using UnityEngine;
using UnityEngine.StandIn;

public static class Program
{
    // Each command takes the rest of its line; false ends the program.
    public static readonly Dictionary<string, Func<string, bool>> Commands = new Dictionary<string, Func<string, bool>>
    {
        ["click"] = label => { Host.ClickGUI(label.Replace("\\n", "\n")); return true; },
        ["type"] = rest =>
        {
            var parts = rest.Split(' ', 2);
            Host.TypeGUI(int.Parse(parts[0]), parts.Length > 1 ? parts[1] : "");
            return true;
        },
        ["key"] = key => { Host.PressKey(Enum.Parse<KeyCode>(key, true)); return true; },
        ["mouse"] = button => { Host.ClickMouse(int.Parse(button)); return true; },
        ["hold"] = what => { Hold(what, true); return true; },
        ["release"] = what => { Hold(what, false); return true; },
        ["point"] = rest =>
        {
            var v = rest.Split(' ').Select(Number).ToArray();
            Host.SetMousePosition(new Vector3(v[0], v[1], 0f));
            return true;
        },
        ["button"] = name => { Host.PressButton(name); return true; },
        ["axis"] = rest =>
        {
            int at = rest.LastIndexOf(' ');
            Host.SetAxis(rest.Substring(0, at), Number(rest.Substring(at + 1)));
            return true;
        },
        ["joystick"] = name => { Host.SetJoysticks(Input.GetJoystickNames().Append(name).ToArray()); return true; },
        ["press"] = name => { if (!Scenes.Press(name)) Console.WriteLine("nothing to press: " + name); return true; },
        ["fill"] = rest =>
        {
            var parts = rest.Split(' ', 2);
            string text = parts.Length > 1 ? parts[1] : "";
            var g = GameObject.Find(parts[0]);
            var field = g?.GetComponent<TMPro.TMP_InputField>();
            var input = g?.GetComponent<UIInput>();
            if (field != null) field.text = text;
            else if (input != null)
            {
                // An NGUI input: typed, then left (deselected).
                input.text = text;
                input.SendMessage("OnSelect", false);
            }
            else Console.WriteLine("no input field: " + parts[0]);
            return true;
        },
        ["choose"] = rest =>
        {
            var parts = rest.Split(' ', 2);
            var dropdown = GameObject.Find(parts[0])?.GetComponent<TMPro.TMP_Dropdown>();
            int option = dropdown?.options.FindIndex(o => o.text == (parts.Length > 1 ? parts[1] : "")) ?? -1;
            if (option >= 0) dropdown.value = option;
            else Console.WriteLine("no dropdown option: " + rest);
            return true;
        },
        ["aim"] = name => { var g = Scenes.Named(name); if (g != null) Scenes.Aim(g.transform.position); else Console.WriteLine("nothing named " + name); return true; },
        ["walk"] = rest =>
        {
            int at = rest.LastIndexOf(' ');
            var g = Scenes.Named(rest.Substring(0, at));
            if (g != null) Scenes.WalkTo(g.transform.position, Number(rest.Substring(at + 1)));
            else Console.WriteLine("nothing named " + rest.Substring(0, at));
            return true;
        },
        ["track"] = rest =>
        {
            var v = rest.Split(' ').Select(Number).ToArray();
            Valve.VR.SteamVR_TrackedObject.devicePoses[(Valve.VR.SteamVR_TrackedObject.EIndex)(int)v[0]] = (new Vector3(v[1], v[2], v[3]), Quaternion.Euler(0, v.Length > 4 ? v[4] : 0, 0));
            return true;
        },
        ["quit"] = _ => false,
    };

    // A number as typed (a dot for the decimal point).
    static float Number(string text) => float.Parse(text, System.Globalization.CultureInfo.InvariantCulture);

    // A key (KeyCode name) or a mouse button ("mouse n") held down or let go.
    static void Hold(string what, bool down)
    {
        if (what.StartsWith("mouse ")) Host.SetMouseButton(int.Parse(what.Substring(6)), down);
        else Host.SetKey(Enum.Parse<KeyCode>(what, true), down);
    }

    public static int Main(string[] args)
    {
        Scenes.FastLogin = args.Length > 0 && args[0] == "fastlogin";
        Scenes.VR = args.Contains("vr");
        Scenes.Register();
        if (args.Length > 0 && args[0] == "firesim")
        {
            UnityEngine.SceneManagement.SceneManager.LoadScene(Scenes.FireSimMainMenu);
        }
        Host.ScreenChanged += lines =>
        {
            Console.WriteLine("--- screen ---");
            foreach (var line in lines) Console.WriteLine("  " + line.Replace("\n", "\\n"));
        };

        var input = new ConcurrentQueue<string>();
        var shownUI = new List<string>();
        new Thread(() =>
        {
            string line;
            while ((line = Console.ReadLine()) != null) input.Enqueue(line);
            input.Enqueue("quit");
        }) { IsBackground = true }.Start();

        float frameStart = Time.realtimeSinceStartup;
        while (!Host.QuitRequested)
        {
            // The frame's time is taken before the commands, and the next starts after them: commands
            // such as walk step frames themselves.
            float frameTime = Time.realtimeSinceStartup - frameStart;
            while (input.TryDequeue(out var line))
            {
                var parts = line.Trim().Split(' ', 2);
                if (!Commands.TryGetValue(parts[0], out var command))
                {
                    Console.WriteLine("unknown command: " + parts[0]);
                    continue;
                }
                if (!command(parts.Length > 1 ? parts[1] : "")) return 0;
            }
            frameStart = Time.realtimeSinceStartup;
            Host.Step(frameTime);
            var ui = Scenes.UIText();
            if (!ui.SequenceEqual(shownUI))
            {
                shownUI = ui;
                Console.WriteLine("--- ui ---");
                foreach (var line in ui) Console.WriteLine("  " + line);
            }
            // 60 frames a second, as on a 60 Hz display: sleep what is left of the frame.
            Thread.Sleep(Math.Max(0, (int)((frameStart + 1f / 60f - Time.realtimeSinceStartup) * 1000f)));
        }
        return 0;
    }
}
