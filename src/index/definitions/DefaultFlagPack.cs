using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A flag pack, or one flag of a pack: its picture, the icons that stand for it, where it comes from, and the
/// band colours (a top, m middle, b bottom) of up to six tricolour flags; this[i] draws flag i + 1.
/// </summary>
public class DefaultFlagPack : ScriptableObject
{
    public Color a1, m1, b1, a2, m2, b2, a3, m3, b3, a4, m4, b4, a5, m5, b5, a6, m6, b6;
    public Texture2D texture;
    public List<Sprite> icons = new List<Sprite>();
    public DataSource dataSource;

    public Texture this[int index] => index switch
    {
        0 => Tricolour(a1, m1, b1),
        1 => Tricolour(a2, m2, b2),
        2 => Tricolour(a3, m3, b3),
        3 => Tricolour(a4, m4, b4),
        4 => Tricolour(a5, m5, b5),
        5 => Tricolour(a6, m6, b6),
        _ => throw new System.IndexOutOfRangeException($"A flag pack holds six flags, not {index + 1}"),
    };

    /// <summary>A flag of three horizontal bands, <paramref name="top"/> first.</summary>
    public static Texture2D Tricolour(Color top, Color middle, Color bottom)
    {
        var flag = new Texture2D(Utilities.FLAG_WIDTH, Utilities.FLAG_HEIGHT) { filterMode = FilterMode.Point };
        for (int y = 0; y < flag.height; y++)
            for (int x = 0; x < flag.width; x++)
                flag.SetPixel(x, y, y >= flag.height * 2 / 3 ? top : y >= flag.height / 3 ? middle : bottom);
        flag.Apply();
        return flag;
    }
}
