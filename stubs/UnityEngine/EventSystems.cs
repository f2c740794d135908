// Stand-in for UnityEngine.EventSystems: the pointer event the UI hands to its handlers, and the handler
// interfaces. No event system runs: the host or a test hands a PointerEventData to a handler as a click would.
namespace UnityEngine.EventSystems
{
    public class PointerEventData
    {
        public Vector2 position;
        public Camera pressEventCamera;
        public RaycastResult pointerCurrentRaycast;
    }

    public struct RaycastResult
    {
        public Vector2 screenPosition;
    }

    public interface IEventSystemHandler { }
    public interface IDragHandler : IEventSystemHandler { void OnDrag(PointerEventData eventData); }
    public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }
    public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
    public interface IPointerEnterHandler : IEventSystemHandler { void OnPointerEnter(PointerEventData eventData); }
    public interface IPointerExitHandler : IEventSystemHandler { void OnPointerExit(PointerEventData eventData); }

    /// <summary>The scene's event system: what is selected, and the UI object the pointer is over, if any (set as a pointer moves onto one).</summary>
    public class EventSystem : MonoBehaviour
    {
        /// <summary>The scene's event system; one is made when the scene has none.</summary>
        public static EventSystem current => Object.FindObjectOfType<EventSystem>() ?? new GameObject("EventSystem").AddComponent<EventSystem>();

        public GameObject currentSelectedGameObject;
        public GameObject pointerOverGameObject;

        public void SetSelectedGameObject(GameObject selected) => currentSelectedGameObject = selected;
        public bool IsPointerOverGameObject() => pointerOverGameObject != null && pointerOverGameObject.activeInHierarchy;
    }
}
