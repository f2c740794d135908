using System;
using System.IO;
using System.Linq;
using StandIn;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Starts the game as the host does, in a fresh data folder, and steps frames like a player waiting.</summary>
public static class Play
{
    /// <summary>
    /// The data folder of the current run; null until the first FreshData.
    /// </summary>
    static string data;

    /// <summary>A new, empty data folder (saves, PlayerPrefs) for the next start.</summary>
    public static void FreshData()
    {
        // The previous folder is deleted first, so only one exists at a time.
        if (data != null && Directory.Exists(data)) Directory.Delete(data, true);
        // The "N" format gives 32 hex digits without hyphens, making each folder name unique.
        data = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
        // The next start reads its data folder from this variable.
        Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", data);
    }

    public static void Start(string scene = null)
    {
        FreshData();
        Scenes.Start(scene);
        NoErrors();
    }

    public static void Frames(int count)
    {
        Engine.Run(count);
        NoErrors();
    }

    /// <summary>
    /// Includes inactive objects.
    /// </summary>
    public static T Find<T>() where T : UnityEngine.Object => UnityEngine.Object.FindObjectOfType<T>(true);

    static void NoErrors()
    {
        // Exceptions the engine collected are thrown together, both after a start and after every
        // run of frames.
        if (Engine.exceptions.Count > 0) throw new AggregateException(Engine.exceptions.ToArray());
    }
}
