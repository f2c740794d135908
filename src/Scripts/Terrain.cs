/// <summary>
/// What a map cell is. Empty is plain land (the map editor's "Land"); land kinds come next, then what cannot be owned
/// (crossings, water, ice): the map editor compares against CrossingTile.
/// The lower-case and upper-case names are the ones other files use for the same kinds.
/// </summary>
public enum Terrain
{
    Empty,
    Land,
    Forest,
    Hills,
    Grassland,
    Desert,
    Tundra,
    Mountains,
    Congo,
    /// <summary>
    /// Kinds from here on cannot be owned, so new land kinds go above this line.
    /// </summary>
    CrossingTile,
    Water,
    Ice,

    /// <summary>
    /// Aliases share their values, so OUTSIDE == Water, and ToString on a shared value may return
    /// either name.
    /// </summary>
    neutral = Empty, land = Land, forest = Forest, hills = Hills, desert = Desert, tundra = Tundra, crossing = CrossingTile, water = Water,
    LAND = Land, FOREST = Forest, HILL = Hills, GRASSLAND = Grassland, DESERT = Desert, TUNDRA = Tundra, MOUNTAIN = Mountains,
    CROSSING = CrossingTile, WATER = Water, ICE = Ice, OUTSIDE = Water,
}
