/*
 * Passes drag, press and release events from this UI element to the assigned ModalFlagPainter,
 * with the event data unchanged.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class FlagPainterFlag : MonoBehaviour, IDragHandler, IPointerDownHandler, IPointerUpHandler
{
    /// <summary>
    /// Must be assigned in the Inspector before any pointer event arrives.
    /// </summary>
    [SerializeField] public ModalFlagPainter flagPainterModal;

    public void OnDrag(PointerEventData eventData)
    {
        Vector2 localPoint;
        RectTransformUtility.ScreenPointToLocalPointInRectangle(GetComponent<RectTransform>(), eventData.position, eventData.pressEventCamera, out localPoint);
        flagPainterModal.OnDrag(eventData);
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        flagPainterModal.OnPointerDown(eventData);
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        flagPainterModal.OnPointerUp(eventData);
    }
}
