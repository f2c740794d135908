using UnityEngine;

/// <summary>The names written over the nations' land on the map.</summary>
public class MapLabel
{
    public static readonly MapLabel instance = new MapLabel();

    /// <summary>The nation's labels show its name, and count its cities and provinces anew.</summary>
    public void RefreshLabels(Nation nation)
    {
        if (nation == null) return;
        foreach (BigNationName label in Object.FindObjectsOfType<BigNationName>())
        {
            if (label.nation != nation) continue;
            label.text.text = nation.name;
            label.cachedCityCount = nation.cities.Count;
            label.cachedAreaCount = nation.areas.Count;
        }
    }
}
