// The start: plays Unity's part. Registers the scene builders, loads the first scene (or the one named)
// and runs frames, printing what Debug.Log prints.
//   dotnet run --project host -- [scene] [frames]
using System;
using StandIn;

public static class Program
{
    public static int Main(string[] args)
    {
        string scene = args.Length > 0 ? args[0] : null;
        int frames = args.Length > 1 ? int.Parse(args[1]) : 600;
        Scenes.Start(scene);
        Engine.Run(frames);
        Console.WriteLine($"Ran {frames} frames of {UnityEngine.SceneManagement.SceneManager.GetActiveScene().name}.");
        return Engine.exceptions.Count == 0 ? 0 : 1;
    }
}
