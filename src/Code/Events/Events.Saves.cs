using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// The world to and from its saved form (GameData): the registries' nations, cities, alliances and wars, each
/// tile's owner, the clock and the history, beside the map's own part (Map.SaveData, Map.SaveTerrain).
/// </summary>
public partial class Events
{
    /// <summary>
    /// The running world into <paramref name="data"/>: the map, the nations as NationBase, each tile's owner id
    /// (-1 for none) in the terrain's order, the cities (capitals first), alliances, wars, the clock and, unless
    /// it is a scenario, the history.
    /// </summary>
    public void SaveData(GameData data, bool scenario)
    {
        Map.instance.SaveData(data);
        Map.instance.SaveTerrain(data);
        data.version = Application.version;
        data.currentGameTime = Timeline.year;
        data.achData = achievementData;
        data.nations = allNations.Select(n => n.DeepCopy()).ToList();
        data.owner = Enumerable.Range(0, data.width * data.height).Select(i => Map.grid[i % data.width, i / data.width].owner?.id ?? -1).ToList();
        data.cities = allCities.OrderBy(c => !c.isCapital).Select(c => new SaveCity { x = c.tile.x, y = c.tile.y, n = c.name, r = (int)c.type, rp = c.rightfulNation?.id ?? -1 }).ToList();
        data.alliances = alliances.Select(a => a.DeepCopy()).ToList();
        data.wars = activeWars.Select(w => w.DeepCopy()).ToList();
        HistoryLogManager.instance?.SaveData(data, scenario);
    }

    /// <summary>
    /// A saved world (a save or a scenario) rebuilt in the registries: the map from its terrain, the nations,
    /// each tile's owner from the owner grid or, where the file has none, from the nations' landTiles, the
    /// cities (a nation's first is its capital), alliances, wars, the clock and the history; then a bot plays
    /// each living nation.
    /// </summary>
    public void LoadData(GameData data)
    {
        if (PersistentDataManager.Instance != null) PersistentDataManager.Instance.loadingGame = true;
        Map.instance.CreateMapFromTexture(Map.TerrainImage(data));
        foreach (NationBase saved in data.nations)
        {
            var nation = new Nation(saved) { _goldf = saved.gold };
            allNations.Add(nation);
            if (!nation.destroyed) activeNations.Add(nation);
            OpinionManager.opinions[nation] = new Dictionary<Nation, float>();
        }

        List<int> owners = data.owner ?? Enumerable.Repeat(-1, data.width * data.height).ToList();
        if (data.owner == null)
            foreach (NationBase saved in data.nations.Where(n => n.landTiles != null))
                foreach (Vector2Int tile in saved.landTiles) owners[tile.y * data.width + tile.x] = saved.id;
        for (int i = 0; i < owners.Count; i++)
            if (owners[i] >= 0) Map.grid[i % data.width, i / data.width].UpdateOwner(allNations[owners[i]], true, false, true, false, false);

        foreach (SaveCity saved in data.cities)
        {
            LandTile tile = Map.grid[saved.x, saved.y];
            TileManager.Instance.AddCity(tile);
            tile.city.name = saved.n ?? tile.city.name;
            tile.city.type = (City.CityType)saved.r;
            tile.city.rightfulNation = saved.rp >= 0 ? GetN(saved.rp) : null;
        }

        alliances.AddRange(data.alliances);
        foreach (Alliance alliance in alliances)
        {
            foreach (Nation member in alliance.nations) member.alliance = alliance;
            SpawnAllianceName(alliance);
        }
        activeWars.AddRange(data.wars);
        foreach (War war in activeWars)
            foreach (int id in war.attackersLeft.Concat(war.defendersLeft)) allNations[id].wars.Add(war);

        Timeline.year = data.currentGameTime;
        achievementData = data.achData ?? achievementData;
        HistoryLogManager.instance?.LoadEvents(data.history ?? new List<HistoryLogItem>());

        WakeNations(activeNations);
        if (PersistentDataManager.Instance != null) PersistentDataManager.Instance.loadingGame = false;
    }
}
