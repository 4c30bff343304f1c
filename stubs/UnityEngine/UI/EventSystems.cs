// Stand-in for UnityEngine.EventSystems (Unity's uGUI events): pointer event data and the handler interfaces the scripts implement.
namespace UnityEngine.EventSystems
{
    public partial class BaseEventData { }

    public partial class PointerEventData : BaseEventData
    {
        /// <summary>
        /// Unity's pointer data holds far more than the position.
        /// </summary>
        public Vector2 position { get; set; }
    }

    public interface IEventSystemHandler { }
    public interface IPointerEnterHandler : IEventSystemHandler { void OnPointerEnter(PointerEventData eventData); }
    public interface IPointerExitHandler : IEventSystemHandler { void OnPointerExit(PointerEventData eventData); }
    public interface IBeginDragHandler : IEventSystemHandler { void OnBeginDrag(PointerEventData eventData); }
    public interface IDragHandler : IEventSystemHandler { void OnDrag(PointerEventData eventData); }
    public interface IEndDragHandler : IEventSystemHandler { void OnEndDrag(PointerEventData eventData); }
}
