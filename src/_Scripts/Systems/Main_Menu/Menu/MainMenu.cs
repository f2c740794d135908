/*
 * Drives the main menu. On enable it starts a short intro that re-anchors the button row to the
 * top left and slides the row and logo into place, and opens the view named by the data library's
 * key. The NewGame, LoadGame, Scenarios, Options and Credits handlers all share one pattern: the
 * first call only records that a click happened, and later calls slide the chosen view in from the
 * right and the previous one out to the left. currentScreen tracks the visible view for these
 * transitions. The first start also picks a language from the system setting, and the language
 * methods update the flag icon and re-run localization.
 */
using System;
using System.Collections;
using AssetKits.ParticleImage;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Controls the main menu intro animation and transitions for the primary menu options
/// </summary>
public class MainMenu : MonoBehaviour
{
    [SerializeField] public BackgroundManager backgroundManager;
    [SerializeField] public RectTransform logo;
    [SerializeField] public ParticleImage particleImage;
    [SerializeField] public TextMeshProUGUI versionNumber;
    [SerializeField] public RectTransform mainButtonRow;
    [SerializeField] public Sprite startsSprite;
    [Space]
    [SerializeField] public Toggle newGameTgl;
    [SerializeField] public Toggle loadGameTgl;
    [SerializeField] public Toggle scenariosTgl;
    [SerializeField] public Toggle settingsTgl;
    [SerializeField] public Toggle creditsTgl;
    [SerializeField] public Button quitBtn;
    [SerializeField] public Button languageButton;
    [SerializeField] public Image currentLanguageIcon;
    [SerializeField] public Button englishButton;
    [Space]
    [SerializeField] public RectTransform languageView;
    [SerializeField] public RectTransform newGameView;
    [SerializeField] public RectTransform loadGameView;
    [SerializeField] public RectTransform scenariosView;
    [SerializeField] public RectTransform settingsView;
    [SerializeField] public RectTransform creditsView;
    [Space] 
    [SerializeField] public Sprite english;
    [SerializeField] public Sprite chinese;
    [SerializeField] public Sprite german;
    [SerializeField] public Sprite polish;
    [SerializeField] public Sprite russian;
    [SerializeField] public Sprite ukrainian;
    [SerializeField] public Sprite italian;
    [SerializeField] public Sprite french;
    [SerializeField] public Sprite spanish;
    [SerializeField] public Sprite spanish_latam;
    [SerializeField] public Sprite portuguese;
    [SerializeField] public Sprite finnish;
    [SerializeField] public Sprite turkish;
    [SerializeField] public Sprite japanese;
    /// <summary>
    /// The intro tween that moves the button row and logo.
    /// </summary>
    public Sequence introSequence;
    /// <summary>
    /// The view currently on screen; it is null until the first ShowSceen call, which then has
    /// nothing to push out.
    /// </summary>
    public RectTransform currentScreen;
    /// <summary>
    /// False until the first submenu handler runs; IfFirstClickOccured returns it to decide whether
    /// a handler switches views.
    /// </summary>
    public bool firstClick;
    
    /// <summary>
    /// Seconds used by every slide and intro tween.
    /// </summary>
    public const float TRANSITION_TIME = 0.25f;

    public void Start()
    {
        backgroundManager.ApplyNewBackground();
        SetVersionNumber();
        // SettingsManager.firstTimeLoading is static, so the system language is applied only on
        // the first menu start of a run, not when the menu scene returns.
        if (!SettingsManager.firstTimeLoading)
        {
            // First loading
            SettingsManager.firstTimeLoading = true;

            // The leading slash makes GameObject.Find look only from the scene root along that
            // exact path.
            var textLocalization = GameObject.Find("/[LOCALIZATION]/TextLocalization");
            if (textLocalization != null)
            {
                var toggle = textLocalization.GetComponent<MyLocalizationToggle>();
                Debug.Log(Application.systemLanguage.ToString());
                // The prefix test also covers the ChineseSimplified and ChineseTraditional system
                // languages; the others need an exact match, and unmatched languages keep the
                // current setting.
                if (Application.systemLanguage.ToString().StartsWith("Chinese")) toggle.ChooseChinese();
                if (Application.systemLanguage.ToString() == "German") toggle.ChooseGerman();
                if (Application.systemLanguage.ToString() == "Polish") toggle.ChoosePolish();
                if (Application.systemLanguage.ToString() == "Russian") toggle.ChooseRussian();
                if (Application.systemLanguage.ToString() == "Ukrainian") toggle.ChooseUkrainian();
                if (Application.systemLanguage.ToString() == "Italian") toggle.ChooseItalian();
                if (Application.systemLanguage.ToString() == "French") toggle.ChooseFrench();
                if (Application.systemLanguage.ToString() == "Spanish") toggle.ChooseSpanish();
                if (Application.systemLanguage.ToString() == "Portuguese") toggle.ChoosePortuguese();
            }
        }
    }

    public void OnEnable()
    {
        // Any intro still running from an earlier enable is stopped so only one intro runs.
        StopAllCoroutines();
        StartCoroutine(UpdatePosition());
        // Each known key activates only its own view and turns on its toggle.
        switch (Main.instance.dataLibrary.keyToLoadWithState)
            {
                case "loadGame":  // watch for these strings to arrive from any where - scoped by a class
                    loadGameView.gameObject.SetActive(true);
                    newGameView.gameObject.SetActive(false);
                    scenariosView.gameObject.SetActive(false);
                    settingsView.gameObject.SetActive(false);
                    creditsView.gameObject.SetActive(false);
                    languageView.gameObject.SetActive(false);
                    loadGameTgl.isOn = true;
                    break;

                case "newGame":  // watch for these strings to arrive from any where - scoped by a class
                    loadGameView.gameObject.SetActive(false);
                    newGameView.gameObject.SetActive(true);
                    scenariosView.gameObject.SetActive(false);
                    settingsView.gameObject.SetActive(false);
                    creditsView.gameObject.SetActive(false);
                    languageView.gameObject.SetActive(false);
                    newGameTgl.isOn = true;
                    break;

                case "scenarios":  // watch for these strings to arrive from any where - scoped by a class
                    loadGameView.gameObject.SetActive(false);
                    newGameView.gameObject.SetActive(false);
                    scenariosView.gameObject.SetActive(true);
                    settingsView.gameObject.SetActive(false);
                    creditsView.gameObject.SetActive(false);
                    languageView.gameObject.SetActive(false);
                    scenariosTgl.isOn = true;
                    break;

                case "options":  // watch for these strings to arrive from any where - scoped by a class
                    loadGameView.gameObject.SetActive(false);
                    newGameView.gameObject.SetActive(false);
                    scenariosView.gameObject.SetActive(false);
                    settingsView.gameObject.SetActive(true);
                    creditsView.gameObject.SetActive(false);
                    languageView.gameObject.SetActive(false);
                    settingsTgl.isOn = true;
                    break;

                case "credits":  // watch for these strings to arrive from any where - scoped by a class
                    loadGameView.gameObject.SetActive(false);
                    newGameView.gameObject.SetActive(false);
                    scenariosView.gameObject.SetActive(false);
                    settingsView.gameObject.SetActive(false);
                    languageView.gameObject.SetActive(false);
                    creditsView.gameObject.SetActive(true);
                    creditsTgl.isOn = true;
                    break;

                // Unknown keys leave every view as it is.
                default:
                    break;
            }
    }

    public void OnDisable()
    {
        // Background tweens are stopped when the menu is disabled.
        backgroundManager.KillAll();
    }

    /// <summary>
    /// Uses the value 'firstClick' to determine if the player has clicked on a submenu
    /// </summary>
    public bool IfFirstClickOccured(bool wasClicked)
    {
        // Stopping coroutines cancels the intro if it is still in its half-second wait, so a click
        // during that wait also cancels the re-anchoring.
        if (wasClicked)
        {
            StopAllCoroutines();
        }
        // Example: the first NewGame(true) gets false, so no view changes and firstClick becomes
        // true; the next call switches views.
        return firstClick;
    }

    /// <summary>
    /// Intro animation that moves the main menu options and the logo into place
    /// </summary>
    /// <returns></returns>
    public IEnumerator UpdatePosition()
    {
        // A realtime wait so the intro still runs with time scale at 0.
        yield return new WaitForSecondsRealtime(0.5f);
        TransitionButtonRowAnchors();
        // Join runs both tweens together, and SetUpdate(true) makes them ignore time scale.
        introSequence = DOTween.Sequence().SetUpdate(true);
        introSequence.Join(mainButtonRow.DOAnchorPosY(0 , TRANSITION_TIME).SetEase(Ease.OutCubic))
            .Join(logo.DOAnchorPosY(220, TRANSITION_TIME).SetEase(Ease.OutCubic));
    }

    /// <summary>
    /// Moves the anchors of the Main Menu Options to the top left corner
    /// </summary>
    public void TransitionButtonRowAnchors()
    {
        // The row is pinned to the top left and stretched over the first fifth of the width, 255
        // high.
        mainButtonRow.pivot = new Vector2(0, 1);
        mainButtonRow.anchorMin = new Vector2(0, 1);
        mainButtonRow.anchorMax = new Vector2(0.2f, 1);
        mainButtonRow.sizeDelta = new Vector2(0, 255);
        // The starting Y of -60 is then tweened to 0 by the intro sequence.
        mainButtonRow.anchoredPosition = new Vector2(17, -60);
    }

    /// <summary>
    /// Changes the menu screen to the new game page
    /// </summary>
    public void NewGame(bool wasClicked)
    {
        // The same pattern is used by LoadGame, Scenarios, Options and Credits, each with its own
        // view and toggle.
        if (IfFirstClickOccured(wasClicked))
        {
            ShowSceen(newGameView);
            PushScreensToRight(newGameView);
            newGameTgl.isOn = true;
        }
        // Set after the check, so the call that first sets it never switches views.
        firstClick = true;
    }

    /// <summary>
    /// Changes the menu screen to the load game page
    /// </summary>
    public void LoadGame(bool wasClicked)
    {
        if (IfFirstClickOccured(wasClicked))
        {
            ShowSceen(loadGameView);
            PushScreensToRight(loadGameView);
            loadGameTgl.isOn = true;
        }
        firstClick = true;
    }

    /// <summary>
    /// Changes the menu screen to the scenarios page
    /// </summary>
    public void Scenarios(bool wasClicked)
    {
        if (IfFirstClickOccured(wasClicked))
        {
            ShowSceen(scenariosView);
            PushScreensToRight(scenariosView);
            scenariosTgl.isOn = true;
        }
        firstClick = true;
    }

    /// <summary>
    /// Changes the menu screen to the settings page
    /// </summary>
    public void Options(bool wasClicked)
    {
        if (IfFirstClickOccured(wasClicked))
        {
            ShowSceen(settingsView);
            PushScreensToRight(settingsView);
            settingsTgl.isOn = true;
        }
        firstClick = true;
    }
    
    /// <summary>
    /// Changes the menu screen to the credits page
    /// </summary>
    public void Credits(bool wasClicked)
    {
        if (IfFirstClickOccured(wasClicked))
        {
            ShowSceen(creditsView);
            PushScreensToRight(creditsView);
            creditsTgl.isOn = true;
        }
        firstClick = true;
    }

    public void QuitGame()
    {
        Debug.Log("Game Closed");
        // Application.Quit does nothing in the editor.
        try
        {
            Application.Quit();
        }
        catch (Exception exception)
        {
            Debug.Log(exception.Message);
            // The exception is rethrown after logging, so it still reaches the caller.
            throw;
        }
    }

    public void ShowSceen(RectTransform newScreen)
    {
        // Choosing the view already shown starts no tweens.
        if (currentScreen == newScreen) return;
        PushScreensToRight(newScreen);
        // On the first call currentScreen is null and PushScreensToLeft returns early.
        PushScreensToLeft(currentScreen);
        currentScreen = newScreen;
        newScreen.gameObject.SetActive(true);
    }

    /// <summary>
    /// Performs a transition to show the current selected menu screen from the right
    /// </summary>
    /// <param name="newScreen"></param>
    public void PushScreensToRight(RectTransform newScreen)
    {
        if (newScreen == null) return;
        // The view is activated when the tween starts, so it is visible while it slides to X 0.
        newScreen.DOAnchorPosX(0, TRANSITION_TIME).SetUpdate(true).OnStart(() => newScreen.gameObject.SetActive(true));
    }

    /// <summary>
    /// Performs a transition to move the previous menu screen out to the left and hide it
    /// </summary>
    /// <param name="newScreen"></param>
    public void PushScreensToLeft(RectTransform newScreen)
    {
        if (newScreen == null) return;
        // -840 moves the view off to the left, and it is deactivated only when the slide ends.
        newScreen.DOAnchorPosX(-840, TRANSITION_TIME).SetUpdate(true).OnComplete(() => newScreen.gameObject.SetActive(false));
    }

    /// <summary>
    /// Shows the language drop down box with all the params needed for the UI to look good
    /// </summary>
    public void SetLanguageBoxPosition()
    {
        // Each call flips the view's visibility while keeping the same position.
        languageView.gameObject.SetActive(!languageView.gameObject.activeSelf);
        
        // 20x20 is outer pixel size
        languageView.pivot = new Vector2(0, 1);
        // Example: -440 + 4 * 20 = -360, placed at x 0 with a top-left pivot.
        var position = -440 + (4 * 20f);
        var localPosition = Vector2.zero;
        localPosition.y = position;
        localPosition.x = 0;
        languageView.localPosition = localPosition;
    }

    public void LanguageButtonPressed()
    {
        // The language button shows the new game view.
        ShowSceen(newGameView);
        PushScreensToRight(newGameView);
    }
    
    /// <summary>
    /// Enum.Parse needs the exact name of a LocalizationSystem.Language member, such as "German",
    /// and throws ArgumentException for any other string before anything changes.
    /// </summary>
    public void ChangeLanguage(string lang)
    {
        // applies language and prints it in console
        LocalizationSystem.language = (LocalizationSystem.Language)Enum.Parse(typeof(LocalizationSystem.Language), lang);
        UpdateCurrentLanguageIcon(LocalizationSystem.language);
        var textLocalization = GameObject.Find("/[LOCALIZATION]/TextLocalization");
        if (textLocalization != null)
        {
            var toggle = textLocalization.GetComponent<MyLocalizationToggle>();
            if (toggle != null)
            {
                toggle.RerunStart();
            }
        }
    }

    public void UpdateCurrentLanguageIcon(LocalizationSystem.Language lang)
    {
        // A language without a case here keeps the previous icon.
        switch (lang)
        {
            case LocalizationSystem.Language.Chinese_simplified:
                currentLanguageIcon.sprite = chinese;
                break;
            case LocalizationSystem.Language.English:
                currentLanguageIcon.sprite = english;
                break;
            case LocalizationSystem.Language.German:
                currentLanguageIcon.sprite = german;
                break;
            case LocalizationSystem.Language.Polish:
                currentLanguageIcon.sprite = polish;
                break;
            case LocalizationSystem.Language.Russian:
                currentLanguageIcon.sprite = russian;
                break;
            case LocalizationSystem.Language.Ukrainian:
                currentLanguageIcon.sprite = ukrainian;
                break;
            case LocalizationSystem.Language.Italian:
                currentLanguageIcon.sprite = italian;
                break;
            case LocalizationSystem.Language.French:
                currentLanguageIcon.sprite = french;
                break;
            case LocalizationSystem.Language.Spanish:
                currentLanguageIcon.sprite = spanish;
                break;
            case LocalizationSystem.Language.Spanish_latam:
                currentLanguageIcon.sprite = spanish_latam;
                break;
            case LocalizationSystem.Language.Portuguese:
                currentLanguageIcon.sprite = portuguese;
                break;
            case LocalizationSystem.Language.Finnish:
                currentLanguageIcon.sprite = finnish;
                break;
            case LocalizationSystem.Language.Turkish:
                currentLanguageIcon.sprite = turkish;
                break;
            case LocalizationSystem.Language.Japanese:
                currentLanguageIcon.sprite = japanese;
                break;
        }
    }

    public void SetVersionNumber()
    {
        // The label shows Main.Version unchanged.
        versionNumber.text = Main.Version;
    }
}
