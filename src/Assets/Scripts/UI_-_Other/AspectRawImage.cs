using UnityEngine.UI;

/// <summary>A picture that keeps its shape: setting the aspect ratio sets its width from its height.</summary>
public class AspectRawImage : RawImage
{
    public float aspectRatio
    {
        get => rectTransform.sizeDelta.y == 0 ? 0 : rectTransform.sizeDelta.x / rectTransform.sizeDelta.y;
        set => rectTransform.sizeDelta = new UnityEngine.Vector2(rectTransform.sizeDelta.y * value, rectTransform.sizeDelta.y);
    }
}
