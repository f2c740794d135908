/*
 * Drives the main menu the way a player would. Each fact starts the game through Play or Scenes,
 * presses controls with Press and Pick, and steps frames so the menu's handlers run. It then
 * checks menu fields, the active scene, files under the persistent data path and the static
 * Settings. SavedGameThenRestart writes one save, one scenario and one map, named Autumn, Border
 * Dispute and Plains, then restarts without clearing them, so the listing, delete and play facts
 * all find the same three items. Facts that change process-wide state, such as the LANGUAGE
 * variable, Localization.language or Settings, set it back at their end for later facts.
 */
using System.IO;
using System.Linq;
using StandIn;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class MenuTests
{
    /// <summary>
    /// Looked up again on every read, including inactive objects, so each read after Scenes.Start
    /// finds the menu of the scene now loaded.
    /// </summary>
    internal static MainMenu Menu => Play.Find<MainMenu>();

    /// <summary>A press as the player's pointer gives it: the click sound, then the button's action or the toggle's switch.</summary>
    internal static void Press(Component control)
    {
        // The ?. skips controls that carry no ButtonSoundTrigger.
        control.GetComponent<ButtonSoundTrigger>()?.OnPointerDown(new PointerEventData());
        // A Toggle is flipped rather than set on, so pressing a tab that is already on turns it
        // off. Any other control is cast to Button, and the cast throws if it is not one.
        if (control is Toggle toggle) toggle.isOn = !toggle.isOn;
        else ((Button)control).onClick.Invoke();
        // Twenty frames are stepped so whatever the press started has run before the caller
        // asserts; D1 relies on this to find the new view already at x 0.
        Play.Frames(20);
    }

    /// <summary>
    /// Inactive rows are included (true) so rows hidden by the search filter are still found; Shown
    /// then keeps only rows whose own GameObject is active.
    /// </summary>
    static MenuListRow[] Rows(ListingPage page) => page.listContent.GetComponentsInChildren<MenuListRow>(true);
    static string[] Shown(ListingPage page) => Rows(page).Where(r => r.gameObject.activeSelf).Select(r => r.title.text).ToArray();

    internal static void Pick(ListingPage page, string title)
    {
        // Selecting a row means turning its toggle on, which is what fills the showcase. Single
        // throws if no row, or more than one row, has the title.
        Rows(page).Single(r => r.title.text == title).toggle.isOn = true;
        Play.Frames(1);
    }

    /// <summary>A played world kept on disk as the save "Autumn", the scenario "Border Dispute" and the map "Plains", then the game started again.</summary>
    internal static GameData SavedGameThenRestart()
    {
        // Two nations on a 12 by 8 world. D3 reads the 2 back from the showcase, and D4 reads 12
        // and 8 back from the loaded texture.
        Worlds.Generate(2, 12, 8);
        var data = new GameData();
        Events.instance.SaveData(data, true);
        // The same data object is saved under all three names, so the save, the scenario and the
        // map hold identical contents.
        foreach (var (name, type) in new[] { ("Autumn", DataType.SAVE), ("Border Dispute", DataType.SCENARIO), ("Plains", DataType.MAP) })
            PersistentDataManager.Instance.SaveAs(name, type, data);
        // Scenes.Start is called directly, not through Play.Start, so FreshData is not run and the
        // files written above stay in the folder the menu lists.
        Scenes.Start();
        Play.Frames(1);
        // Returned so D4 can compare the nations loaded in the game scene with the ones that were
        // saved.
        return data;
    }

    [Fact]
    public void D1_TheMenuIntroShowsVersionAndBackgroundEachToggleItsScreenAndQuitEnds()
    {
        Play.Start();
        // Sixty frames let the intro finish before its end layout is checked.
        Play.Frames(60);
        MainMenu menu = Menu;
        Assert.Equal("v" + Application.version, menu.versionNumber.text);
        // The intro's end layout: the button row at (17, 0) and the logo at height 220.
        Assert.Equal((17f, 0f, 220f), (menu.mainButtonRow.anchoredPosition.x, menu.mainButtonRow.anchoredPosition.y, menu.logo.anchoredPosition.y));
        Assert.True(menu.backgroundManager.basicParticles.isPlaying);

        // The tabs are pressed in this order, each switching away from the one before. The check
        // on the previous screen is skipped while currentScreen is still null.
        foreach (var (toggle, view) in new[] { (menu.newGameTgl, menu.newGameView), (menu.loadGameTgl, menu.loadGameView), (menu.scenariosTgl, menu.scenariosView), (menu.settingsTgl, menu.settingsView), (menu.creditsTgl, menu.creditsView) })
        {
            RectTransform before = menu.currentScreen;
            Press(toggle);
            Assert.Same(view, menu.currentScreen);
            Assert.True(view.gameObject.activeSelf);
            Assert.Equal(0f, view.anchoredPosition.x);
            if (before != null) Assert.False(before.gameObject.activeSelf);
        }

        Press(menu.quitBtn);
        Assert.True(Engine.quit);
    }

    [Fact]
    public void D2_TheFirstRunTakesTheSystemLanguageThenThePlayersAndFontsFollow()
    {
        // Play.FreshData as the before step gives an empty data folder with no stored language, so
        // the system's locale decides. A Taiwan Chinese locale is expected to land on simplified
        // Chinese.
        StartOnASystemIn("zh_TW.UTF-8", Play.FreshData);
        Assert.Equal(LocalizationSystem.Language.Chinese_simplified, LocalizationSystem.language);
        // A second fresh start, with a German locale, is checked through Localization rather than
        // LocalizationSystem. The menu of this run is the one the rest of the fact uses.
        StartOnASystemIn("de_DE.UTF-8", Play.FreshData);
        Assert.Equal("German", Localization.language);

        MainMenu menu = Menu;
        FontManager fonts = FontManager.Instance;
        Press(menu.languageButton);
        Assert.True(menu.languageView.gameObject.activeSelf);
        // The button is found by its child name in the language view. Choosing Japanese must
        // switch the language, the flag icon and the font family at once.
        Press(menu.languageView.Find("Japanese").GetComponent<Button>());
        Assert.Equal(LocalizationSystem.Language.Japanese, LocalizationSystem.language);
        Assert.Same(menu.japanese, menu.currentLanguageIcon.sprite);
        Assert.Same(fonts.japaneseFontFamily.normalTextFont, menu.versionNumber.font);

        // Going back to English must swap the base font family in again.
        Press(menu.languageView.Find("English").GetComponent<Button>());
        Assert.Same(fonts.baseFontFamily.normalTextFont, menu.versionNumber.font);
    }

    [Fact]
    public void D2_ALaterRunKeepsTheChosenLanguage()
    {
        Play.Start();
        Play.Frames(1);
        // Play.Start gave this fact its own fresh folder, so the French choice is stored there
        // before quitting ends the run.
        Press(Menu.languageView.Find("French").GetComponent<Button>());
        Press(Menu.quitBtn);

        // The empty before step keeps that folder, so the stored French must win over the German
        // system locale.
        StartOnASystemIn("de_DE.UTF-8", () => { });
        Assert.Equal("French", Localization.language);
        // Reset so later facts start in the default language.
        Localization.language = Localization.DEFAULT_LANGUAGE;
    }

    /// <summary>The game started (after <paramref name="before"/>) on a system set to the language.</summary>
    static void StartOnASystemIn(string language, System.Action before)
    {
        // The current value is kept and written back in finally, so the locale stays changed only
        // for this start, even when it throws.
        string system = System.Environment.GetEnvironmentVariable("LANGUAGE");
        System.Environment.SetEnvironmentVariable("LANGUAGE", language);
        try
        {
            // before runs while the test locale is already set and ahead of the start that reads
            // both the locale and the data folder.
            before();
            Scenes.Start();
            Play.Frames(1);
        }
        finally { System.Environment.SetEnvironmentVariable("LANGUAGE", system); }
    }

    [Fact]
    public void D3_ListsFillFromDiskSearchFiltersASelectedRowFillsTheShowcaseAndDeleteRemovesIt()
    {
        SavedGameThenRestart();
        MainMenu menu = Menu;
        Press(menu.newGameTgl);
        var maps = menu.newGameView.GetComponent<ListingPage>();
        // Maps and scenarios are only checked for containment, while the saves list below must be
        // exactly Autumn.
        Assert.Contains("Plains", Shown(maps));
        Press(menu.scenariosTgl);
        Assert.Contains("Border Dispute", Shown(menu.scenariosView.GetComponent<ListingPage>()));

        Press(menu.loadGameTgl);
        var saves = menu.loadGameView.GetComponent<ListingPage>();
        Assert.Equal(new[] { "Autumn" }, Shown(saves));
        // No frames are stepped after setting the text, so the filter must apply as soon as the
        // text changes. "w" matches nothing in Autumn, and clearing the text brings the row back.
        saves.searchField.text = "w";
        Assert.Empty(Shown(saves));
        saves.searchField.text = "";
        Assert.Equal(new[] { "Autumn" }, Shown(saves));

        Pick(saves, "Autumn");
        Assert.Equal("Autumn", saves.showcase.showcaseName.text);
        // The info text begins with the nation count, which is 2 from SavedGameThenRestart.
        Assert.StartsWith("<b>Nations: </b>2", saves.showcase.showcaseInfo.text);

        Press(saves.showcase.deleteButton);
        Assert.True(Directory.Exists(Application.persistentDataPath + "/Saves/Autumn"));   // not before the dialog's confirm
        // Confirming removes the folder, the row and the showcase contents.
        Press(ModalWindowPanel.instance.confirmButton);
        Assert.False(Directory.Exists(Application.persistentDataPath + "/Saves/Autumn"));
        Assert.DoesNotContain("Autumn", Shown(saves));
        Assert.False(saves.showcase.showcaseName.gameObject.activeInHierarchy || saves.showcase.deleteButton.gameObject.activeInHierarchy);   // the showcase is empty
    }

    [Fact]
    public void D3_DeclinedDeleteKeepsTheItem()
    {
        SavedGameThenRestart();
        Press(Menu.scenariosTgl);
        var scenarios = Menu.scenariosView.GetComponent<ListingPage>();
        Pick(scenarios, "Border Dispute");
        Press(scenarios.showcase.deleteButton);
        // Declining must leave both the scenario's folder and its row in place.
        Press(ModalWindowPanel.instance.declineButton);
        Assert.True(Directory.Exists(Application.persistentDataPath + "/Scenarios/Border Dispute"));
        Assert.Contains("Border Dispute", Shown(scenarios));
    }

    [Fact]
    public void D4_PlayOnASaveAMapAndAScenarioLoadsTheGameSceneWithIt()
    {
        // Each screen is reached through a selector applied to the current menu, because
        // SavedGameThenRestart restarts the scene and replaces the menu on every pass.
        foreach (var (screen, item) in new (System.Func<MainMenu, (Toggle, RectTransform)>, string)[] { (m => (m.loadGameTgl, m.loadGameView), "Autumn"), (m => (m.newGameTgl, m.newGameView), "Plains"), (m => (m.scenariosTgl, m.scenariosView), "Border Dispute") })
        {
            GameData saved = SavedGameThenRestart();
            var (toggle, view) = screen(Menu);
            Press(toggle);
            var page = view.GetComponent<ListingPage>();
            Pick(page, item);
            Press(page.showcase.playButton);
            // 120 frames give the scene change time to finish.
            Play.Frames(120);

            // All three kinds of item open SampleScene at the saved world's 12 by 8 size.
            Assert.Equal("SampleScene", SceneManager.GetActiveScene().name);
            Assert.Equal((12, 8), (TerrainEditor.Inst.drawTexture.width, TerrainEditor.Inst.drawTexture.height));
            if (item == "Plains")
                Assert.NotEmpty(Events.activeNations);                          // a map's world gets new nations
            else
                Assert.Equal(saved.nations.Select(n => n.name), Events.allNations.Select(n => n.name));
        }
    }

    [Fact]
    public void D5_ANewBlankMapAndEditOnAMapOpenTheEditorWithIt()
    {
        SavedGameThenRestart();
        Press(Menu.newGameTgl);
        var maps = Menu.newGameView.GetComponent<ListingPage>();
        // The title typed into the showcase becomes the blank map's title.
        maps.showcase.itemTitleInput.text = "Islands";
        // The New Map button is looked up as a child of the listing page, not of the showcase.
        Press(maps.transform.Find("New Map").GetComponent<Button>());
        Play.Frames(120);
        Assert.Equal("MapEditorScene", SceneManager.GetActiveScene().name);
        // A blank map is 20 by 15; cell 5,5 is sampled to see that its terrain is empty.
        Assert.Equal((20, 15, "Islands"), (TerrainEditor.Inst.drawTexture.width, TerrainEditor.Inst.drawTexture.height, MapEditor.Instance.title));
        Assert.Equal(Terrain.Empty, TerrainEditor.grid[5, 5]);

        // Restarting without fresh data keeps Plains listed for the edit half of the fact.
        Scenes.Start();
        Play.Frames(1);
        Press(Menu.newGameTgl);
        maps = Menu.newGameView.GetComponent<ListingPage>();
        Pick(maps, "Plains");
        Press(maps.showcase.editButton);
        Play.Frames(120);
        Assert.Equal("MapEditorScene", SceneManager.GetActiveScene().name);
        Assert.Equal((12, 8, "Plains"), (TerrainEditor.Inst.drawTexture.width, TerrainEditor.Inst.drawTexture.height, MapEditor.Instance.title));
        // Editing Plains opens it at its saved 12 by 8 size, and the sampled cell must be land
        // again.
        Assert.True(Map.grid[5, 5].isLand);
    }

    [Fact]
    public void D6_EachSettingChangesAndIsThereAfterARestart()
    {
        Play.Start();
        Play.Frames(1);
        Press(Menu.settingsTgl);
        SettingsMenu settings = Play.Find<SettingsMenu>();
        // Values are set straight on the controls, and no frame runs before Settings is read, so
        // each control must pass its change on at once.
        settings.zoomSensitivity.value = 2.5f;
        settings.uiScale.value = 1.5f;
        settings.gameVolume.value = 0.25f;
        settings.uiVolume.value = 0.5f;
        settings.musicVolume.value = 0.75f;
        settings.timescaleDropdown.value = 2;
        settings.colorSchemeDropdown.value = 1;
        settings.resolutionDropdown.value = 2;
        // fullscreen is turned on here and off in the next loop, so it ends off after being
        // changed twice.
        foreach (Toggle toggle in new[] { settings.rn2, settings.fullscreen, settings.screenSafeZone, settings.performanceBoost, settings.pixelFont, settings.flagOverlay })
            toggle.isOn = true;
        foreach (Toggle toggle in new[] { settings.fullscreen, settings.fps60, settings.richPresence, settings.randomCityNames })
            toggle.isOn = false;
        // Read into one tuple so the same snapshot can be compared after the restart. Turning rn2
        // on shows up as Japanese in the name cultures, resolution index 2 as a 1280 screen width,
        // and fps60 off as mobile60fps false.
        var changed = (Settings.scrollSensitivity, Settings.uiScale, Settings.gameVolume, Settings.uiVolume, Settings.musicVolume, Settings.timeScale, Settings.colorScheme,
            Screen.width, Screen.fullScreen, Settings.mobile60fps, Settings.richPresence, Settings.randomCityNames, Settings.safeZone, Settings.performanceBoost, Settings.usePixelFont, Settings.flagOverlay, string.Join(",", Settings.randomNameCultures));
        Assert.Equal((2.5f, 1.5f, 0.25f, 0.5f, 0.75f, (TimeScale)2, (ColorScheme)1, 1280, false, false, false, false, true, true, true, true, "Japanese"), changed);
        // The 0.75 music volume must reach the mixer converted by ToDecibels.
        Assert.True(AudioLevelManager.Instance.audioMixer.GetFloat(AudioLevelManager.musicAudioKey, out float music) && Mathf.Approximately(AudioLevelManager.ToDecibels(0.75f), music));
        Press(Menu.quitBtn);

        DefaultSettings();                                                  // a new run starts with the defaults in memory, then reads what was saved
        Scenes.Start();
        Play.Frames(1);
        Assert.Equal(changed, (Settings.scrollSensitivity, Settings.uiScale, Settings.gameVolume, Settings.uiVolume, Settings.musicVolume, Settings.timeScale, Settings.colorScheme,
            Screen.width, Screen.fullScreen, Settings.mobile60fps, Settings.richPresence, Settings.randomCityNames, Settings.safeZone, Settings.performanceBoost, Settings.usePixelFont, Settings.flagOverlay, string.Join(",", Settings.randomNameCultures)));
        Assert.Equal(30, Application.targetFrameRate);                      // the 60 fps setting is the FPS limiter's saved target
        // Restored because Settings is static and would otherwise carry the changed values into
        // later facts.
        DefaultSettings();
    }

    /// <summary>
    /// Puts the start-of-run values back into the static Settings: scales and volumes at 1, time
    /// scale and colour scheme at 0, rich presence and random city names on, the other flags off,
    /// and AnyName as the only culture. D6 calls it before restarting, so the values checked
    /// afterwards can only have come from disk.
    /// </summary>
    static void DefaultSettings()
    {
        (Settings.scrollSensitivity, Settings.uiScale, Settings.gameVolume, Settings.uiVolume, Settings.musicVolume, Settings.timeScale, Settings.colorScheme) = (1f, 1f, 1f, 1f, 1f, 0, 0);
        (Settings.richPresence, Settings.randomCityNames, Settings.randomNationNames, Settings.safeZone, Settings.performanceBoost, Settings.usePixelFont, Settings.flagOverlay) = (true, true, false, false, false, false, false);
        Settings.randomNameCultures = new System.Collections.Generic.List<RandomNameCulture> { RandomNameCulture.AnyName };
    }

    [Fact]
    public void D7_ClicksMusicGameSoundsAndTheCoinAndSwordEffects()
    {
        Play.Start();
        // Press is not used here, so the click sound can be checked before any frame has run.
        Menu.languageButton.GetComponent<ButtonSoundTrigger>().OnPointerDown(new PointerEventData());
        Assert.True(MainMenuCanvas.instance.clickAudio.isPlaying);
        Play.Frames(70);

        MusicStarter music = MusicStarter.Instance;
        // After 70 frames, the first song in the playlist is the clip and is playing.
        Assert.Equal((music.playlist[0], true), (music.audioSource.clip, music.audioSource.isPlaying));
        Assert.Equal(1f, music.audioSource.volume);                         // faded in over the first second
        Play.Frames(60 * 3 + 30);                                            // past the first song's four seconds
        Assert.Equal(music.playlist[1], music.audioSource.clip);
        Assert.InRange(music.audioSource.volume, 0.01f, 0.99f);             // the next one fading in

        // The game sound checks need a running world.
        Worlds.Generate(2);
        GameSounds sounds = GameSounds.Instance;
        Inputs.instance.zoom = BoarderManager.Instance.zoomMin;               // zoomed in as close as the camera goes
        Play.Frames(1);
        // The close-in volume is measured at full game volume.
        float near = sounds.audioSource.volume;
        Settings.gameVolume = 0.5f;
        Inputs.instance.zoom = BoarderManager.Instance.zoomMax;
        Play.Frames(1);
        // Game volume is put back to 1 before the asserts, so a failing assert cannot leave it at
        // half for later facts.
        Settings.gameVolume = 1f;
        Assert.InRange(near, 0.9f, 1f);
        Assert.Equal(0.1f, sounds.audioSource.volume, 0.001f);              // far out and at half the game volume
        sounds.PlayWarSound();
        Assert.True(sounds.audioSource.isPlaying);

        // The coin and sword are built by hand with the parts their Init uses: an audio source
        // with a clip, a particle system, and, for the coin, a child sprite object.
        var coin = new GameObject("Coin", typeof(AudioSource), typeof(ParticleSystem)).AddComponent<MapCoin>();
        coin.GetComponent<AudioSource>().clip = new AudioClip();
        (coin.particles, coin.coinSprite) = (coin.GetComponent<ParticleSystem>(), new GameObject("Coin Sprite"));
        coin.coinSprite.transform.SetParent(coin.transform);
        var sword = new GameObject("Sword", typeof(AudioSource), typeof(ParticleSystem)).AddComponent<MapSword>();
        sword.GetComponent<AudioSource>().clip = new AudioClip();
        // The coin travels 4 units along x and the sword 4 units along y, both from the origin.
        coin.Init(Vector3.zero, new Vector3(4, 0, 0));
        sword.Init(Vector3.zero, new Vector3(0, 4, 0));
        Assert.True(coin.GetComponent<AudioSource>().isPlaying && coin.particles.isPlaying && !coin.coinSprite.activeSelf);
        Assert.True(sword.GetComponent<AudioSource>().isPlaying && sword.GetComponent<ParticleSystem>().isPlaying);
        Play.Frames(15);
        // Fifteen frames in, the coin must be partway along, between 1 and 3 of its 4 units.
        Assert.InRange(coin.transform.position.x, 1f, 3f);
        Play.Frames(30);
        Assert.Equal(new Vector3(0, 4, 0), sword.transform.position);
        // By 45 frames the coin sprite is showing again and the sword's particles have stopped.
        Assert.True(coin.coinSprite.activeSelf && !sword.GetComponent<ParticleSystem>().isPlaying);
        Play.Frames(61);
        // After 106 frames both objects are destroyed; Unity's overloaded == makes destroyed
        // objects compare equal to null.
        Assert.True(coin == null && sword == null);
    }
}
