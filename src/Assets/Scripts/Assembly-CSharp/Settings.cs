using System.Collections.Generic;
using UnityEngine;

public static class Settings
{
    /// <summary>
    /// RichPresenceTimer does nothing while this is false.
    /// </summary>
    public static bool fullVersion = false;

    /// <summary>The settings under their per-instance names.</summary>
    public static readonly SettingsInstance instance = new SettingsInstance();

    public enum InitState
    {
        PlayEmptyMap,
        PlaySave,
        PlayScenario,
        EditScenario
    }

    public static InitState initState = InitState.PlayEmptyMap;
    public static int randomNationsToSpawn = -1;
    public static int randomCitiesToSpawn = 0;
    /// <summary>How fast cities farm and forge (soldier time) and how hard the bots play.</summary>
    public static float farmingSpeed = 1f, metalSpeed = 1f, difficulty = 1f;

    /// <summary>
    /// The start day of the game, if not 0. Can be negative
    /// </summary>
    public static float dayZeroTime = 0;

    public static bool gameOpened = false;
    public static bool workshopRulesAccepted = false;

    public static List<Texture2D> customMaps = new List<Texture2D>();

    // World AI: what the bots and the world may do, as god mode sets it
    public static bool loopingMap, startWars = true, alwaysAnnex, joinAlliances = true, createAlliances = true, leaveAlliances = true;
    public static int allianceSize = 8;
    public static bool revolts = true, revoltNewNations = true, coresFromRevolts, createPuppets = true, puppetIntegration = true, puppetRevolts = true;
    public static int revoltGeneration, combatEfficiency;
    public static bool maximumGold, corePurchases = true, donations = true, unions = true, allowRazing = true;

    /// <summary>God mode spawns new nations' cities as cores.</summary>
    public static bool nationSpawnAsCore = true;

    /// <summary>The on-screen joysticks are hidden.</summary>
    public static bool hideMobileJoysticks;

    // Debug Settings
    public static bool performanceBoost;
    /// <summary>
    /// Stored in PlayerPrefs, where an unset key reads as 60. Any stored value other than 60 reads
    /// as false, and setting false stores 30.
    /// </summary>
    public static bool mobile60fps { get => PlayerPrefs.GetInt(FPSPanel.TARGET_FPS_KEY, 60) == 60; set => PlayerPrefs.SetInt(FPSPanel.TARGET_FPS_KEY, value ? 60 : 30); }
    public static bool usePixelFont;
    public static bool safeZone;
    public static bool flagOverlay;

    // Map Settings
    public static List<RandomNameCulture> randomNameCultures = new List<RandomNameCulture> { RandomNameCulture.AnyName };
    public static bool randomCityNames = true; // False = default names
    public static bool randomNationNames; // True = nations take the player's custom names, alliances the random ones

    public enum NationDisplay
    {
        Mixed,
        Large,
        Small
    }

    public static NationDisplay displayNameLook = NationDisplay.Mixed;
    public static bool displayNationNames = true;
    public static bool displayCityNames = true;
    public static bool displayCrossings = true;
    public static bool displayTerrain = false;
    public static bool displayIcons = true;
    public static bool displayGold = false;
    public static bool displaySpritePopups = true;
    public static bool displayPuppetColors = true;
    public static bool displayFaintBorders;
    public static bool autoHideBottomRow = true;
    public static bool diploView = false;
    public static bool popupWars = true;
    public static bool popupPeaceDeals = true;
    public static bool popupDefeats = true;
    public static bool popupRevolts = true;
    public static bool popupAlliances = true;
    public static bool popupPuppets = true;
    public static bool popupCities = true;
    public static bool popupDonations = true;

    public static TimeScale timeScale = TimeScale.SlowestWithPause;

    /*
     * This is really useful to create presets
     */
    public static bool presetDiplomacyAlliances = true;
    public static bool presetDiplomacyPuppets = true;
    public static bool presetDiplomacyWars = true;

    public static float scrollSensitivity = 1f;
    public static float uiScale = 1f;
    public static ColorScheme colorScheme = ColorScheme.Blue;

    /// <summary>
    /// If true, the misc state of the map is saved every 1 min while playing
    /// </summary>
    public static bool saveHistory = true;

    /// <summary>
    /// When false, RichPresenceTimer clears the Steam rich presence every frame.
    /// </summary>
    public static bool richPresence = true;

    /// <summary>Sound levels, 0 to 1: game sounds, interface clicks, music.</summary>
    public static float gameVolume = 1f, uiVolume = 1f, musicVolume = 1f;

    /// <summary>
    /// Should a small name be displayed
    /// </summary>
    public static bool ShowSmallNationName(bool nationWouldHaveLargeName)
    {
        // Large never shows the small name and Small always does; Mixed shows it only for nations
        // without a large name. In Mixed exactly one of this and ShowLargeNationName is true.
        return displayNameLook != NationDisplay.Large && (displayNameLook == NationDisplay.Small || !nationWouldHaveLargeName);
    }

    // only call this if nation knows about it!
    public static bool ShowSmallNationName(Nation nation)
    {
        return ShowSmallNationName(nation.HasLargeName());
    }

    /// <summary>
    /// Should a large name be displayed
    /// </summary>
    public static bool ShowLargeNationName(bool nationWouldHaveLargeName)
    {
        // The mirror of ShowSmallNationName: Small never shows the large name, Large always does,
        // and Mixed follows the nation.
        return displayNameLook != NationDisplay.Small && (displayNameLook == NationDisplay.Large || nationWouldHaveLargeName);
    }

    public static bool ShowLargeNationName(Nation nation)
    {
        return ShowLargeNationName(nation.HasLargeName());
    }

    public static bool LargeNamesCanBeShown()
    {
        // Only the Small setting rules out large names.
        return displayNameLook != NationDisplay.Small;
    }

    // Window Settings
    public static bool rememberWindowPositions;
    /// <summary>
    /// Both dictionaries are keyed by a window name string.
    /// </summary>
    public static Dictionary<string, Vector2> windowPivots = new Dictionary<string, Vector2>();
    public static Dictionary<string, Vector2> windowPositions = new Dictionary<string, Vector2>();
}
