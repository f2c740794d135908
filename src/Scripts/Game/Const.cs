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
}
