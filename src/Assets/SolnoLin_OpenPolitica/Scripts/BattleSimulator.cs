using System.Collections.Generic;

/// <summary>The two sides of the battle being simulated, if any.</summary>
public class BattleSimulator
{
    /// <summary>
    /// One shared instance; both sides stay null until they are set.
    /// </summary>
    public static readonly BattleSimulator Inst = new BattleSimulator();
    public Nation attacker;
    public Nation defender;
}

/// <summary>The empires the player has played in ascent mode.</summary>
public static class Ascent
{
    /// <summary>
    /// Holds each nation once, because the add below skips duplicates.
    /// </summary>
    public static readonly List<Nation> empiresPlayed = new List<Nation>();

    public static void AddEmpiresToEmpiresPlayed(Nation nation)
    {
        if (!empiresPlayed.Contains(nation)) empiresPlayed.Add(nation);
    }

    /// <summary>
    /// Removing a nation that is not in the list does nothing.
    /// </summary>
    public static void RemoveEmpireFromEmpiresPlayed(Nation nation) => empiresPlayed.Remove(nation);
}

/// <summary>Settings of the current game beyond its saved data.</summary>
public static class GameDataExtension
{
    public static bool isAscentMode;
    /// <summary>The terrain the smart bucket fills over.</summary>
    public static Dictionary<UnityEngine.Vector2Int, Terrain> terrainForSmartBucket = new Dictionary<UnityEngine.Vector2Int, Terrain>();
}
