using UnityEngine;

/// <summary>The world clock: the in-game year, fractional.</summary>
public static class Timeline
{
    public static float year;

    /// <summary>The year (negative before the common era) and the month, 0 to 11, of a clock time.</summary>
    public static (int, int) GetMonthYearData(float time)
    {
        int whole = Mathf.FloorToInt(time);
        // The fraction of a year times 12, floored: 1850.5 gives (1850, 6), and -0.25 gives (-1,
        // 9).
        return (whole, Mathf.FloorToInt((time - whole) * 12f));
    }

    /// <summary>The year and the day of the year, 0 to 364, of a clock time.</summary>
    public static (int, int) GetDayYearData(float time)
    {
        int whole = Mathf.FloorToInt(time);
        // Floored, so the day never reaches 365: 1850.999 gives (1850, 364).
        return (whole, Mathf.FloorToInt((time - whole) * 365f));
    }
}
