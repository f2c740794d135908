/// <summary>Small helpers shared by the game code.</summary>
public static class Utils
{
}
