/// <summary>Switches for playing in the editor.</summary>
public class DevConfig
{
    public static DevConfig Instance { get; } = new DevConfig();

    public bool botsAttack = true;
    public bool botsIntegrate = true;
}
