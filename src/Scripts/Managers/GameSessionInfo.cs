using System.Linq;
using UnityEngine;

// What the in-game screens ask of the game being played: its session, the player's character, its statistics and
// its clock, each passed to the one holder of that thing.

/// <summary>The game being played: its session record and how its time runs.</summary>
public class GameSetup
{
    public static readonly GameSetup Instance = new GameSetup();

    /// <summary>
    /// Null when there is no Events instance or the history is empty; the current session is always
    /// the last one recorded.
    /// </summary>
    public Session session => Events.instance?.achievementData.sessionHistory.LastOrDefault();

    /// <summary>The first value while the game runs at its paced time scale (the default), the second otherwise.</summary>
    public object CurrentConditionalSetting(object paced, object free) => Settings.timeScale == TimeScale.SlowestWithPause ? paced : free;
}

/// <summary>The player's character: custom nations in play and the achievement of losing a nation to a revolt.</summary>
public class CharacterManager
{
    public static readonly CharacterManager Instance = new CharacterManager();

    /// <summary>The nations carry the player's own names.</summary>
    public bool customNationsCheck => Settings.randomNationNames;

    public void YouLoseAchievement(Nation revolted)
    {
        // Counts only when the revolting nation is the player's own; a null nation never counts.
        if (revolted != null && revolted == GameManager.instance.playerNation)
            Events.instance.achievementData.IncrementAchievement("you_lose", 1);
    }
}

/// <summary>The numbers the bottom bar shows: the year (Timeline) and how many nations there have been.</summary>
public class StatisticLogger
{
    public static readonly StatisticLogger instance = new StatisticLogger();
    /// <summary>
    /// Floored, not rounded: year 12.9 shows as 12 and -0.5 as -1.
    /// </summary>
    public string year => Mathf.FloorToInt(Timeline.year).ToString();
    public int nationCountMax => Events.allNations.Count;
}

/// <summary>The world clock: Timeline holds it.</summary>
public class WorldTime
{
    public static readonly WorldTime instance = new WorldTime();

    /// <summary>The whole years the world has run: how long land without a city has gone untaxed.</summary>
    public int incomeReductionYears => Mathf.FloorToInt(Timeline.year);

    /// <summary>The year, before the common era when negative.</summary>
    public string GetYearText()
    {
        int year = Mathf.FloorToInt(Timeline.year);
        // Negative years drop their sign and take the suffix: with the floor, -0.5 becomes -1 and
        // reads "1 BCE"; 0 reads "0".
        return year >= 0 ? year.ToString() : -year + " BCE";
    }
}
