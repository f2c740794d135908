using System.Collections.Generic;
using System.Linq;
using UnityEngine;

// What god mode and the city popup read and make of a nation: its land by province, and a new nation a city rises for.
public partial class Nation
{
    /// <summary>A new nation that a city rises for: rebels or an independence movement, named after the city, in the city owner's hues.</summary>
    public Nation(bool rebels, Color color, string nameKey, City city) : this()
    {
        // The id is the current count, so this nation must be added to allNations next, before any
        // other nation is made. Until then GetN cannot find it.
        id = Events.allNations.Count;
        this.rebels = rebels;
        this.color = color;
        name = city.name + " " + Localization.Get(nameKey);
        startYear = Timeline.year;
        // A city with no owner leaves no origin and no revolt record. originId keeps what this()
        // set.
        if (city.nation == null) return;
        // The city's owner then lists this id among its revolts, making the list if needed.
        originId = city.nation.id;
        (city.nation.revoltIds ??= new List<int>()).Add(id);
    }

    /// <summary>The nation was made by a revolt.</summary>
    public bool rebels;

    public List<LandTile> territory => tiles;
    /// <summary>The land within the nation's cities.</summary>
    public List<LandTile> provinces => cities.SelectMany(c => c.tilesWithin).Where(t => t.owner == this).ToList();

    /// <summary>The nation's land in provinces: the pieces that touch.</summary>
    public List<LandArea> areas
    {
        get
        {
            var areas = new List<LandArea>();
            var counted = new HashSet<LandTile>();
            // Where is lazy, so tiles that an earlier area already counted are skipped as the loop
            // reaches them. Each touching piece is added once.
            foreach (LandTile tile in tiles.Where(t => !counted.Contains(t)))
            {
                LandArea area = LandArea.Of(tile);
                counted.UnionWith(area.landTiles);
                areas.Add(area);
            }
            return areas;
        }
    }

    /// <summary>What a tile without a city yields the nation in a year.</summary>
    public float GetDefaultIncome(LandTile tile) => tile.landValue / 10f;

    /// <summary>The tile of the nation's largest city.</summary>
    public LandTile GetBiggestLDR() => cities.OrderByDescending(c => c.tilesWithin.Count).FirstOrDefault()?.tile;

    /// <summary>Whom the nation's far-off land goes to: its liege.</summary>
    public Nation GetCorrectDecolonization() => liege;
}

/// <summary>How a city's new nation comes about: a revolt, or a movement for independence.</summary>
public static class NationSetup
{
    public const bool revMod = true;
    public const bool indMod = false;
}
