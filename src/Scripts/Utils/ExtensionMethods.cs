using DG.Tweening;
using TMPro;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public static class ExtensionMethods
{
    /// <summary>"AltHistory" as "Alt History": a space before each capital that follows a small letter.</summary>
    public static string AddSpacesBeforeUpperCase(this string text) => System.Text.RegularExpressions.Regex.Replace(text, "(?<=[a-z])(?=[A-Z])", " ");

    #region Color
    public static Color WithAlpha(this Color c, float alpha) => new Color(c.r, c.g, c.b, alpha);

    public static float A(this Color c) => c.a;

    /// <summary>
    /// Hue runs 0..1, not degrees; a grey gives 0.
    /// </summary>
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

    /// <summary>
    /// The hue is on the 0..1 scale. HSVToRGB returns opaque colours, so the alpha is restored.
    /// </summary>
    public static Color WithHue(this Color c, float hue)
    {
        Color.RGBToHSV(c, out _, out float s, out float v);
        return Color.HSVToRGB(hue, s, v).WithAlpha(c.a);
    }

    /// <summary>The same hue and saturation at brightness <paramref name="value"/> (0..1).</summary>
    public static Color WithValue(this Color c, float value)
    {
        // Alpha is put back because HSVToRGB returns opaque colours.
        Color.RGBToHSV(c, out float h, out float s, out _);
        return Color.HSVToRGB(h, s, value).WithAlpha(c.a);
    }

    /// <summary>
    /// Sets brightness outright, as WithValue does; it does not step toward it.
    /// </summary>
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
        // Point filtering keeps hard pixel edges, and Apply uploads the edits made so far.
        texture.filterMode = FilterMode.Point;
        texture.Apply();
    }

    /// <summary>Paints the area of the colour at (x, y) that touches it side to side with <paramref name="color"/>.</summary>
    public static void FloodFillArea(this Texture2D texture, int x, int y, Color color)
    {
        Color target = texture.GetPixel(x, y);
        // Required: painted pixels would still match the target, and the loop would never end.
        if (target == color) return;
        // An explicit stack instead of recursion, so large areas cannot overflow the call stack.
        var open = new Stack<Vector2Int>();
        open.Push(new Vector2Int(x, y));
        while (open.Count > 0)
        {
            Vector2Int p = open.Pop();
            // Bounds and colour are checked on pop. A painted pixel no longer matches, so each is
            // painted at most once.
            if (p.x < 0 || p.y < 0 || p.x >= texture.width || p.y >= texture.height || texture.GetPixel(p.x, p.y) != target) continue;
            // Changes only the CPU copy; the caller must Apply.
            texture.SetPixel(p.x, p.y, color);
            open.Push(new Vector2Int(p.x + 1, p.y));
            open.Push(new Vector2Int(p.x - 1, p.y));
            open.Push(new Vector2Int(p.x, p.y + 1));
            open.Push(new Vector2Int(p.x, p.y - 1));
        }
    }
    #endregion

    #region Terrain
    /// <summary>
    /// Empty falls to white, and Congo shares the forest colour.
    /// </summary>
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

    /// <summary>
    /// Water, Ice and Empty fall through to GetColor.
    /// </summary>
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

    /// <summary>
    /// On the 0..1 scale; Empty's white gives 0.
    /// </summary>
    public static float GetHue(this Terrain terrain) => terrain.GetColor().GetHue();
    #endregion

    #region Collections
    /// <summary>
    /// Unlike Random, an empty list throws here, because Range(0, 0) returns 0 and list[0] is out
    /// of range. The upper bound is exclusive.
    /// </summary>
    public static T GetRandom<T>(this IList<T> list) => list[Random.Range(0, list.Count)];

    public static void AddDistinct<T>(this List<T> list, T item)
    {
        // Contains scans the whole list, so adding n items this way costs about n² comparisons.
        if (!list.Contains(item)) list.Add(item);
    }
    #endregion
}

/// <summary>The extension methods of the flag painter, the flag packs, the colour picker and the dialogs.</summary>
public static class FlagAndDialogExtensions
{
    #region Color
    /// <summary>An opaque colour of the text's own: the same text always gives the same colour (markers in flag canvases).</summary>
    public static Color ToColor(this string text)
    {
        uint hash = 2166136261;
        // 32-bit FNV-1a over the UTF-16 chars. The multiply relies on unchecked wrap-around.
        foreach (char c in text) hash = (hash ^ c) * 16777619;
        // The low three bytes become red, green and blue.
        return new Color32((byte)hash, (byte)(hash >> 8), (byte)(hash >> 16), 255);
    }

    public static Color ToColor(this Color32 color) => color;

    /// <summary>Hue, saturation and lightness (each 0..1) as x, y and z.</summary>
    public static Vector3 ToHSLVector(this Color c)
    {
        float max = Mathf.Max(c.r, Mathf.Max(c.g, c.b)), min = Mathf.Min(c.r, Mathf.Min(c.g, c.b));
        float l = (max + min) / 2f, d = max - min;
        // The d == 0 guard keeps greys (and pure black or white) from dividing 0 by 0. Pure red
        // gives l 0.5 and s 1 / (1 - 0) = 1.
        return new Vector3(c.GetHue(), d == 0 ? 0 : d / (1 - Mathf.Abs(2 * l - 1)), l);
    }

    public static Color ToHSLColor(this Vector3 hsl)
    {
        // HSL to HSV brightness: l 0.5 and s 1 give v 1.
        float v = hsl.z + hsl.y * Mathf.Min(hsl.z, 1 - hsl.z);
        // The v == 0 guard covers black. The result is opaque.
        return Color.HSVToRGB(hsl.x, v == 0 ? 0 : 2 * (1 - hsl.z / v), v);
    }

    /// <summary>"RRGGBB" (hex digits, a leading # allowed) as an opaque colour.</summary>
    public static Color HexStringToColor(this string hex)
    {
        // Non-hex text throws, and so do more than eight digits. Only the low six digits count:
        // "#FF8000" gives (255, 128, 0).
        uint rgb = System.Convert.ToUInt32(hex.TrimStart('#'), 16);
        return new Color32((byte)(rgb >> 16), (byte)(rgb >> 8), (byte)rgb, 255);
    }

    /// <summary>
    /// No leading # and no alpha.
    /// </summary>
    public static string ColorToHexString(this Color color) => ColorUtility.ToHtmlStringRGB(color);
    #endregion

    #region Flags
    /// <summary>The sprite laid over a field of this colour: where the sprite is see-through, the colour shows.</summary>
    public static Texture2D TextureFromSprite(this Color color, Sprite sprite)
    {
        Rect r = sprite.rect;
        var texture = new Texture2D((int)r.width, (int)r.height) { filterMode = FilterMode.Point };
        for (int y = 0; y < texture.height; y++)
            for (int x = 0; x < texture.width; x++)
            {
                // The sprite's rect sits inside its texture, which must be readable for GetPixel.
                Color pixel = sprite.texture.GetPixel((int)r.x + x, (int)r.y + y);
                // Blends by the sprite's alpha, then forces the result opaque: alpha 0.25 keeps
                // 75% of the field colour.
                texture.SetPixel(x, y, Color.Lerp(color, pixel, pixel.a).WithAlpha(1f));
            }
        texture.Apply();
        return texture;
    }

    /// <summary>Recolours a flag with a scheme: what stands out from its field (the corner's colour) takes the pattern
    /// colour, and the icon's solid pixels are stamped in the middle, half the flag high, in the icon colour.</summary>
    public static Texture2D ManipulateImage(this Texture2D texture, SO_ColorScheme scheme, Sprite icon)
    {
        // Pixel (0, 0) is the bottom-left corner. Any pixel that differs from it becomes the
        // pattern colour.
        Color field = texture.GetPixel(0, 0);
        for (int y = 0; y < texture.height; y++)
            for (int x = 0; x < texture.width; x++)
                if (texture.GetPixel(x, y) != field) texture.SetPixel(x, y, scheme.patternColor);
        // For a 64 x 40 flag, the icon is 20 px square, 22 from the left and 10 from the bottom.
        int size = texture.height / 2, left = (texture.width - size) / 2, bottom = (texture.height - size) / 2;
        Rect r = icon.rect;
        for (int y = 0; y < size; y++)
            for (int x = 0; x < size; x++)
                if (icon.texture.GetPixel((int)(r.x + x * r.width / size), (int)(r.y + y * r.height / size)).a > 0.5f)
                    texture.SetPixel(left + x, bottom + y, scheme.iconColor);
        // The flag is edited in place, and the same texture is returned.
        texture.Apply();
        return texture;
    }

    /// <summary>
    /// Pivot in the centre, at the default pixels per unit.
    /// </summary>
    public static Sprite SpriteFromTexture(this Texture2D texture) => Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));

    /// <summary>Takes the size and pixels of <paramref name="source"/>.</summary>
    public static void PixelsFromTexture(this Texture2D texture, Texture2D source)
    {
        // Reinitialize drops the old pixels, and the sizes must match for SetPixels.
        texture.Reinitialize(source.width, source.height);
        texture.SetPixels(source.GetPixels());
        texture.Apply();
    }

    public static Vector2Int GetSize(this Texture2D texture) => new Vector2Int(texture.width, texture.height);

    /// <summary>A flag of the pixels given row by row, bottom first, Utilities.FLAG_WIDTH to a row.</summary>
    public static Texture2D GetFlagTexture(this Color[] pixels)
    {
        // pixels.Length must be a whole multiple of FLAG_WIDTH, because SetPixels needs exactly
        // width x height colours.
        var flag = new Texture2D(Utilities.FLAG_WIDTH, pixels.Length / Utilities.FLAG_WIDTH) { filterMode = FilterMode.Point };
        flag.SetPixels(pixels);
        flag.Apply();
        return flag;
    }

    /// <summary>A flag's pixels rebuilt from the colours at the points (x, y pairs) given: one horizontal band for
    /// each, the first on top, in a Utilities.FLAG_WIDTH x FLAG_HEIGHT flag.</summary>
    public static Color[] GetFlagColorsFromPixelData(this Texture2D texture, params int[] points)
    {
        // One band per (x, y) pair, and a trailing odd value is ignored. With no pair, points[0]
        // is out of range.
        int bands = points.Length / 2;
        var pixels = new Color[Utilities.FLAG_WIDTH * Utilities.FLAG_HEIGHT];
        for (int y = 0; y < Utilities.FLAG_HEIGHT; y++)
        {
            // Row 0 is the bottom, so rows are counted from the top. With 3 bands and a height of
            // 30, rows 29 down to 20 take band 0.
            int band = (Utilities.FLAG_HEIGHT - 1 - y) * bands / Utilities.FLAG_HEIGHT;
            Color color = texture.GetPixel(points[2 * band], points[2 * band + 1]);
            for (int x = 0; x < Utilities.FLAG_WIDTH; x++) pixels[y * Utilities.FLAG_WIDTH + x] = color;
        }
        return pixels;
    }
    #endregion

    #region UI
    public static void DestroyAllChildren(this Transform parent)
    {
        // Destroy waits for the end of the frame, so the children stay in the loop and in
        // childCount until then.
        foreach (Transform child in parent) Object.Destroy(child.gameObject);
    }

    /// <summary>Shows the object and fades its graphic from one colour to another.</summary>
    public static Tweener TweenColor(this GameObject target, Color from, Color to, float duration)
    {
        // Throws when the object has no Graphic; the start colour shows at once.
        target.SetActive(true);
        Graphic graphic = target.GetComponent<Graphic>();
        graphic.color = from;
        return graphic.DOColor(to, duration);
    }

    public static Tweener TweenLocalScale(this Transform target, Vector3 from, Vector3 to, float duration)
    {
        // The start scale shows at once.
        target.localScale = from;
        return target.DOScale(to, duration);
    }

    /// <summary>Grows or shrinks the graphic to <paramref name="height"/>.</summary>
    public static Tweener DORawJustifyHeight(this Graphic target, float height, float duration)
        => DOTween.To(() => target.rectTransform.sizeDelta.y, h => target.rectTransform.SetHeight(h), height, duration);

    /// <summary>
    /// Keeps the width.
    /// </summary>
    public static void SetHeight(this RectTransform rect, float height) => rect.sizeDelta = new Vector2(rect.sizeDelta.x, height);

    /// <summary>The text of a localisation key; no key, no text.</summary>
    public static void SetTextByKey(this TMP_Text text, string key) => text.text = key == null ? "" : Localization.Get(key);
    #endregion

    public static string GetName(this City city) => city.name;

    #region Flag images of saved data (DataCollection)
    /// <summary>
    /// Builds a new texture each call, filling it from the bottom row up.
    /// </summary>
    static Texture2D Drawn(int width, int height, System.Func<int, int, Color> pixel)
    {
        var texture = new Texture2D(width, height) { filterMode = FilterMode.Point };
        for (int y = 0; y < height; y++)
            for (int x = 0; x < width; x++)
                texture.SetPixel(x, y, pixel(x, y));
        texture.Apply();
        return texture;
    }

    /// <summary>The flag in the bottom-left <paramref name="width"/> x <paramref name="height"/> of a larger canvas.</summary>
    public static Texture2D CropFlag(this Texture2D texture, int width, int height) => Drawn(width, height, (x, y) => texture.GetPixel(x, y));

    /// <summary>The image stretched to <paramref name="width"/> x <paramref name="height"/>, each pixel from the nearest one.</summary>
    public static Texture2D ScaleImage(this Texture2D texture, int width, int height)
        => Drawn(width, height, (x, y) => texture.GetPixel(x * texture.width / width, y * texture.height / height));

    /// <summary><paramref name="count"/> copies of the flag in a square (3 x 3 for 9).</summary>
    public static Texture2D AddMultipleFlags(this Texture2D flag, int count)
    {
        // The side is rounded up and the whole square is filled: 5 gives 3 x 3 (9 copies), and 10
        // gives 4 x 4.
        int side = (int)System.Math.Ceiling(System.Math.Sqrt(count));
        return Drawn(flag.width * side, flag.height * side, (x, y) => flag.GetPixel(x % flag.width, y % flag.height));
    }
    #endregion
}
