/*
 * Each frame sets this scroll view's height to its content's height, kept between minHeight and
 * maxHeight, leaving the width unchanged. With 100 and 400, content of 50 gives 100, 250 gives 250
 * and 600 gives 400.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(ScrollRect))]
public class ScrollViewAutoSizer : MonoBehaviour
{
    public float minHeight;
    public float maxHeight;
    public RectTransform content;

    public RectTransform self;

    public void Start()
    {
        // self must be set here before the first Update, which reads it.
        self = GetComponent<RectTransform>();
    }

    public void Update()
    {
        // The outer Min makes maxHeight win if it is below minHeight: with minHeight 500 and
        // maxHeight 400 the height is always 400.
        self.sizeDelta = new Vector2(self.sizeDelta.x, Mathf.Min(maxHeight, Mathf.Max(Mathf.Min(content.sizeDelta.y, maxHeight), minHeight)));
    }
}
