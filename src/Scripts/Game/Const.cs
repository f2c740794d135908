using UnityEngine;

/// <summary>The bots' fixed numbers.</summary>
public static class Const
{
    /// <summary>Seconds between a bot's attacks.</summary>
    public const float ATTACK_COOLDOWN = 1f;
    public const float BASE_TIME_TO_INCREASE_COMBAT_EFFICIENCY = 1f;
    /// <summary>The seconds over which a bot's chance is counted.</summary>
    public const float CHANCE_FREQUENCY = 60f;
    public const int MIN_LUCK = -150;
    public static readonly Vector2 opinionRange = new Vector2(-100f, 100f);
    /// <summary>In the editor, bots may be kept from integrating their puppets.</summary>
    public const bool integrationPrevented = false;
    /// <summary>An alliance's unity runs from 0 to this.</summary>
    public const int MAX_ALLIANCE_UNITY = 100;
    /// <summary>The land tiles that make a gold of income.</summary>
    public const float PASSIVITY_WORTH = 10f;
    /// <summary>While true trade brings every nation its ideal share and no income of its own.</summary>
    public const bool IDEAL_ALLOCATED_PROPORTION = false;
}
