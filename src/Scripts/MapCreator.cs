using System.Collections.Generic;
using System.Linq;

/// <summary>
/// freeCities builds a new list on every read; cities without a nation are left out.
/// </summary>
public static class MapCreator
{
    /// <summary>Tiles waiting for their safety check.</summary>
    public static readonly List<LandTile> safetyCheck = new List<LandTile>();

    /// <summary>Cities of nations that answer to no liege.</summary>
    public static List<City> freeCities => Events.allCities.Where(c => c.nation != null && !c.nation.IsPuppet()).ToList();
}
