using System.Collections.Generic;
using UnityEngine;

public static class ExtensionMethods
{
    #region Color
    public static Color WithAlpha(this Color c, float alpha) => new Color(c.r, c.g, c.b, alpha);

    public static float A(this Color c) => c.a;

    public static float GetHue(this Color c)
    {
        Color.RGBToHSV(c, out float h, out _, out _);
        return h;
    }

    public static (float h, float s, float v) ColorToHSV(this Color c)
    {
        Color.RGBToHSV(c, out float h, out float s, out float v);
        return (h, s, v);
    }

    public static Color WithHue(this Color c, float hue)
    {
        Color.RGBToHSV(c, out _, out float s, out float v);
        return Color.HSVToRGB(hue, s, v).WithAlpha(c.a);
    }

    /// <summary>The same hue and saturation at brightness <paramref name="value"/> (0..1).</summary>
    public static Color WithValue(this Color c, float value)
    {
        Color.RGBToHSV(c, out float h, out float s, out _);
        return Color.HSVToRGB(h, s, value).WithAlpha(c.a);
    }

    public static Color WithTargetValue(this Color c, float value) => c.WithValue(value);

    /// <summary>Darker by <paramref name="amount"/> (0..1), towards black.</summary>
    public static Color WithLoss(this Color c, float amount) => Color.Lerp(c, Color.black, amount).WithAlpha(c.a);

    /// <summary>Lighter by <paramref name="amount"/> (0..1), towards white.</summary>
    public static Color WithGain(this Color c, float amount) => Color.Lerp(c, Color.white, amount).WithAlpha(c.a);

    /// <summary><paramref name="other"/> laid over this colour with weight <paramref name="amount"/> (clamped to 0..1).</summary>
    public static Color Mix(this Color c, Color other, float amount) => Color.Lerp(c, other, amount);

    /// <summary>HSL lightness on a 0..255 scale.</summary>
    public static float Lightness(this Color c) => (Mathf.Max(c.r, Mathf.Max(c.g, c.b)) + Mathf.Min(c.r, Mathf.Min(c.g, c.b))) / 2f * 255f;
    #endregion

    #region Texture
    /// <summary>Makes a texture handed in from outside (a modder's map) pixel-exact and applies it.</summary>
    public static void ApplyEdits(this Texture2D texture)
    {
        texture.filterMode = FilterMode.Point;
        texture.Apply();
    }

    /// <summary>Paints the area of the colour at (x, y) that touches it side to side with <paramref name="color"/>.</summary>
    public static void FloodFillArea(this Texture2D texture, int x, int y, Color color)
    {
        Color target = texture.GetPixel(x, y);
        if (target == color) return;
        var open = new Stack<Vector2Int>();
        open.Push(new Vector2Int(x, y));
        while (open.Count > 0)
        {
            Vector2Int p = open.Pop();
            if (p.x < 0 || p.y < 0 || p.x >= texture.width || p.y >= texture.height || texture.GetPixel(p.x, p.y) != target) continue;
            texture.SetPixel(p.x, p.y, color);
            open.Push(new Vector2Int(p.x + 1, p.y));
            open.Push(new Vector2Int(p.x - 1, p.y));
            open.Push(new Vector2Int(p.x, p.y + 1));
            open.Push(new Vector2Int(p.x, p.y - 1));
        }
    }
    #endregion

    #region Terrain
    public static Color GetColor(this Terrain terrain) => terrain switch
    {
        Terrain.Land => Constants.MAP_COLOR_LAND,
        Terrain.Forest => Constants.MAP_COLOR_FOREST,
        Terrain.Hills => Constants.MAP_COLOR_HILL,
        Terrain.Grassland => Constants.MAP_COLOR_GRASSLAND,
        Terrain.Desert => Constants.MAP_COLOR_DESERT,
        Terrain.Tundra => Constants.MAP_COLOR_TUNDRA,
        Terrain.Mountains => Constants.MAP_COLOR_MOUNTAIN,
        Terrain.Congo => Constants.MAP_COLOR_FOREST,
        Terrain.CrossingTile => Constants.MAP_COLOR_CROSSING,
        Terrain.Water => Constants.MAP_COLOR_WATER,
        Terrain.Ice => Constants.MAP_COLOR_WATER_LIGHT,
        _ => Color.white,
    };

    public static Color GetBeautifulColor(this Terrain terrain) => terrain switch
    {
        Terrain.Land => Constants.BT_LAND_COLOR,
        Terrain.Forest or Terrain.Congo => Constants.BT_FOREST_COLOR,
        Terrain.Hills => Constants.BT_HILL_COLOR,
        Terrain.Grassland => Constants.BT_GRASSLAND_COLOR,
        Terrain.Desert => Constants.BT_DESERT_COLOR,
        Terrain.Tundra => Constants.BT_TUNDRA_COLOR,
        Terrain.Mountains => Constants.BT_MOUNTAIN_COLOR,
        Terrain.CrossingTile => Constants.BT_CROSSING_COLOR_PAINTER,
        _ => terrain.GetColor(),
    };

    public static float GetHue(this Terrain terrain) => terrain.GetColor().GetHue();
    #endregion

    #region Collections
    public static T GetRandom<T>(this IList<T> list) => list[Random.Range(0, list.Count)];

    public static void AddDistinct<T>(this List<T> list, T item)
    {
        if (!list.Contains(item)) list.Add(item);
    }
    #endregion
}
