/*
 * Turns clicks and drags on the saturation–value square into a marker position. It passes
 * saturation (x) and value (y), as fractions of the square's size, to ColorPicker.OnSVPickerMoved;
 * MovePickerToColor does the reverse, starting from a colour.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;


public class ColorPickerSVControl : MonoBehaviour, IDragHandler, IPointerClickHandler
{
    [SerializeField] public Image pickerImage;
    [SerializeField] public ColorPicker mainColorPicker;
    public RectTransform rectTransform, pickerTransform;

    public void InitSVControl()
    {
        rectTransform = GetComponent<RectTransform>();
        pickerTransform = pickerImage.GetComponent<RectTransform>();
    }

    public void MovePickerToColor(Color rgbColor)
    {
        InitSVControl();
        Color.RGBToHSV(rgbColor, out float H, out float S, out float V);
        // Saturation 0.5 and value 1 on a 200 by 100 square place the marker at (100, 100).
        pickerTransform.localPosition = new Vector2(S * rectTransform.sizeDelta.x, V * rectTransform.sizeDelta.y);
        mainColorPicker.OnSVPickerMoved(S, V);
    }

    public void OnDrag(PointerEventData eventData)
    {
        MovePickerToPosition(eventData);
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        MovePickerToPosition(eventData);
    }

    public void MovePickerToPosition(PointerEventData eventData)
    {
        Vector2 localPointerPos;
        // Returns without change when the screen point cannot be mapped onto the square's plane.
        bool isInside = RectTransformUtility.ScreenPointToLocalPointInRectangle(rectTransform, eventData.position, eventData.pressEventCamera, out localPointerPos);
        if (!isInside)
            return;

        // Clamping keeps a drag past an edge at that edge, so s and v stay within 0 to 1: a point
        // at x 250 on a 200-wide square gives s = 1.
        Vector2 validatedInput = new Vector2(Mathf.Clamp(localPointerPos.x, 0f, rectTransform.sizeDelta.x), Mathf.Clamp(localPointerPos.y, 0f, rectTransform.sizeDelta.y));

        pickerTransform.localPosition = validatedInput;

        float s = validatedInput.x / rectTransform.sizeDelta.x;
        float v = validatedInput.y / rectTransform.sizeDelta.y;

        mainColorPicker.OnSVPickerMoved(s, v);
    }
}
