using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using UnityEngine;

/// <summary>What the alliance's name label and the nation panel read of an alliance: its members, their land and cities, its colour.</summary>
public partial class Alliance
{
    [JsonIgnore] public Color color => GetColor();
    /// <summary>The alliance is still one of the world's.</summary>
    [JsonIgnore] public bool exists => Events.alliances.Contains(this);
    /// <summary>
    /// Live members only; cities, territory, center and warmonger all build on it.
    /// </summary>
    [JsonIgnore] public List<Nation> members => nations.Where(n => n != null && !n.destroyed).ToList();
    [JsonIgnore] public List<City> cities => members.SelectMany(n => n.cities).ToList();
    [JsonIgnore] public List<LandTile> territory => members.SelectMany(n => n.tiles).ToList();

    /// <summary>The middle of the alliance's land.</summary>
    [JsonIgnore] public Vector2 center
    {
        get
        {
            List<LandTile> land = territory;
            // The mean tile coordinates, zero with no land: tiles at x 2 and 6 give x 4.
            return land.Count == 0 ? Vector2.zero : new Vector2((float)land.Average(t => t.x), (float)land.Average(t => t.y));
        }
    }

    /// <summary>The member fighting the most wars.</summary>
    [JsonIgnore] public Nation warmonger => members.OrderByDescending(n => n.wars.Count).FirstOrDefault();

    /// <summary>
    /// Runs the action on the given tiles, whichever alliance they belong to.
    /// </summary>
    public void ProcessTiles(Action<LandTile> action, IEnumerable<LandTile> tiles)
    {
        foreach (LandTile tile in tiles) action(tile);
    }
}
