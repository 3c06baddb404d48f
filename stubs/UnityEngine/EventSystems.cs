// Stand-in for the Unity engine's pointer events (UnityEngine.EventSystems): headless, only the members the project calls.
namespace UnityEngine.EventSystems
{
    public class EventSystem : MonoBehaviour { }

    public class PointerEventData
    {
        public PointerEventData(EventSystem eventSystem) { }
        public int pointerId { get; set; }
        public Vector2 position { get; set; }
        public GameObject pointerEnter { get; set; }
        public GameObject pointerPress { get; set; }
    }

    public interface IEventSystemHandler { }
    public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }
    public interface IPointerEnterHandler : IEventSystemHandler { void OnPointerEnter(PointerEventData eventData); }
    public interface IPointerExitHandler : IEventSystemHandler { void OnPointerExit(PointerEventData eventData); }
    public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
}
