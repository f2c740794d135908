using System.Collections.Generic;
using UnityEngine;

public class GameLogic : MySingleton<GameLogic>
{
    /// <summary>The nation the player has clicked: the map and the panels show it; a change is told to onSelectedNationChanged.</summary>
    public Nation selectedNation
    {
        get => _selectedNation;
        set
        {
            if (_selectedNation == value) return;
            _selectedNation = value;
            onSelectedNationChanged.Invoke(value);
        }
    }
    Nation _selectedNation;
    public UnityEngine.Events.UnityEvent<Nation> onSelectedNationChanged = new UnityEngine.Events.UnityEvent<Nation>();

    /// <summary>There is no neutral nation: free land has no owner.</summary>
    public Nation neutralNation => null;
    public Nation decolonizingNation => neutralNation;
    /// <summary>The city labels follow the main camera.</summary>
    public bool useMainCamera = true;

    public void UnSelectNation() => selectedNation = null;

    public bool AreAllied(Nation a, Nation b) => a != null && b != null && a.IsAlliedTo(b);

    /// <summary>The nation's map is redrawn from its capital outwards.</summary>
    public void RippleFromCapital(Nation nation) => Map.instance.UpdateNationTilesOnMap(nation);

    /// <summary>A city on the tile, for its owner.</summary>
    public City CreateCityAtTile(LandTile tile, Vector2 size)
    {
        TileManager.Instance.AddCity(tile);
        tile.city.isCapital = false;
        return tile.city;
    }

    /// <summary>A core (capital) on the tile; on free land a new nation spawns around it.</summary>
    public City CreateCoreAtTile(LandTile tile, Vector2 size, bool asCity, bool asCore, bool spawnNation = false)
    {
        if (tile.owner == null)
        {
            Nation nation = Events.instance.SpawnNation(tile);
            Events.instance.WakeNations(new[] { nation });
            return nation.capital.city;
        }
        TileManager.Instance.AddCity(tile);
        tile.city.isCapital = true;
        return tile.city;
    }

    /// <summary>Every nation there has been (Events holds them).</summary>
    public List<Nation> nations => Events.allNations;

    /// <summary>The reckoning of the world's nations the bottom bar counts against.</summary>
    public NationCalendar selectedCalendar => new NationCalendar();
}

/// <summary>How many nations the world has known: the most that could be alive at once.</summary>
public class NationCalendar
{
    public int nationCountMax => Events.allNations.Count;
}
