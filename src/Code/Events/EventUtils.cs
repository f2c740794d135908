using System.Collections.Generic;
using System.Linq;

/// <summary>What a line of the event log tells of.</summary>
public enum TextType { CityFriendlyRescue, CityCapture, CitySeize, CityLostHS, CityLostVassals, CityDecimate, CityDestroyed, Donation }

/// <summary>What started a war.</summary>
public enum WarType { Conquest, Rebel }

/// <summary>Helpers for the events: picking nations out of a war's id lists, and names for messages.</summary>
public static class EventUtils
{
    /// <summary>The living nations of the ids; without their puppets unless <paramref name="keepPuppets"/>.</summary>
    public static List<Nation> FilterPuppets(List<int> ids, bool keepPuppets) =>
        FilterRealNations(ids).Where(n => keepPuppets || n.liege == null).ToList();

    /// <summary>The nations of the ids that still live.</summary>
    public static List<Nation> FilterRealNations(List<int> ids) =>
        ids.Select(Events.GetN).Where(n => n != null && !n.destroyed).ToList();

    /// <summary>A name short enough for a message: long names keep their first fourteen letters.</summary>
    public static string ShortenName(string name) => name.Length <= 16 ? name : name.Substring(0, 14).TrimEnd() + ".";
}
