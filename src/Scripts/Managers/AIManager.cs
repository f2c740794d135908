using UnityEngine;

/// <summary>The bots' dice: how likely a deed is in one frame.</summary>
public class AIManager
{
    public static AIManager Instance { get; } = new AIManager();

    /// <summary>A <paramref name="percent"/> chance every <paramref name="frequency"/> seconds, for a frame of <paramref name="deltaTime"/>.</summary>
    public bool Chance(float percent, float frequency, float deltaTime) => Random.value < ChanceOf(percent, frequency, deltaTime);

    /// <summary>True only when the chance over the frame is certain.</summary>
    public bool ChanceWithoutRandom(int percent, float frequency, float deltaTime) => ChanceOf(percent, frequency, deltaTime) >= 1f;

    static float ChanceOf(float percent, float frequency, float deltaTime) => percent / 100f * deltaTime / frequency;
}

/// <summary>One nation's dice.</summary>
public class Chances
{
    public bool Chance(float percent, float frequency, float deltaTime) => AIManager.Instance.Chance(percent, frequency, deltaTime);

    /// <summary>A value drawn evenly from <paramref name="range"/> (x to y).</summary>
    public float GetFromDistribution(Vector2 range) => Random.Range(range.x, range.y);
}
