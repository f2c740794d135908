// Stand-in for UnityEngine.UI: the widgets keep their state and raise their events; nothing is drawn.
namespace UnityEngine.UI
{
    public class Graphic : MonoBehaviour
    {
        public Color color = Color.white;
    }

    public class Image : Graphic
    {
        public Sprite sprite;
    }

    public class Canvas : Behaviour { }

    public class CanvasScaler : MonoBehaviour
    {
        public float scaleFactor = 1f;
        public float matchWidthOrHeight;
    }

    public class LayoutElement : MonoBehaviour
    {
        public float minHeight = -1f;
        public float minWidth = -1f;
    }

    public class ScrollRect : MonoBehaviour
    {
        public RectTransform content;
    }
}
