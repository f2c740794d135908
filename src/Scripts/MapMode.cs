/// <summary>How the map colours its tiles.</summary>
public enum MapMode
{
    /// <summary>
    /// Values follow this order from 0, so inserting a mode shifts the ones after it.
    /// </summary>
    Political,
    Geography,
    Terrain,
    TerrainFading,
    PoliticalTerrainFading,
    Wars,
    Alliances,
    Puppets,
    Income,
}
