using UnityEngine;

/// <summary>The state of the nations' start-up checks; the nations themselves are in Events.</summary>
public partial class NationManager : MySingleton<NationManager>
{
    /// <summary>The nation whose land is being filled in.</summary>
    public Nation settleNation;
    /// <summary>Set once the nations' puppet ties have been checked.</summary>
    public bool safetyChecked;
    /// <summary>Set once the world start has been checked.</summary>
    public bool hasSanityChecked;

    /// <summary>Founds a city like <paramref name="data"/> (its name) on the tile, for the tile's owner.</summary>
    public City CreateCityPanel(City data, string marker, LandTile tile, Color color)
    {
        if (tile?.owner == null || tile.city != null) return null;
        TileManager.Instance.AddCity(tile);
        tile.city.name = data.name;
        return tile.city;
    }
}
