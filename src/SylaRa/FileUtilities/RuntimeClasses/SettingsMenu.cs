/*
 * Drives the settings screen. Start copies the stored values held in Settings, General and
 * DayCycles into the controls and wires listeners. The public Set methods, called by the controls,
 * write each change back and apply it to audio levels, canvas scale, screen mode, fonts or the
 * safe-zone layout. UpdateRandomNameCultureSetting drives the random-name culture toggles: it both
 * stores the chosen culture index and turns on the matching toggle. Screen resolutions are listed
 * in a dropdown whose indexes map straight into the resolutions field.
 */
using UnityEngine.UI;
using UnityEngine;
using TMPro;
using System.Collections.Generic;
using System.Linq;
using System;

public class SettingsMenu : MonoBehaviour
{
    [SerializeField]
    public RectTransform scrollView;
    [SerializeField]
    public RectTransform scrollBar;
    [SerializeField]
    public Button closeButton;

    [Header("Gameplay Settings")]
    [SerializeField]
    public Slider zoomSensitivity;
    [SerializeField]
    public TMP_Dropdown timescaleDropdown;
    [SerializeField]
    public Toggle richPresence;
    [SerializeField]
    public Toggle randomCityNames;
    /// <summary>
    /// UpdateRandomNameCultureSetting treats this toggle as culture 3; rn0 to rn2 stand for
    /// cultures 0 to 2.
    /// </summary>
    [SerializeField]
    public Toggle rnCustom;
    [SerializeField]
    public Button rnCustomEdit;
    [SerializeField]
    public Toggle rn0;
    [SerializeField]
    public Toggle rn1;
    [SerializeField]
    public Toggle rn2;
    [SerializeField]
    public Toggle rn3;
    [SerializeField]
    public Toggle rn4;
    [SerializeField]
    public Toggle rn5;
    [SerializeField]
    public Toggle rn6;
    [SerializeField]
    public Toggle rn7;
    [SerializeField]
    public Toggle rn8;

    [Header("Display Settings")]
    [SerializeField]
    public TMP_Dropdown resolutionDropdown;
    [SerializeField]
    public Toggle fullscreen;
    [SerializeField]
    public Slider uiScale;
    [SerializeField]
    public Toggle screenSafeZone;
    [SerializeField]
    public Toggle fps60;
    [SerializeField]
    public Toggle performanceBoost;
    [SerializeField]
    public TMP_Dropdown colorSchemeDropdown;
    [SerializeField]
    public Toggle pixelFont;
    [SerializeField]
    public Toggle flagOverlay;

    /// <summary>
    /// Kept in dropdown order, so SetResolution turns a dropdown index directly into a size.
    /// </summary>
    public List<Resolution> resolutions;

    [Header("Audio Settings")]
    [SerializeField]
    public Slider gameVolume;
    [SerializeField]
    public Slider uiVolume;
    [SerializeField]
    public Slider musicVolume;

    public void Start()
    {
        this.richPresence.isOn = General.doRichPresence;
        // The verbose notice appears only when DebugSwitches.verbose is set; the flag itself is
        // always stored.
        this.richPresence.onValueChanged.AddListener(delegate
        {
            General.doRichPresence = this.richPresence.isOn;

            if (DebugSwitches.verbose) { ModalAlertPanel.Instance.ShowLoc("notice", $"Updates will not be pushed to discord untill reattempt", false); }

        });

        this.randomCityNames.isOn = General.useNewRandomNameGenerator;
        // Passes -1, so switching the generator on reselects the stored culture instead of
        // changing it.
        this.randomCityNames.onValueChanged.AddListener(delegate
        {
            UpdateRandomNameCultureSetting(randomCityNames.isOn, -1);
        });
        // With the generator on, opens the random-names modal, first switching to the custom
        // culture (3) if no custom config exists yet. With the generator off, the button does
        // nothing.
        this.rnCustomEdit.onClick.AddListener(delegate
        {
            if (General.useNewRandomNameGenerator && General.rngCultureCustomConfig != null)
            {
                ModalRandomNames.Instance.Show();
            }
            else if (General.useNewRandomNameGenerator)
            {
                UpdateRandomNameCultureSetting(true, 3);
                ModalRandomNames.Instance.Show();
            }

        });

        // Only a switch to on is acted upon, so a toggle turning off never changes the stored
        // culture.
        this.rn0.onValueChanged.AddListener(delegate
        {
            if (rn0.isOn)
            {
                UpdateRandomNameCultureSetting(rn0.isOn, 0);
            }
        });

        this.rn1.onValueChanged.AddListener(delegate
        {
            if (rn1.isOn)
            {
                UpdateRandomNameCultureSetting(rn1.isOn, 1);
            }
        });

        this.rn2.onValueChanged.AddListener(delegate
        {
            if (rn2.isOn)
            {
                UpdateRandomNameCultureSetting(rn2.isOn, 2);
            }
        });

        // Set without notify, so seeding the dropdown does not call SetTimeScale back.
        this.timescaleDropdown.SetValueWithoutNotify(DayCycles.cachedScale);
        this.timescaleDropdown.onValueChanged.AddListener(delegate
        {
            SetTimeScale(timescaleDropdown.value);
        });

        // The list is the reverse of the order that Screen.resolutions returns.
        // currentResolutionIdx ends on the last entry that matches the current screen size, or 0
        // when none matches. For example, two 1920x1080 entries at different refresh rates both
        // match, and the later index wins.
        this.resolutions = new List<Resolution>();
        this.resolutions.AddRange(Screen.resolutions);
        this.resolutions.Reverse();
        this.resolutionDropdown.options.Clear();
        var currentResolutionIdx = 0;
        for (var i = 0; i < this.resolutions.Count; i++)
        {
            if (this.resolutions[i].width == Screen.width && this.resolutions[i].height == Screen.height)
            {
                currentResolutionIdx = i;
            }

            var newOption = new TMP_Dropdown.OptionData();
            newOption.text =
                this.resolutions[i].width == this.resolutions[i].height
                    ? $"{this.resolutions[i].width} x {this.resolutions[i].height}"
                    : $"{this.resolutions[i].width} x {this.resolutions[i].height}";
            this.resolutionDropdown.options.Add(newOption);
        }


        this.resolutionDropdown.SetValueWithoutNotify(currentResolutionIdx);
        this.fps60.SetIsOnWithoutNotify(General.Is60fpsActive ? true : false);

        this.resolutionDropdown.value = currentResolutionIdx;

        // Unlike the dropdowns above, these assignments go through value, so slider listeners fire
        // when a value differs from the slider's current one.
        this.zoomSensitivity.value = Settings.scrollSensitivity;
        this.uiScale.value = Settings.uiScale;
        this.gameVolume.value = Settings.gameVolume;
        this.uiVolume.value = Settings.uiVolume;
        this.musicVolume.value = Settings.musicVolume;

        // These settings are applied through their own setters. Each setter stores the value again
        // and updates the layout, the joystick object or the fonts.
        SetScreenSafeZone(Settings.safeZone);
        SetHideMobileJoysticks(Settings.hideMobileJoysticks);
        SetPixelFont(Settings.usePixelFont);
    }

    /// <summary>
    /// Stores whether the generator is on and makes every culture control interactable only when it
    /// is. When on, it records and shows a culture: index 0 to 3 is stored and its toggle turned
    /// on, while -1 keeps the stored culture and shows it. Any other index stores -1 without
    /// touching a toggle. When off, the stored culture is left as it is.
    /// </summary>
    public void UpdateRandomNameCultureSetting(bool isOn, int index)
    {
        General.useNewRandomNameGenerator = isOn;
        rn0.interactable = isOn;
        rn1.interactable = isOn;
        rn2.interactable = isOn;
        rn3.interactable = isOn;
        rn4.interactable = isOn;
        rn5.interactable = isOn;
        rn6.interactable = isOn;
        rn7.interactable = isOn;
        rn8.interactable = isOn;
        rnCustom.interactable = isOn;
        rnCustomEdit.interactable = isOn && General.useNewRandomNameGenerator;

        if (General.useNewRandomNameGenerator)
        {
            if (index != -1) General.rngCulture = index;
            // Turning a toggle on here fires its listener, which calls back with the same index.
            // That second call sets an already-on toggle, so the chain stops there.
            switch (index)
            {
                case 0:
                    rn0.isOn = true;
                    break;
                case 1:
                    rn1.isOn = true;
                    break;
                case 2:
                    rn2.isOn = true;
                    break;
                case 3:
                    rnCustom.isOn = true;
                    break;
                // For example, a stored culture of 7 has no toggle, so rn1 is shown and the stored
                // value is reset to 1.
                case -1:
                    switch (General.rngCulture)
                    {
                        case 0:
                            rn0.isOn = true;
                            break;
                        case 1:
                            rn1.isOn = true;
                            break;
                        case 2:
                            rn2.isOn = true;
                            break;
                        case 3:
                            rnCustom.isOn = true;
                            break;
                        default:
                            rn1.isOn = true;
                            General.rngCulture = 1;
                            break;
                    }
                    break;
                default:
                    General.rngCulture = -1;
                    break;
            }
        }
    }

    /// <summary>
    /// Stores the value, then echoes it without notify, so the dropdown shows it without
    /// re-entering this setter; SetTimeScale works the same way.
    /// </summary>
    public void SetColorScheme(int value)
    {
        ColorCache.colorScheme = value;
        colorSchemeDropdown.SetValueWithoutNotify(ColorCache.colorScheme);
    }

    public void SetTimeScale(int value)
    {
        DayCycles.cachedScale = value;
        timescaleDropdown.SetValueWithoutNotify(DayCycles.cachedScale);
    }

    public void Set60fps(bool isOn)
    {
        General.Is60fpsActive = isOn;
    }

    /// <summary>
    /// Scales only the CanvasScaler that FindObjectOfType returns; other canvases keep their scale.
    /// </summary>
    public void SetUIScale(float value)
    {
        FindObjectOfType<CanvasScaler>().scaleFactor = value;
        Settings.uiScale = value;
    }

    public void SetScrollSensitivity(float value)
    {
        Settings.scrollSensitivity = value;
    }

    /// <summary>
    /// Each volume setter stores its level and then calls AudioLevelManager.Apply, so the change
    /// takes effect at once.
    /// </summary>
    public void SetMusicVolume(float value)
    {
        Settings.musicVolume = value;
        AudioLevelManager.Apply();
    }

    public void SetUIVolume(float value)
    {
        Settings.uiVolume = value;
        AudioLevelManager.Apply();
    }

    public void SetGameVolume(float value)
    {
        Settings.gameVolume = value;
        AudioLevelManager.Apply();
    }

    /// <summary>
    /// Loading MainMenu replaces this scene; the settings survive because they are kept in static
    /// members.
    /// </summary>
    public void OnCancel()
    {
        UnityEngine.SceneManagement.SceneManager.LoadScene("MainMenu");
    }

    public void SetFullScreen(bool isOn)
    {
        Screen.fullScreen = isOn;
    }

    /// <summary>
    /// The index must lie within resolutions as filled in Start; the current full-screen state is
    /// kept.
    /// </summary>
    public void SetResolution(int resolutionIndex)
    {
        Resolution resolution = this.resolutions[resolutionIndex];
        Screen.SetResolution(resolution.width, resolution.height, Screen.fullScreen);
    }

    public void SetFullScreenToggle(bool isOn)
    {
        Screen.fullScreen = isOn;
    }

    /// <summary>
    /// Acts only when isOn is true; false leaves both the flag and Application.targetFrameRate
    /// unchanged.
    /// </summary>
    public void Enable60fps(bool isOn)
    {
        if (isOn)
        {
            General.Is60fpsActive = true;
            Application.targetFrameRate = 60;
        }
    }

    /// <summary>
    /// With the safe zone on, the scroll view and scroll bar reach the bottom edge, and the
    /// collider's top is pulled down by SafeZoneHeight plus 16. A SafeZoneHeight of 40 gives
    /// offsetMax.y = -56, which the Windows player and editor then reset to 0. With it off, the
    /// scroll view and bar keep a 16-unit bottom margin and the collider's top is 0.
    /// </summary>
    public void SetScreenSafeZone(bool isOn)
    {
        Settings.safeZone = isOn;

        if (isOn)
        {
            scrollView.offsetMin = new Vector2(scrollView.offsetMin.x, 0f);
            scrollBar.offsetMin = new Vector2(scrollBar.offsetMin.x, 0f);
            // Requires a child of the close button with exactly this name, including the double
            // space.
            closeButton.transform.Find("Debug  Menu Open Button Collider").GetComponent<RectTransform>().offsetMax = new Vector2(closeButton.transform.Find("Debug  Menu Open Button Collider").GetComponent<RectTransform>().offsetMax.x, -GUIManager.SafeZoneHeight - 16f);

            if (Application.platform == RuntimePlatform.WindowsPlayer || Application.platform == RuntimePlatform.WindowsEditor)
            {
                closeButton.transform.Find("Debug  Menu Open Button Collider").GetComponent<RectTransform>().offsetMax = new Vector2(closeButton.transform.Find("Debug  Menu Open Button Collider").GetComponent<RectTransform>().offsetMax.x, 0);
            }
        }
        else
        {
            scrollView.offsetMin = new Vector2(scrollView.offsetMin.x, 16f);
            scrollBar.offsetMin = new Vector2(scrollBar.offsetMin.x, 16f);
            closeButton.transform.Find("Debug  Menu Open Button Collider").GetComponent<RectTransform>().offsetMax = new Vector2(closeButton.transform.Find("Debug  Menu Open Button Collider").GetComponent<RectTransform>().offsetMax.x, 0f);
        }
    }

    /// <summary>
    /// Updates the joystick object only when a GUIManager exists; otherwise only the stored value
    /// changes.
    /// </summary>
    public void SetHideMobileJoysticks(bool isOn)
    {
        Settings.hideMobileJoysticks = isOn;

        if (GUIManager.Instance != null)
        {
            GUIManager.Instance.mobileJoysticks.SetActive(!Settings.hideMobileJoysticks);
        }
    }

    public void SetPerformanceBoost(bool isOn)
    {
        Settings.performanceBoost = isOn;
    }

    public void SetColorSchemeEnabled(bool isOn)
    {
        if (isOn)
        {
            colorSchemeDropdown.interactable = true;
        }
    }

    /// <summary>
    /// Unlike SetHideMobileJoysticks, this needs GUIManager.Instance to exist. It reloads the
    /// standard font and assigns it to every TextMeshProUGUI that Unity has loaded, including
    /// inactive ones, so text not yet shown also switches.
    /// </summary>
    public void SetPixelFont(bool isOn)
    {
        Settings.usePixelFont = isOn;
        GUIManager.Instance.LoadStandardFont();

        var v = Resources.FindObjectsOfTypeAll(typeof(TextMeshProUGUI));
        for (var i = 0; i < v.Length; i++)
        {
            ((TextMeshProUGUI)v[i]).font = GUIManager.fontStandard;
        }
    }

    public void SetFlagOverlay(bool isOn)
    {
        Settings.flagOverlay = isOn;
    }

    public void SetRandomCityNames(bool isOn)
    {
        General.useNewRandomNameGenerator = isOn;
    }

    public void SetOldRandomNameGenerator(bool isOn)
    {
    }
}
