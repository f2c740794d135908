/// <summary>The fixed numbers of the simulation.</summary>
public static class GameplaySettings
{
    /// <summary>A rare gift a nation may find.</summary>
    public enum TreasureTrove { EarlySplurge, VoidWalkers }

    /// <summary>Seconds of soldier time each step of the farming and metal speed settings adds.</summary>
    public const float farmingSpeedModifier = 0.1f;
    public const float metalSpeedModifier = 0.1f;
    /// <summary>Artificial nations wait this many times longer between annexations.</summary>
    public const int artificialReduceCooldown = 2;
    public const int earlySplurgeCooldown = 0;
    /// <summary>The side of a map tile in world units.</summary>
    public const float worldTileSize = 1f;
    /// <summary>Game seconds in an in-game year.</summary>
    public const float secondsPerYear = 12f;
}
