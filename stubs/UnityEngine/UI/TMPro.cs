// Stand-in for TextMesh Pro (TMPro): text components keep their text, input fields and dropdowns keep their state and raise their events.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.StandIn;
using UnityEngine.UI;

namespace TMPro
{
    public enum TextAlignmentOptions { TopLeft = 257, Left = 513, Center = 514, MidlineLeft = 4097 }

    public class FastAction<A>
    {
        readonly List<Action<A>> calls = new();
        public void Add(Action<A> rhs) => calls.Add(rhs);
        public void Remove(Action<A> rhs) => calls.Remove(rhs);
        internal void Call(A param) { foreach (var c in calls.ToArray()) c(param); }
        internal void Clear() => calls.Clear();
    }

    public static class TMPro_EventManager
    {
        public static readonly FastAction<UnityEngine.Object> TEXT_CHANGED_EVENT = new();
        static TMPro_EventManager() => Host.ResetHooks += TEXT_CHANGED_EVENT.Clear;
    }

    public partial class TMP_TextInfo
    {
        public int characterCount;
    }

    public abstract partial class TMP_Text : MaskableGraphic
    {
        [SerializeField] string m_text = "";
        public TextAlignmentOptions alignment = TextAlignmentOptions.TopLeft;
        public string text
        {
            get => m_text;
            set { if (m_text == value) return; m_text = value; TMPro_EventManager.TEXT_CHANGED_EVENT.Call(this); }
        }
        /// <summary>
        /// characterCount here is the raw string length, tags included, where TextMesh Pro counts
        /// only the characters shown after rich-text tags are parsed.
        /// </summary>
        public TMP_TextInfo textInfo => new() { characterCount = m_text?.Length ?? 0 };
    }

    public partial class TextMeshProUGUI : TMP_Text { }
    public partial class TextMeshPro : TMP_Text { }

    public partial class TMP_InputField : Selectable
    {
        [Serializable] public class OnChangeEvent : UnityEvent<string> { }
        [Serializable] public class SubmitEvent : UnityEvent<string> { }
        public OnChangeEvent onValueChanged = new();
        public SubmitEvent onEndEdit = new();
        [SerializeField] string m_Text = "";
        public string text
        {
            get => m_Text;
            set { value ??= ""; if (m_Text == value) return; m_Text = value; onValueChanged.Invoke(value); }
        }
        public bool isFocused => selected == this;
        public void ActivateInputField() => Select();
    }

    public partial class TMP_Dropdown : Selectable
    {
        [Serializable] public class OptionData { public string text; public OptionData(string text) { this.text = text; } }
        [Serializable] public class DropdownEvent : UnityEvent<int> { }
        public List<OptionData> options = new();
        public DropdownEvent onValueChanged = new();
        [SerializeField] int m_Value;
        public int value
        {
            get => m_Value;
            set
            {
                value = Math.Clamp(value, 0, Math.Max(0, options.Count - 1));
                if (m_Value == value) return;
                m_Value = value;
                onValueChanged.Invoke(value);
            }
        }
        public void AddOptions(List<string> texts) { foreach (var t in texts) options.Add(new OptionData(t)); }
        public void ClearOptions() { options.Clear(); m_Value = 0; }
    }
}
