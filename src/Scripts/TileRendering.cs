using System.Collections.Generic;
using UnityEngine;

/// <summary>The colours a tile was last drawn with.</summary>
public class TileRendering
{
    public Color color;
    public Color terrainColor;
    public Color zoom3Color;
}

/// <summary>Map pixels waiting to be redrawn, by tile index.</summary>
public class MapToUpdate
{
    /// <summary>
    /// Setting a tile index again replaces the colour queued for it.
    /// </summary>
    public Dictionary<uint, Color> updateMap = new Dictionary<uint, Color>();
}
