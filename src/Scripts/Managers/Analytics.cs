using System;

/// <summary>The game's analytics events: each is logged under the analytics category.</summary>
public static class Analytics
{
    static Action<bool> fullVersionListeners;

    /// <summary>
    /// Whether the player has the full version, as the locks ask it: a listener hears the answer as it subscribes.
    /// The full version is never sold here: the answer is Settings.fullVersion, which stays false.
    /// </summary>
    public static event Action<bool> onPlayerHasAccessToFullVersion
    {
        add { fullVersionListeners += value; value(Settings.fullVersion); }
        remove => fullVersionListeners -= value;
    }

    public static void LogWinConButtonEvent(string buttonEvent, float time, int count) =>
        Logger.LogApi($"button {buttonEvent} x{count} at {time:0.0}s", Logger.Category.UnityAnalytics);

    public static void LogZoom(float zoom, float time) =>
        Logger.LogApi($"zoom {zoom:0.0} at {time:0.0}s", Logger.Category.UnityAnalytics);

    public static void LogFocusNationInput(string device, string focus, float time) =>
        Logger.LogApi($"focus {focus} by {device} at {time:0.0}s", Logger.Category.UnityAnalytics);
}
