using UnityEngine;

/// <summary>The draw tools' state, the tool a panel's toggles select, and the first click of a stroke.</summary>
public partial class AreaPainter
{
    /// <summary>How far the draw tools reach around the pointer, 1 to 3000, changed by scrolling.</summary>
    public float transformOffset = 15f;
    /// <summary>The territory tool paints into the mask nation.</summary>
    public bool isEditing;
    public bool isDesktop => !Application.isMobilePlatform;

    /// <summary>The tool a panel's toggles select: the first on of nations, territory, cities and terrain, or none.</summary>
    public static PaintType ToolFor(bool nations, bool territory, bool cities, bool terrain) =>
        nations ? PaintType.Nation : territory ? PaintType.Territory : cities ? PaintType.City : terrain ? PaintType.Terrain : PaintType.None;

    /// <summary>
    /// The first press of a stroke, before it paints: on free land the nation tool spawns a nation there (if no city
    /// is within the spawn size); on a nation's land, with no nation chosen, it picks that nation to paint with.
    /// </summary>
    public void LeftClickOverrideCheck(LandTile t)
    {
        // Only the nation tool spawns, and only on land no nation holds, with no settlement within
        // the spawn size.
        if (t.nation == null && paintType == PaintType.Nation && t.HasSufficientDistanceFromSettlements(spawnSize, false))
            DoManualSpawn(t);
        // A nation already chosen is kept: the tile's nation is picked only while none is
        // selected, and free land picks nothing.
        if (t.nation == null || GameLogic.instance.selectedNation != null) return;
        GameLogic.instance.selectedNation = t.nation;
        SelectedNationChanged(t.nation);
    }
}
