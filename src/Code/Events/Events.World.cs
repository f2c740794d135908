using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The world's registries: every nation, the living ones, wars, alliances and cities, and the
/// achievement record.
/// </summary>
public partial class Events : MySingleton<Events>
{
    public static List<Nation> allNations;       // KEEP TRACK of number
    public static List<Nation> activeNations;
    public static List<War> activeWars;
    public static List<Alliance> alliances;
    public static List<City> allCities;

    public AchievementData achievementData;

    static Events()
    {
        NewWorld();
    }

    /// <summary>Empties the registries for a world that is about to be built.</summary>
    public static void NewWorld()
    {
        allNations = new List<Nation>();
        activeNations = new List<Nation>();
        activeWars = new List<War>();
        alliances = new List<Alliance>();
        allCities = new List<City>();
    }

    /// <summary>
    /// A nation's id is its index in allNations, so nations must never be removed or reordered
    /// there. An id past the end is logged and gives null; a negative id throws.
    /// </summary>
    public static Nation GetN(int id)
    {
        if (id >= allNations.Count)
        {
            Debug.Log("COULdNT GET NATION with id " + id);
            return null;
        }
        return allNations[id];
    }
}
