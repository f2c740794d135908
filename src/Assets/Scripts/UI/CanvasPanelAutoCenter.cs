using UnityEngine;
using UnityEngine.UI;

public class CanvasPanelAutoCenter : MonoBehaviour
{
    // Start is called before the first frame update
    public void Start()
    {
        RectTransform canvasRect = transform.GetComponent<RectTransform>();
        // The panel's size is halved once at start: a rect of 800 × 600 gives 400 × 300.
        canvasRect.sizeDelta = new Vector2(canvasRect.rect.width / 2, canvasRect.rect.height / 2);
    }
}
