using System;
using System.Collections.Generic;

/// <summary>Runs work a few frames later, so that it does not all land in one frame.</summary>
public class SkipManager : MySingleton<SkipManager>
{
    static readonly List<(int frames, Action func)> queue = new List<(int, Action)>();

    /// <summary>Runs <paramref name="func"/> after <paramref name="frames"/> frames; the lower priority and group go first.</summary>
    public static void AddFuncToQueue(int priority, int group, int frames, Action func)
    {
        queue.Insert(Math.Min(queue.Count, priority + group), (frames, func));
    }

    public void Update()
    {
        for (int i = 0; i < queue.Count; i++)
        {
            var (frames, func) = queue[i];
            if (frames > 0) { queue[i] = (frames - 1, func); continue; }
            queue.RemoveAt(i--);
            func();
        }
    }
}
