using System.Collections.Generic;
using UnityEngine;

/// <summary>Game-wide switches of the map view and the god-mode log.</summary>
public static class GM
{
    /// <summary>Either one set redraws the whole map on the next map update.</summary>
    public static bool redrawWholeMap, outcomeWar;
    /// <summary>The era a tile gets when the god mode gives it back.</summary>
    public static int era;
    /// <summary>
    /// Shared instances; readonly fixes the references, not their contents.
    /// </summary>
    public static readonly GameOptions game = new GameOptions();
    public static readonly GameLog log = new GameLog();
}

public class GameOptions
{
    public bool cheatsOn;
}

/// <summary>What god mode did to the world, oldest first.</summary>
public class GameLog : List<LogItem>
{
    /// <summary>Takes back the entries made in the last <paramref name="seconds"/>.</summary>
    public void Remove(float seconds) => RemoveAll(item => item.time >= Time.time - seconds);
}

/// <summary>
/// One god-mode entry; x and z default to 0 when no tile is given.
/// </summary>
public class LogItem
{
    public readonly Nation nation, other;
    public readonly string title, text, category;
    public readonly bool map;
    public readonly int x, z;
    /// <summary>
    /// Stamped at creation and compared by GameLog.Remove: Remove(0.01f) at Time.time 10 drops
    /// entries with time 9.99 or later.
    /// </summary>
    public readonly float time = Time.time;

    public LogItem(Nation nation, Nation other, string title, string text, string category, bool map = false, int x = 0, int z = 0)
    {
        this.nation = nation;
        this.other = other;
        this.title = title;
        this.text = text;
        this.category = category;
        this.map = map;
        this.x = x;
        this.z = z;
    }
}
