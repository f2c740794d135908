// Stand-in for UnityEngine's Texture2D (real pixels, row 0 at the bottom as in Unity; PNG through
// BigGustave) and Sprite (a rectangle of a texture).
using System;
using System.IO;
using BigGustave;

namespace UnityEngine
{
    public enum FilterMode { Point, Bilinear, Trilinear }
    public enum TextureWrapMode { Repeat, Clamp, Mirror, MirrorOnce }
    public enum TextureFormat { ARGB32 = 5, RGBA32 = 4 }

    public class Texture : Object
    {
        public virtual int width { get; protected set; }
        public virtual int height { get; protected set; }
        public FilterMode filterMode;
        public TextureWrapMode wrapMode;
    }

    public class Texture2D : Texture
    {
        Color32[] pixels;

        public Texture2D(int width, int height)
        {
            Reinitialize(width, height);
            name = "";
        }

        /// <summary>Pixels are kept as 32-bit colours whatever the format; no mipmaps, no colour-space change.</summary>
        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain) : this(width, height) { }
        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain, bool linear) : this(width, height) { }

        /// <summary>The raw pixels, bottom row first; the stand-in holds Color32 data.</summary>
        public T[] GetPixelData<T>(int mipLevel) where T : struct => (T[])(object)pixels.Clone();

        public void SetPixelData<T>(T[] data, int mipLevel) where T : struct
        {
            var colors = (Color32[])(object)data;
            if (colors.Length != pixels.Length) throw new ArgumentException("SetPixelData: data size does not match the texture");
            pixels = (Color32[])colors.Clone();
        }

        public bool Reinitialize(int width, int height)
        {
            this.width = width;
            this.height = height;
            pixels = new Color32[width * height];
            return true;
        }

        int Index(int x, int y)
        {
            x = wrapMode == TextureWrapMode.Repeat ? ((x % width) + width) % width : Mathf.Clamp(x, 0, width - 1);
            y = wrapMode == TextureWrapMode.Repeat ? ((y % height) + height) % height : Mathf.Clamp(y, 0, height - 1);
            return y * width + x;
        }

        public Color GetPixel(int x, int y) => pixels[Index(x, y)];
        public void SetPixel(int x, int y, Color color)
        {
            if (x >= 0 && y >= 0 && x < width && y < height) pixels[y * width + x] = color;
        }

        public Color[] GetPixels() => Array.ConvertAll(pixels, c => (Color)c);
        public void SetPixels(Color[] colors)
        {
            if (colors.Length != pixels.Length) throw new ArgumentException("Array size must be at least width*height");
            pixels = Array.ConvertAll(colors, c => (Color32)c);
        }

        /// <summary>Reads a rectangle of the active RenderTexture into this texture at (destX, destY).</summary>
        public void ReadPixels(Rect source, int destX, int destY)
        {
            var from = RenderTexture.active.pixels;
            for (int y = 0; y < (int)source.height; y++)
                for (int x = 0; x < (int)source.width; x++)
                    SetPixel(destX + x, destY + y, from.GetPixel((int)source.x + x, (int)source.y + y));
        }

        /// <summary>Uploads to the GPU in Unity; pixels are already live here.</summary>
        public void Apply() { }

        public byte[] EncodeToPNG()
        {
            var builder = PngBuilder.Create(width, height, true);
            for (int y = 0; y < height; y++)
                for (int x = 0; x < width; x++)
                {
                    Color32 c = pixels[y * width + x];
                    builder.SetPixel(new Pixel(c.r, c.g, c.b, c.a, false), x, height - 1 - y);
                }
            using var stream = new MemoryStream();
            builder.Save(stream);
            return stream.ToArray();
        }

        /// <summary>No JPEG encoder here: the pixels come PNG-encoded, which LoadImage reads back as it reads a JPEG in Unity.</summary>
        public byte[] EncodeToJPG() => EncodeToPNG();

        public bool LoadImage(byte[] data)
        {
            Png png;
            try { png = Png.Open(data); }
            catch (Exception) { return false; }
            Reinitialize(png.Width, png.Height);
            for (int y = 0; y < height; y++)
                for (int x = 0; x < width; x++)
                {
                    Pixel p = png.GetPixel(x, height - 1 - y);
                    pixels[y * width + x] = new Color32(p.R, p.G, p.B, png.HasAlphaChannel ? p.A : (byte)255);
                }
            return true;
        }
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
            => new Sprite { texture = texture, rect = rect, name = texture.name };

    }

}
