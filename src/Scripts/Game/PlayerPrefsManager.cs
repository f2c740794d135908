/*
 * Persistent singleton that loads game settings from PlayerPrefs on Awake and writes them back in
 * SaveSettings, using the same key names on both sides. Booleans are stored as the ints 1 or 0
 * through GetValue and SetValue, and enums as their int values. A missing key leaves the setting
 * at its current default.
 */
using BriveTor;
using BriveTor.ExtensionMethods;
using UnityEngine;
using UnityEngine.SceneManagement;

public partial class PlayerPrefsManager : MySingletonPersistent<PlayerPrefsManager>
{
    #region Unity engine

    public bool firstSceneChangeDone;
    public override void Awake()
    {
        // The base singleton setup runs before settings are read.
        base.Awake();
        LoadSettings();
    }

    public void OnEnable()
    {
        // Paired with the removal in OnDisable, so the scene-change handler is registered only
        // while the component is enabled.
        SceneManager.activeSceneChanged += OnSceneChanged;
    }

    public void OnDisable()
    {
        SceneManager.activeSceneChanged -= OnSceneChanged;
    }
    #endregion
    #region Saving Stuff
    public void LoadSettings()
    {
        // Uses the stored culture string if present. Otherwise GetDefaultCultures checks the same
        // key again and falls back to RandomNameManager.CulturesToString.
        RandomNameManager.allCultures = PlayerPrefs.HasKey("Default_Cultures") ? PlayerPrefs.GetString("Default_Cultures") : GetDefaultCultures();
        // Unlike the other booleans, this one defaults to false rather than to its current value.
        Settings.gameOpened = GetValue("Game Opened", false);
        Localization.language = PlayerPrefs.GetString("Language", Localization.DEFAULT_LANGUAGE);
        Settings.richPresence = GetValue("Rich Presence", Settings.richPresence);
        Settings.randomCityNames = GetValue("Random City Names", Settings.randomCityNames);
        Settings.randomNationNames = GetValue("Custom Nation Names", Settings.randomNationNames);
        // Enum settings are stored as ints and cast back, so their stored numbers must stay
        // matched to the enum values.
        Settings.timeScale = (TimeScale)PlayerPrefs.GetInt("Time Scale", (int)Settings.timeScale);
        Settings.colorScheme = (ColorScheme)PlayerPrefs.GetInt("Color Scheme", (int)Settings.colorScheme);
        Settings.scrollSensitivity = PlayerPrefs.GetFloat("Scroll Sensitivity", Settings.scrollSensitivity);
        Settings.uiScale = PlayerPrefs.GetFloat("UI Scale", Settings.uiScale);
        Settings.safeZone = GetValue("Safe Zone", Settings.safeZone);
        Settings.performanceBoost = GetValue("Performance Boost", Settings.performanceBoost);
        Settings.usePixelFont = GetValue("Pixel Font", Settings.usePixelFont);
        Settings.flagOverlay = GetValue("Flag Overlay", Settings.flagOverlay);
        Settings.hideMobileJoysticks = GetValue("Hide Joysticks", Settings.hideMobileJoysticks);
        Settings.gameVolume = PlayerPrefs.GetFloat("Game Volume", Settings.gameVolume);
        Settings.uiVolume = PlayerPrefs.GetFloat("UI Volume", Settings.uiVolume);
        Settings.musicVolume = PlayerPrefs.GetFloat("Music Volume", Settings.musicVolume);
    }
    public string GetDefaultCultures()
    {
        return PlayerPrefs.HasKey("Default_Cultures") ? PlayerPrefs.GetString("Default_Cultures") : RandomNameManager.CulturesToString();
    }
    public void SaveSettings()
    {
        PlayerPrefs.SetString("Default_Cultures", RandomNameManager.CulturesToString());
        SetValue("Game Opened", Settings.gameOpened);
        PlayerPrefs.SetString("Language", Localization.language);
        SetValue("Rich Presence", Settings.richPresence);
        SetValue("Random City Names", Settings.randomCityNames);
        SetValue("Custom Nation Names", Settings.randomNationNames);
        PlayerPrefs.SetInt("Time Scale", (int)Settings.timeScale);
        PlayerPrefs.SetInt("Color Scheme", (int)Settings.colorScheme);
        PlayerPrefs.SetFloat("Scroll Sensitivity", Settings.scrollSensitivity);
        PlayerPrefs.SetFloat("UI Scale", Settings.uiScale);
        SetValue("Safe Zone", Settings.safeZone);
        SetValue("Performance Boost", Settings.performanceBoost);
        SetValue("Pixel Font", Settings.usePixelFont);
        SetValue("Flag Overlay", Settings.flagOverlay);
        SetValue("Hide Joysticks", Settings.hideMobileJoysticks);
        PlayerPrefs.SetFloat("Game Volume", Settings.gameVolume);
        PlayerPrefs.SetFloat("UI Volume", Settings.uiVolume);
        PlayerPrefs.SetFloat("Music Volume", Settings.musicVolume);
    }
    /// <summary>
    /// Any stored int other than 1, such as 2, reads as false.
    /// </summary>
    public bool GetValue(string key, bool baseValue) => !PlayerPrefs.HasKey(key) ? baseValue : PlayerPrefs.GetInt(key) == 1;
    public void SetValue(string key, bool value) => PlayerPrefs.SetInt(key, value ? 1 : 0);
    
    
    public void OnQuit()
    {
        Save();
    }
    public void OnApplicationPause(bool pause)
    {
        // Saves only when the application is paused, not when it resumes.
        if (pause)
            Save();
    }
    public void OnSceneChanged(Scene arg0, Scene arg1)
    {
    }
    #endregion
}
