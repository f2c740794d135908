using UnityEngine;

// The nation's flag and the words its alliance and union names are made from.
public partial class Nation
{
    /// <summary>Takes a copy of <paramref name="painted"/> as the nation's flag.</summary>
    public void SetFlag(Texture2D painted)
    {
        // A copy, so later strokes on painted do not change the flag. Point filtering keeps the
        // pixels sharp when scaled.
        flag = new Texture2D(painted.width, painted.height) { filterMode = FilterMode.Point, name = name + " flag" };
        flag.SetPixels(painted.GetPixels());
        // Without Apply the set pixels never reach the GPU and the flag shows its old content.
        flag.Apply();
    }

    /// <summary>The name with the rank its cities give it.</summary>
    public string GetQualityName() => (cities.Count >= 10 ? "Empire of " : cities.Count >= 3 ? "Kingdom of " : "Principality of ") + name;

    /// <summary>
    /// A new NationStat on every read.
    /// </summary>
    public NationStat baseStat => new NationStat(name);
}

/// <summary>A nation's words for names: its adjective and what its army is called.</summary>
public class NationStat
{
    public readonly string adjective;
    public readonly string simpleMilitaryTerm = "Army";
    public readonly string simpleMilitaryTermPlural = "Armies";

    public NationStat(string nationName)
    {
        // Only trailing lower-case vowels and 'y' are cut, so a name made only of those letters
        // keeps itself as its adjective.
        string stem = nationName.TrimEnd('a', 'e', 'i', 'o', 'u', 'y');
        // Names ending "ia" add "n": "Russia" gives "Russian". Other names use the stem: "Japan"
        // gives "Japanian".
        adjective = stem.Length == 0 ? nationName : nationName.EndsWith("ia") ? nationName + "n" : stem + "ian";
    }
}
