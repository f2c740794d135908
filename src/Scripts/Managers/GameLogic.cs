using System.Collections.Generic;
using UnityEngine;

public class GameLogic : MySingleton<GameLogic>
{
    /// <summary>The nation the player has clicked: the map and the panels show it.</summary>
    public Nation selectedNation;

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
