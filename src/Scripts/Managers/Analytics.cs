/// <summary>The game's analytics events: each is logged under the analytics category.</summary>
public static class Analytics
{
    public static void LogWinConButtonEvent(string buttonEvent, float time, int count) =>
        Logger.LogApi($"button {buttonEvent} x{count} at {time:0.0}s", Logger.Category.UnityAnalytics);

    public static void LogZoom(float zoom, float time) =>
        Logger.LogApi($"zoom {zoom:0.0} at {time:0.0}s", Logger.Category.UnityAnalytics);

    public static void LogFocusNationInput(string device, string focus, float time) =>
        Logger.LogApi($"focus {focus} by {device} at {time:0.0}s", Logger.Category.UnityAnalytics);
}
