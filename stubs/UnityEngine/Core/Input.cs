// Stand-in for UnityEngine.Input and KeyCode (Unity engine): device state the host sets, with per-frame Down/Up edges.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum KeyCode
    {
        None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
        Alpha1 = 49, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8,
        LeftBracket = 91, RightBracket = 93,
        E = 101, G = 103, H = 104, J = 106, L = 108, M = 109, N = 110, O = 111, P = 112, R = 114, V = 118, X = 120, Z = 122,
        Delete = 127, Keypad7 = 263, Keypad8, Keypad9,
        KeypadDivide = 267, KeypadMultiply, KeypadMinus, KeypadPlus, KeypadEnter,
        F7 = 288, RightShift = 303, LeftShift, RightControl, LeftControl, RightAlt, LeftAlt,
        Mouse0 = 323, Mouse1,
        Joystick1Button4 = 354, Joystick1Button5, Joystick1Button6, Joystick1Button7, Joystick1Button8, Joystick1Button9,
        Joystick2Button4 = 374, Joystick2Button5, Joystick2Button6, Joystick2Button7, Joystick2Button8, Joystick2Button9
    }

    public static partial class Input
    {
        // Host side: wanted state (set between frames), the keys pressed for one frame only.
        internal static readonly HashSet<KeyCode> hostKeys = new(), pressed = new();
        internal static readonly HashSet<string> hostButtons = new(), pressedButtons = new();
        internal static readonly Dictionary<string, float> axes = new();
        internal static Vector3 hostMouse;
        internal static string[] joysticks = Array.Empty<string>();
        // Frame side: what the scripts read during a frame.
        static readonly HashSet<KeyCode> held = new(), down = new(), up = new();
        static readonly HashSet<string> bHeld = new(), bDown = new(), bUp = new();

        internal static void BeginFrame()
        {
            Edges(hostKeys, held, down, up);
            Edges(hostButtons, bHeld, bDown, bUp);
            foreach (var k in pressed) hostKeys.Remove(k);
            foreach (var b in pressedButtons) hostButtons.Remove(b);
            pressed.Clear(); pressedButtons.Clear();
            mousePosition = hostMouse;
        }
        static void Edges<T>(HashSet<T> now, HashSet<T> h, HashSet<T> d, HashSet<T> u)
        {
            d.Clear(); u.Clear();
            foreach (var k in now) if (!h.Contains(k)) d.Add(k);
            foreach (var k in h) if (!now.Contains(k)) u.Add(k);
            h.Clear(); h.UnionWith(now);
        }
        internal static void Clear()
        {
            hostKeys.Clear(); pressed.Clear(); hostButtons.Clear(); pressedButtons.Clear(); axes.Clear();
            held.Clear(); down.Clear(); up.Clear(); bHeld.Clear(); bDown.Clear(); bUp.Clear();
            hostMouse = mousePosition = Vector3.zero;
            joysticks = Array.Empty<string>();
        }

        public static bool GetKey(KeyCode key) => held.Contains(key);
        public static bool GetKeyDown(KeyCode key) => down.Contains(key);
        public static bool GetKeyUp(KeyCode key) => up.Contains(key);
        public static bool GetKeyDown(string name) => GetKeyDown(Parse(name));
        public static bool GetKeyUp(string name) => GetKeyUp(Parse(name));
        /// <summary>
        /// Names are matched to KeyCode member names with spaces removed and case ignored, while
        /// Unity reads its own key-name table, where keypad keys are written as "[1]"; such names
        /// fail to parse here and throw.
        /// </summary>
        static KeyCode Parse(string name) => Enum.TryParse(name.Replace(" ", ""), true, out KeyCode k) ? k : throw new ArgumentException("Input Key named: " + name + " is unknown");
        public static bool GetButton(string name) => bHeld.Contains(name);
        public static bool GetButtonDown(string name) => bDown.Contains(name);
        public static bool GetButtonUp(string name) => bUp.Contains(name);
        /// <summary>
        /// An axis that was never set reads 0 here, while Unity throws an ArgumentException for an
        /// axis that is not defined in the Input Manager, and its GetButton does the same for
        /// buttons.
        /// </summary>
        public static float GetAxis(string name) => axes.TryGetValue(name, out var v) ? v : 0f;
        public static bool GetMouseButtonDown(int button) => GetKeyDown(KeyCode.Mouse0 + button);
        public static bool GetMouseButtonUp(int button) => GetKeyUp(KeyCode.Mouse0 + button);
        public static Vector3 mousePosition { get; private set; }
        public static Vector2 mouseScrollDelta => new Vector2(0f, GetAxis("Mouse ScrollWheel"));
        public static string[] GetJoystickNames() => joysticks;
    }
}
