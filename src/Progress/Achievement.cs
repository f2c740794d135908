/// <summary>The achievements a player can unlock.</summary>
public enum Achievement
{
    TOGETHER,
    OUTCAST,
    OWN_OVERLORD,
    COME_HOME,
}
