/// <summary>The world clock: the in-game year, fractional.</summary>
public static class Timeline
{
    public static float year;
}
