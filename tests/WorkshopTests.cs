/*
 * Drives the main menu, the flag window and the Workshop share modal to publish maps, scenarios
 * and flag packs, then checks what SteamWorkshop reads back: titles, descriptions, tags, installed
 * folders, edit times and the update dropdown. Publish and SharePack are the two UI paths the
 * publishing tests go through, and Items narrows the share modal's list to the account's item
 * rows. SteamWorkshop's item lists, Settings.fullVersion and ModalManager.isLoading are static, so
 * each test sets the flags back once it is done with them. Play.Frames is called between steps so
 * the scene can react before the next click or assert.
 */
using System.IO;
using System.Linq;
using Steamworks;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

public class WorkshopTests
{
    /// <summary>
    /// Expression-bodied, so it is read again on every access and follows the menu that MenuTests
    /// holds after a scene restart.
    /// </summary>
    static MainMenu Menu => MenuTests.Menu;

    /// <summary>On the page of the screen, the player picks the item, opens the showcase's Workshop page, fills what is given and presses Publish.</summary>
    static ListingPage Publish(Toggle screen, RectTransform view, string item, string title = null, string description = null)
    {
        // Pressing the screen toggle first shows the page whose ListingPage is then read and
        // picked from.
        MenuTests.Press(screen);
        var page = view.GetComponent<ListingPage>();
        MenuTests.Pick(page, item);
        // The Workshop button is found by its child name under the showcase, so renaming that
        // child breaks every call.
        MenuTests.Press(page.showcase.transform.Find("Workshop").GetComponent<Button>());
        // Title and description are only overwritten when given, so null keeps the showcase's own
        // text, while "" replaces it with nothing, as the last test does with its description.
        if (title != null) page.showcase.itemTitleInput.text = title;
        if (description != null) page.showcase.itemDescriptionInput.text = description;
        MenuTests.Press(page.showcase.publishButton);
        return page;
    }

    /// <summary>In the flag window, the player picks the pack and presses Share: the share modal opens on the account's items.</summary>
    static ModalWorkshopShare SharePack(string pack)
    {
        ModalFlagDefaultFlags packs = ModalFlagWindow.instance.defaultFlags;
        // The toggle is found by position: FindIndex on flagGroups gives the index into
        // groupListContent's FlagGroupToggles, so both must be in the same order, and an unknown
        // pack name gives -1, which throws on the array index.
        packs.groupListContent.GetComponentsInChildren<FlagGroupToggle>()[packs.flagGroups.FindIndex(g => g.groupName == pack)].toggle.isOn = true;
        Play.Frames(1);
        packs.shareGroupBtn.onClick.Invoke();
        Play.Frames(30);
        return ModalWorkshopShare.Instance;
    }

    /// <summary>
    /// Rows whose label starts with "(" are dropped, which leaves the account's items, labelled as
    /// id, colon and title, for example "3: Red flags".
    /// </summary>
    static Toggle[] Items(ModalWorkshopShare share) => share.optionsGroup.GetComponentsInChildren<Toggle>().Where(t => !t.GetComponent<ToggleButton>().label.text.StartsWith("(")).ToArray();

    static void OpenFlagWindow()
    {
        Scenes.Start("Flags");
        Play.Frames(60);
        // World.Nation appends to Events.allNations and activeNations and takes its id from the
        // count, so the lists grow with each call.
        Nation nation = World.Nation("Karvia", Color.red);
        ModalFlagWindow.instance.Initialize(nation);
        ModalFlagWindow.instance.Show(nation, ModalFlagWindow.instance.Close);
        Play.Frames(30);
    }

    [Fact]
    public void H1_AMapAScenarioAndAFlagPackArePublishedOneIsUpdatedAndAllReadBack()
    {
        MenuTests.SavedGameThenRestart();
        // The map is given its own title and description, while the scenario is published under
        // the showcase's text.
        Publish(Menu.newGameTgl, Menu.newGameView, "Plains", "Plains of Karvia", "Flat and green");
        Publish(Menu.scenariosTgl, Menu.scenariosView, "Border Dispute");

        OpenFlagWindow();
        ModalWorkshopShare share = SharePack("FLAG");
        (share.itemTitle.text, share.itemDescription.text) = ("Red flags", "Flags in red");
        share.confirmButton.onClick.Invoke();
        Play.Frames(30);

        // The second share selects the existing item, so confirming updates it instead of adding a
        // fourth item.
        share = SharePack("FLAG");
        // Id 3 follows from the order of publishing: the map became item 1, as the installed
        // folder below shows, the scenario 2, and the flag pack 3.
        Items(share).Single(t => t.GetComponent<ToggleButton>().label.text == "3: Red flags").isOn = true;
        share.itemDescription.text = "Flags in red, and white";
        share.confirmButton.onClick.Invoke();
        Play.Frames(30);

        // The list comes back in title order here, not id order (2, 1, 3), and it holds three
        // entries, which proves the second share updated item 3.
        Assert.Equal(new[] { "Border Dispute", "Plains of Karvia", "Red flags" }, SteamWorkshop.publishedWorkshopItems.Select(i => i.m_rgchTitle));
        Assert.Equal("Flags in red, and white", SteamWorkshop.publishedWorkshopItems[2].m_rgchDescription);
        // Tags carry the current year, so the expected strings are built at run time.
        string year = System.DateTime.Now.Year.ToString();
        Assert.Equal(new[] { "Scenario," + year + ",World Mode", "Map," + year + ",World Mode,Starting Area no,Unclaimed Area no,Claimed Area no", "Flag Packs" },
            SteamWorkshop.publishedWorkshopItems.Select(i => i.m_rgchTags));

        Scenes.Start();
        Play.Frames(1);
        MenuTests.Press(Menu.newGameTgl);
        var maps = Menu.newGameView.GetComponent<ListingPage>();
        MenuTests.Pick(maps, "Plains");
        // The dropdown starts with an empty option, then offers each published item under an
        // "UPDATE: " prefix.
        Assert.Equal(new[] { "", "UPDATE: Border Dispute", "UPDATE: Plains of Karvia", "UPDATE: Red flags" }, maps.showcase.createdItemsDropdown.options.Select(o => o.text));

        string installed = Path.Combine(Application.persistentDataPath, "workshop", "1");
        Assert.True(SteamWorkshop.GetItemName(1, out string name));
        // For an installed item, GetItemName returns its id as text and GetLongDescription returns
        // its install folder.
        Assert.Equal(("1", installed), (name, SteamWorkshop.GetLongDescription(1)));
        Assert.True(File.Exists(Path.Combine(installed, "Plains.json")));
        // The last edit time is formatted as year/month/day-hour:minute.
        Assert.Matches(@"^\d{4}/\d\d/\d\d-\d\d:\d\d$", SteamWorkshop.GetLastEdited(3));
    }

    [Fact]
    public void H1_LoadingTheAccountsItemsKeepsTheSubscribedOnesAndTheOtherWayRound()
    {
        MenuTests.SavedGameThenRestart();
        Publish(Menu.newGameTgl, Menu.newGameView, "Plains", "Plains of Karvia", "Flat and green");
        SteamWorkshop.LoadSubscribedItems();                                // the installed items, as after an unsubscribe
        Publish(Menu.scenariosTgl, Menu.scenariosView, "Border Dispute");    // its submit lists the account's items again
        // The scenario submit reloaded the account's items without clearing the subscribed list.
        Assert.Equal(new[] { "Plains of Karvia" }, SteamWorkshop.subscribedWorkshopItems.Select(i => i.m_rgchTitle));
        SteamWorkshop.LoadSubscribedItems();
        // In the other direction, reloading the subscribed items leaves both published items in
        // place.
        Assert.Equal(new[] { "Border Dispute", "Plains of Karvia" }, SteamWorkshop.publishedWorkshopItems.Select(i => i.m_rgchTitle));
    }

    [Fact]
    public void H1_AScenarioNamedAsThePlaceholderIsPublishedUnderTheTitleTyped()
    {
        GameData data = MenuTests.SavedGameThenRestart();
        // The saved game becomes a scenario named "empty", which is listed and picked on the
        // scenarios page once the menu restarts.
        PersistentDataManager.Instance.SaveAs("empty", DataType.SCENARIO, data);
        Scenes.Start();
        Play.Frames(1);
        Publish(Menu.scenariosTgl, Menu.scenariosView, "empty", "Border Wars");
        Assert.Equal(new[] { "Border Wars" }, SteamWorkshop.publishedWorkshopItems.Select(i => i.m_rgchTitle));
    }

    [Fact]
    public void H1_AfterPlayingAPublishedScenarioItsRowKeepsItsNameAndItemAndGivesItsWorld()
    {
        MenuTests.SavedGameThenRestart();
        ListingPage scenarios = Publish(Menu.scenariosTgl, Menu.scenariosView, "Border Dispute");
        MenuTests.Press(scenarios.showcase.playButton);
        Play.Frames(120);
        UnityEngine.SceneManagement.SceneManager.LoadScene("MainMenu");     // back in the menu, the scenarios page picks the item's row
        Play.Frames(1);
        MenuTests.Press(Menu.scenariosTgl);
        DataCollection picked = Menu.scenariosView.GetComponent<ListingPage>().selectedRow.GetDataCollection();
        // Workshop id 1, because this scenario is the only item published in this test.
        Assert.Equal(("Border Dispute", 1ul), (picked.name, picked.workshopID));
        // The row's game data must name the same nations, in the same order, as the data loaded
        // for play.
        Assert.Equal(picked.gameData.nations.Select(n => n.name), Main.instance.dataLibrary.loadedData.nations.Select(n => n.name));
    }

    [Fact]
    public void H2_TheShareModalListsTheItemsFillsThePickedOneAndRefusesAnEmptyTitle()
    {
        Play.Start();
        OpenFlagWindow();
        // Two new items are shared in turn, which gives them ids 1 and 2.
        foreach (var (title, description) in new[] { ("Red flags", "Flags in red"), ("Blue flags", "Flags in blue") })
        {
            ModalWorkshopShare modal = SharePack("FLAG");
            (modal.itemTitle.text, modal.itemDescription.text) = (title, description);
            modal.confirmButton.onClick.Invoke();
            Play.Frames(30);
        }

        // Sharing a different pack still lists the same account items.
        ModalWorkshopShare share = SharePack("LE FLAG");
        Assert.True(share.isActive);
        Assert.Equal(new[] { "2: Blue flags", "1: Red flags" }, Items(share).Select(t => t.GetComponent<ToggleButton>().label.text));
        // Picking the second row, "1: Red flags", fills the title and description from that item.
        Items(share)[1].isOn = true;
        Assert.Equal(("Red flags", "Flags in red"), (share.itemTitle.text, share.itemDescription.text));

        // A title of one space counts as empty: the modal stays open and no third item is created.
        share.itemTitle.text = " ";
        share.confirmButton.onClick.Invoke();
        Play.Frames(30);
        Assert.True(share.isActive);
        SteamWorkshop.LoadCreatedItems();
        Assert.Equal(new[] { "Blue flags", "Red flags" }, SteamWorkshop.publishedWorkshopItems.Select(i => i.m_rgchTitle));
    }

    [Fact]
    public void H3_RichPresenceStaysOffWithoutTheFullVersionAndShowsYearAndCitiesWithIt()
    {
        GameController.Instance.runMode = Mode.Timed;                      // a fresh run: no pause left from an earlier game
        MenuTests.SavedGameThenRestart();
        MenuTests.Press(Menu.loadGameTgl);
        var saves = Menu.loadGameView.GetComponent<ListingPage>();
        MenuTests.Pick(saves, "Autumn");
        MenuTests.Press(saves.showcase.playButton);
        // 60 * 6 frames, long enough for rich presence to be set if it were enabled.
        Play.Frames(60 * 6);
        CSteamID player = SteamUser.GetSteamID();
        Assert.Equal(("", ""), (SteamFriends.GetFriendRichPresence(player, "status"), SteamFriends.GetFriendRichPresence(player, "time")));

        Settings.fullVersion = true;                                        // granted by this test alone
        // The finally block resets the flag even if Frames throws, so the tests after this one run
        // without the full version.
        try { Play.Frames(60 * 6); }
        finally { Settings.fullVersion = false; }
        Assert.Matches(@"^Year \d+: \d+ cities$", SteamFriends.GetFriendRichPresence(player, "status"));
        // The time key holds the server's real time in seconds and must fall within the last 60
        // seconds.
        Assert.InRange(long.Parse(SteamFriends.GetFriendRichPresence(player, "time")), SteamUtils.GetServerRealTime() - 60, SteamUtils.GetServerRealTime());
    }

    [Fact]
    public void H4_WithoutTheFullVersionTheButtonStaysLockedItsClickShowsTheLockedModalAndTheStorePageOpens()
    {
        Play.Start();
        Play.Frames(60);
        Button locked = GameObject.Find("Locked Button").GetComponent<Button>();
        Assert.False(locked.interactable);
        // The click is sent straight to LockWithAd's handler, with an empty PointerEventData.
        locked.GetComponent<LockWithAd>().OnPointerClick(new PointerEventData());
        Play.Frames(30);
        ModalWindowPanel modal = ModalWindowPanel.instance;
        Assert.Equal((true, "Full Version", "This comes with the full version."), (modal.isActive, modal.headerText.text, modal.contentText.text));

        FullVersionStorePage store = Play.Find<FullVersionStorePage>();
        Assert.NotNull(Play.Find<EventSystem>());
        MenuTests.Press(store.fullVersionButton);
        Assert.True(store.fullVersionScreen.activeSelf);

        Settings.fullVersion = true;                                        // granted by this test alone
        try
        {
            // The object is switched off and on again while the full version is granted.
            locked.gameObject.SetActive(false);
            locked.gameObject.SetActive(true);
        }
        finally { Settings.fullVersion = false; }
        // No frame passes between resetting the flag and this assert, so it checks the state set
        // when the object was enabled again.
        Assert.True(locked.interactable);
    }

    [Fact]
    public void Workshop_AShortTitleIsReplacedABusyUploadRefusedAndRemovedItemsReadBackNothing()
    {
        MenuTests.SavedGameThenRestart();
        // The one-letter title is published as "Unknown Map", and the empty description as "(No
        // Description)".
        ListingPage maps = Publish(Menu.newGameTgl, Menu.newGameView, "Plains", "P", "");
        ListingPage scenarios = Publish(Menu.scenariosTgl, Menu.scenariosView, "Border Dispute");
        // The scenario, published without a description, gets one made from its data.
        Assert.Equal(new[] { ("Border Dispute", "Scenario, 1.0 (12x8)"), ("Unknown Map", "(No Description)") },
            SteamWorkshop.publishedWorkshopItems.Select(i => (i.m_rgchTitle, i.m_rgchDescription)));

        // With isLoading set, the publish press is refused, so the reload still finds two items.
        ModalManager.isLoading = true;                                      // an upload under way
        MenuTests.Press(scenarios.showcase.publishButton);
        ModalManager.isLoading = false;
        SteamWorkshop.LoadCreatedItems();
        Assert.Equal(2, SteamWorkshop.publishedWorkshopItems.Count);

        MenuTests.Press(Menu.newGameTgl);
        MenuTests.Pick(maps, "Plains");
        MenuTests.Press(maps.showcase.deleteButton);
        MenuTests.Press(ModalWindowPanel.instance.confirmButton);
        Assert.Equal(new[] { "Border Dispute" }, SteamWorkshop.publishedWorkshopItems.Select(i => i.m_rgchTitle));
        // Once the map is deleted, item 1 reads back no name and an empty edit time.
        Assert.False(SteamWorkshop.GetItemName(1, out _));
        Assert.Equal("", SteamWorkshop.GetLastEdited(1));

        Scenes.Start();                                                     // the Workshop's copy of the scenario is listed: unsubscribe from it
        Play.Frames(1);
        MenuTests.Press(Menu.scenariosTgl);
        scenarios = Menu.scenariosView.GetComponent<ListingPage>();
        // The Workshop copy of the scenario is listed under its name with " W" appended.
        MenuTests.Pick(scenarios, "Border Dispute W");
        MenuTests.Press(scenarios.showcase.deleteButton);
        MenuTests.Press(ModalWindowPanel.instance.confirmButton);
        Assert.False(Directory.Exists(Path.Combine(Application.persistentDataPath, "workshop", "2")));
        Assert.Empty(SteamWorkshop.subscribedWorkshopItems);
        // Unsubscribing removes the install folder and the subscribed entry, so the long
        // description of item 2 reads back empty.
        Assert.Equal("", SteamWorkshop.GetLongDescription(2));
    }
}
