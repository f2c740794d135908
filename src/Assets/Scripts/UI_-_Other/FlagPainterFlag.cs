using UnityEngine;
using UnityEngine.EventSystems;

public class FlagPainterFlag : MonoBehaviour, IDragHandler, IPointerDownHandler, IPointerUpHandler
{
    [SerializeField] public ModalFlagPainter flagPainterModal;

    public void OnDrag(PointerEventData eventData)
    {
        Vector2 localPoint;
        RectTransformUtility.ScreenPointToLocalPointInRectangle(GetComponent<RectTransform>(), eventData.position, eventData.pressEventCamera, out localPoint);
        flagPainterModal.UpdateLogicallyAndColor((int)(flagPainterModal.flagSize * ((localPoint.x / GetComponent<RectTransform>().rect.width) + 0.5f)), (int)(flagPainterModal.flagSize * ((localPoint.y / GetComponent<RectTransform>().rect.height) + 0.5f)));
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        flagPainterModal.mouseIsDown = true;
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        flagPainterModal.mouseIsDown = false;
    }
}
