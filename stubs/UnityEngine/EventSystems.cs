// Stand-in for the Unity engine's pointer events (UnityEngine.EventSystems): headless, only the members the project calls.
namespace UnityEngine.EventSystems
{
    public class PointerEventData { }

    public interface IPointerEnterHandler { void OnPointerEnter(PointerEventData eventData); }
}
