using System;
using System.Collections.Generic;

/// <summary>Runs work a few frames later, so that it does not all land in one frame.</summary>
public class SkipManager : MySingleton<SkipManager>
{
    /// <summary>
    /// Static, so every instance shares one queue; it is kept sorted by order, lowest first.
    /// </summary>
    static readonly List<(int frames, Action func, int order)> queue = new List<(int, Action, int)>();

    /// <summary>Runs <paramref name="func"/> after <paramref name="frames"/> frames; the lower priority and group go first.</summary>
    public static void AddFuncToQueue(int priority, int group, int frames, Action func)
    {
        // The new work goes before the first entry with a higher order, so work of equal order
        // runs in the order added. Order is priority plus group, so (1, 2) and (2, 1) rank alike.
        int at = queue.FindIndex(work => work.order > priority + group);
        queue.Insert(at < 0 ? queue.Count : at, (frames, func, priority + group));
    }

    public void Update()
    {
        for (int i = 0; i < queue.Count; i++)
        {
            var (frames, func, order) = queue[i];
            // frames 0 runs on the next Update; frames 2 counts down twice and runs on the third.
            if (frames > 0) { queue[i] = (frames - 1, func, order); continue; }
            // i-- keeps the loop on the entry that slid into this slot; work that func queues runs
            // in this same pass if it lands after it.
            queue.RemoveAt(i--);
            func();
        }
    }
}
