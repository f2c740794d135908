using System.Linq;
using UnityEngine;

/// <summary>The settings written to PlayerPrefs when the game quits or pauses.</summary>
public partial class PlayerPrefsManager
{
    public void Save()
    {
        SaveSettings();
        // Flushes the values just set to disk now rather than waiting for the player to exit.
        PlayerPrefs.Save();
    }

    public void OnApplicationQuit()
    {
        OnQuit();
    }
}

/// <summary>The random-name cultures setting (Settings.randomNameCultures) as the text PlayerPrefs keeps.</summary>
public static class RandomNameManager
{
    public static string allCultures
    {
        get => CulturesToString();
        // Empty parts are skipped, so "" gives no cultures; a name that is not a RandomNameCulture
        // makes Enum.Parse throw.
        set => Settings.randomNameCultures = value.Split(',', System.StringSplitOptions.RemoveEmptyEntries).Select(System.Enum.Parse<RandomNameCulture>).ToList();
    }

    public static string CulturesToString() => string.Join(",", Settings.randomNameCultures);
}
