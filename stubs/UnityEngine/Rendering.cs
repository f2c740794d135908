// Stand-in for UnityEngine's rendering types. Nothing is drawn: meshes, materials and renderers keep what
// the game sets on them, a RenderTexture keeps pixels so Graphics.Blit and ReadPixels copy real data,
// and Gizmos (editor drawing) draw nothing.
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>An orthographic camera: main is the first enabled one tagged MainCamera.</summary>
    public class Camera : Behaviour
    {
        public static Camera main
        {
            get
            {
                foreach (var c in Object.Live<Camera>(false))
                    if (c.enabled && c.CompareTag("MainCamera")) return c;
                return null;
            }
        }

        public float orthographicSize = 5f;
        public bool orthographic = true;

        /// <summary>The pixel under a world point: the camera looks at the screen's centre and sees orthographicSize up and down.</summary>
        public Vector3 WorldToScreenPoint(Vector3 world)
        {
            float scale = Screen.height / (2f * orthographicSize);
            Vector3 d = world - transform.position;
            return new Vector3(Screen.width / 2f + d.x * scale, Screen.height / 2f + d.y * scale, d.z);
        }

        /// <summary>The world point under a pixel: the inverse of WorldToScreenPoint, on the camera's plane.</summary>
        public Vector3 ScreenToWorldPoint(Vector3 screen)
        {
            float scale = Screen.height / (2f * orthographicSize);
            return new Vector3(transform.position.x + (screen.x - Screen.width / 2f) / scale, transform.position.y + (screen.y - Screen.height / 2f) / scale, transform.position.z + screen.z);
        }

        /// <summary>The ray from the camera's plane through a pixel, looking where the camera looks.</summary>
        public Ray ScreenPointToRay(Vector3 screen) => new Ray(ScreenToWorldPoint(screen), new Vector3(0, 0, 1));
    }

    public class Shader : Object
    {
        public static Shader Find(string name) => new Shader { name = name };
    }

    public class Material : Object
    {
        readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();
        readonly Dictionary<string, Texture> textures = new Dictionary<string, Texture>();
        public Shader shader;

        public Color color { get => GetColor("_Color"); set => SetColor("_Color", value); }
        public void SetColor(string name, Color value) => colors[name] = value;
        readonly Dictionary<string, int> ints = new Dictionary<string, int>();
        public void SetInt(string name, int value) => ints[name] = value;
        public int GetInt(string name) => ints.TryGetValue(name, out var v) ? v : 0;
        public Color GetColor(string name) => colors.TryGetValue(name, out var c) ? c : Color.white;
        public void SetTexture(string name, Texture value) => textures[name] = value;
        public Texture GetTexture(string name) => textures.TryGetValue(name, out var t) ? t : null;
    }

    public class Renderer : Component
    {
        Material[] shared = { new Material() };
        public bool enabled = true;
        public Material material { get => shared[0]; set => shared[0] = value; }
        public Material[] materials { get => shared; set => shared = value; }
    }

    public class MeshRenderer : Renderer { }

    /// <summary>A particle emitter that keeps whether it plays; nothing is drawn.</summary>
    public class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; }
        public void Play() => isPlaying = true;
        public void Stop() => isPlaying = false;
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
        public uint renderingLayerMask = 1;
    }

    public class Mesh : Object
    {
        public Vector3[] vertices = new Vector3[0];
        public Color[] colors = new Color[0];
        int[] triangles = new int[0];

        public int vertexCount => vertices.Length;
        public void SetTriangles(int[] triangles, int submesh) => this.triangles = triangles;
        public void SetColors(List<Color> inColors) => colors = inColors.ToArray();
    }

    public class MeshFilter : Component
    {
        public Mesh mesh = new Mesh();
    }

    public class Gradient { }

    public class RenderTexture : Texture
    {
        public static RenderTexture active;
        internal readonly Texture2D pixels;

        public RenderTexture(int width, int height, int depth)
        {
            this.width = width;
            this.height = height;
            pixels = new Texture2D(width, height);
        }
    }

    public static class Graphics
    {
        /// <summary>Copies the source into the target, scaled to its size (nearest pixel).</summary>
        public static void Blit(Texture source, RenderTexture dest)
        {
            if (source is not Texture2D src) return;
            for (int y = 0; y < dest.height; y++)
                for (int x = 0; x < dest.width; x++)
                    dest.pixels.SetPixel(x, y, src.GetPixel(x * src.width / dest.width, y * src.height / dest.height));
        }
    }

    public static class Gizmos
    {
        /// <summary>Editor scene-view drawing: there is no scene view here.</summary>
        public static void DrawSphere(Vector3 center, float radius) { }
    }

    /// <summary>Fades and blocks a group of UI elements together.</summary>
    public class CanvasGroup : Behaviour
    {
        public float alpha = 1f;
        public bool interactable = true;
        public bool blocksRaycasts = true;
    }
}

namespace UnityEngine.Rendering
{
    /// <summary>Draws a tree of renderers together at one sorting order.</summary>
    public class SortingGroup : Behaviour
    {
        public int sortingOrder;
    }
}
