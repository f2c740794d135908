using UnityEngine;

public class TileManager : MySingleton<TileManager>
{
    /// <summary>Founds a city on the tile for its owner; a nation's first city is its capital.</summary>
    public void AddCity(LandTile tile)
    {
        Nation nation = tile.owner;
        var city = new City
        {
            nation = nation,
            tile = tile,
            name = nation.name,
            isCapital = nation.cities.Count == 0,
            tilesWithin = new System.Collections.Generic.List<LandTile> { tile },
        };
        tile.city = city;
        tile.name = "City";
        nation.cities.Add(city);
        Events.allCities.Add(city);
        if (city.isCapital) nation.capital = tile;
        city.UpdateLandValue();
    }
}
