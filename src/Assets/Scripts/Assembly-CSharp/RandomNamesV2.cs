/*
 * Produces names for cities, nations, alliances and unions. They come either from the player's own
 * lists, saved as a '|'-and-comma separated file in the persistent data folder, or from JSON
 * syllable and template lists loaded through Resources. Start caches the language's alliance and
 * union templates, then loads and validates the custom lists, which RandomNameSettings holds and
 * picks from. GenerateName chooses between custom lists and syllable building from userSettings
 * and Settings.randomNationNames, and the city and nation generators redraw it with a rising
 * suffix until no existing name in Events matches. Alliance and union names fill %…% placeholders
 * from a nation and give up after ten clashing redraws.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Newtonsoft.Json;
using UnityEngine;
using Random = UnityEngine.Random;

[Serializable]
public class RandomNameSettings
{
    public string[] firstNames;
    public string[] lastNames;
    public string[] fullNames;
    public string[] allianceNames;

    public bool IsTooLongForUI()
    {
        // True as soon as one first or last name is over 10 characters or one full name is over
        // 18; a single 11-letter first name makes it true even if everything else is short.
        return firstNames.Any(name => name.Length > 10) || lastNames.Any(name => name.Length > 10) || fullNames.Any(name => name.Length > 18);
    }

    public bool CanUseCustomNames()
    {
        // Any of the three lists holding the exact entry "{cultureDefault}" makes this false.
        return !firstNames.Contains("{cultureDefault}") && !lastNames.Contains("{cultureDefault}") && !fullNames.Contains("{cultureDefault}");
    }

    public string GetFirstLastCombination()
    {
        // Joins one random first name and one random last name with a single space, so both lists
        // need entries.
        return firstNames.GetRandom() + " " + lastNames.GetRandom();
    }

    public string GetAnyCombination()
    {
        // Random.Range with int bounds excludes the upper one, so i is 0 or 1 and each branch is
        // taken about half the time.
        int i = Random.Range(0, 2);

        if (i == 0)
        {
            return GetFirstLastCombination();
        }
        else
        {
            return fullNames.GetRandom();
        }
    }
}

public class RandomNamesV2 : MySingletonPersistent<RandomNamesV2>
{
    /// <summary>
    /// Null means the syllable generator is used; after SetupRandomNameSettings it is either null
    /// or has non-empty first, last and full lists.
    /// </summary>
    public RandomNameSettings userSettings;
    /// <summary>
    /// Cached for the language current at Start; a later change of Localization.language is not
    /// picked up here.
    /// </summary>
    public string[] baseAllianceNames;
    public string[] baseUnionNames;

    public void Start()
    {
        // Templates are fetched first. SetupRandomNameSettings must follow LoadCustomSettings so
        // that a file with an empty list does not leave partly usable settings behind.
        baseAllianceNames = GetBaseAllianceNames();
        baseUnionNames = GetBaseUnionNames();
        LoadCustomSettings();
        SetupRandomNameSettings();
    }

    public void SetupRandomNameSettings()
    {
        // Loads only when nothing is held yet, so a later call re-reads the file only if
        // userSettings was cleared first, as SaveNewSettings does.
        if (userSettings == null) LoadCustomSettings();

        // An empty first, last or full list drops all custom lists; a file with names only in its
        // first and last sections still falls back to cultures.
        if (userSettings == null || userSettings.firstNames.Length == 0 || userSettings.lastNames.Length == 0 || userSettings.fullNames.Length == 0) // If user Option is empty, use cultural
            userSettings = null;
    }

    public void LoadCustomSettings()
    {
        // Check if pack exists
        if (!File.Exists(Application.persistentDataPath + $"/nameSettings.txt"))
            return;

        // The file must hold at least four '|'-separated sections, or indexing params_[3] throws.
        // A missing file returns above and leaves userSettings as it was.
        string[] params_ = File.ReadAllText(Application.persistentDataPath + $"/nameSettings.txt").Split('|');

        // Empty entries are dropped: "Ana,,Bo|Cruz||League" gives first names Ana and Bo, last
        // name Cruz, no full names and alliance name League. SetupRandomNameSettings then rejects
        // that because the full list is empty.
        userSettings = new RandomNameSettings
        {
            firstNames = params_[0].Split(',', StringSplitOptions.RemoveEmptyEntries),
            lastNames = params_[1].Split(',', StringSplitOptions.RemoveEmptyEntries),
            fullNames = params_[2].Split(',', StringSplitOptions.RemoveEmptyEntries),
            allianceNames = params_[3].Split(',', StringSplitOptions.RemoveEmptyEntries)
        };
    }

    public string GenerateAnyCityName()
    {
        // Passes CityName as the style but not forCity, so custom lists apply here only when
        // Settings.randomNationNames is on.
        var name = GenerateName(RandomNameCulture.CityName);
        int i = 1;

        // Each clash draws a fresh base name and appends the counter. If "Tovar" is taken, the
        // next try is a new name plus " 1", then another plus " 2", compared with exact,
        // case-sensitive equality.
        City cityOfThatName = Events.allCities.Find(c => c.name == name);


        while (cityOfThatName != null)
        {
            name = GenerateName(RandomNameCulture.CityName) + " " + i;
            cityOfThatName = Events.allCities.Find(c => c.name == name);
            i++;
        }

        return name;
    }

    public string GenerateAnyNationName(out RandomNameCulture randomNameCulture, bool forCity = false)
    {
        // The out parameter reports the culture actually used, which becomes AnyName for nations
        // when Settings.randomNationNames is set.
        randomNameCulture = Settings.randomNameCultures.GetRandom();

        if (!forCity && Settings.randomNationNames)
        {
            randomNameCulture = RandomNameCulture.AnyName;
        }

        string name;
        // forCity is passed on, so a city-bound call with custom lists uses them whatever
        // Settings.randomNationNames holds.
        name = GenerateName(randomNameCulture, forCity);
        int i = 1;

        // Same clash handling as GenerateAnyCityName, checked against Events.allNations and
        // keeping one culture for every redraw.
        Nation nationOfThatName = Events.allNations.Find(n => n.name == name);


        while (nationOfThatName != null)
        {
            name = GenerateName(randomNameCulture, forCity) + " " + i;
            nationOfThatName = Events.allNations.Find(n => n.name == name);
            i++;
        }

        return name;
    }

    public string GenerateName(RandomNameCulture style, bool forCity = false)
    {
        // Use custom settings if there is one
        if (userSettings != null)
        {
            // City-bound calls always take a custom name when lists exist; nation calls do so only
            // when Settings.randomNationNames is on, otherwise they fall through to syllables.
            if (forCity)
            {
                return userSettings.GetAnyCombination();
            }

            if (Settings.randomNationNames) // Get any User Combination
            {
                return userSettings.GetAnyCombination();
            }
        }

        // Else random culture
        var (starts, vowels, ends) = GetSyllablesForStyle(style);

        // For cities the style only supplies syllables: the result is always one capitalised V2
        // name.
        if (forCity)
        {
            return Capitalize(GetRandomNameV2(starts, vowels, ends));
        }

        switch (style)
        {
            case RandomNameCulture.AnyName:
            case RandomNameCulture.CityName:
            case RandomNameCulture.French:
            case RandomNameCulture.FantasyEnglish:
            case RandomNameCulture.Japanese:
            case RandomNameCulture.Latin:
            case RandomNameCulture.German:
                return Capitalize(GetRandomNameV2(starts, vowels, ends));
            case RandomNameCulture.AmericanInd:
            case RandomNameCulture.Aztec:
                // These two styles give two separately drawn words, for example "Tala Mokeni".
                return Capitalize(GetRandomNameV2(starts, vowels, ends)) + " " + Capitalize(GetRandomNameV2(starts, vowels, ends));
            case RandomNameCulture.Human:
                // Two words half the time, otherwise one; V1 already capitalises each word.
                bool preName = Random.Range(0, 2) == 0;

                return Regex.Replace(preName
                    ? GetRandomNameV1(starts, vowels, ends, 2)
                    : GetRandomNameV1(starts, vowels, ends), @"\s+", " "); // Remove multiple spaces too
            default:
                // Any style not listed above yields null.
                return null;
        }
    }

    public static string Capitalize(string word)
    {
        // A word of one character or none comes back as an empty string. Longer words get only
        // their first character upper-cased, so "kerav" becomes "Kerav".
        if (word.Length <= 1) return "";

        return char.ToUpper(word[0]) + word[1..];
    }
    
    public string GetAllianceName(Nation nation)
    {
        // Custom lists win only when Settings.randomNationNames is off, and no uniqueness check is
        // made on this path.
        if (userSettings != null && !Settings.randomNationNames) // You prefer custom Alliance names
        {
            return userSettings.allianceNames.GetRandom(); // Use custom Alliance Name
        }

        var attemptsCount = 0;
        var name = baseAllianceNames.GetRandom();
        // Fills each placeholder the template holds from the nation. %NationCapital% reads
        // cities[0], so a template using it needs the nation to have at least one city.
        if (name.Contains("%NationName%")) name = name.Replace("%NationName%", nation.name);
        if (name.Contains("%NationQualityName%")) name = name.Replace("%NationQualityName%", nation.GetQualityName());
        if (name.Contains("%NationAdjective%")) name = name.Replace("%NationAdjective%", nation.baseStat.adjective);
        if (name.Contains("%NationCapital%")) name = name.Replace("%NationCapital%", nation.cities[0].GetName());
        if (name.Contains("%SimpleMilitaryTermPlural%")) name = name.Replace("%SimpleMilitaryTermPlural%", nation.baseStat.simpleMilitaryTermPlural);
        if (name.Contains("%SimpleMilitaryTerm%")) name = name.Replace("%SimpleMilitaryTerm%", nation.baseStat.simpleMilitaryTerm);

        // while the name is already used, generate a new name, if after 10 tries it is still the same, return null
        while (Events.alliances.Find(n => n.name == name) != null && attemptsCount < 10)
        {
            // Each redraw picks a new template and fills it again; names are compared against
            // every alliance in Events.alliances.
            name = baseAllianceNames.GetRandom();
            if (name.Contains("%NationName%")) name = name.Replace("%NationName%", nation.name);
            if (name.Contains("%NationQualityName%")) name = name.Replace("%NationQualityName%", nation.GetQualityName());
            if (name.Contains("%NationAdjective%")) name = name.Replace("%NationAdjective%", nation.baseStat.adjective);
            if (name.Contains("%NationCapital%")) name = name.Replace("%NationCapital%", nation.cities[0].GetName());
            if (name.Contains("%SimpleMilitaryTermPlural%")) name = name.Replace("%SimpleMilitaryTermPlural%", nation.baseStat.simpleMilitaryTermPlural);
            if (name.Contains("%SimpleMilitaryTerm%")) name = name.Replace("%SimpleMilitaryTerm%", nation.baseStat.simpleMilitaryTerm);
            attemptsCount++;
        }

        // Null once ten redraws have been made, so callers must handle a missing name.
        return attemptsCount >= 10 ? null : name;
    }
    
    public string GetUnionName(Nation nation)
    {
        // Same flow as GetAllianceName but with union templates; the custom path still returns an
        // entry from the user's alliance list.
        if (userSettings != null && !Settings.randomNationNames) // You prefer custom Alliance names
        {
            return userSettings.allianceNames.GetRandom(); // Use custom Alliance Name
        }
        
        var attemptsCount = 0;
        var name = baseUnionNames.GetRandom(); 
        if (name.Contains("%NationName%")) name = name.Replace("%NationName%", nation.name);
        if (name.Contains("%NationQualityName%")) name = name.Replace("%NationQualityName%", nation.GetQualityName());
        if (name.Contains("%NationAdjective%")) name = name.Replace("%NationAdjective%", nation.baseStat.adjective);
        if (name.Contains("%NationCapital%")) name = name.Replace("%NationCapital%", nation.cities[0].GetName());
        if (name.Contains("%SimpleMilitaryTermPlural%")) name = name.Replace("%SimpleMilitaryTermPlural%", nation.baseStat.simpleMilitaryTermPlural);
        if (name.Contains("%SimpleMilitaryTerm%")) name = name.Replace("%SimpleMilitaryTerm%", nation.baseStat.simpleMilitaryTerm);
        
        // while the name is already used, generate a new name, if after 10 tries it is still the same, return null
        while (Events.alliances.Find(n => n.name == name) != null && attemptsCount < 10)
        {
            // Union names are checked against Events.alliances too, so a union cannot reuse an
            // alliance's name.
            name = baseUnionNames.GetRandom(); 
            if (name.Contains("%NationName%")) name = name.Replace("%NationName%", nation.name);
            if (name.Contains("%NationQualityName%")) name = name.Replace("%NationQualityName%", nation.GetQualityName());
            if (name.Contains("%NationAdjective%")) name = name.Replace("%NationAdjective%", nation.baseStat.adjective);
            if (name.Contains("%NationCapital%")) name = name.Replace("%NationCapital%", nation.cities[0].GetName());
            if (name.Contains("%SimpleMilitaryTermPlural%")) name = name.Replace("%SimpleMilitaryTermPlural%", nation.baseStat.simpleMilitaryTermPlural);
            if (name.Contains("%SimpleMilitaryTerm%")) name = name.Replace("%SimpleMilitaryTerm%", nation.baseStat.simpleMilitaryTerm);
            attemptsCount++;
        }

        return attemptsCount >= 10 ? null : name;
    }

    public static string[] GetBaseAllianceNames()
    {
        // Each call deserialises the chosen list again, since the properties below load rather
        // than cache.
        return IsTranslationLanguageEnglish() ? EnglishBaseAllianceNames : TranslatedBaseAllianceNames;
    }
    
    public static string[] GetBaseUnionNames()
    {
        return IsTranslationLanguageEnglish() ? EnglishBaseUnionNames : TranslatedBaseUnionNames;
    }

    /// <summary>
    /// Each comma-separated entry is trimmed, but empty entries are kept here and vanish only when
    /// the file is read back: "Ana, ,Bo" is saved as "Ana,,Bo" and reloaded as Ana and Bo.
    /// </summary>
    public bool SaveNewSettings(string firstNames, string lastNames, string fullNames, string allianceNames)
    {
        // Define custom objects
        RandomNameSettings settings = new RandomNameSettings
        {
            firstNames = firstNames.Split(',').Select(name => name.Trim()).ToArray(),
            lastNames = lastNames.Split(',').Select(name => name.Trim()).ToArray(),
            fullNames = fullNames.Split(',').Select(name => name.Trim()).ToArray(),
            allianceNames = allianceNames.Split(',').Select(name => name.Trim()).ToArray()
        };

        // Prepare pack string
        string pack = string.Join(",", settings.firstNames)
                      + "|" + string.Join(",", settings.lastNames)
                      + "|" + string.Join(",", settings.fullNames)
                      + "|" + string.Join(",", settings.allianceNames);

        // Entries must not contain ',' or '|', since those separate entries and sections when the
        // file is read back.
        File.WriteAllText(Application.persistentDataPath + $"/nameSettings.txt", pack);

        // Clearing first forces SetupRandomNameSettings to reload from the file just written, so
        // the result reflects the saved text after empty entries are dropped.
        userSettings = null;
        SetupRandomNameSettings();
        // True only if all three name lists survived the reload and none holds "{cultureDefault}".
        // An empty full-names field loads as no full names, so this returns false.
        return userSettings != null && userSettings.CanUseCustomNames();
    }

    public (string[], string[], string[]) GetSyllablesForStyle(RandomNameCulture style)
    {
        // Expects three JSON string arrays under Resources/NameSyllables named after the enum
        // value, such as German_starts, German_vowels and German_ends.
        return (JsonConvert.DeserializeObject<string[]>(Resources.Load<TextAsset>($"NameSyllables/{style.ToString()}_starts").text),
            JsonConvert.DeserializeObject<string[]>(Resources.Load<TextAsset>($"NameSyllables/{style.ToString()}_vowels").text),
            JsonConvert.DeserializeObject<string[]>(Resources.Load<TextAsset>($"NameSyllables/{style.ToString()}_ends").text));
    }

    /// <summary>
    /// True when Localization.language equals Localization.DEFAULT_LANGUAGE; the template choice
    /// and the rich presence text both use this.
    /// </summary>
    public static bool IsTranslationLanguageEnglish() => Localization.language == Localization.DEFAULT_LANGUAGE;

    // The patterns alliances and unions are named after (Resources/Names): the English ones put English words
    // around the nation's names, the others only the nation's own names.
    public static string[] EnglishBaseAllianceNames => LoadNames("AllianceNames_English");
    public static string[] TranslatedBaseAllianceNames => LoadNames("AllianceNames_Translated");
    public static string[] EnglishBaseUnionNames => LoadNames("UnionNames_English");
    public static string[] TranslatedBaseUnionNames => LoadNames("UnionNames_Translated");

    /// <summary>
    /// Every access deserialises the TextAsset's JSON into a new array.
    /// </summary>
    static string[] LoadNames(string list) => JsonConvert.DeserializeObject<string[]>(Resources.Load<TextAsset>("Names/" + list).text);

    /// <summary>A start, a vowel and an end syllable, now and then followed by a second vowel and end.</summary>
    public static string GetRandomNameV2(string[] starts, string[] vowels, string[] ends)
    {
        string name = starts.GetRandom() + vowels.GetRandom() + ends.GetRandom();
        // Random.Range(0, 3) is 0, 1 or 2, so the extra vowel and end are added about one time in
        // three.
        return Random.Range(0, 3) == 0 ? name + vowels.GetRandom() + ends.GetRandom() : name;
    }

    /// <summary><paramref name="words"/> capitalised words, each a start, a vowel and an end syllable.</summary>
    public static string GetRandomNameV1(string[] starts, string[] vowels, string[] ends, int words = 1)
    {
        // Each word is drawn independently; with words set to 0 the result is an empty string.
        return string.Join(" ", Enumerable.Range(0, words).Select(i => Capitalize(starts.GetRandom() + vowels.GetRandom() + ends.GetRandom())));
    }
}
