using UnityEngine;
using UnityEngine.UI;

namespace BriveTor.Rendering
{
    /// <summary>An outline around a graphic: its own colour, or the graphic's when <see cref="useRendererColor"/>.</summary>
    public class BulkOutlineForGraphics : MonoBehaviour
    {
        public Color outlineColor = Color.black;
        public bool useRendererColor;

        public Color GetColor() => useRendererColor && GetComponent<Graphic>() is Graphic g ? g.color : outlineColor;
    }
}
