using System.Collections.Generic;

/// <summary>The world events that may befall the nations, each with the message it brings.</summary>
public partial class Events
{
    public List<Event> events = new List<Event>();
}

/// <summary>A world event: when its effect lands, its message is told.</summary>
public class Event
{
    public int id;
    public string message;

    /// <summary>
    /// The message is logged under GameEvents; the id plays no part in it.
    /// </summary>
    public void OnEffectMessage() => Logger.Log(message, Logger.Category.GameEvents);
}
