using System;

/// <summary>The game as a whole: tells the managers when it restarts.</summary>
public static class GameController
{
    public static event Action onRestart;

    public static void Restart() => onRestart?.Invoke();
}
