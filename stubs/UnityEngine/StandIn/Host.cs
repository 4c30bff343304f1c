// Stand-in for the Unity player, its host side: the host API (scenes, resources, the inspector's event wiring, frame stepping, input, the IMGUI click/typing queue).
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using UnityEngine.Events;
using UnityEngine.SceneManagement;

namespace UnityEngine.StandIn
{
    public static partial class Host
    {
        // Scenes and resources
        public static void RegisterScene(int buildIndex, string name, Action build)
        {
            registered.RemoveAll(r => r.index == buildIndex && buildIndex >= 0 || r.name == name);
            registered.Add(new SceneRec { index = buildIndex, name = name, build = build });
        }
        public static void RegisterResource(string path, Object asset)
        {
            Resources.assets[path] = asset;
            if (asset is GameObject g && !g.isAsset) MakeAsset(g);
        }
        // A prefab: a GameObject outside every scene (no lifecycle calls); children parented to it become part of it.
        public static GameObject Prefab(string name)
        {
            var g = new GameObject(name);
            MakeAsset(g);
            return g;
        }

        // The inspector's wiring of an event to a method of a scene or prefab object (as UnityEventTools.AddPersistentListener).
        public static void AddPersistentListener(UnityEvent e, UnityAction call) =>
            e.persistentCalls.Add(new PersistentCall { target = (Object)call.Target, method = call.Method.Name });

        // Frames
        public static void Step(float deltaTime = 1f / 60f) => RunFrame(deltaTime);
        public static bool RunUntil(Func<bool> condition, float realSeconds = 10f)
        {
            var sw = Stopwatch.StartNew();
            while (!condition())
            {
                if (sw.Elapsed.TotalSeconds > realSeconds) return condition();
                Step();
                Thread.Sleep(5);
            }
            return true;
        }

        // Input, as a device would give it (Down/Up edges show in the next frame)
        public static void SetKey(KeyCode key, bool down) { if (down) Input.hostKeys.Add(key); else Input.hostKeys.Remove(key); }
        public static void PressKey(KeyCode key) { Input.hostKeys.Add(key); Input.pressed.Add(key); }
        public static void PressButton(string name) { Input.hostButtons.Add(name); Input.pressedButtons.Add(name); }
        public static void SetAxis(string name, float value) => Input.axes[name] = value;
        public static void SetMousePosition(Vector3 position) => Input.hostMouse = position;
        public static void SetMouseButton(int button, bool down) => SetKey(KeyCode.Mouse0 + button, down);
        public static void ClickMouse(int button) => PressKey(KeyCode.Mouse0 + button);
        public static void SetJoysticks(params string[] names) => Input.joysticks = names;

        // IMGUI: clicks and typing apply to the next OnGUI pass only
        static readonly List<string> clicks = new();
        static readonly Dictionary<int, string> typing = new();
        static List<string> guiTexts = new(), lastScreen = new();
        static int fieldIndex;
        public static void ClickGUI(string label) => clicks.Add(label);
        public static void TypeGUI(int fieldIndex, string text) => typing[fieldIndex] = text;
        public static IReadOnlyList<string> ScreenText => lastScreen;
        public static event Action<IReadOnlyList<string>> ScreenChanged;
        internal static bool ConsumeClick(string label) => clicks.Remove(label);
        internal static string ConsumeTyped(int fieldIndex) => typing.Remove(fieldIndex, out var t) ? t : null;
        internal static int NextTextFieldIndex() => fieldIndex++;
        internal static void RecordText(string text) => guiTexts.Add(text);

        static void GUIPass()
        {
            guiTexts = new List<string>();
            fieldIndex = 0;
            ForEach("OnGUI");
            clicks.Clear();
            typing.Clear();
            if (!guiTexts.SequenceEqual(lastScreen))
            {
                lastScreen = guiTexts;
                var h = ScreenChanged;
                if (h != null) Hook(() => h(lastScreen));
            }
        }

        // Player settings
        public static bool QuitRequested { get; set; }
        public static string StreamingAssetsPath { get; set; } = "StreamingAssets";
        public static void SetScreen(int width, int height) { Screen.width = width; Screen.height = height; }

        // Hooks other parts of the stand-in register into
        internal static event Action AfterFixedUpdate;
        internal static event Action<float> AfterUpdate;
        internal static event Action ResetHooks;
        internal static IEnumerable<GameObject> AllGameObjects => objects.ToArray();

        // A clean start: every object gone (no callbacks), time, input, prefs, pending loads and the parts' static state cleared; registrations kept unless asked.
        public static void Reset(bool clearRegistrations = false)
        {
            foreach (var g in objects)
            {
                g.destroyed = true;
                foreach (var c in g.comps) c.destroyed = true;
            }
            objects.Clear(); behaviours.Clear(); coroutines.Clear(); invokes.Clear(); pending.Clear();
            toDestroy.Clear(); timedDestroy.Clear(); loads.Clear();
            deferDepth = 0; active = none; fixedAccum = 0f; started = false;
            if (clearRegistrations) { registered.Clear(); Resources.assets.Clear(); }
            Time.time = Time.deltaTime = Time.unscaledDeltaTime = 0f;
            Time.fixedDeltaTime = 0.02f; Time.frameCount = 0;
            Input.Clear(); PlayerPrefs.values.Clear(); Random.rng = new System.Random();
            clicks.Clear(); typing.Clear(); guiTexts = new(); lastScreen = new(); ScreenChanged = null;
            QuitRequested = false; SetScreen(1920, 1080); Cursor.visible = true; Cursor.lockState = CursorLockMode.None;
            SceneManager.ClearEvents();
            ResetHooks?.Invoke();
        }
    }
}
