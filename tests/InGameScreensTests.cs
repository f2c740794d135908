using System.IO;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

public class InGameScreensTests
{
    // The game scene with bot nations at peace (no tile changes hands while the screens are read); the first is
    // the player's, as the setup screen chooses it.
    static Nation[] Game(int nations, int width = 20, int height = 10)
    {
        // Peace keeps bot wars from moving tiles; the player's 1000 gold is the purse manual
        // actions are charged from, checked as 1000 minus their cost.
        Nation[] n = Worlds.Generate(nations, width, height);
        GameManager.instance.peace = true;
        GameManager.instance.playerNation = n[0];
        n[0].gold = 1000;
        return n;
    }

    // A click on a nation of the map selects it, as the map's click does; the panel opens, then starts.
    static void Select(Nation nation)
    {
        GameLogic.instance.selectedNation = nation;
        Play.Frames(2);
    }

    static void Press(Button button)
    {
        // onClick.Invoke ignores whether the button is interactable or shown, so both are asserted
        // first; a hidden or disabled button fails the test instead of acting.
        Assert.True(button.interactable && button.gameObject.activeInHierarchy);
        button.onClick.Invoke();
    }

    [Fact]
    public void F1_TheSelectedNationFillsThePanelAndItsEditsChangeTheNation()
    {
        Nation me = Game(3)[0];
        // A 4 by 2 texture gives the nation a flag its link must show.
        me.flag = new Texture2D(4, 2);
        Select(me);
        NationView view = NationView.instance;
        Assert.True(view.panelObject.activeSelf);
        Assert.Equal(me.name, view.nationName.text);
        Assert.Same(me.flag, view.puppetMaster.flagImage.image.sprite.texture);       // its link shows it with its flag
        Assert.True(view.puppetMaster.gameObject.activeSelf && view.puppetMaster.flagImage.gameObject.activeSelf);
        Assert.True(view.flagOverlayImage.sprite.texture != null);                  // the overlay over the flag is whole
        // One km² per tile in the current culture's number format, e.g. 1234 tiles read "1,234
        // km²" in English.
        Assert.Equal(me.tiles.Count.ToString("N0") + " km²", view.area.text);

        int gold = me.gold, luck = me.luck;
        float revolt = me.revoltPercentage;
        Press(view.goldPlus);
        Press(view.luckMinus);
        Press(view.revoltChancePlus);
        Assert.Equal((gold + 1, luck - 1), (me.gold, me.luck));
        // Compared to 3 decimal places, as float addition can drift.
        Assert.Equal(revolt + 1, me.revoltPercentage, 3);
        // StartsWith, as the gold text goes on past the number.
        Assert.StartsWith((gold + 1).ToString("N0") + " ", view.gold.text);   // the panel follows at once
        Assert.Equal((luck - 1) + "%", view.luck.text);

        view.goldInput.text = "250";
        // Setting the field's text changes the gold at once, with no submit step.
        Assert.Equal(250, me.gold);
        Select(Events.activeNations[1]);                   // and over the next nation's flag
        Assert.True(view.flagOverlayImage.sprite.texture != null);
        Select(null);
        Assert.False(view.panelObject.activeSelf);
    }

    [Fact]
    public void F2_AdminActionsAttackLeaveRenameRecolourDieRiseAndRevolt()
    {
        Nation[] n = Game(5);
        Nation target = n[1];
        Select(target);
        NationActionsView actions = NationActionsView.instance;

        // Skipping n[0] and n[1] keeps the foe from being the player's nation or the target
        // itself.
        Nation foe = n.Skip(2).First(x => Events.instance.NationsCanFight(target, x, true));
        actions._wars_attack.isOn = true;
        LandTile tile = foe.tiles.First(t => t != foe.capital);               // the next click on the map
        // The pointer action is moved onto the tile a frame before the click fires, so the attack
        // reads this tile.
        Inputs.instance.inputs.Land.Mouse.Press((Vector2)Camera.main.WorldToScreenPoint(new Vector3(tile.x, tile.y, 0)));
        Play.Frames(1);
        Inputs.instance.inputs.Land.Click.Trigger();
        Assert.True(target.IsWarEnemyOf(foe));
        // One manual attack uses up the attack-any-nation power and is paid for by the player, not
        // the target.
        Assert.False(TempManager.instance.canAttackAnyNation);
        Assert.Equal(1000 - TempManager.MANUAL_ACTION_COST, n[0].gold);

        // An alliance with the player gives the leave button something to leave.
        Events.instance.DoAlliance(target, n[0]);
        Press(actions._alliance_leave);
        Assert.Null(target.alliance);

        Press(actions._self_name);
        ModalInputPanel.instance._inputField.text = "Newland";
        Press(ModalInputPanel.instance._confirmButton);
        Assert.Equal("Newland", target.name);

        actions._self_color.isOn = true;
        // Moving the hue only picks a colour; turning the toggle off applies it, read a frame
        // later from the nation and from its capital's map pixel.
        actions.colorPicker.hueSlider.value = 0.5f;
        Color picked = actions.colorPicker.GetColor();
        actions._self_color.isOn = false;
        Play.Frames(1);
        // Compared as Color32 so float rounding between the picker, the nation and the texture
        // pixel cannot fail the check.
        Assert.Equal((Color32)picked, (Color32)target.color);
        Assert.Equal((Color32)picked, (Color32)Map.instance.mainTexture.GetPixel(target.capital.x, target.capital.y));

        LandTile home = target.capital;
        Press(actions._self_die);
        Play.Frames(30);
        Press(ModalWindowPanel.instance.confirmButton);
        // Dying with a second life leaves the nation in play: two lives recorded, its capital and
        // its place among active nations kept.
        Assert.Equal(2, target.lives.Count);
        Assert.Same(target, home.owner);
        Assert.Contains(target, Events.activeNations);

        // Two nations dead at the target's hands give the revolt screen its candidates.
        Events.instance.DestroyNation(n[3], target);
        Events.instance.DestroyNation(n[4], target);
        Press(actions.turnOnBtn);                     // the power to raise revolts
        actions._self_revolt.isOn = true;
        Press(actions.randomRevoltButton);            // the farthest city breaks away, one of the dead's old capitals
        Nation broke = Events.allNations.Last();
        Assert.Equal(target.id, broke.originId);
        Assert.Contains(broke, Events.activeNations);
        Play.Frames(1);
        RevoltNationRow row = actions.revoltList.GetComponentsInChildren<RevoltNationRow>()   // the dead one whose capital is still its killer's
            .Single(r => Map.grid[r.nation.originalPos.x, r.nation.originalPos.y].owner == target);
        Nation risen = row.nation;
        Press(row.button);
        Assert.False(risen.destroyed);
        Assert.Same(risen, Map.grid[risen.originalPos.x, risen.originalPos.y].owner);
        // revoltIds keeps the order the revolts happened: the breakaway first, then the risen
        // nation.
        Assert.Equal(new[] { broke.id, risen.id }, target.revoltIds);
    }

    [Fact]
    public void F2_TheRevoltToggleOpensAndClosesItsScreenAndTheActionsViewShownAgainTakesMapClicks()
    {
        Nation[] n = Game(5);
        Select(n[1]);
        NationActionsView actions = NationActionsView.instance;
        Toggle revolt = actions._self_revolt;
        // Flipped rather than set, as each flip is one click whatever the current state.
        revolt.isOn = !revolt.isOn;                        // a click opens the revolt screen
        Assert.True(actions.revoltScreen.activeInHierarchy);
        revolt.isOn = !revolt.isOn;                        // the next closes it, and the actions view with it
        Assert.False(actions.revoltScreen.activeInHierarchy || actions.gameObject.activeSelf);
        Assert.True(revolt.gameObject.activeInHierarchy);
        revolt.isOn = !revolt.isOn;
        Assert.True(actions.revoltScreen.activeInHierarchy && actions.gameObject.activeSelf);
        // The listener list is private and static, so it is read by reflection; its invocation
        // list holds every handler subscribed to map clicks.
        var clickHandlers = (System.Delegate)typeof(Inputs).GetField("leftClickWhileToggleOn", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
        Assert.Contains(actions, clickHandlers.GetInvocationList().Select(h => h.Target));   // the view shown listens (earlier tests' views linger here)

        Nation foe = n.Skip(2).First(x => Events.instance.NationsCanFight(n[1], x, true));
        actions._wars_attack.isOn = true;                  // and its attack takes the next click on the map
        LandTile tile = foe.tiles.First(t => t != foe.capital);
        Inputs.instance.inputs.Land.Mouse.Press((Vector2)Camera.main.WorldToScreenPoint(new Vector3(tile.x, tile.y, 0)));
        Play.Frames(1);
        Inputs.instance.inputs.Land.Click.Trigger();
        Assert.True(n[1].IsWarEnemyOf(foe));
    }

    [Fact]
    public void F3_DiplomacyListsAlliesEnemiesKillsAndRevoltsAndARowSelectsItsNation()
    {
        Nation[] n = Game(5);
        Nation me = n[1];
        Events.instance.DoAlliance(me, n[2]);
        Events.instance.TryWar(me, n[3], true);
        Events.instance.DestroyNation(n[4], me);
        Nation revolt = me.CreateNewNation(null, Color.white);
        Select(me);
        NationDiplomacy diplomacy = NationDiplomacy.instance;
        Nation[] Listed(Toggle list, bool on = true)
        {
            list.isOn = on;
            Play.Frames(1);
            return diplomacy.kingdomListContent.GetComponentsInChildren<NationLink>().Select(row => row.nation).ToArray();
        }

        Assert.Contains(n[2], Listed(diplomacy.alliesTgl));
        Assert.Contains(n[3], Listed(diplomacy.enemiesTgl));
        Assert.Equal(new[] { n[4] }, Listed(diplomacy.killsTgl));
        // The revolts list holds the nation itself first, then the nation made from it.
        Assert.Equal(new[] { me, revolt }, Listed(diplomacy.revoltsTgl));
        Assert.Equal(("Ally", "Enemy", "Kill", "Revolt"), (diplomacy.allies.text, diplomacy.enemies.text, diplomacy.kills.text, diplomacy.revolts.text));
        // The chained assignment turns the first three lists off so the revolts list is the last
        // one on.
        diplomacy.alliesTgl.isOn = diplomacy.enemiesTgl.isOn = diplomacy.killsTgl.isOn = false;
        Assert.Empty(Listed(diplomacy.revoltsTgl, false));                  // the last list turned off empties it

        Listed(diplomacy.killsTgl);
        Press(diplomacy.kingdomListContent.GetComponentInChildren<NationLink>().button);
        Assert.Same(n[4], GameLogic.instance.selectedNation);
        Assert.Equal(n[4].name, NationView.instance.nationName.text);
        Play.Frames(1);
        Assert.Empty(diplomacy.kingdomListContent.GetComponentsInChildren<NationLink>());   // the list follows: n[4] killed none
    }

    [Fact]
    public void F4_NationAllianceAndCityLabelsSitOnTheirLandAndTheBiggestNationIsHighlighted()
    {
        Nation[] n = Game(2, 30, 20);
        Events.instance.DoAlliance(n[0], n[1]);
        Play.Frames(2);
        foreach (Nation nation in n)
        {
            Transform label = nation.nameUI.transform;
            Assert.Equal(nation.name, nation.nameUI.text);
            Assert.Equal(nation.center.GetCenter(), label.position);
        }
        foreach (City city in Events.allCities)
            Assert.Equal(new Vector3(city.tile.x, city.tile.y, 0), MapManager.instance.cityLabels[city].transform.position);
        BigAllianceName allianceLabel = Events.alliances[0].displayName.GetComponent<BigAllianceName>();
        Vector3 at = allianceLabel.transform.position;
        Assert.Same(Events.alliances[0], allianceLabel.alliance);
        Assert.Equal(Events.alliances[0].name, allianceLabel.text.text);
        Assert.True(allianceLabel.text.enabled);
        // The alliance label stands over land of one of its members; the int casts truncate its
        // position to a tile index.
        Assert.Contains(Map.grid[(int)at.x, (int)at.y].owner, n);

        World.Give(n[1], 0, 25);
        Play.Frames(130);                                  // a second to let a former biggest go, a second to set up
        SpriteRenderer highlight = Object.FindObjectOfType<BiggestNationHighlight>().spriteRenderer;
        Assert.True(highlight.gameObject.activeSelf);
        Assert.Equal("Highlight of " + n[1].name, highlight.name);
        Assert.Equal(n[1].center.GetCenter().x, highlight.transform.position.x);
        Assert.Equal(n[1].center.GetCenter(), n[1].nameUI.transform.position);   // the label followed the land
    }

    [Fact]
    public void F5_TheBottomBarCountsYearsAndNationsAndItsTogglesChangeAndSaveSettings()
    {
        Nation[] n = Game(3);
        BottomCanvas bar = BottomCanvas.instance;
        string year = bar.yearCount.text;
        Assert.Equal(Mathf.FloorToInt(Timeline.year).ToString(), year);
        // Active nations over all nations: "3 / 3" here, "2 / 3" once one is destroyed.
        Assert.Equal("3 / 3", bar.nationCount.text);
        Events.instance.DestroyNation(n[2]);
        // At 60 frames a second a 12 second year is 720 frames; 730 leaves a margin.
        Play.Frames(730);                                  // a year of 12 seconds
        Assert.Equal((int.Parse(year) + 1).ToString(), bar.yearCount.text);
        Assert.Equal("2 / 3", bar.nationCount.text);
        DoubleToggleManager names = DoubleToggleManager.instance;
        Assert.True(names.nationNamesInGame.isOn && names.cityNamesInGame.isOn);   // as the settings have them

        // Settings outlive the test, so the finally puts back the two it changes even when an
        // assert fails.
        try
        {
            bar.settingsToggle.isOn = true;
            Assert.True(bar.displayOptionsBox.activeSelf && PauseManager.instance.paused);
            bar.OnPointerExit(new PointerEventData());     // the pointer leaving the bar leaves the game paused
            Assert.True(bar.displayOptionsBox.activeSelf && PauseManager.instance.paused);
            bar.do_gold.isOn = true;
            Assert.True(Settings.displayGold);             // at once
            Assert.True(bar.pu_wars.isOn);                  // loaded from the settings
            bar.pu_wars.isOn = false;
            bar.settingsToggle.isOn = false;
            Assert.False(Settings.popupWars || PauseManager.instance.paused || bar.displayOptionsBox.activeSelf);
        }
        finally
        {
            Settings.displayGold = false;
            Settings.popupWars = true;
        }
    }

    [Fact]
    public void F6_TheHistoryLogRecordsEventsFiltersThemAndExportsThem()
    {
        Nation[] n = Worlds.Generate(6);
        Events events = Events.instance;
        events.TryWar(n[1], n[2], true);
        events.DoAlliance(n[2], n[3]);
        string union = n[2].alliance.name;
        events.DoAlliance(n[4], n[2]);
        n[2].player.TryUnion();
        events.ManualBreakAlly(n[4]);                      // the union splits, then is down to one nation
        events.ManualBreakAlly(n[3]);
        events.DoAlliance(n[0], n[1]);
        string pact = n[0].alliance.name;
        events.DoAlliance(n[0], n[4]);
        events.ManualBreakAlly(n[0]);                      // an alliance a member leaves is gone
        n[3].liege = n[0];
        n[0].puppets.Add(n[3]);
        n[0].Disband(n[3]);
        n[5].imageName = "flag_custom";                    // a conquered nation with a flag of its own and no leader serves its conqueror
        events.DestroyNation(n[5], n[0]);
        events.DestroyNation(n[1].CreateNewNation(null, Color.white), n[1]);
        HistoryLogManager log = HistoryLogManager.instance;
        Press(BottomCanvas.instance.history);
        Play.Frames(40);
        Assert.True(log.isActive);
        string[] Shown() => log.rowItems.Where(row => row.gameObject.activeSelf).Select(row => row.mainText.text).ToArray();
        // Except keeps only the expected rows that are not shown, so an empty result means every
        // deed has its row; extra rows do not fail this check.
        Assert.Empty(new[] { $"{n[1].name} declared war on {n[2].name}", $"{union} was formed by {n[2].name}", $"{n[4].name} joined {union}",
            $"The union {union} was formed", $"The union {union} split", $"{n[4].name} left {union}", $"The union {union} became one nation",
            $"{n[4].name} joined {pact}", $"{pact} was disbanded by {n[0].name}", $"{n[3].name} was set free by {n[0].name}",
            $"{n[0].name} made {n[5].name} its puppet", $"{n[5].name} was conquered by {n[0].name}", $"{n[1].name} was united again",
        }.Except(Shown()));                                // each deed's row, as the log shows it

        log.warToggle.isOn = false;
        Assert.DoesNotContain(Shown(), text => text.Contains(" declared war on "));
        log.search.text = n[3].name;
        // 31 frames is just over half a second at 60 frames a second.
        Play.Frames(31);                                   // the search waits half a second
        Assert.Contains($"{n[3].name} was set free by {n[0].name}", Shown());
        Assert.All(Shown(), text => Assert.Contains(n[3].name.ToLower(), text.ToLower()));

        Press(log.saveHistoryButton);
        // The export goes under persistentDataPath with this fixed file name, one JSON entry per
        // log item.
        JArray saved = JArray.Parse(File.ReadAllText(Path.Combine(Application.persistentDataPath, "History .wfo.json")));
        Assert.Equal(log.logItems.Count, saved.Count);
        Assert.Contains(saved, item => (int)item["type"] == (int)HistoryLogItem.HistoryLogType.ReleasedPuppet);
    }

    [Fact]
    public void F7_PauseResumeMenuSaveControlsRestartAndQuit()
    {
        Nation[] n = Worlds.Generate(3);
        PauseManager pause = PauseManager.instance;
        Assert.False(pause.menu.activeSelf || pause.pauseIcon.activeSelf);     // hidden while the game runs
        Press(BottomCanvas.instance.pause);
        float year = Timeline.year;
        Play.Frames(60);
        BottomCanvas.instance.OnPointerExit(new PointerEventData());   // the pointer leaving the bar resumes nothing
        Assert.True(pause.paused && pause.pauseIcon.activeSelf);
        // While paused the year does not move over the 60 frames.
        Assert.Equal(year, Timeline.year);
        Press(BottomCanvas.instance.pause);
        Play.Frames(60);
        Assert.False(pause.paused || pause.pauseIcon.activeSelf);
        Assert.True(Timeline.year > year);

        Press(BottomCanvas.instance.menu);
        Assert.True(pause.menu.activeSelf && pause.paused);
        Press(pause.controls);
        Assert.Equal("Learn", ModalWindowPanel.instance.headerText.text);
        Assert.Contains("- Esc: Cancel and close.", ModalWindowPanel.instance.contentText.text);
        Press(pause.save);
        ModalInputPanel.instance._inputField.text = "Long Peace";
        Press(ModalInputPanel.instance._confirmButton);
        GameData saved = PersistentDataManager.Instance.dataHandler.LoadSaveDirectory("Long Peace", true).gameData;
        Assert.Equal(n.Select(x => x.name), saved.nations.Select(x => x.name));
        Press(pause.resume);
        Assert.False(pause.menu.activeSelf || pause.paused);

        Assert.NotEmpty(OpinionManager.opinions);
        Events.instance.DestroyNation(n[2]);
        Press(BottomCanvas.instance.menu);
        Press(pause.restart);
        // Restart clears the opinions at once; the 120 frames then let the scene reload.
        Assert.Empty(OpinionManager.opinions);
        Play.Frames(120);
        Assert.Equal("SampleScene", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
        Assert.Equal(n.Select(x => x.name), Events.activeNations.Select(x => x.name));   // the game played again from its data
        // The reload made a new PauseManager, so the reference is taken again below.
        Assert.NotSame(pause, PauseManager.instance);

        pause = PauseManager.instance;
        Press(BottomCanvas.instance.menu);
        Press(pause.quit);
        Play.Frames(1);
        Assert.Equal("MainMenu", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
        Assert.Equal((1f, Mode.Timed), (Time.timeScale, GameController.Instance.runMode));   // time runs for the menu and the next game

        var saves = MenuTests.Menu.loadGameView.GetComponent<ListingPage>();
        MenuTests.Press(MenuTests.Menu.loadGameTgl);
        MenuTests.Pick(saves, "Long Peace");
        MenuTests.Press(saves.showcase.playButton);
        Play.Frames(120);
        Assert.Equal("SampleScene", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
        Assert.False(PauseManager.instance.paused);
    }

    [Fact]
    public void F9_TheNationSelectModalSearchesOffersTheOwnerAndReturnsThePickOrNone()
    {
        Nation[] n = Worlds.Generate(4);
        ModalNationSelect modal = ModalNationSelect.instance;
        // picked starts as a nation, so the cancel below must actively set it to null for the last
        // check to pass.
        Nation picked = n[0];
        modal.Show("Pick", n[1], nation => picked = nation);
        Play.Frames(30);
        Assert.Same(n[1], modal.currentOwnerButton.GetComponent<NationRow>().nation);
        // Upper case search text must still find the nation, so the filter ignores case.
        modal.search.text = n[2].name.ToUpper();
        NationRow[] rows = modal.grid.GetComponentsInChildren<NationRow>();
        Assert.Contains(rows, row => row.nation == n[2]);
        // The current owner's row is offered whatever the search; every other row must match it.
        Assert.All(rows, row => Assert.True(row.nation == n[1] || row.nation.name.ToLower().Contains(n[2].name.ToLower())));
        Press(rows.First(row => row.nation == n[2]).button);
        Assert.Same(n[2], picked);
        Assert.False(modal.isActive);

        modal.Show("Pick", n[1], nation => picked = nation);
        Press(modal.cancelButton);
        Assert.Null(picked);
    }

    [Fact]
    public void AdminDeedsThatCannotBeDoneAreRefused()
    {
        Nation[] n = Game(3);
        Select(n[1]);
        NationActionsView actions = NationActionsView.instance;
        actions._wars_attack.isOn = true;
        // Attacking its own land is refused with the conquer error and charges nothing.
        actions.PerformOrCancelAction(n[1].tiles.First());          // its own land
        Assert.Empty(n[1].wars);
        Assert.False(TempManager.instance.canAttackAnyNation);
        Assert.Equal(Loc.t("toast_conquer_error"), ModalAlertPanel.instance._titleText.text);
        Assert.Equal(1000, n[0].gold);                               // nothing paid

        // With no gold the die action is refused: the nation lives on with its one life.
        n[0].gold = 0;
        Press(actions._self_die);
        Play.Frames(30);
        Press(ModalWindowPanel.instance.confirmButton);
        Assert.False(n[1].destroyed);
        Assert.Single(n[1].lives);
    }

    [Fact]
    public void ARevoltThatCannotRiseAsksWhichNationToMake()
    {
        Nation[] n = Game(5);
        Nation target = n[1];
        Events.instance.DestroyNation(n[3], target);
        Events.instance.DestroyNation(n[4], target);
        // Candidates are the nations the target destroyed, latest end year first.
        Assert.Equal(new[] { n[3], n[4] }.OrderByDescending(x => x.endYear), Nation.GenerateRevoltNationCandidates(target, 5));
        Select(target);
        NationActionsView actions = NationActionsView.instance;
        actions._self_revolt.isOn = true;
        Play.Frames(1);
        // The dead nation's old capital passes to n[2], so n[3] can no longer rise on its own
        // land.
        Map.grid[n[3].originalPos.x, n[3].originalPos.y].UpdateOwner(n[2], true, false, true, false, false);   // lost since
        Assert.DoesNotContain(n[3], Nation.GenerateRevoltNationCandidates(target, 5));

        // Its row was listed before the loss, so pressing it now takes the path where the revolt
        // cannot rise and a nation must be chosen.
        Press(actions.revoltList.GetComponentsInChildren<RevoltNationRow>().Single(r => r.nation == n[3]).button);
        Play.Frames(30);
        ModalNationSelect modal = ModalNationSelect.instance;
        Assert.True(modal.isActive);
        Assert.Same(target, modal.currentOwnerButton.GetComponent<NationRow>().nation);
        modal.search.text = n[2].name;
        Press(modal.grid.GetComponentsInChildren<NationRow>().First(row => row.nation == n[2]).button);
        Nation made = Events.allNations.Last();
        Assert.True(n[3].destroyed);
        // The made nation takes the name picked in the modal and records the target as its origin.
        Assert.Equal((n[2].name, target.id), (made.name, made.originId));
    }

    [Fact]
    public void TheHighlightMovesToANewBiggestNation()
    {
        Nation[] n = Game(3);
        World.Give(n[1], 0, 15);
        Play.Frames(130);                                            // a second to let go, a second to set up again
        SpriteRenderer highlight = Object.FindObjectOfType<BiggestNationHighlight>().spriteRenderer;
        Assert.Equal("Highlight of " + n[1].name, highlight.name);
        World.Give(n[2], 0, 15);
        Play.Frames(130);
        Assert.Equal("Highlight of " + n[2].name, highlight.name);
        Assert.Equal(n[2].center.GetCenter().x, highlight.transform.position.x);
    }
}
