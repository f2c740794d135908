// The main menu's screens (added to "MainMenu"): the intro, the screen toggles and their pages (maps, saves,
// scenarios, each a list with a search field and a showcase), the settings, the credits and the languages; the
// settings from PlayerPrefs, the languages' fonts, the music and the click sounds, and the dialogs.
// "Game_LoadingScreen" fades out and loads the scene the menu chose.
using AssetKits.ParticleImage;
using TMPro;
using UnityEditor.Events;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.UI;

public static partial class Scenes
{
    /// <summary>A clip of the length, as the scene's audio files would give.</summary>
    static AudioClip Clip(string name, float length) => new AudioClip { name = name, length = length };

    /// <summary>
    /// Each call builds a fresh font library whose six slots each hold a new font asset named after
    /// the family and its kind. For example, Fonts("Noto Sans JP") puts "Noto Sans JP Title" in
    /// titleFont, so no font asset is shared between families.
    /// </summary>
    static SO_LanguageFontLibrary Fonts(string family)
    {
        var fonts = ScriptableObject.CreateInstance<SO_LanguageFontLibrary>();
        TMP_FontAsset Font(string kind) => new TMP_FontAsset { name = family + " " + kind };
        (fonts.normalTextFont, fonts.titleFont, fonts.boldTextFont) = (Font("Normal"), Font("Title"), Font("Bold"));
        (fonts.mapFont, fonts.largeMapFont, fonts.normalTextUnderlayFont) = (Font("Map"), Font("Large Map"), Font("Underlay"));
        return fonts;
    }

    /// <summary>A button wired in the inspector: a click sound, then the action (a method of a scene object), when given.</summary>
    static Button MenuButton(GameObject parent, string name, UnityEngine.Events.UnityAction action = null)
    {
        // The sound trigger goes on every menu button, even one given no action. The action is
        // added as a persistent listener (the serialized kind the inspector stores) rather than
        // through onClick.AddListener.
        var button = Child<Button>(parent, name);
        button.gameObject.AddComponent<ButtonSoundTrigger>();
        // With no action the button only plays its sound; its click behaviour, if any, is wired by
        // the caller, as WorkshopPage and StoreAndLocks do with their own persistent listeners.
        if (action != null) UnityEventTools.AddPersistentListener(button.onClick, action);
        return button;
    }

    /// <summary>
    /// Generic over the slider type so the caller gets back the same type it passed in. The range
    /// is set before the listener is attached, so any value change caused by setting the range
    /// cannot reach the setter.
    /// </summary>
    static T Wired<T>(T control, UnityEngine.Events.UnityAction<float> onChange, float min, float max) where T : Slider
    {
        (control.minValue, control.maxValue) = (min, max);
        UnityEventTools.AddPersistentListener(control.onValueChanged, onChange);
        return control;
    }

    /// <summary>
    /// The toggle counterpart of the slider overload: it takes no range and only attaches the
    /// setter as a persistent listener.
    /// </summary>
    static Toggle Wired(Toggle toggle, UnityEngine.Events.UnityAction<bool> onChange)
    {
        UnityEventTools.AddPersistentListener(toggle.onValueChanged, onChange);
        return toggle;
    }

    static void Menu(GameObject canvas)
    {
        // The PlayerPrefs manager sits alone on its own root object, apart from the "Managers"
        // object below.
        new GameObject("PlayerPrefs", typeof(PlayerPrefsManager));
        var playerData = new GameObject("Player Data").AddComponent<PlayerData>();
        // The three particle prefabs are separate objects, each carrying only a ParticleImage.
        playerData.ui = new PlayerData.UIAssets
        {
            basicParticlesPrefab = Prefab("Basic Particles", typeof(ParticleImage)).GetComponent<ParticleImage>(),
            snow1ParticlesPrefab = Prefab("Snow Particles 1", typeof(ParticleImage)).GetComponent<ParticleImage>(),
            snow2ParticlesPrefab = Prefab("Snow Particles 2", typeof(ParticleImage)).GetComponent<ParticleImage>(),
        };
        // The menu's "Managers" object holds TempManager and GUIManager. The editor scene's holds
        // GameManager, an EventSystem and GUIManager instead.
        new GameObject("Managers", typeof(TempManager), typeof(GUIManager));

        // The language switch the menu looks up by its path, and the fonts of each language family.
        var localization = new GameObject("[LOCALIZATION]");
        // The switch is parented without keeping world position, under the path
        // "[LOCALIZATION]/TextLocalization".
        new GameObject("TextLocalization", typeof(MyLocalizationToggle)).transform.SetParent(localization.transform, false);
        // The base, Chinese and Japanese families each get their own library from Fonts, so each
        // slot is a distinct asset per family.
        var fontManager = new GameObject("Font Manager").AddComponent<FontManager>();
        (fontManager.baseFontFamily, fontManager.chineseFontFamily, fontManager.japaneseFontFamily) = (Fonts("Blob Sans"), Fonts("Noto Sans SC"), Fonts("Noto Sans JP"));

        // Sound: the mixer's levels, the menu's music and the click sounds.
        var audio = new GameObject("Audio");
        // The level manager gets a new mixer named "Master" on the shared "Audio" object.
        audio.AddComponent<AudioLevelManager>().audioMixer = new AudioMixer { name = "Master" };
        // The music starter plays through an AudioSource added to that same "Audio" object.
        var music = audio.AddComponent<MusicStarter>();
        music.audioSource = audio.AddComponent<AudioSource>();
        // The playlist has two clips, of 4 and 3 seconds.
        music.playlist = new[] { Clip("Menu Theme", 4f), Clip("Second Theme", 3f) };
        // The click component goes on the canvas itself. Its two sources are children of the
        // canvas, each with its own clip: 0.2 s for the click and 0.4 s for the big click.
        var clicks = canvas.AddComponent<MainMenuCanvas>();
        clicks.clickAudio = Child<AudioSource>(canvas, "Click");
        clicks.clickAudio.clip = Clip("Click", 0.2f);
        clicks.bigClickAudio = Child<AudioSource>(canvas, "Big Click");
        clicks.bigClickAudio.clip = Clip("Big Click", 0.4f);

        var menu = Child<MainMenu>(canvas, "Main Menu");
        menu.firstClick = true;                                           // the scene's value: the first press shows its screen
        menu.backgroundManager = Child<BackgroundManager>(canvas, "Background");
        menu.versionNumber = Child<TextMeshProUGUI>(canvas, "Version");
        // The FontSwitcher is pointed at the same text component it sits beside.
        menu.versionNumber.gameObject.AddComponent<FontSwitcher>().text = menu.versionNumber;
        menu.quitBtn = MenuButton(canvas, "Quit", menu.QuitGame);
        menu.languageButton = MenuButton(canvas, "Language", menu.SetLanguageBoxPosition);

        // The language buttons are built while the view is still active, and the view is hidden
        // only after all five exist.
        menu.languageView = Child<RectTransform>(canvas, "Languages");
        foreach (var language in new[] { "English", "German", "French", "Chinese_simplified", "Japanese" })
            UnityEventTools.AddStringPersistentListener(MenuButton(menu.languageView.gameObject, language).onClick, menu.ChangeLanguage, language);
        menu.languageView.gameObject.SetActive(false);

        // Each listing page is built by Page with its list type and header key, and is already
        // hidden when it returns.
        menu.newGameView = (RectTransform)Page<ListingPage_NewGame>(canvas, "New Game", ListingPage.ListType.Maps, "MENU_NEW_GAME").transform;
        menu.loadGameView = (RectTransform)Page<ListingPage_LoadGame>(canvas, "Load Game", ListingPage.ListType.Saves, "MENU_LOAD_GAME").transform;
        menu.scenariosView = (RectTransform)Page<ListingPage_Scenarios>(canvas, "Scenarios", ListingPage.ListType.Scenarios, "MENU_SCENARIOS").transform;
        menu.settingsView = (RectTransform)SettingsView(canvas).transform;
        menu.creditsView = Child<RectTransform>(canvas, "Credits");
        menu.creditsView.gameObject.SetActive(false);

        // The screen toggles: each shows its screen (and fills its page's list).
        (Toggle, UnityEngine.Events.UnityAction<bool>, RectTransform)[] screens =
        {
            (menu.newGameTgl = Child<Toggle>(canvas, "New Game Toggle"), menu.NewGame, menu.newGameView),
            (menu.loadGameTgl = Child<Toggle>(canvas, "Load Game Toggle"), menu.LoadGame, menu.loadGameView),
            (menu.scenariosTgl = Child<Toggle>(canvas, "Scenarios Toggle"), menu.Scenarios, menu.scenariosView),
            (menu.settingsTgl = Child<Toggle>(canvas, "Settings Toggle"), menu.Options, menu.settingsView),
            (menu.creditsTgl = Child<Toggle>(canvas, "Credits Toggle"), menu.Credits, menu.creditsView),
        };
        // Every screen toggle gets a click sound and a persistent listener for its show method.
        foreach (var (toggle, show, view) in screens)
        {
            toggle.gameObject.AddComponent<ButtonSoundTrigger>();
            Wired(toggle, show);
            // GetComponent<ListingPage> also finds the subclasses, so the three list pages match.
            // The settings and credits views have none, so their toggles get no fill listener.
            var page = view.GetComponent<ListingPage>();
            // The fill listener runs only when the toggle turns on, so switching away does not
            // rebuild the list.
            if (page != null) toggle.onValueChanged.AddListener(isOn => { if (isOn) page.SetupUIComponents(); });
        }

        // The random names generator sits on its own root object. The modal of the same name is a
        // separate child of the canvas.
        new GameObject("Random Names", typeof(RandomNamesV2));
        var names = Child<ModalRandomNames>(canvas, "Random Names");
        names.confirmButton = MenuButton(names.gameObject, "Confirm", names.Confirm);
        names.declineButton = MenuButton(names.gameObject, "Decline", names.Decline);
        Dialogs(canvas);
        StoreAndLocks(canvas);
    }

    /// <summary>A listing page: the search field, the list and its row, the showcase with its buttons.</summary>
    static T Page<T>(GameObject canvas, string name, ListingPage.ListType type, string header) where T : ListingPage
    {
        // The header text becomes a TextLocalizer with the given key, for example "MENU_NEW_GAME"
        // on the new game page.
        var page = Child<T>(canvas, name);
        page.listType = type;
        page.headerText = Child<TextMeshProUGUI>(page.gameObject, "Header").gameObject.AddComponent<TextLocalizer>();
        page.headerText.key = header;
        page.searchField = Child<TMP_InputField>(page.gameObject, "Search");
        page.listContent = Child<RectTransform>(page.gameObject, "Content");

        // The row prefab is named after the page, such as "New Game Row". It carries both
        // MenuListRow and the Toggle that selfToggle takes from the same object.
        var row = Prefab(name + " Row", typeof(MenuListRow), typeof(Toggle)).GetComponent<MenuListRow>();
        row.selfToggle = row.GetComponent<Toggle>();
        row.title = Child<TextMeshProUGUI>(row.gameObject, "Title");
        StandIn.Engine.LeaveUnassigned(row, nameof(MenuListRow.previous));
        StandIn.Engine.LeaveUnassigned(row, nameof(MenuListRow.next));
        row.newMapIcon = Child<Image>(row.gameObject, "New");
        row.newMapIcon.gameObject.SetActive(false);
        // The page keeps the row's object as its prefab; the list is filled from it.
        page.mapRowPrefab = row.gameObject;

        var showcase = page.showcase = Child<DataShowcase>(page.gameObject, "Showcase");
        GameObject shown = showcase.showcasePage = Child<RectTransform>(showcase.gameObject, "Page").gameObject;   // the selected item
        (showcase.showcaseName, showcase.showcaseInfo) = (Child<TextMeshProUGUI>(shown, "Name"), Child<TextMeshProUGUI>(shown, "Info"));
        // The showcase gets seven blank 8 by 8 sprites.
        showcase.mapSprites = new[] { Blank(8, 8), Blank(8, 8), Blank(8, 8), Blank(8, 8), Blank(8, 8), Blank(8, 8), Blank(8, 8) };
        showcase.playButtonLock = Child<AutoLock>(shown, "Play Lock");
        // The chained assignment gives the showcase and the play lock the same Play button.
        showcase.playButton = showcase.playButtonLock.button = Child<Button>(shown, "Play");
        // Only Edit is wired here. Play, Delete and "Play On Map" get no listener in this method.
        showcase.editButton = MenuButton(shown, "Edit", page.EditItem);
        showcase.deleteButton = Child<Button>(shown, "Delete");
        page.createNewMapButton = Child<Button>(page.gameObject, "Play On Map");
        // Only map pages put the title input directly on the showcase and add a "New Map" button.
        // For saves and scenarios, itemTitleInput is still null, so WorkshopPage puts the title
        // under the publish page instead, which is why WorkshopPage must come after this block.
        if (type == ListingPage.ListType.Maps)
        {
            showcase.itemTitleInput = Child<TMP_InputField>(showcase.gameObject, "Title");
            MenuButton(page.gameObject, "New Map", page.CreateNewItem);
        }
        WorkshopPage(page);
        // The page starts hidden; its screen toggle shows it.
        page.gameObject.SetActive(false);
        return page;
    }

    /// <summary>The settings screen: each control wired to its setter, as the scene's inspector has it.</summary>
    static SettingsMenu SettingsView(GameObject canvas)
    {
        var settings = Child<SettingsMenu>(canvas, "Settings");
        var go = settings.gameObject;
        settings.closeButton = Child<Button>(go, "Close");
        Child<RectTransform>(settings.closeButton.gameObject, "Debug  Menu Open Button Collider");

        // The ranges are 0.1 to 5 for zoom and 0.5 to 2 for UI scale. The three volumes run from 0
        // to 1.
        settings.zoomSensitivity = Wired(Child<Slider>(go, "Zoom Sensitivity"), settings.SetScrollSensitivity, 0.1f, 5f);
        settings.uiScale = Wired(Child<Slider>(go, "UI Scale"), settings.SetUIScale, 0.5f, 2f);
        settings.gameVolume = Wired(Child<Slider>(go, "Game Volume"), settings.SetGameVolume, 0f, 1f);
        settings.uiVolume = Wired(Child<Slider>(go, "UI Volume"), settings.SetUIVolume, 0f, 1f);
        settings.musicVolume = Wired(Child<Slider>(go, "Music Volume"), settings.SetMusicVolume, 0f, 1f);

        settings.fullscreen = Wired(Child<Toggle>(go, "Fullscreen"), settings.SetFullScreen);
        settings.screenSafeZone = Wired(Child<Toggle>(go, "Safe Zone"), settings.SetScreenSafeZone);
        settings.fps60 = Wired(Child<Toggle>(go, "60 FPS"), settings.Set60fps);
        settings.performanceBoost = Wired(Child<Toggle>(go, "Performance Boost"), settings.SetPerformanceBoost);
        settings.pixelFont = Wired(Child<Toggle>(go, "Pixel Font"), settings.SetPixelFont);
        settings.flagOverlay = Wired(Child<Toggle>(go, "Flag Overlay"), settings.SetFlagOverlay);

        // The resolution and colour scheme dropdowns get persistent setters. The time scale
        // dropdown is only assigned.
        settings.resolutionDropdown = Child<TMP_Dropdown>(go, "Resolution");
        UnityEventTools.AddPersistentListener(settings.resolutionDropdown.onValueChanged, settings.SetResolution);
        settings.colorSchemeDropdown = Child<TMP_Dropdown>(go, "Color Scheme");
        UnityEventTools.AddPersistentListener(settings.colorSchemeDropdown.onValueChanged, settings.SetColorScheme);
        settings.timescaleDropdown = Child<TMP_Dropdown>(go, "Time Scale");
        go.SetActive(false);
        return settings;
    }

    static void LoadingScreen()
    {
        var canvas = new GameObject("Canvas", typeof(Canvas));
        var fade = Child<FadeCanvas>(canvas, "Fade");
        fade.screen = Child<Image>(fade.gameObject, "Screen");
        // The fade screen starts as fully transparent black, with alpha 0.
        fade.screen.color = new Color(0, 0, 0, 0);
        Child<LoadingBall>(canvas, "Loading Ball");
        // GameLoadingScreen sits on its own root object, not under the canvas.
        new GameObject("Loading Screen", typeof(GameLoadingScreen));
    }
}
