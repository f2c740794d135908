using UnityEngine;
using BriveTor;

public partial class PerlinNoiseGen : MonoBehaviour
{
    public int textureWidth = 2048;
    public int textureHeight = 2048;
    public float scale = 1.0F;
    public SpriteRenderer targetRenderer;
    public void Start()
    {
        targetRenderer = GetComponent<SpriteRenderer>();

        // Generating Perlin noise texture and applying it to the material
        Texture2D perlinNoiseTexture = GeneratePerlinNoiseTexture(textureWidth, textureHeight, scale, Color.black, Color.white);
        // The shader on this material must expose a _NoiseTex property.
        targetRenderer.material.SetTexture("_NoiseTex", perlinNoiseTexture);
        // Rotation starts only once the texture has been assigned.
        targetRenderer.gameObject.GetComponent<RotateAutomatically>().enabled = true;
    }

    /// <summary>
    /// Samples span 0 to scale on each axis whatever the size, so a larger texture is a finer
    /// sample of the same patch. Example: at scale 1 and a width of 2048, pixel 1024 samples 0.5.
    /// </summary>
    public Texture2D GeneratePerlinNoiseTexture(int width, int height, float scale)
    {
        // Create a new 2D texture
        Texture2D texture = new Texture2D(width, height);

        // Generate a Perlin noise value for each pixel in the texture
        for (int x = 0; x < width; x++)
        {
            for (int y = 0; y < height; y++)
            {
                // Calculate the Perlin noise value at the current pixel position
                var color = Mathf.PerlinNoise((float)x / width * scale, (float)y / height * scale);

                // Set the color of the pixel based on the Perlin noise value
                texture.SetPixel(x, y, new Color(color, color, color, 0.55f));
            }
        }

        // Apply the changes to the texture
        texture.Apply();

        return texture;
    }
}
