/// <summary>The tile the pointer rests on, highlighted.</summary>
public partial class GameplayController
{
    public LandTile hovered;

    public void Hover(LandTile tile)
    {
        // Hovering the tile already hovered does nothing, so its highlight is not redone every
        // frame.
        if (hovered == tile) return;
        UnhoverRefresh();
        hovered = tile;
        tile?.Highlight();
    }

    public void Hover(City city) => Hover(city.tile);

    public void Unhover(City city)
    {
        // Clears only if this city's tile is still the hovered one, so a newer hover is kept.
        if (hovered == city.tile) UnhoverRefresh();
    }

    /// <summary>No tile is hovered any more.</summary>
    public void UnhoverRefresh()
    {
        hovered?.UnHighlight();
        hovered = null;
    }
}
