using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using UnityEngine;

/// <summary>
/// The colour pools random flags draw from: the flag colours in Resources/Flags/ColorPool, shuffled like a deck
/// and dealt in turn (reshuffled when used up), and emblem figures of up to three rings dealt from it.
/// </summary>
public static class Services
{
    static List<Color> pool = new List<Color>();
    static int next;

    public static void LoadPool()
    {
        pool = JsonConvert.DeserializeObject<string[]>(Resources.Load<TextAsset>("Flags/ColorPool").text).Select(hex => hex.HexStringToColor()).ToList();
        next = pool.Count;
    }

    static Color Deal()
    {
        if (next >= pool.Count)
        {
            for (int i = pool.Count - 1; i > 0; i--)
            {
                int j = Random.Range(0, i + 1);
                (pool[i], pool[j]) = (pool[j], pool[i]);
            }
            next = 0;
        }
        return pool[next++];
    }

    /// <summary>
    /// Colours for <paramref name="count"/> parts of a flag, <paramref name="perPart"/> each (part i's are at
    /// i * perPart...): the parts fall in 1 to <paramref name="maxGroups"/> runs, each run its own dealt colours.
    /// </summary>
    public static Color[] PullNextColors(int count, int perPart, int maxGroups = 1)
    {
        int groups = Mathf.Min(Random.Range(1, maxGroups + 1), count);
        Color[][] dealt = Enumerable.Range(0, groups).Select(g => Enumerable.Range(0, perPart).Select(k => Deal()).ToArray()).ToArray();
        var colors = new Color[count * perPart];
        for (int i = 0; i < count; i++)
            for (int k = 0; k < perPart; k++)
                colors[i * perPart + k] = dealt[i * groups / count][k];
        return colors;
    }

    /// <summary>
    /// Emblems of (bottom, middle, top) ring colours: all three rings, a single ring (one of top or bottom left
    /// empty), or the middle colour alone (top and bottom empty).
    /// </summary>
    public static (Color, Color, Color)?[] PullNextFigures(int count)
    {
        var figures = new (Color, Color, Color)?[count];
        for (int i = 0; i < count; i++)
            figures[i] = Random.Range(0, 3) switch
            {
                0 => (Deal(), Deal(), Deal()),
                1 => (default, Deal(), Deal()),
                _ => (default, Deal(), default),
            };
        return figures;
    }
}
