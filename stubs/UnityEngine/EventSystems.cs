// Stand-in for UnityEngine.EventSystems: the pointer event the UI hands to its handlers.
namespace UnityEngine.EventSystems
{
    public class PointerEventData { }
}
