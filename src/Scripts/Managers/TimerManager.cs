using UnityEngine;

/// <summary>Timers that count the frames' game time.</summary>
public class TimerManager
{
    public static TimerManager Instance { get; } = new TimerManager();

    /// <summary>Adds the frame's time to <paramref name="timer"/>; true until it reaches <paramref name="seconds"/>, then it starts again.</summary>
    public bool DoesNotPass(ref float timer, float seconds)
    {
        timer += Time.deltaTime;
        if (timer < seconds) return true;
        timer = 0;
        return false;
    }
}
