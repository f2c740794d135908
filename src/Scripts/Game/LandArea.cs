using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// A province: land tiles that touch and have one owner (or none), read off the tiles themselves, which
/// hold the ownership. Joining areas hands their tiles to the first area's nation.
/// </summary>
public class LandArea
{
    public List<LandTile> landTiles;
    public Nation nation;
    /// <summary>Tiles next to the area that are not in it.</summary>
    public List<LandTile> neighbours;
    public List<LandTile> borders;
    public LandTile center;

    /// <summary>0 for free land, else the owner's id plus one.</summary>
    public int nationID => nation == null ? 0 : nation.id + 1;
    public string name => landTiles.Select(t => t.city).FirstOrDefault(c => c != null)?.name ?? nation?.name ?? "";
    /// <summary>What the area's land yields in a year.</summary>
    public float income => landTiles.Sum(t => t.landValue / 10f);

    /// <summary>The area the tile lies in: the land that touches it over tiles of the same owner.</summary>
    public static LandArea Of(LandTile tile)
    {
        var tiles = new List<LandTile> { tile };
        var seen = new HashSet<LandTile> { tile };
        for (int i = 0; i < tiles.Count; i++)
            foreach (LandTile n in tiles[i].neighbours)
                if (n.isLand && n.owner == tile.owner && seen.Add(n)) tiles.Add(n);
        List<LandTile> around = tiles.SelectMany(t => t.neighbours).Where(n => !seen.Contains(n)).Distinct().ToList();
        return new LandArea
        {
            landTiles = tiles, nation = tile.owner, neighbours = around, borders = around,
            center = tiles.FirstOrDefault(t => t.city != null) ?? tiles[tiles.Count / 2],
        };
    }

    /// <summary>The later areas' land is painted for the first area's nation (tiles whose terrain refuses paint stay); the joined area is returned.</summary>
    public static LandArea JoinAreas(List<LandArea> areas, bool containsSeaTiles = false)
    {
        Nation owner = areas[0].nation;
        foreach (LandArea area in areas.Skip(1))
            foreach (LandTile tile in area.landTiles.Where(t => t.isLand || containsSeaTiles))
                if (owner == null) tile.nation = null;
                else tile.PaintTile(owner);
        return Of(areas[0].landTiles[0]);
    }

    /// <summary>The areas of the tiles, now that they were handed over, as one: the first tile's.</summary>
    public static LandArea JoinAreas(List<LandTile> tiles) => tiles.Count == 0 ? null : Of(tiles[0]);

    /// <summary>The tiles become a province of their own: they no longer merge with the area.</summary>
    public static void SplitArea(LandArea area, List<LandTile> tiles)
    {
        foreach (LandTile tile in tiles.Where(area.landTiles.Contains))
            tile.isMergeable = tile.isContinous = false;
    }

    /// <summary>The nearest area around <paramref name="area"/> with a tile that passes the test, or null.</summary>
    public static LandArea DecolonizingClosestLand(LandArea area, Func<LandTile, bool> test)
    {
        var seen = new HashSet<LandTile>(area.landTiles);
        var open = new Queue<LandTile>(area.neighbours);
        while (open.Count > 0)
        {
            LandTile tile = open.Dequeue();
            if (!seen.Add(tile)) continue;
            if (test(tile)) return Of(tile);
            foreach (LandTile n in tile.neighbours) open.Enqueue(n);
        }
        return null;
    }
}

/// <summary>A landmass: all the land that touches, whoever owns it.</summary>
public class LandMass
{
    public List<LandTile> landTiles;

    public static LandMass Of(LandTile tile)
    {
        var tiles = new List<LandTile> { tile };
        var seen = new HashSet<LandTile> { tile };
        for (int i = 0; i < tiles.Count; i++)
            foreach (LandTile n in tiles[i].neighbours)
                if (n.isLand && seen.Add(n)) tiles.Add(n);
        return new LandMass { landTiles = tiles };
    }

    /// <summary>No landmass of the map is larger.</summary>
    public bool isBiggestLandMass
    {
        get
        {
            var counted = new HashSet<LandTile>(landTiles);
            foreach (LandTile tile in Map.grid.allTheList.Where(t => t.isLand && !counted.Contains(t)))
            {
                LandMass other = Of(tile);
                if (other.landTiles.Count > landTiles.Count) return false;
                counted.UnionWith(other.landTiles);
            }
            return true;
        }
    }
}
