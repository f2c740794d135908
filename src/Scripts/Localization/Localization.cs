using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;

/// <summary>
/// The game's texts in the chosen language, by key, from Resources/Localization/&lt;language&gt;.json.
/// A key with no text in that language falls back to English, then to the key itself.
/// </summary>
public static class Localization
{
    public const string DEFAULT_LANGUAGE = "English";
    public static string language = DEFAULT_LANGUAGE;

    /// <summary>
    /// One table per language name, loaded on first use and kept; a missing file is kept as an
    /// empty table and not looked up again.
    /// </summary>
    static readonly Dictionary<string, Dictionary<string, string>> tables = new Dictionary<string, Dictionary<string, string>>();

    static Dictionary<string, string> Table(string name)
    {
        if (!tables.TryGetValue(name, out var table))
        {
            TextAsset asset = Resources.Load<TextAsset>("Localization/" + name);
            table = asset == null ? new Dictionary<string, string>() : JsonConvert.DeserializeObject<Dictionary<string, string>>(asset.text);
            tables[name] = table;
        }
        return table;
    }

    public static string Get(string key)
    {
        if (Table(language).TryGetValue(key, out string text)) return text;
        // The order is the chosen language, then English, then the key itself, so a key with no
        // text anywhere shows as its own name and never as null.
        return Table(DEFAULT_LANGUAGE).TryGetValue(key, out text) ? text : key;
    }

    /// <summary>The text of the key with the values in its {0}, {1}...</summary>
    public static string Format(string key, params object[] values) => string.Format(Get(key), values);
}

/// <summary>Localization as the history log calls it: a table name, a key, and values for its {0}, {1}...</summary>
public class LocalisationSystem
{
    public static readonly LocalisationSystem Instance = new LocalisationSystem();
    public readonly string nationHistory = "nationHistory";
    public readonly string interfaceStrings = "interfaceStrings";

    public static string GetLocalisedValue(string table, string key, params string[] values) => string.Format(Localization.Get(key), values);
}

/// <summary>The short name for Localization: Loc.t(key).</summary>
public class Loc
{
    /// <summary>The key an achievement or a text is known by.</summary>
    public readonly string key;

    public Loc(string key)
    {
        this.key = key;
    }

    public static string t(string key) => Localization.Get(key);
}

/// <summary>The menu's name for Localization: the language as one of those the menu offers, by its file's name.</summary>
public class LocalizationSystem
{
    public enum Language { English, Chinese_simplified, German, Polish, Russian, Ukrainian, Italian, French, Spanish, Spanish_latam, Portuguese, Finnish, Turkish, Japanese }

    public static Language language
    {
        // A language name that is not in Language, such as Chinese_traditional, reads as English
        // here.
        get => System.Enum.TryParse(Localization.language, out Language chosen) ? chosen : Language.English;
        set => Localization.language = value.ToString();
    }
}

/// <summary>The languages whose fonts differ (FontManager), as Localization.language names them.</summary>
public static class AllLanguages
{
    /// <summary>
    /// Chinese_traditional has no Language value, so it can only match a Localization.language set
    /// by name.
    /// </summary>
    public const string Chinese = nameof(LocalizationSystem.Language.Chinese_simplified), Chinese_Traditional = "Chinese_traditional", Japanese = nameof(LocalizationSystem.Language.Japanese);
}
