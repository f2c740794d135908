using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>Helpers god mode and the city labels use on tiles, positions and colours.</summary>
public static class PainterExtensions
{
    /// <summary>The tile nearest to <paramref name="target"/>.</summary>
    public static LandTile ClosestToWorld(this IEnumerable<LandTile> tiles, LandTile target) =>
        tiles.OrderBy(t => (t.position - target.position).sqrMagnitude).FirstOrDefault() ?? target;

    public static void SetZ(ref this Vector3 point, float z) => point.z = z;

    public static Vector2 Vector2(this Vector3 point) => new Vector2(point.x, point.y);

    public static float Round(this float value) => Mathf.Round(value);

    /// <summary>A colour of another random hue and saturation at the same brightness.</summary>
    public static HueSat HueSatRandom(this Color color)
    {
        Color.RGBToHSV(color, out _, out _, out float v);
        return new HueSat { h = Random.value, s = Random.Range(0.4f, 1f), v = v };
    }
}

/// <summary>A colour as hue, saturation and brightness.</summary>
public struct HueSat
{
    public float h, s, v;

    public Color Hue() => Color.HSVToRGB(h, s, v);
}
