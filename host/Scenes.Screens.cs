// The game scene's screens: the nation panel and its admin actions, the diplomacy lists, the nation-select modal,
// the map labels, the bottom bar, the pause menu and the history log, with the listeners the scene sets.
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
    /// <summary>
    /// Unlike MenuButton, this adds a runtime listener through AddListener and no click sound.
    /// </summary>
    static Toggle Switching(GameObject parent, string name, UnityEngine.Events.UnityAction<bool> action)
    {
        var toggle = Child<Toggle>(parent, name);
        toggle.onValueChanged.AddListener(action);
        return toggle;
    }

    /// <summary>A row that links to a nation: its name, icon, colour and button on the row itself.</summary>
    static T LinkRow<T>(GameObject parent, string name) where T : NationLink
    {
        // The Button and the background Image are added to the row's own object, with icon and
        // name as children. The typed return lets callers use subclass rows such as
        // RevoltNationRow and NationRow.
        var row = Child<T>(parent, name);
        row.button = row.gameObject.AddComponent<Button>();
        row.background = row.gameObject.AddComponent<Image>();
        row.icon = Child<Image>(row.gameObject, "Icon");
        row.text = Child<TextMeshProUGUI>(row.gameObject, "Name");
        return row;
    }

    /// <summary>A link to a nation with its flag on a child of its own, as the link's prefab holds it.</summary>
    static NationLink2 FlagLink(GameObject parent, string name)
    {
        var link = Child<NationLink2>(parent, name);
        // The FlagImage is added to the "Flag" child next to its Image, not to the link itself.
        link.flagImage = Child<Image>(link.gameObject, "Flag").gameObject.AddComponent<FlagImage>();
        return link;
    }

    /// <summary>A button with its label as its first child.</summary>
    static Button Labelled(GameObject parent, string name, UnityEngine.Events.UnityAction action)
    {
        var button = Pressing(parent, name, action);
        // Pressing builds the button; this then adds an Image to its object and a "Label" text
        // child.
        button.gameObject.AddComponent<Image>();
        Child<TextMeshProUGUI>(button.gameObject, "Label");
        return button;
    }

    static void InGameScreens(GameObject managers, Events events)
    {
        // DisplayOptions is added here to the managers object, and the bottom bar later reads it
        // back from that object with GetComponent, so this must come first.
        managers.AddComponent<TempManager>();
        managers.AddComponent<MapManager>();
        managers.AddComponent<DisplayOptions>();

        // Map labels: nation and alliance names on their land, the biggest nation's highlight.
        events.namePrefab.AddComponent<BigNationName>().text = events.namePrefab.GetComponent<TextMeshProUGUI>();
        var allianceName = events.allianceNamePrefab.AddComponent<BigAllianceName>();
        allianceName.text = events.allianceNamePrefab.GetComponent<TextMeshProUGUI>();
        // The alliance name's curve is linear from (0, 0) to (1, 1).
        allianceName.curve = AnimationCurve.Linear(0f, 0f, 1f, 1f);
        var highlight = new GameObject("Biggest Nation Highlight").AddComponent<BiggestNationHighlight>();
        highlight.updateFrequency = 1f;
        // The highlight sprite is a hidden child of the highlight object.
        highlight.spriteRenderer = new GameObject("Highlight", typeof(SpriteRenderer)).GetComponent<SpriteRenderer>();
        highlight.spriteRenderer.transform.SetParent(highlight.transform, false);
        highlight.spriteRenderer.gameObject.SetActive(false);

        var canvas = new GameObject("Game Canvas", typeof(Canvas));
        Dialogs(canvas);
        Child<NotificationOverlay>(canvas, "Notification Overlay");
        canvas.AddComponent<PopupCommands>();
        Child<NationHighlight>(canvas, "Nation Highlight").gameObject.AddComponent<CanvasGroup>();
        var toggles = Child<DoubleToggleManager>(canvas, "Double Toggles");
        // Both name toggles write straight into Settings.
        toggles.nationNamesInGame = Switching(toggles.gameObject, "Nation Names", on => Settings.displayNationNames = on);
        toggles.cityNamesInGame = Switching(toggles.gameObject, "City Names", on => Settings.displayCityNames = on);
        // The listeners are attached before isOn is set, so if setting it invokes them, they only
        // write back the value just read from Settings.
        toggles.nationNamesInGame.isOn = Settings.displayNationNames;
        toggles.cityNamesInGame.isOn = Settings.displayCityNames;

        // The nation panel opens on the first nation selected.
        var view = Child<NationView>(canvas, "Nation View");
        view.gameObject.SetActive(false);
        // The gold text sits under the "Gold Button", not directly on the nation view.
        view.gold = Child<TextMeshProUGUI>(Child<Button>(view.gameObject, "Gold Button").gameObject, "Gold");
        view.crownList = new[] { Blank(8, 8), Blank(8, 8), Blank(8, 8) };
        view.puppetMaster = FlagLink(view.gameObject, "Puppet Master");

        var actions = Child<NationActionsView>(canvas, "Nation Actions");
        GameObject a = actions.gameObject;
        actions._wars_attack = Switching(a, "Attack", on => TempManager.instance.canAttackAnyNation = on);
        // The same ToggleGroup becomes the attack toggle's group and
        // Inputs.leftClickPreventerToggles. An Inputs component must already exist in the scene,
        // or FindObjectOfType returns null and this line throws.
        actions._wars_attack.group = Object.FindObjectOfType<Inputs>().leftClickPreventerToggles = a.AddComponent<ToggleGroup>();   // while on, a map click goes to the action
        actions._alliance_leave = Pressing(a, "Leave Alliance", actions.LeaveAlliance);
        actions._self_name = Labelled(a, "Rename", actions.Rename);
        actions._self_color = Switching(a, "Colour", actions.Recolor);
        // The colour toggle carries two listeners, Recolor and Package, and both run on each
        // change.
        actions._self_color.onValueChanged.AddListener(actions.Package);
        actions._self_die = Pressing(a, "Die", actions.Die);
        actions._self_revolt = Child<Toggle>(view.gameObject, "Revolt");   // on the nation panel: it shows and hides the actions view
        // Turn On and Turn Off call the same TempManager method, with true and false.
        actions.turnOnBtn = Labelled(a, "Turn On", () => TempManager.instance.TurnOnActions(true));
        actions.turnOffBtn = Labelled(a, "Turn Off", () => TempManager.instance.TurnOnActions(false));
        var picker = actions.colorPicker = Child<ColorPicker>(a, "Color Picker");
        picker.hueSlider = Child<Slider>(picker.gameObject, "Hue");
        // The hue slider's value is discarded; the picker reads what it needs in OnHueSliderMoved.
        picker.hueSlider.onValueChanged.AddListener(_ => picker.OnHueSliderMoved());
        picker.pickerDotControl = Child<ColorPickerSVControl>(picker.gameObject, "SV Square", new Vector2(100, 100));
        // The prefab root "Revolt Row" holds a child of the same name. rowPrefab is that child,
        // not the root; the diplomacy and history rows below follow the same pattern.
        actions.rowPrefab = LinkRow<RevoltNationRow>(Prefab("Revolt Row"), "Revolt Row").gameObject;
        actions.revoltScreen = Child<RectTransform>(a, "Revolt Screen").gameObject;
        actions.revoltList = Child<RectTransform>(actions.revoltScreen, "Revolt List");
        actions.randomRevoltButton = Child<Button>(actions.revoltScreen, "Random Revolt");
        actions.trophy = Child<Image>(actions.revoltScreen, "Trophy");
        // The revolt screen is hidden only after its list, button and trophy are built under it.
        actions.revoltScreen.SetActive(false);

        // Diplomacy lists: the list content sits five deep in its scroll view.
        var diplomacy = Child<NationDiplomacy>(canvas, "Nation Diplomacy");
        diplomacy.alliesTgl = Switching(diplomacy.gameObject, "Allies", diplomacy.ListAllies);
        diplomacy.enemiesTgl = Switching(diplomacy.gameObject, "Enemies", diplomacy.ListEnemies);
        diplomacy.killsTgl = Switching(diplomacy.gameObject, "Kills", diplomacy.ListKills);
        diplomacy.revoltsTgl = Switching(diplomacy.gameObject, "Revolts", diplomacy.ListRevolts);
        GameObject list = Child<RectTransform>(diplomacy.gameObject, "Kingdom List").gameObject;
        // Each pass replaces list with the new child, so the levels nest as Kingdom List/Scroll
        // View/Viewport/Mask/Content, and "Rows" goes under Content.
        foreach (string level in new[] { "Scroll View", "Viewport", "Mask", "Content" })
            list = Child<RectTransform>(list, level).gameObject;
        diplomacy.kingdomListContent = Child<RectTransform>(list, "Rows");
        diplomacy.rowPrefab = LinkRow<NationLink>(Prefab("Kingdom Row"), "Kingdom Row").gameObject;
        var tab = Child<Toggle>(canvas, "Diplomacy Tab");
        // The diplomacy tab starts on and is given to the list tabs as their ally toggle.
        tab.isOn = true;
        Child<ListDisplay>(canvas, "List Tabs").allyToggle = tab;

        // The nation-select modal: its window on its backdrop, the current owner's row and the row the list copies.
        var select = Child<ModalNationSelect>(canvas, "Modal Nation Select");
        select._background = Child<Image>(select.gameObject, "Background");
        select._modalWindow = Child<RectTransform>(select._background.gameObject, "Window");
        GameObject window = select._modalWindow.gameObject;
        // Only the current owner row's button is kept; the row itself is built by LinkRow under
        // the window.
        select.currentOwnerButton = LinkRow<NationRow>(window, "Current Owner").button;
        select.nationRowPrefab = LinkRow<NationRow>(window, "Nation Row").gameObject;
        select.grid = Child<RectTransform>(window, "Grid");
        select.search = Child<TMP_InputField>(window, "Search");
        select.search.onValueChanged.AddListener(select.OnSearchChanged);
        select.cancelButton = Pressing(window, "Cancel", select.Cancel);
        select.newPresetRevoltButton = Pressing(window, "Preset Revolt", select.PresetRevolt);

        // The bottom bar and the pause menu.
        var pause = Child<PauseManager>(canvas, "Pause Menu");
        // Both the menu and the pause icon start hidden.
        pause.menu = Child<RectTransform>(pause.gameObject, "Menu").gameObject;       // hidden while the game runs
        pause.pauseIcon = Child<RectTransform>(pause.gameObject, "Pause Icon").gameObject;
        pause.menu.SetActive(false);
        pause.pauseIcon.SetActive(false);
        var bar = Child<BottomCanvas>(canvas, "Bottom Canvas");
        GameObject b = bar.gameObject;
        var display = managers.GetComponent<DisplayOptions>();
        // The crossings and terrain toggles each drive both DisplayOptions and the bar's own
        // method. The other display toggles drive DisplayOptions only.
        bar.do_crossings = Switching(b, "Crossings", display.display_crossingsToggle);
        bar.do_crossings.onValueChanged.AddListener(bar.ToggleCrossings);
        bar.do_terrain = Switching(b, "Terrain", display.display_terrainToggle);
        bar.do_terrain.onValueChanged.AddListener(bar.ToggleTerrain);
        bar.do_gold = Switching(b, "Gold", display.display_gold);
        bar.do_spritePopups = Switching(b, "Sprite Popups", display.display_spritepopups);
        bar.do_puppet_colors = Switching(b, "Puppet Colours", display.display_puppet_colors);
        bar.do_faint_borders = Switching(b, "Faint Borders", display.display_faint_boarders);
        bar.do_hideBottomRow = Switching(b, "Hide Bottom Row", display.display_hideBottomRowCharts);
        bar.pu_toggleAll = Pressing(b, "All Popups", bar.ToggleAllPopups);
        bar.statistics = Switching(b, "Statistics", bar.ToggleStatistics);
        bar.pause = Pressing(b, "Pause", pause.TogglePause);
        bar.menu = Pressing(b, "Menu", pause.HandleShowMenu);
        bar.canvasGroup = b.AddComponent<CanvasGroup>();

        // The history log: every kind of event shown until the player filters.
        var history = Child<HistoryLogManager>(canvas, "History Log");
        var row = Child<HistoryLogRow>(Prefab("History Row"), "History Row");
        row.monthText = Child<TextMeshProUGUI>(row.gameObject, "Month");
        row.mainText = Child<TextMeshProUGUI>(row.gameObject, "Text");
        history.itemRowPrefab = row.gameObject;
        history.warToggle = Child<Toggle>(history.gameObject, "Wars");
        history.deathToggle = Child<Toggle>(history.gameObject, "Deaths");
        history.allyToggle = Child<Toggle>(history.gameObject, "Alliances");
        history.revoltToggle = Child<Toggle>(history.gameObject, "Revolts");
        history.puppetToggle = Child<Toggle>(history.gameObject, "Puppets");
        // At this point the only toggles under the log are the five kinds, so each starts on. The
        // row prefab lives under its own root and is not reached.
        foreach (Toggle kind in history.GetComponentsInChildren<Toggle>()) kind.isOn = true;
        history.closeButton = Pressing(history.gameObject, "Close", history.Close);
        // The bar's History button is wired last, once the log and its Show method exist.
        bar.history = Pressing(b, "History", history.Show);
    }
}
