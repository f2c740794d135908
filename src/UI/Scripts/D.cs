/// <summary>Debug switches: speedTest shortens the interface's waits and animations for quick test runs.</summary>
public static class D
{
    public static bool speedTest;

    /// <summary>A duration in seconds, divided by <paramref name="speedUp"/> while speedTest is on.</summary>
    public static double testSpeed(float seconds, float speedUp = 10f) => speedTest ? seconds / speedUp : seconds;
}
