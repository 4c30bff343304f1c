// Stand-in for Unity's uGUI (UnityEngine.UI, Canvas): graphics keep their state, controls keep theirs and raise their events.
using System;
using UnityEngine.Events;
using UnityEngine.StandIn;

namespace UnityEngine
{
    public partial class Canvas : Behaviour { }
}

namespace UnityEngine.UI
{
    public partial class Graphic : MonoBehaviour
    {
        public Color color = Color.white;
        public Material material;
        public RectTransform rectTransform => transform as RectTransform;
    }

    public partial class MaskableGraphic : Graphic { }

    public partial class Image : MaskableGraphic
    {
        public Sprite sprite;
        public float fillAmount = 1f;
    }

    public partial class RawImage : MaskableGraphic
    {
        public Texture texture;
    }

    public partial class Text : MaskableGraphic
    {
        public string text = "";
    }

    public partial class Selectable : MonoBehaviour
    {
        /// <summary>
        /// Selection is this one static field, cleared on host reset, where Unity sets the
        /// EventSystem's selected object.
        /// </summary>
        internal static Selectable selected;
        static Selectable() => Host.ResetHooks += () => selected = null;

        public bool interactable = true;
        public Graphic targetGraphic;
        public virtual void Select() => selected = this;
    }

    public partial class Button : Selectable
    {
        [Serializable] public class ButtonClickedEvent : UnityEvent { }
        public ButtonClickedEvent onClick = new();
    }

    public partial class Toggle : Selectable
    {
        [Serializable] public class ToggleEvent : UnityEvent<bool> { }
        public ToggleEvent onValueChanged = new();
        [SerializeField] bool m_IsOn;
        public bool isOn
        {
            get => m_IsOn;
            set { if (m_IsOn == value) return; m_IsOn = value; onValueChanged.Invoke(value); }
        }
    }

    public partial class Slider : Selectable
    {
        [Serializable] public class SliderEvent : UnityEvent<float> { }
        public SliderEvent onValueChanged = new();
        [SerializeField] float m_Value;
        public float value
        {
            get => m_Value;
            // Any value is taken without clamping, where Unity's Slider clamps to
            // minValue..maxValue.
            set { if (m_Value == value) return; m_Value = value; onValueChanged.Invoke(value); }
        }
    }

    public partial class ScrollRect : MonoBehaviour
    {
        public RectTransform content, viewport;
        [SerializeField] float m_Horizontal, m_Vertical;

        public float horizontalNormalizedPosition { get => m_Horizontal; set { m_Horizontal = value; Place(0, value); } }
        public float verticalNormalizedPosition { get => m_Vertical; set { m_Vertical = value; Place(1, value); } }

        // Content edge meets the viewport's low edge at 0 and its high edge at 1.
        void Place(int axis, float v)
        {
            if (content == null || viewport == null) return;
            Rect c = content.rect, w = viewport.rect;
            float lowC = axis == 0 ? c.xMin : c.yMin, lowW = axis == 0 ? w.xMin : w.yMin;
            float range = axis == 0 ? c.width - w.width : c.height - w.height;
            if (range <= 0f) return;
            var p = content.localPosition;
            float at = lowW - lowC - v * range;
            content.localPosition = axis == 0 ? new Vector3(at, p.y, p.z) : new Vector3(p.x, at, p.z);
        }
    }

    public partial class GraphicRaycaster : MonoBehaviour { }
    public partial class VerticalLayoutGroup : MonoBehaviour { }
    public partial class GridLayoutGroup : MonoBehaviour { }
}
