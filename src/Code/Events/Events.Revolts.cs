using System.Collections.Generic;
using TMPro;
using UnityEngine;

/// <summary>
/// A dead nation rising again and a part of a nation breaking away, each a bot-played nation in the
/// registries, as the in-game screens ask; and the living nations' names on the map.
/// </summary>
public partial class Events
{
    /// <summary>
    /// The dead <paramref name="nation"/> lives again from <paramref name="home"/>: a new life starts this year and it takes
    /// <paramref name="from"/>'s city there with its land (or the tile, founding a city on it); taken from a nation, it is a revolt.
    /// </summary>
    public void Rise(Nation nation, LandTile home, Nation from)
    {
        // The nation's living state is reset before it takes any land; an end year of 0 means it
        // has not ended.
        nation.destroyed = false;
        nation.endYear = 0;
        // The new life has no killer yet (k is -1) until RecordDeath ends it.
        nation.lives.Add(new Life { s = (int)Timeline.year, k = -1 });
        // A dead nation may still be in activeNations, so it is added only when missing.
        if (!activeNations.Contains(nation)) activeNations.Add(nation);
        TakeHome(nation, home, from);
        // A bot is made only when no NationLogic plays this nation, so a nation rising again never
        // gets a second one.
        if (!System.Array.Exists(Object.FindObjectsOfType<NationLogic>(), l => l.me == nation)) WakeNations(new[] { nation });
        if (from != null) RecordRevolt(nation, from);
    }

    /// <summary>A new nation named <paramref name="newName"/> breaks away from <paramref name="from"/> at <paramref name="home"/>.</summary>
    public Nation Revolt(Nation from, string newName, Color color, LandTile home)
    {
        // The id is the index in allNations, which holds as long as nations are only appended.
        var revolt = new Nation
        {
            id = allNations.Count, name = newName, color = color, startYear = Timeline.year,
            pos = home.position, originalPos = home.position, originId = from.id,
        };
        allNations.Add(revolt);
        activeNations.Add(revolt);
        // The opinion table exists before anything can look the new nation up in it.
        OpinionManager.opinions[revolt] = new Dictionary<Nation, float>();
        TakeHome(revolt, home, from);
        revolt.RandomizeCE();
        WakeNations(new[] { revolt });
        RecordRevolt(revolt, from);
        return revolt;
    }

    /// <summary>The revolt is kept in <paramref name="from"/>'s record and the history; its screens are told.</summary>
    void RecordRevolt(Nation revolt, Nation from)
    {
        from.revolts.AddDistinct(revolt.id);
        HistoryLogManager.instance?.AddEvent(HistoryLogItem.HistoryLogType.Revolted, revolt.id, from.id);
        from.onRevolt.Invoke(from);
    }

    void TakeHome(Nation nation, LandTile home, Nation from)
    {
        // The city is seized only while it is from's; otherwise only the tile changes hands, and
        // it gets a city if it has none.
        if (home.city != null && from != null && home.city.nation == from)
            SeizeTerritory(nation, from, home.city);
        else
        {
            home.UpdateOwner(nation, true, false, true, false, false);
            if (home.city == null) TileManager.Instance.AddCity(home);
        }
        // After either branch home has a city, so it can be marked as the capital.
        nation.capital = home;
        home.city.isCapital = true;
        UpdateNeighbours();
        Map.instance.UpdateNationTilesOnMap(nation);
    }

    /// <summary>Each living nation has its name on the map.</summary>
    public void LateUpdate()
    {
        // A label is made once; a nation that already has nameUI is skipped.
        foreach (Nation nation in activeNations)
            if (nation.nameUI == null && !nation.destroyed)
            {
                GameObject label = Instantiate(namePrefab, nationNameCanvas);
                nation.nameUI = label.GetComponent<TextMeshProUGUI>();
                label.GetComponent<BigNationName>().Initialize(nation);
            }
    }
}
