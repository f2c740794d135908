using UnityEngine;

public partial class PerlinNoiseGen
{
    /// <summary>The noise texture shaded from <paramref name="low"/> (no noise) to <paramref name="high"/> (full noise).</summary>
    public Texture2D GeneratePerlinNoiseTexture(int width, int height, float scale, Color low, Color high)
    {
        Texture2D texture = GeneratePerlinNoiseTexture(width, height, scale);
        Color[] pixels = texture.GetPixels();
        // Only the red channel of the grey noise picks the shade, and alpha is kept: r = 0.5 gives
        // the colour halfway between low and high.
        for (int i = 0; i < pixels.Length; i++)
            pixels[i] = Color.Lerp(low, high, pixels[i].r).WithAlpha(pixels[i].a);
        texture.SetPixels(pixels);
        texture.Apply();
        return texture;
    }
}
