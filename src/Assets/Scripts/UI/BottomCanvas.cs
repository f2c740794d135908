/*
 * Bottom bar UI. Display-option and popup toggles are loaded from Settings on Start and written
 * back when the settings panel closes. The year and the active nation count refresh every frame.
 * Opening the panel pauses the game, and closing it calls PauseGame again if the game is paused.
 * Pointer enter and exit start and stop the lost-ball counter.
 */
using System.Linq;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class BottomCanvas : MySingleton<BottomCanvas>, IPointerEnterHandler, IPointerExitHandler
{
    [SerializeField]
    public Toggle settingsToggle;
    [Header("Display Options Box")]
    [SerializeField]
    public GameObject displayOptionsBox;
    [SerializeField]
    public Toggle do_crossings;
    [SerializeField]
    public Toggle do_terrain;
    [SerializeField]
    public Toggle do_icons;
    [SerializeField]
    public Toggle do_gold;
    [SerializeField]
    public Toggle do_spritePopups;
    [SerializeField]
    public Toggle do_puppet_colors;
    [SerializeField]
    public Toggle do_faint_borders;
    [SerializeField]
    public Toggle do_hideBottomRow;
    //
    [Header("Text Popups")]
    [SerializeField]
    public GameObject popupOptionsBox;
    [SerializeField]
    public Button pu_toggleAll;
    [SerializeField]
    public Toggle pu_wars;
    [SerializeField]
    public Toggle pu_peaceDeals;
    [SerializeField]
    public Toggle pu_defeats;
    [SerializeField]
    public Toggle pu_alliances;
    [SerializeField]
    public Toggle pu_puppets;
    [SerializeField]
    public Toggle pu_revolts;
    [SerializeField]
    public Toggle pu_cities;
    [SerializeField]
    public Toggle pu_donations;
    //
    [SerializeField]
    public RectTransform popupContainer;
    [Header("Left Buttons")]
    [SerializeField]
    public Button pause;
    [Header("Right Buttons")]
    [SerializeField]
    public Toggle statistics;
    [SerializeField]
    public Toggle godMode;
    [SerializeField]
    public TextMeshProUGUI yearCount;
    [SerializeField]
    public Button history;
    [SerializeField]
    public TextMeshProUGUI nationCount;
    [SerializeField]
    public Button menu;

    [Header("Others")]
    public Canvas bottomCanvas;
    [SerializeField]
    public CanvasGroup popupsCanvas;

    public CanvasGroup canvasGroup;

    public Sequence fadeSequence;
    public void Start()
    {
        // The panel is closed without notification and loaded before the listener is added, so
        // loading never fires ToggleSettings.
        settingsToggle.SetIsOnWithoutNotify(false);
        displayOptionsBox.SetActive(false);
        popupOptionsBox.SetActive(false);

        LoadSettings(); // To set stuff that don't run automatically on Toogle.OnChange

        settingsToggle.onValueChanged.AddListener(ToggleSettings);
    }
    public void ToggleSettings(bool arg0)
    {
        if (arg0)
        {
            if (GameplayController.instance.pause == false)
            {
                GameplayController.instance.PauseGame();
            }

            displayOptionsBox.SetActive(true);
        }
        else
        {
            // On close, PauseGame runs only if the game is paused. Settings are saved only on
            // close.
            if (GameplayController.instance.pause == true)
            {
                GameplayController.instance.PauseGame();
            }

            displayOptionsBox.SetActive(false);
            SaveSettings();
        }
    }

    public void Update()
    {
        yearCount.SetText(WorldTime.instance.GetYearText());

        if (GameLogic.instance != null)
        {
            int count = GameLogic.instance.nations.Where(x => x.isActive).Count();

            // The logger max wins only when it equals count + 1 and exceeds the calendar max.
            // Example: count 20, logger max 21, calendar max 18 shows "21 / 21"; otherwise the
            // text is "20 / 18".
            if (count + 1 == StatisticLogger.instance.nationCountMax && count + 1 > GameLogic.instance.selectedCalendar.nationCountMax)
            {
                nationCount.SetText((count + 1) + " / " + (count + 1));
            }
            else
            {
                nationCount.SetText(count + " / " + GameLogic.instance.selectedCalendar.nationCountMax);
            }
        }

        // The bar stops taking raycasts while either options box is open.
        canvasGroup.blocksRaycasts = !displayOptionsBox.activeInHierarchy && !popupOptionsBox.activeInHierarchy;
    }

    public void ToggleAllPopups()
    {
        // state is true only if the seven checked toggles are all on. Donations is not checked but
        // is set with the rest. All on turns all eight off; any off turns all eight on. No
        // listeners fire.
        bool state = pu_wars.isOn && pu_peaceDeals.isOn && pu_defeats.isOn && pu_alliances.isOn && pu_puppets.isOn && pu_revolts.isOn && pu_cities.isOn;

        pu_wars.SetIsOnWithoutNotify(!state);
        pu_peaceDeals.SetIsOnWithoutNotify(!state);
        pu_defeats.SetIsOnWithoutNotify(!state);
        pu_alliances.SetIsOnWithoutNotify(!state);
        pu_puppets.SetIsOnWithoutNotify(!state);
        pu_revolts.SetIsOnWithoutNotify(!state);
        pu_cities.SetIsOnWithoutNotify(!state);
        pu_donations.SetIsOnWithoutNotify(!state);
    }

    public void SaveSettings()
    {
        Settings.instance.display_crossings = do_crossings.isOn;
        Settings.instance.display_terrain = do_terrain.isOn;
        Settings.instance.display_icons = do_icons.isOn;
        Settings.instance.display_gold = do_gold.isOn;
        Settings.instance.display_spritePopups = do_spritePopups.isOn;
        Settings.instance.display_puppet_colors = do_puppet_colors.isOn;
        Settings.instance.display_faint_borders = do_faint_borders.isOn;
        Settings.instance.hideBottomRowCharts = do_hideBottomRow.isOn;
        // Popups
        Settings.instance.popup_Wars = pu_wars.isOn;
        Settings.instance.popup_PeaceDeals = pu_peaceDeals.isOn;
        Settings.instance.popup_Defeats = pu_defeats.isOn;
        Settings.instance.popup_Alliances = pu_alliances.isOn;
        Settings.instance.popup_Puppets = pu_puppets.isOn;
        Settings.instance.popup_Revolts = pu_revolts.isOn;
        Settings.instance.popup_CitySpawns = pu_cities.isOn;
        Settings.instance.popup_Donations = pu_donations.isOn;
    }
    /// <summary>
    /// Runs only when a PauseManager exists. Crossings and terrain are only applied through
    /// DisplayOptions, not set on their toggles. Icons is only set on its toggle, not applied. Gold
    /// and the remaining display options get both.
    /// </summary>
    public void LoadSettings()
    {
        // To set stuff that don't run automatically on Toogle.OnChange
        if (PauseManager.instance)
        {
            DisplayOptions.instance.display_crossingsToggle(Settings.instance.display_crossings);
            DisplayOptions.instance.display_terrainToggle(Settings.instance.display_terrain);
            DisplayOptions.instance.display_gold(Settings.instance.display_gold);
            DisplayOptions.instance.display_spritepopups(Settings.instance.display_spritePopups);
            DisplayOptions.instance.display_puppet_colors(Settings.instance.display_puppet_colors);

            DisplayOptions.instance.display_faint_boarders(Settings.instance.display_faint_borders);
            DisplayOptions.instance.display_hideBottomRowCharts(Settings.instance.hideBottomRowCharts);

            do_icons.SetIsOnWithoutNotify(Settings.instance.display_icons);
            do_gold.SetIsOnWithoutNotify(Settings.instance.display_gold);
            do_spritePopups.SetIsOnWithoutNotify(Settings.instance.display_spritePopups);
            do_puppet_colors.SetIsOnWithoutNotify(Settings.instance.display_puppet_colors);
            do_faint_borders.SetIsOnWithoutNotify(Settings.instance.display_faint_borders);
            do_hideBottomRow.SetIsOnWithoutNotify(Settings.instance.hideBottomRowCharts);
            // Popups
            pu_wars.SetIsOnWithoutNotify(Settings.instance.popup_Wars);
            pu_peaceDeals.SetIsOnWithoutNotify(Settings.instance.popup_PeaceDeals);
            pu_defeats.SetIsOnWithoutNotify(Settings.instance.popup_Defeats);
            pu_alliances.SetIsOnWithoutNotify(Settings.instance.popup_Alliances);
            pu_puppets.SetIsOnWithoutNotify(Settings.instance.popup_Puppets);
            pu_revolts.SetIsOnWithoutNotify(Settings.instance.popup_Revolts);
            pu_cities.SetIsOnWithoutNotify(Settings.instance.popup_CitySpawns);
            pu_donations.SetIsOnWithoutNotify(Settings.instance.popup_Donations);
        }
    }

    public void ToggleCrossings(bool state)
    {
        if (state)
        {
            // Crossings and terrain exclude each other. The other toggle is cleared without
            // notification, so its listener does not run.
            do_terrain.SetIsOnWithoutNotify(false);
        }
    }

    public void ToggleTerrain(bool isOn)
    {
        if (isOn)
        {
            do_crossings.SetIsOnWithoutNotify(false);
        }
    }

    public void ToggleStatistics(bool state)
    {
        if (state)
        {
            // Turning statistics on silently turns the god mode toggle off.
            if (godMode.isOn)
            {
                godMode.SetIsOnWithoutNotify(false);
            }
        }
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        // The logger's year goes through int.Parse, so a non-numeric year throws here. The counter
        // starts only when the year is not 1820 and the counter is not already active.
        if (int.Parse(StatisticLogger.instance.year) != 1820 && !GameplayController.instance.lostBallActive)
        {
            GameplayController.instance.StartLostBallCounter();
        }
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        GameplayController.instance.StopLostBallCounter();
    }
    public void OnDestroy()
    {
        // Listeners are removed only while DisplayOptions still exists.
        if (DisplayOptions.instance)
        {
            do_terrain.onValueChanged.RemoveListener(DisplayOptions.instance.display_terrainToggle);
            do_crossings.onValueChanged.RemoveListener(DisplayOptions.instance.display_crossingsToggle);
            do_icons.onValueChanged.RemoveListener(DisplayOptions.instance.display_gold);
            do_gold.onValueChanged.RemoveListener(DisplayOptions.instance.display_gold);
            do_spritePopups.onValueChanged.RemoveListener(DisplayOptions.instance.display_spritepopups);
            do_puppet_colors.onValueChanged.RemoveListener(DisplayOptions.instance.display_puppet_colors);
            do_faint_borders.onValueChanged.RemoveListener(DisplayOptions.instance.display_faint_boarders);
            do_hideBottomRow.onValueChanged.RemoveListener(DisplayOptions.instance.display_hideBottomRowCharts);
        }
    }
}
