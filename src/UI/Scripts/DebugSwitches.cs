/// <summary>Debug switches: speedTest shortens the interface's waits and animations for quick test runs.</summary>
public static class DebugSwitches
{
    /// <summary>
    /// With this on, testSpeed(2f) gives 0.2 s at the default speed-up of 10.
    /// </summary>
    public static bool speedTest;

    /// <summary>Verbose: the player is told of what happens behind the scenes (e.g. Discord updates).</summary>
    public static bool verbose;

    /// <summary>A duration in seconds, divided by <paramref name="speedUp"/> while speedTest is on.</summary>
    public static double testSpeed(float seconds, float speedUp = 10f) => speedTest ? seconds / speedUp : seconds;
}
