using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Having issues with getting size of images. 
/// From this discussion:
/// https://answers.unity.com/questions/1820535/image-height-and-width-not-showing-its-original-si.html
/// </summary>
public class ImageScalerEditor : MonoBehaviour
{
    public float uiSize;

    [Range(50f, 600)]
    public int InputWidth;
    [Range(50f, 600)]
    public int InputHeight;

    [Space]
    [SerializeField] public int mapTextureLongSide;
    [SerializeField] public float MapScale;

    [SerializeField] public RectTransform maskTransform;
    [SerializeField] public Image mapImage;
    [SerializeField] public RectTransform mapTransform;

    public float maskWidth;
    public float maskHeight;

    public void CalculateSize()
    {
        maskWidth = maskTransform.sizeDelta.x;
        maskHeight = maskTransform.sizeDelta.y;
    }

    /// <summary>
    /// MapScale = width / maskWidth, so InputWidth comes out as the mask width and the height keeps
    /// its ratio. Example: mask 300, map 20x15 gives InputWidth 300 and InputHeight 225.
    /// </summary>
    public void UpdateMap(int width, int height)
    {
        CalculateSize();
        mapTextureLongSide = width;
        // Let us make it such that the width will dominate over the possible size. 
        // The scale is compared to the size of the map texture right now. 
        MapScale = width / maskWidth;

        InputWidth = (int)(width / MapScale);
        InputHeight = (int)(height / MapScale);
    }

    public void ResetView()
    {
    }
}
