/// <summary>Small helpers shared by the game code.</summary>
public static class Utils
{
    /// <summary>The next game runs as a random simulation: the loaded save's player nation was seized.</summary>
    public static bool startRandomSim;

    /// <summary>Seconds a fade of the screen to or from black takes.</summary>
    public static float fadeInOutSpeed = 0.5f;
}
