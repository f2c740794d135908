/*
 * Drives the setup screen the way a player would and checks the nations, alliances, wars, cities
 * and scenario files that result. The player's actions are taps on capitals through the input
 * actions, button clicks, typed fields and the shared modal dialogs. The static helpers at the top
 * build these inputs: Setup resets two game flags before generating a world, and Tap presses the
 * mouse at a capital's screen point before firing the tap. Enter and Confirm drive the shared
 * input and confirmation panels. The flags and the singleton UI instances are static and outlive a
 * test, so a test that changes a flag restores it or sets it again through Setup. Frames are
 * played after most presses because their effects are read straight after.
 */
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class SetupScreenTests
{
    // The game scene as the menu opens it for a setup: the game not begun, this machine the host.
    static Nation[] Setup(int nations)
    {
        // Both flags are static, so every test that goes through Setup starts from the same pair,
        // whatever the previous test left.
        GameManager.isPlaying = false;
        GameManager.isSinglePlayer = true;
        return Worlds.Generate(nations);
    }

    // No bot starts a war on its own (a truce between every two), so the checks against wars hold still.
    static void Calm(Nation[] nations)
    {
        // Only pairs where b's id is greater than a's get a truce, so each pair gets exactly one,
        // stored on the lower-id nation's list; with ids 0, 1 and 2 that is 0-1, 0-2 and 1-2.
        foreach (Nation a in nations)
            foreach (Nation b in nations.Where(b => b.id > a.id))
                a.truces.Add(new Truce(a.id, b.id, 50));
    }

    // A tap on the nation's capital selects it; the setup screen opens its view.
    static void Tap(Nation nation)
    {
        // The pointer position is pressed and a frame is played before the tap is triggered, and
        // another frame follows the tap, so the view has opened before the caller asserts on it.
        InputControls.LandActions land = Inputs.instance.inputs.Land;
        // The capital's tile coordinates are used as world coordinates at z 0 and projected by the
        // main camera to the screen point the press needs.
        land.Mouse.Press((Vector2)Camera.main.WorldToScreenPoint(new Vector3(nation.capital.x, nation.capital.y, 0)));
        Play.Frames(1);
        land.Tap.Trigger();
        Play.Frames(1);
    }

    static void Press(Button button)
    {
        // onClick.Invoke calls the listeners whether or not the button is interactable; one frame
        // is then played for their effects.
        button.onClick.Invoke();
        Play.Frames(1);
    }

    static void Type(TMP_InputField field, string text)
    {
        // Setting text does not fire onEndEdit, so that event is invoked by hand with the same
        // string for listeners that act when editing ends.
        field.text = text;
        field.onEndEdit.Invoke(text);
    }

    // Types into the open text dialog and confirms it.
    static void Enter(string text)
    {
        // Fails at once if no input dialog is open, so a press that should have opened one is
        // checked before anything is typed.
        Assert.True(ModalInputPanel.instance.isActive);
        Type(ModalInputPanel.instance._inputField, text);
        Press(ModalInputPanel.instance._confirmButton);
    }

    // Confirms the open dialog; what it confirms runs once the dialog has closed.
    static void Confirm()
    {
        Assert.True(ModalWindowPanel.instance.isActive);
        Assert.False(ModalWindowPanel.instance.contentArea.activeSelf);   // the title asks; the refusal is not shown
        Press(ModalWindowPanel.instance.confirmButton);
        // Callers assert on the confirmed action's result right after this returns, so the wait
        // has to cover the dialog closing as well as the action.
        Play.Frames(35);
    }

    /// <summary>
    /// Walks one nation through every edit on its view in order; deletion comes last because it
    /// closes the view that the other steps use.
    /// </summary>
    [Fact]
    public void E4_TheTappedNationIsRenamedFundedPaintedRecolouredAndRemoved()
    {
        Nation nation = Setup(2)[1];
        SetupUI ui = SetupUI.instance;
        Tap(nation);
        Assert.True(ui._nationView.activeSelf);

        Press(ui._renameButton);
        Enter("Karvia");
        // Both the nation's name and the view's label must change.
        Assert.Equal(("Karvia", "Karvia"), (nation.name, ui._nationName.text));

        // The typed text holds a thousands separator, and the gold must still become 1500.
        Type(ui._goldInput, "1,500");
        Assert.Equal(1500, nation.gold);

        Press(ui.flagButton);
        // Confirming the flag window without drawing still has to give the nation a flag, and the
        // view's image must show that same texture object.
        Press(ModalFlagWindow.instance.confirmButton);
        Assert.NotNull(nation.flag);
        Assert.Same(nation.flag, ui.flagImage.sprite.texture);

        ui.recolorToggle.isOn = true;
        Type(ui._colorPicker.hexInputField, "0000FF");
        Play.Frames(1);
        // Colours are compared as Color32 so that byte values are checked rather than float
        // equality; after one frame the map pixel under the capital must be repainted too.
        Assert.Equal((Color32)Color.blue, (Color32)nation.color);
        Assert.Equal((Color32)Color.blue, (Color32)Map.instance.mainTexture.GetPixel(nation.capital.x, nation.capital.y));

        // Deletion goes through the confirmation dialog; afterwards the nation is marked destroyed
        // and its view is closed.
        Press(ui._deleteButton);
        Confirm();
        Assert.True(nation.destroyed);
        Assert.False(ui._nationView.activeSelf);
    }

    /// <summary>
    /// Checks two separate guards: the host check on editing, made by switching isSinglePlayer off
    /// after the view is open, and the game-begun check on deletion.
    /// </summary>
    [Fact]
    public void E4_OnlyTheHostEditsAndNoNationIsRemovedOnceTheGameHasBegun()
    {
        Nation[] nations = Setup(2);
        SetupUI ui = SetupUI.instance;
        Tap(nations[1]);
        GameManager.isSinglePlayer = false;                 // a joined match: this machine is not the host
        // The try/finally restores the static host flag even when an assertion fails, so later
        // tests do not inherit a non-host machine.
        try
        {
            // The flag changed after the tap opened the view, so the view is refreshed by hand
            // before its controls' interactable states are read.
            ui.UpdateNationViewUI();
            Assert.False(ui._renameButton.interactable || ui._goldInput.interactable || ui.flagButton.interactable);
            // These presses still reach the handlers although the buttons are disabled, so the
            // assert below checks that the handlers themselves open nothing.
            Press(ui._renameButton);
            Press(ui.flagButton);
            Assert.False(ModalInputPanel.instance.isActive || ModalFlagWindow.instance.isActive);
        }
        finally { GameManager.isSinglePlayer = true; }

        // With isPlaying set, the delete press shows an alert in place of the confirmation window,
        // and the nation stays.
        GameManager.isPlaying = true;
        Press(ui._deleteButton);
        Assert.False(ModalWindowPanel.instance.isActive);
        Assert.Equal("Can't remove nations once the game has started.", ModalAlertPanel.instance._description.text);
        Assert.False(nations[1].destroyed);
    }

    [Fact]
    public void E4_InTheGameALiegeReleasesItsPuppetsAndAPuppetBreaksFree()
    {
        Nation[] n = Setup(3);
        Calm(n);
        // Both sides of each link are set by hand: the liege's puppet list and the puppet's liege
        // field.
        n[0].puppets.Add(n[1]); n[1].liege = n[0];
        n[0].puppets.Add(n[2]); n[2].liege = n[0];
        SetupUI ui = SetupUI.instance;
        Tap(n[2]);
        Assert.False(ui.puppetView.activeSelf);            // puppets are handled once the game has begun
        ui.BeginScenario();

        // A 4 by 2 texture gives the liege a distinct flag object that the puppet's view can be
        // compared against by reference.
        n[0].flag = new Texture2D(4, 2);
        Tap(n[1]);
        Assert.Equal(n[0].name, ui.puppetMaster.nationName.text);                    // the liege with its flag
        Assert.Same(n[0].flag, ui.puppetMaster.flagImage.image.sprite.texture);
        Assert.True(ui.puppetMaster.gameObject.activeSelf && ui.puppetMaster.flagImage.gameObject.activeSelf);

        Tap(n[2]);
        Assert.True(ui.removeLiegeButton.gameObject.activeSelf);
        // Releasing one puppet clears that puppet's liege and removes it from the liege's list,
        // leaving the other puppet in place.
        Press(ui.removeLiegeButton);
        Confirm();
        Assert.Null(n[2].liege);
        Assert.Equal(new[] { n[1] }, n[0].puppets);

        Tap(n[0]);
        // The count reads 1 because n[2] was released above.
        Assert.Equal("1", ui.puppetCountText.text);
        // Clearing empties the liege's list and also clears the remaining puppet's liege field.
        Press(ui.clearPuppetsButton);
        Confirm();
        Assert.Empty(n[0].puppets);
        Assert.Null(n[1].liege);
    }

    [Fact]
    public void E4_AnAllianceIsRenamedLeftAndDisbanded()
    {
        Nation[] n = Setup(3);
        Calm(n);
        Events.instance.DoAlliance(n[0], n[1]);
        Events.instance.DoAlliance(n[0], n[2]);
        // The alliance is kept in a local so that it can still be checked after the nations'
        // references to it are cleared.
        Alliance alliance = n[0].alliance;
        SetupUI ui = SetupUI.instance;

        Tap(n[2]);
        // For a member other than n[0], disband is hidden while rename and leave are usable.
        ui.createJoinAllianceToggle.isOn = true;
        Assert.False(ui.disbandAllianceButton.gameObject.activeSelf);
        Press(ui.renameAllianceButton);
        Enter("Northern Pact");
        // The rename made from n[2]'s view shows on n[0]'s alliance.
        Assert.Equal("Northern Pact", n[0].alliance.name);
        Press(ui.leaveAllianceButton);
        Confirm();
        Assert.DoesNotContain(n[2].id, alliance.ids);

        Tap(n[0]);
        ui.createJoinAllianceToggle.isOn = true;
        // For n[0] the buttons swap: leave is hidden and disband is shown.
        Assert.False(ui.leaveAllianceButton.gameObject.activeSelf);
        Press(ui.disbandAllianceButton);
        // Disbanding clears every remaining member's reference and removes the alliance from the
        // global list.
        Confirm();
        Assert.Null(n[0].alliance);
        Assert.Null(n[1].alliance);
        Assert.DoesNotContain(alliance, Events.alliances);
    }

    [Fact]
    public void E4_AWarRowMakesPeace()
    {
        Nation[] n = Setup(2);
        Events.instance.TryWar(n[0], n[1], true);
        SetupUI ui = SetupUI.instance;
        Tap(n[1]);
        // Single fails unless exactly one war row exists in the tapped nation's view.
        SetupWar row = ui.warsContainer.GetComponentsInChildren<SetupWar>().Single();
        Assert.Equal((n[0].name, n[1].name), (row.nation1name.text, row.nation2name.text));

        NationActionsView.instance._wars_attack.isOn = true;      // a map click for another toggle leaves the war be
        // A tile other than the capital is clicked so that the click lands on ordinary enemy land;
        // the war must still stand afterwards.
        LandTile tile = n[0].tiles.First(t => t != n[0].capital);
        Inputs.instance.inputs.Land.Mouse.Press((Vector2)Camera.main.WorldToScreenPoint(new Vector3(tile.x, tile.y, 0)));
        Play.Frames(1);
        Inputs.instance.inputs.Land.Click.Trigger();
        Play.Frames(1);
        Assert.True(n[0].IsWarEnemyOf(n[1]));

        // Deleting the row through the confirmation dialog ends the war on both sides and removes
        // it from the active list.
        Press(row.deleteButton);
        Confirm();
        Assert.Empty(Events.activeWars);
        Assert.False(n[0].IsWarEnemyOf(n[1]) || n[1].IsAtWar());
        Assert.False(Events.instance.NationsCanFight(n[0], n[1], false));   // a truce follows the peace
    }

    [Fact]
    public void E4_TheCityViewRevivesTheRightfulOwnerWithItsCitiesOnly()
    {
        Nation[] n = Setup(2);
        Calm(n);
        // own is n[1]'s capital city, rightfully its own; capital is n[0]'s capital city, whose
        // rightful owner is never set to n[1].
        City own = n[1].capital.city, capital = n[0].capital.city;
        own.rightfulOwner = n[1];
        // The new city goes on n[0]'s tile farthest from its capital by squared distance and is
        // then made rightfully n[1]'s.
        City cored = GameLogic.instance.CreateCityAtTile(n[0].tiles.OrderByDescending(t => (t.position - n[0].capital.position).sqrMagnitude).First(), Vector2.one);
        cored.rightfulOwner = n[1];
        SetupUI ui = SetupUI.instance;

        ui.ActivateCityView(own);
        Assert.False(ui.reviveButton.interactable);          // its only city is its own
        ui.ActivateCityView(capital);
        Assert.True(ui.reviveButton.interactable);           // it holds a city that is rightfully another's
        // After the revival n[1] must hold cored, while n[0] keeps its capital.
        ui.ReviveNation();
        Tap(n[1]);
        Assert.Same(n[1], cored.nation);
        Assert.Same(n[0], capital.nation);
    }

    [Fact]
    public void E5_ScenarioToolsSizeBrushesCoreCitiesFillFlagsAndPlay()
    {
        Nation[] nations = Setup(3);
        SetupUI ui = SetupUI.instance;
        ui.InitScenarioToolsUI();
        // Each tool toggle, switched on, sets the painter's type, and it is switched off again
        // before the next one so that only one is on at a time.
        foreach (var (toggle, tool) in new[] { (ui._territoryToggle, AreaPainter.PaintType.Territory), (ui._spawnCitiesToggle, AreaPainter.PaintType.City), (ui._terrainToggle, AreaPainter.PaintType.Terrain) })
        {
            toggle.isOn = true;
            Assert.Equal(tool, AreaPainter.instance.paintType);
            toggle.isOn = false;
        }
        Events.instance.DestroyNation(nations[2]);          // its land is free
        ui._spawnToggle.isOn = true;
        // The spawn tile is the first free land tile far enough from settlements for the painter's
        // spawn size, so the click can place a nation there.
        LandTile free = Map.grid.allTheList.First(t => t.owner == null && t.isLand && t.HasSufficientDistanceFromSettlements(AreaPainter.instance.spawnSize, false));
        GodModeTests.Click(free);                           // spawns a nation on free land
        // The clicked tile becomes the new owner's capital.
        Assert.Same(free, free.owner.capital);

        // The two sliders drive separate sizes: the territory slider sets PlayerSetup's brush and
        // the terrain slider sets the terrain editor's.
        ui._territoryBrushSize.value = 0.5f;
        ui._terrainBrushSize.value = 0.25f;
        Assert.Equal(241f, PlayerSetup.i.territoryBrushSize);
        Assert.Equal(90, TerrainEditor.instance.brushSize);

        // Core all sets every city's rightful owner to its holder; City all then clears every
        // rightful owner, so the second press undoes the first.
        Press(ui._coreAllButton);
        Assert.All(Events.allCities, c => Assert.Same(c.nation, c.rightfulOwner));
        Assert.Equal("3", ui._coresCount.text);
        Press(ui._cityAllButton);
        Assert.All(Events.allCities, c => Assert.Null(c.rightfulOwner));

        // Nothing changes between the two reads of the checkmark except the flags being filled.
        Assert.False(ui._requirementCheckmark.activeSelf);
        Press(ui._fillEmptyFlags);
        Assert.All(Events.activeNations, n => Assert.NotNull(n.flag));
        Assert.True(ui._requirementCheckmark.activeSelf);

        // Playing starts the game and hides the scenario tools.
        Press(ui._playScenarioButton);
        Assert.True(GameManager.isPlaying);
        Assert.False(ui._scenarioView.activeSelf);
        Assert.Equal(AreaPainter.PaintType.None, AreaPainter.instance.paintType);   // the spawn tool ends with the setup
    }

    [Fact]
    public void E5_PlayingOrSavingWithFlagsMissingWaitsForTheHostsSayUnlessItsCheckIsOff()
    {
        Setup(2);
        SetupUI ui = SetupUI.instance;
        ui.InitScenarioToolsUI();

        // With no flags filled, both Play and Save stop at the requirement alert: the game does
        // not start and no confirmation window opens.
        Press(ui._playScenarioButton);
        Press(ui._saveScenarioButton);
        Assert.False(GameManager.isPlaying || ModalWindowPanel.instance.isActive);
        Assert.Equal("#WARNING: NOT ALL REQUIREMENTS ARE IN ORDER", ModalAlertPanel.instance._titleText.text);
        Assert.StartsWith("1) Create the required map masks.", ModalAlertPanel.instance._description.text);

        // With the host's check off, the same press asks for confirmation instead of alerting, and
        // the game starts only after the second confirmation.
        ui.hostCheckRequirements = false;
        Press(ui._playScenarioButton);
        Confirm();
        Assert.False(GameManager.isPlaying);                 // asked once more
        Confirm();
        Assert.True(GameManager.isPlaying);
    }

    [Fact]
    public void E5_ANewScenarioIsNamedAndSavedAndTheMapSavedBesideIt()
    {
        Setup(2);
        SetupUI ui = SetupUI.instance;
        ui.InitScenarioToolsUI();
        // Flags are filled first so the requirement check passes and Save goes on to ask for a
        // name.
        Press(ui._fillEmptyFlags);

        Press(ui._saveScenarioButton);
        Enter("Border Dispute");
        // The space in the typed name becomes an underscore in the stored file name: "Border
        // Dispute" is looked up as "Border_Dispute".
        Assert.True(PersistentDataManager.Instance.DoesCustomFileExist("Border_Dispute", true));

        // Saving the map asks for confirmation before the name dialog; the same
        // space-to-underscore rule applies, while the alert shows the name as typed.
        Press(ui._saveMapButton);
        Confirm();
        Enter("Two Shores");
        Assert.True(PersistentDataManager.Instance.DoesCustomMapExist("Two_Shores"));
        Assert.Equal("Map 'Two Shores' saved!", ModalAlertPanel.instance._titleText.text);
    }

    [Fact]
    public void E5_TheMenuOpensAScenarioToEditInTheToolsAndAMapInTheRandomSimulation()
    {
        MenuTests.SavedGameThenRestart();
        MenuTests.Press(MenuTests.Menu.scenariosTgl);
        var scenarios = MenuTests.Menu.scenariosView.GetComponent<ListingPage>();
        // Opens the scenario listed as "Border Dispute", the name the fact above saves under.
        MenuTests.Pick(scenarios, "Border Dispute");
        MenuTests.Press(scenarios.showcase.editButton);
        // 120 frames give the scene time to load before SetupUI.instance is read.
        Play.Frames(120);
        SetupUI ui = SetupUI.instance;
        Assert.True(ui._scenarioView.activeSelf);
        Press(ui._fillEmptyFlags);
        Press(ui._saveScenarioButton);                      // saved under its own name
        Assert.Equal("Scenario 'Border Dispute' saved!", ModalAlertPanel.instance._titleText.text);

        Scenes.Start();
        Play.Frames(1);
        MenuTests.Press(MenuTests.Menu.newGameTgl);
        var maps = MenuTests.Menu.newGameView.GetComponent<ListingPage>();
        MenuTests.Pick(maps, "Plains");
        MenuTests.Press(maps.showcase.playButton);
        Play.Frames(120);
        // Fetched again, since the scene was loaded anew.
        ui = SetupUI.instance;
        // A map opened from New game shows the random simulation view rather than the scenario
        // tools, with nations already spawned.
        Assert.True(ui._randomSimulationView.activeSelf && !ui._scenarioView.activeSelf);
        Assert.NotEmpty(Events.activeNations);
        Press(ui._playRandomButton);
        Assert.True(GameManager.isPlaying);
    }

    [Fact]
    public void E5_TheRandomSimulationSpawnsNationsAndStarts()
    {
        GameManager.isPlaying = false;
        TerrainEditor.grid = null;                          // the scene starts and runs before any map, as when it is the first
        Play.Start("SampleScene");
        Play.Frames(1);
        SetupUI ui = SetupUI.instance;
        // An all-water map leaves nowhere to spawn.
        Map.instance.CreateMapFromTexture(World.Image("Sea", "WWWW", "WWWW"));
        ui.InitRandomSimulationUI();
        Assert.False(ui._playRandomButton.interactable);      // no land, no nation

        // On a two-row, six-column all-land map with the count set to 2, initialising the view
        // spawns exactly two nations.
        Map.instance.CreateMapFromTexture(World.Image("Land", "LLLLLL", "LLLLLL"));
        Settings.randomNationsToSpawn = 2;
        ui.InitRandomSimulationUI();
        Assert.Equal(2, Events.activeNations.Count);
        Press(ui._playRandomButton);
        Assert.True(GameManager.isPlaying);
        Assert.False(ui._randomSimulationView.activeSelf);
    }
}
