// Stand-in for Unity's immediate-mode GUI (GUI, GUILayout, GUIStyle, GUISkin, Event): clicks and typing come from the host, drawn text is recorded.
using System;
using System.Linq;
using UnityEngine.StandIn;

namespace UnityEngine
{
    public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }

    public partial class Event { }

    [Serializable]
    public partial class RectOffset
    {
        public int left, right, top, bottom;
        public RectOffset() { }
        public RectOffset(int left, int right, int top, int bottom) { this.left = left; this.right = right; this.top = top; this.bottom = bottom; }
    }

    [Serializable]
    public partial class GUIStyleState
    {
        public Texture2D background;
        public Color textColor = Color.black;
    }

    [Serializable]
    public partial class GUIStyle
    {
        public string name = "";
        public GUIStyleState normal = new(), hover = new();
        public RectOffset padding = new(), margin = new(), border = new();
        public TextAnchor alignment;
        public float fixedWidth, fixedHeight;
        public int fontSize;
        public Font font;
        public bool wordWrap;

        public GUIStyle() { }
        public GUIStyle(GUIStyle other)
        {
            name = other.name; alignment = other.alignment; fixedWidth = other.fixedWidth; fixedHeight = other.fixedHeight;
            fontSize = other.fontSize; font = other.font; wordWrap = other.wordWrap;
            normal = new GUIStyleState { background = other.normal.background, textColor = other.normal.textColor };
            hover = new GUIStyleState { background = other.hover.background, textColor = other.hover.textColor };
            padding = Copy(other.padding); margin = Copy(other.margin); border = Copy(other.border);
        }
        static RectOffset Copy(RectOffset o) => new RectOffset(o.left, o.right, o.top, o.bottom);

        /// <summary>
        /// A name that no style in the skin has gives a new style of that name here, where Unity
        /// warns and gives its error style.
        /// </summary>
        public static implicit operator GUIStyle(string styleName) => GUI.skin.Find(styleName);
    }

    public partial class GUISkin : Object
    {
        public GUIStyle label = new() { name = "label" }, button = new() { name = "button" };
        public GUIStyle verticalScrollbar = new(), verticalScrollbarThumb = new();
        public GUIStyle[] customStyles = { new GUIStyle() };

        internal GUIStyle Find(string styleName)
        {
            foreach (var s in customStyles.Prepend(button).Prepend(label))
                if (s != null && string.Equals(s.name, styleName, StringComparison.OrdinalIgnoreCase)) return s;
            return new GUIStyle { name = styleName };
        }
    }

    public sealed class GUILayoutOption { }

    public static partial class GUI
    {
        static GUISkin defaultSkin, current;
        static GUI() => Host.ResetHooks += () => { current = defaultSkin = null; color = contentColor = Color.white; enabled = true; };

        public static GUISkin skin { get => current ??= defaultSkin ??= new GUISkin { name = "GameSkin" }; set => current = value; }
        public static Color color { get; set; } = Color.white;
        public static Color contentColor { get; set; } = Color.white;
        public static bool enabled { get; set; } = true;

        /// <summary>
        /// There is no drawing or hit-testing: the label is recorded, and the button counts as
        /// clicked only when the host holds a click for that label, while Unity tests the mouse
        /// against the button's rect.
        /// </summary>
        internal static bool Click(string text)
        {
            text ??= "";
            if (text.Length > 0) Host.RecordText(text);
            return enabled && Host.ConsumeClick(text);
        }
        internal static void Text(string text) { if (!string.IsNullOrEmpty(text)) Host.RecordText(text); }
        /// <summary>
        /// Typed text comes from the host by the field's order among fields, not from keyboard
        /// focus, whereas Unity edits only the focused field.
        /// </summary>
        internal static string Field(string text, int maxLength, char? maskChar = null)
        {
            int i = Host.NextTextFieldIndex();
            string typed = Host.ConsumeTyped(i);
            if (typed != null && enabled) text = maxLength > 0 && typed.Length > maxLength ? typed.Substring(0, maxLength) : typed;
            Host.RecordText("[" + i + ": " + (maskChar == null ? text : new string(maskChar.Value, text.Length)) + "]");
            return text;
        }

        // A button without text is shown and clicked by its picture: "<texture name>".
        public static bool Button(Rect position, string text, GUIStyle style) =>
            Click(string.IsNullOrEmpty(text) && style?.normal.background != null ? "<" + style.normal.background.name + ">" : text);
        public static void Label(Rect position, string text) => Text(text);
        public static void Label(Rect position, string text, GUIStyle style) => Text(text);
        public static string TextField(Rect position, string text, int maxLength) => Field(text, maxLength);
        public static string PasswordField(Rect position, string password, char maskChar, int maxLength) => Field(password, maxLength, maskChar);
        public static void DrawTexture(Rect position, Texture image) { }
        public static void BeginGroup(Rect position) { }
        public static void BeginGroup(Rect position, GUIStyle style) { }
        public static void EndGroup() { }
        /// <summary>
        /// Returns the position it was given, so nothing scrolls here, where Unity returns the
        /// position the user scrolled to.
        /// </summary>
        public static Vector2 BeginScrollView(Rect position, Vector2 scrollPosition, Rect viewRect, bool alwaysShowHorizontal, bool alwaysShowVertical) => scrollPosition;
        public static void EndScrollView() { }
    }

    public static partial class GUILayout
    {
        public static bool Button(string text, GUIStyle style, params GUILayoutOption[] options) => GUI.Click(text);
        public static void Label(string text, params GUILayoutOption[] options) => GUI.Text(text);
        public static void Label(string text, GUIStyle style, params GUILayoutOption[] options) => GUI.Text(text);
        public static void Box(string text, params GUILayoutOption[] options) => GUI.Text(text);
        public static int SelectionGrid(int selected, string[] texts, int xCount, GUIStyle style, params GUILayoutOption[] options)
        {
            for (int i = 0; i < texts.Length; i++)
                if (GUI.Click(texts[i])) selected = i;
            return selected;
        }
        public static void BeginArea(Rect screenRect) { }
        public static void BeginArea(Rect screenRect, GUIStyle style) { }
        public static void EndArea() { }
        public static Vector2 BeginScrollView(Vector2 scrollPosition, params GUILayoutOption[] options) => scrollPosition;
        public static Vector2 BeginScrollView(Vector2 scrollPosition, bool alwaysShowHorizontal, bool alwaysShowVertical, params GUILayoutOption[] options) => scrollPosition;
        public static void EndScrollView() { }
        public static void BeginVertical(params GUILayoutOption[] options) { }
        public static void EndVertical() { }
        public static void BeginHorizontal(params GUILayoutOption[] options) { }
        public static void EndHorizontal() { }
        public static void FlexibleSpace() { }
        public static GUILayoutOption Width(float width) => new();
        public static GUILayoutOption Height(float height) => new();
        public static GUILayoutOption ExpandWidth(bool expand) => new();
        public static GUILayoutOption ExpandHeight(bool expand) => new();
    }
}
