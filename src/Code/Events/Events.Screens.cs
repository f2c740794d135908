using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The deeds the in-game screens ask of the world that Events did not hold yet: a dead nation rising
/// again and a part of a nation breaking away, each a bot-played nation in the registries.
/// </summary>
public partial class Events
{
    /// <summary>
    /// The dead <paramref name="nation"/> lives again from <paramref name="home"/>: a new life starts this year and it takes
    /// <paramref name="from"/>'s city there with its land (or the tile, founding a city on it).
    /// </summary>
    public void Rise(Nation nation, LandTile home, Nation from)
    {
        nation.destroyed = false;
        nation.endYear = 0;
        nation.lives.Add(new Life { s = (int)Timeline.year, k = -1 });
        if (!activeNations.Contains(nation)) activeNations.Add(nation);
        TakeHome(nation, home, from);
        if (!System.Array.Exists(Object.FindObjectsOfType<NationLogic>(), l => l.me == nation)) StartBot(nation);
    }

    /// <summary>A new nation named <paramref name="newName"/> breaks away from <paramref name="from"/> at <paramref name="home"/>.</summary>
    public Nation Revolt(Nation from, string newName, Color color, LandTile home)
    {
        var revolt = new Nation
        {
            id = allNations.Count, name = newName, color = color, startYear = Timeline.year,
            pos = home.position, originalPos = home.position, originId = from.id,
        };
        allNations.Add(revolt);
        activeNations.Add(revolt);
        OpinionManager.opinions[revolt] = new Dictionary<Nation, float>();
        from.revolts.Add(revolt.id);
        TakeHome(revolt, home, from);
        revolt.RandomizeCE();
        StartBot(revolt);
        HistoryLogManager.instance?.AddEvent(HistoryLogItem.HistoryLogType.Revolted, revolt.id, from.id);
        from.onRevolt.Invoke(from);
        return revolt;
    }

    void TakeHome(Nation nation, LandTile home, Nation from)
    {
        if (home.city != null && from != null && home.city.nation == from)
            SeizeTerritory(nation, from, home.city);
        else
        {
            home.UpdateOwner(nation, true, false, true, false, false);
            if (home.city == null) TileManager.Instance.AddCity(home);
        }
        nation.capital = home;
        home.city.isCapital = true;
        UpdateNeighbours();
        Map.instance.UpdateNationTilesOnMap(nation);
    }

    static void StartBot(Nation nation)
    {
        var logic = new GameObject(nation.name, typeof(NationLogic));
        logic.transform.SetParent(instance.nationLogicParent, false);
        logic.GetComponent<NationLogic>().Initialize(nation);
    }
}
