using System;
using UnityEngine;

/// <summary>Helpers for the in-game screens' texts and for placing things over the map's tiles.</summary>
public static class ScreenExtensions
{
    /// <summary>A name in bold, as the screens set names in their sentences.</summary>
    public static string Bold(this string text) => "<b>" + text + "</b>";

    /// <summary>The value as a percentage of <paramref name="whole"/>.</summary>
    public static string ToPercentage(this int value, int whole) => Mathf.RoundToInt(value * 100f / whole) + "%";

    /// <summary>A number's text with its sign, plus included.</summary>
    public static string Signed(this string number) => number.StartsWith("-") ? number : "+" + number;

    /// <summary>The colour's opposite, as text over it is set.</summary>
    public static Color Inverted(this Color color) => new Color(1f - color.r, 1f - color.g, 1f - color.b, color.a);

    public static Sprite ToSprite(this Texture2D texture) => texture.SpriteFromTexture();

    /// <summary>
    /// Math.Round rounds halves to the even number: 2.5 gives 2, 3.5 gives 4.
    /// </summary>
    public static int Round(this double value) => (int)Math.Round(value);

    /// <summary>The point at height <paramref name="z"/>.</summary>
    public static Vector3 Vector3(this Vector2 point, float z) => new Vector3(point.x, point.y, z);

    /// <summary>The point moved to height <paramref name="z"/>.</summary>
    public static Vector3 Vector2(this Vector3 point, float z) => new Vector3(point.x, point.y, z);

    /// <summary>The middle of the tile in the world.</summary>
    public static Vector3 GetCenter(this LandTile tile) =>
        new Vector3((tile.x + 0.5f) * GameplaySettings.worldTileSize, (tile.y + 0.5f) * GameplaySettings.worldTileSize, 0);

    /// <summary>
    /// An extension block, so Coordinates reads as a property of any LandTile.
    /// </summary>
    extension(LandTile tile)
    {
        public Vector2Int Coordinates => tile.position;
    }
}
