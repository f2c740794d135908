/*
 * Sets the canvas scale to screen width / 1280, optionally clamped to limitValues: 1920 pixels
 * gives 1.5, then the clamp applies.
 */
using UnityEngine;
using UnityEngine.UI;

public class CanvasSize : MonoBehaviour
{
    public bool scaleLimit;
    public Vector2 limitValues;

    public CanvasScaler canvasScaler;

    // Start is called before the first frame update
    public void Start()
    {
        UpdateScale(Screen.width);
    }

    public void UpdateScale(float value)
    {
        canvasScaler.scaleFactor = scaleLimit ? Mathf.Clamp(value / 1280, limitValues.x, limitValues.y) : value / 1280;
    }
}
