using BriveTor;
using UnityEngine;
using Xunit;

public class WorldTests
{
    [Fact]
    public void B7_PerlinNoiseGenShadesItsOverlayAndStartsTurningIt()
    {
        Play.Start("SampleScene");
        var perlin = Play.Find<PerlinNoiseGen>();
        Play.Frames(2);
        var texture = (Texture2D)perlin.targetRenderer.material.GetTexture("_NoiseTex");
        Assert.Equal((64, 64), (texture.width, texture.height));
        Color a = texture.GetPixel(5, 9), b = texture.GetPixel(40, 21);
        Assert.NotEqual(a, b);                                           // noise, not a flat fill
        Assert.Equal(a.r, Mathf.PerlinNoise(5f / 64 * 4, 9f / 64 * 4), 2); // black to white by the noise
        Assert.True(perlin.GetComponent<RotateAutomatically>().enabled);
        Assert.NotEqual(0f, perlin.transform.eulerAngles.z);
    }
}
