using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>The settings menu's names for settings, each forwarded to static Settings (and the player's custom names).</summary>
public static class General
{
    public static bool doRichPresence { get => Settings.richPresence; set => Settings.richPresence = value; }
    public static bool useNewRandomNameGenerator { get => Settings.randomCityNames; set => Settings.randomCityNames = value; }
    public static bool Is60fpsActive { get => Settings.mobile60fps; set => Settings.mobile60fps = value; }
    /// <summary>
    /// This reads and writes through RandomNamesV2.Instance, so that instance must exist when the
    /// menu touches this setting.
    /// </summary>
    public static RandomNameSettings rngCultureCustomConfig { get => RandomNamesV2.Instance.userSettings; set => RandomNamesV2.Instance.userSettings = value; }

    /// <summary>The culture options of the settings menu, in its order; after them (3) the player's own names.</summary>
    static readonly RandomNameCulture[] cultures = { RandomNameCulture.French, RandomNameCulture.FantasyEnglish, RandomNameCulture.Japanese };
    /// <summary>
    /// This is one past the last index of cultures, so it never stands for a listed culture.
    /// </summary>
    public const int CUSTOM_CULTURE = 3;

    /// <summary>The chosen culture by its option (-1: any culture).</summary>
    public static int rngCulture
    {
        // Custom names take precedence over the culture list. Otherwise this gives the index of
        // the first listed culture, or -1 when that culture is not one of the three (AnyName,
        // say).
        get => Settings.randomNationNames ? CUSTOM_CULTURE : Array.IndexOf(cultures, Settings.randomNameCultures.FirstOrDefault());
        set
        {
            // Option 3 is outside cultures, so it also stores AnyName, as -1 and any other
            // out-of-range value do.
            Settings.randomNationNames = value == CUSTOM_CULTURE;
            Settings.randomNameCultures = new List<RandomNameCulture> { value >= 0 && value < cultures.Length ? cultures[value] : RandomNameCulture.AnyName };
        }
    }
}

/// <summary>The menu's name for the first-run flag of Settings.</summary>
public static class SettingsManager
{
    public static bool firstTimeLoading { get => Settings.gameOpened; set => Settings.gameOpened = value; }
}

/// <summary>The settings menu's names for the time speed and the colour theme, as option numbers of Settings'.</summary>
public static class DayCycles
{
    /// <summary>
    /// The option number is the enum's value, so the menu's options must follow TimeScale's order.
    /// </summary>
    public static int cachedScale { get => (int)Settings.timeScale; set => Settings.timeScale = (TimeScale)value; }
}

public static class ColorCache
{
    /// <summary>
    /// As with the time speed, the options must follow ColorScheme's order.
    /// </summary>
    public static int colorScheme { get => (int)Settings.colorScheme; set => Settings.colorScheme = (ColorScheme)value; }
}
