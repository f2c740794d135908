using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>Where each value sits in a nation's row of a session.</summary>
public static class Stats
{
    public const int ARMYSIZE = 0;
    /// <summary>The nation that attacked it; -1 for none.</summary>
    public const int ATTACKER = 1;
    public const int ARMYWARS = 2;
    public const int LONGESTARMIES = 3;
}

/// <summary>One past game: a row of stats for each nation (by id) it damaged.</summary>
[Serializable]
public class Session
{
    public List<List<int>> damagedNationData = new List<List<int>>();
    /// <summary>The longest time any nation held its armies in this game.</summary>
    public int longestArmies;

    /// <summary>The session no longer counts: it leaves the history, and the ids above the removed nation move down.</summary>
    public void RemoveFromSessionHistory(Events events, int nationId)
    {
        events.achievementData.sessionHistory.Remove(this);
        foreach (List<int> row in damagedNationData)
            if (row.Count > Stats.ATTACKER) row[Stats.ATTACKER] = events.RemoveOrFixId(row[Stats.ATTACKER], nationId);
    }

    /// <summary>The session's totals after a nation's row changed.</summary>
    public void Recalculate(List<int> nationData, Events events)
    {
        longestArmies = damagedNationData.Where(row => row.Count > Stats.LONGESTARMIES).Select(row => row[Stats.LONGESTARMIES]).DefaultIfEmpty(0).Max();
    }
}
