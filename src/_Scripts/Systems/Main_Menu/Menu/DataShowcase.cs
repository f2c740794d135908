/*
 * Fills the right-hand preview panel of a listing page from whichever DataCollection the page
 * hands it, and rewires the play, edit, delete, info and workshop buttons for that entry on every
 * call. Clicking play copies the entry into the shared Main.instance.dataLibrary and then loads
 * the loading-screen scene. While the panel is enabled, it rebuilds the workshop publish/update
 * dropdown each time the steam manager reports the account's workshop items. The listing page also
 * calls that rebuild directly after each row selection. The remaining methods switch between the
 * showcase, update and publish layouts and build the text for the info box and the rules popup.
 */
using System;
using System.Collections.Generic;
using System.IO;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using Steamworks;
using TMPro;
using UnityEngine.SceneManagement;

/// <summary>
/// Handles the right half of the menu pages which give players previews about the specific gamemode
/// </summary>
public class DataShowcase : MonoBehaviour
{
    [Header("Showcase")]
    [SerializeField] public GameObject showcasePage;
    [Space]
    [SerializeField] public Image previewImage;
    [SerializeField] public TextMeshProUGUI showcaseName;
    [SerializeField] public GameObject showcaseScenarioData;
    [SerializeField] public TextMeshProUGUI showcaseMapSize;
    [SerializeField] public TextMeshProUGUI showcaseMapNations;
    [SerializeField] public TextMeshProUGUI showcaseMapCities;
    [SerializeField] public TextMeshProUGUI showcaseMapTime;
    /// <summary>
    /// Read by position: entries 0 to 5 are picked as the map icon by type and size, and entry 6 is
    /// the preview used when a collection has no thumbnail, so an array shorter than seven throws
    /// once those cases come up.
    /// </summary>
    [SerializeField] public Sprite[] mapSprites;
    [SerializeField] public Image mapIcon;
    [SerializeField] public TextMeshProUGUI mapType;
    [SerializeField] public TextMeshProUGUI showcaseInfo;
    [SerializeField] public Button infoButton;
    [SerializeField] public Button playButton;
    [SerializeField] public Button editButton;
    [SerializeField] public Button deleteButton;
    [SerializeField] public Button openWorkshopPageButton;
    [SerializeField] public GameObject presetDiplomacy;
    [SerializeField] public Toggle presetDiplomacyAlliances;
    [SerializeField] public Toggle presetDiplomacyPuppets;
    [SerializeField] public Toggle presetDiplomacyWars;
    /// <summary>
    /// Passed with a 0.69 second duration to PlayButtonLock.Lock on every play and edit click.
    /// </summary>
    [SerializeField] public AutoLock playButtonLock;
    
    [Header("Workshop")]
    [SerializeField] public GameObject workshopShowcasePage;
    [SerializeField] public GameObject workshopPublishPage;
    [Space]
    [SerializeField] public Sprite workshopLogo;
    [SerializeField] public Image workshopPreview;
    [SerializeField] public TextMeshProUGUI workshopShowcaseName;
    [SerializeField] public GameObject workshopScenarioData;
    [SerializeField] public TextMeshProUGUI workshopMapSize;
    [SerializeField] public TextMeshProUGUI workshopMapNations;
    [SerializeField] public TextMeshProUGUI workshopMapCities;
    [SerializeField] public TextMeshProUGUI workshopMapTime;
    [SerializeField] public TextMeshProUGUI workshopShowcaseInfo;
    [Space]
    [SerializeField] public RectTransform workshopSettingsHeaderRect;
    [SerializeField] public TextLocalizer workshopSettingsHeaderText;
    [SerializeField] public Button updateButton;
    [SerializeField] public Button cancelUpdateButton;
    [SerializeField] public TMP_Dropdown createdItemsDropdown; // items created on this account
    [Space]
    [SerializeField] public TMP_InputField itemTitleInput; // author selected title of the save to be shown in steam
    [SerializeField] public TMP_InputField itemDescriptionInput; // author selected discription of the save
    [SerializeField] public Toggle historicalTag; // tag in steam
    [SerializeField] public Toggle altHistoryTag; // tag in steam
    [SerializeField] public Toggle fantasyTag; // tag in steam
    [SerializeField] public Toggle modernDayTag; // tag in steam
    [SerializeField] public Button publishButton;
    [SerializeField] public Button rulesButton;
    [SerializeField] public Button cancelButton;

    /// <summary>
    /// Paired with OnDisable so the steam manager's event only rebuilds the dropdown while this
    /// panel is enabled; adding the handler twice without removing it would run the rebuild twice
    /// per event.
    /// </summary>
    public void OnEnable()
    {
        Main.instance.steamManager.onWorkshopItemsRecieved += BuildCreatedItemsListOptions;
    }

    public void OnDisable()
    {
        Main.instance.steamManager.onWorkshopItemsRecieved -= BuildCreatedItemsListOptions;
    }


    /// <summary>
    /// whether to show the updating screen with the preset workshop options
    /// </summary>
    /// <param name="isUpdating"></param>
    public void UpdateToggle(bool isUpdating)
    {
        // The update layout and the publish layout are exact opposites: the title and description
        // inputs and the publish button show only when not updating, and the dropdown and the
        // update and cancel buttons show only when updating.
        itemTitleInput.gameObject.SetActive(!isUpdating);
        itemDescriptionInput.gameObject.SetActive(!isUpdating);
        createdItemsDropdown.gameObject.SetActive(isUpdating);
        updateButton.gameObject.SetActive(isUpdating);
        cancelUpdateButton.gameObject.SetActive(isUpdating);
        publishButton.gameObject.SetActive(!isUpdating);

    }

    /// <summary>
    /// When a steam query is completed, this creates all the workshop options for the author to choose between
    /// </summary>
    /// <param name="publishedItems"></param>
    public void BuildCreatedItemsListOptions(List<SteamUGCDetails_t> publishedItems)
    {
        // Option 0 is always a placeholder, either the "create new" entry or an empty one, so
        // dropdown index i (for i of 1 or more) matches listedItems[i - 1].
        List<TMP_Dropdown.OptionData> options = new List<TMP_Dropdown.OptionData>();
        // The null-conditional lets a missing currentlyLoadedData count as "no game to save"
        // instead of throwing.
        bool isAGameToSave = !string.IsNullOrEmpty(Main.instance.dataLibrary.currentlyLoadedData?.name);
        string fileName = "";
        if (isAGameToSave)
        {
            // get name of file
            if (Main.instance.dataLibrary.currentlyLoadedData.workshopID != 0)
            {
                // List.Find returns a default entry when no account item has this ID, and in that
                // case the file name comes out without a title.
                var currentItem = Main.instance.steamManager.userAccountWorkshopItems.Find(item => item.m_nPublishedFileId.m_PublishedFileId == Main.instance.dataLibrary.currentlyLoadedData.workshopID);
                fileName = currentItem.m_rgchTitle;
            }
            else
            {
                fileName = Main.instance.dataLibrary.currentlyLoadedData.name;
            }
            options.Add(new TMP_Dropdown.OptionData("Create New Workshop Item: " + fileName, null));
        }
        else
        {
            options.Add(new TMP_Dropdown.OptionData("", null));
        }

        // Returns an item's title; the skip test below uses it to compare items against the
        // current file name.
        Func<SteamUGCDetails_t, string> selector = (SteamUGCDetails_t item) =>
        {
            string itemText = item.m_rgchTitle;
            return itemText;
        };

        // The item of the current file is already offered as the first option
        var listedItems = new List<SteamUGCDetails_t>();
        for (var i = 0; i < publishedItems.Count; i++)
        {
            // Items are matched by title, so every item titled like the loaded file is dropped.
            // Example: file "Europe" with account items "Europe" and "Asia" gives the options
            // "Create New Workshop Item: Europe" and "UPDATE: Asia", and listedItems holds only
            // "Asia".
            if (isAGameToSave && fileName == selector(publishedItems[i])) continue;

            // listedItems grows in step with options, which keeps the offset of one that the
            // selection listener relies on.
            listedItems.Add(publishedItems[i]);
            options.Add(new TMP_Dropdown.OptionData(
                string.Concat("UPDATE: ", publishedItems[i].m_rgchTitle)
            ));
            
        }
        // Need to set the options the first time as `DataShowcase.OnEnable()` may not be called the first frame this GameObject is active
        createdItemsDropdown.ClearOptions();
        // ClearOptions runs first because this method runs again on every row selection and on
        // every items event; without it, the options would be appended again each time.
        createdItemsDropdown.AddOptions(options);

        // Automatically register any change of selection to this currently selected item
        createdItemsDropdown.onValueChanged.RemoveAllListeners();
        // Old listeners are removed so that only the closure over the newest listedItems runs; an
        // earlier closure could index a list that no longer matches the options.
        createdItemsDropdown.onValueChanged.AddListener(delegate
        {
            // Choosing the placeholder leaves whatever is typed in the title and description
            // fields. Example: value 2 copies the title and description of listedItems[1].
            if (createdItemsDropdown.value == 0)
            {
                // do nothing
            }
            else
            {
                itemTitleInput.text = listedItems[createdItemsDropdown.value - 1].m_rgchTitle;
                itemDescriptionInput.text = listedItems[createdItemsDropdown.value - 1].m_rgchDescription;
            }
        });

    }
    /// <summary>
    /// Updates the right half of the menu with the inputted scenario/game data
    /// </summary>
    /// <param name="dataCollection"></param>
    /// <exception cref="ArgumentOutOfRangeException"></exception>
    public void UpdateViewWithGameData(DataCollection dataCollection)
    {
        // Without a ListingPage parent the panel behaves as a Maps list.
        var listingPage = GetComponentInParent<ListingPage>();
        var listType = listingPage != null ? listingPage.listType : ListingPage.ListType.Maps;

        // -- Default look
        showcaseScenarioData.SetActive(false);
        // The panel is shown and the scenario data block and rules button hidden before anything
        // else, so a call that throws in the switches below still leaves the panel visible.
        showcasePage.SetActive(true);
        rulesButton.gameObject.SetActive(false);

        // Any scenario type outside the five cases throws here, before the name, info text and
        // buttons are refreshed, so they keep the previous entry's contents.
        switch (dataCollection.type)
        {
            case ScenarioManager.ScenarioType.Fantasy:
                mapIcon.sprite = mapSprites[1];
                break;
            case ScenarioManager.ScenarioType.Historical:
                mapIcon.sprite = mapSprites[0];
                break;
            case ScenarioManager.ScenarioType.Alt_History:
                mapIcon.sprite = mapSprites[0];
                break;
            case ScenarioManager.ScenarioType.Modern:
                mapIcon.sprite = mapSprites[0];
                break;
            case ScenarioManager.ScenarioType.Custom:
                mapIcon.sprite = mapSprites[3];
                break;
            default:
                throw new ArgumentOutOfRangeException();
        }

        // A size outside the five listed cases also throws ArgumentOutOfRangeException at this
        // point.
        switch (dataCollection.size)
        {
            case DataCollection.MapSize.Tiny:
                mapIcon.sprite = mapSprites[4];
                break;
            case DataCollection.MapSize.Small:
                mapIcon.sprite = mapSprites[2];
                break;
            case DataCollection.MapSize.Medium:
                mapIcon.sprite = mapSprites[1];
                break;
            case DataCollection.MapSize.Large:
                mapIcon.sprite = mapSprites[0];
                break;
            case DataCollection.MapSize.Giant:
                mapIcon.sprite = mapSprites[5];
                break;
            default:
                throw new ArgumentOutOfRangeException();
        }

        // Collections without a thumbnail show the fallback sprite at index 6.
        if (dataCollection.mapThumbnail != null)
        {
            previewImage.sprite = dataCollection.mapThumbnail;
        }
        else
        {
            previewImage.sprite = mapSprites[6];
        }

        showcaseName.text = dataCollection.gameName;
        showcaseInfo.text = GetInfo(dataCollection);
        // Every call adds new listeners, so the old ones are cleared first; otherwise one click
        // would run the handlers of every entry shown before.
        playButton.onClick.RemoveAllListeners();
        deleteButton.onClick.RemoveAllListeners();
        infoButton.onClick.RemoveAllListeners();
        editButton.onClick.RemoveAllListeners();
        openWorkshopPageButton.onClick.RemoveAllListeners();

        // SAVES

        // update all based off selected save item.
        if (listType == ListingPage.ListType.Saves)
        {
            // show diplomacy
            if (File.Exists(dataCollection.file + "_strategy"))
            {
                // The diplomacy presets live in a sibling file named after the entry plus
                // "_strategy". A file that exists but fails to load is logged and hides the preset
                // toggles instead of stopping the update.
                DataContainer_Diplomacy diploData = null;
                try
                {
                    diploData = ES3.Load<DataContainer_Diplomacy>("data", dataCollection.file + "_strategy");
                }
                catch (Exception e)
                {
                    Debug.Log(e);
                }

                if (diploData != null)
                {
                    presetDiplomacy.SetActive(true);
                    presetDiplomacyAlliances.isOn = diploData.alliances;
                    presetDiplomacyPuppets.isOn = diploData.puppetStates;
                    presetDiplomacyWars.isOn = diploData.wars;
                }
                else
                {
                    presetDiplomacy.SetActive(false);
                }
            }
            else
            {
                presetDiplomacy.SetActive(false);
            }
        }
        
        
        // Scenario lists never get the subscription status line or the workshop page button, even
        // for entries with a workshop ID.
        if (dataCollection.workshopID != 0 && listType != ListingPage.ListType.Scenarios)
        {
            string ItemSubscriptionStatusView = "";
            
            var publishedFileId = new PublishedFileId_t(dataCollection.workshopID);
            var UserWorkshopItem = Main.instance.steamManager.userAccountWorkshopItems.Find(item => item.m_nPublishedFileId == publishedFileId);
            // The match is tested against PublishedFileId_t.Invalid to tell a real hit from the
            // default entry that Find returns.
            if (UserWorkshopItem.m_nPublishedFileId != PublishedFileId_t.Invalid)
            {
                // item is new
                ItemSubscriptionStatusView = "NEW VERSION! ";
            }
            // A hit in the temporary workshop list gives the same status as a hit in the account
            // list.
            var TempUserWorkshopItem = Main.instance.steamManager.temporaryWorkshopItems.Find(item => item.m_nPublishedFileId == publishedFileId);
            if (TempUserWorkshopItem.m_nPublishedFileId != PublishedFileId_t.Invalid)
            {
                // item is new
                ItemSubscriptionStatusView = "NEW VERSION! ";
            }
            // Example results: no hit in either list gives "Loaded from Steam; Not yet
            // subscribed."; a hit with loadOrder 9999 gives "NEW VERSION! Not active."; a hit with
            // loadOrder 3 gives "NEW VERSION! Active. Load order: 3".
            if (ItemSubscriptionStatusView == "")
            {
                ItemSubscriptionStatusView = "Loaded from Steam; Not yet subscribed.";
            }
            else if (dataCollection.loadOrder == 9999)
            {
                ItemSubscriptionStatusView += "Not active.";
            }
            else
            {
                ItemSubscriptionStatusView += "Active. Load order: " + dataCollection.loadOrder;
            }
            
            // Appended to the info text built by GetInfo, so this status always comes after the
            // description and the mods.
            showcaseInfo.text += "\n\n<b>" + ItemSubscriptionStatusView + "</b>";

            // if workshop item, turn on open workshop button
            openWorkshopPageButton.gameObject.SetActive(true);
            openWorkshopPageButton.onClick.AddListener(Main.instance.steamManager.OpenWorkshopPage);
            // The question marks stay in place for any visibility value outside the three handled
            // cases.
            string visibilityString = "?????";
            switch(dataCollection.Visibility) {
                case DataCollection.VisibilityTypes.Public:
                    visibilityString = "Public";
                    break;
                case DataCollection.VisibilityTypes.Unlisted:
                    visibilityString = "Unlisted";
                    break;
                case DataCollection.VisibilityTypes.FriendsOnly:
                    visibilityString = "Friends Only";
                    break;
            }
            showcaseInfo.text += "\nVisibility: " + visibilityString;
        }
        else openWorkshopPageButton.gameObject.SetActive(false);

        if (listType == ListingPage.ListType.Scenarios)
        {
            // A scenario's play click stores its scenarioData, not its gameData, as the loaded
            // data before switching to the loading screen.
            playButton.onClick.AddListener(delegate
            {
                // Attach only one ScenarioData asset to the 'LoadGameManager' within the GameData.
                // This refers to the Scenario to load when they click the 'Play Game' button
                Main.instance.dataLibrary.loadedData = dataCollection.scenarioData;
                Main.instance.dataLibrary.currentlyLoadedData = dataCollection;

                GameManager.sceneToLoad = "SampleScene";
                SceneManager.LoadScene("Game_LoadingScreen");
            });
        }
        else
        {
            // Attach only one save to the 'LoadGameManager' within the scene.
            // This refers to the save to load when they click the 'Play Game' button
            playButton.onClick.AddListener(() => PlayButtonLock.Lock(0.69f, playButtonLock));
            
            // Workshop saves set the steam save file and a fresh DataContainer_ViewCustomMap while
            // the entry is displayed, not on click. Their diplomacy presets are read again by key
            // presence, and this result replaces the one set above.
            if (dataCollection.workshopID != 0)
            {
                Main.instance.steamManager.steamLoadedSaveFile = dataCollection.file;
                Main.instance.dataLibrary.loadedDataContainer = new DataContainer_ViewCustomMap();
                DataContainer_Diplomacy diploData = ES3.KeyExists("data", dataCollection.file + "_strategy") ? ES3.Load<DataContainer_Diplomacy>("data", dataCollection.file + "_strategy") : null;
                if (diploData != null)
                {
                    presetDiplomacy.SetActive(true);
                    presetDiplomacyAlliances.isOn = diploData.alliances;
                    presetDiplomacyPuppets.isOn = diploData.puppetStates;
                    presetDiplomacyWars.isOn = diploData.wars;
                }
                else
                {
                    presetDiplomacy.SetActive(false);
                }
            }
            
            // This listener was added after the lock listener above, and runtime listeners run in
            // the order added, so the button is locked before the scene load starts.
            playButton.onClick.AddListener(delegate
            {
                // - Fill in the save info in the back
                Main.instance.dataLibrary.loadedData = dataCollection.gameData;
                if (dataCollection.workshopID != 0)
                {
                    // The name is rebuilt from file on every click, so repeated clicks give the
                    // same value. Example: file "abc" becomes name "steam_abc".
                    dataCollection.name = "steam_" + dataCollection.file;
                }
                Main.instance.dataLibrary.source = dataCollection.source;
                
                Main.instance.dataLibrary.currentlyLoadedData = dataCollection;
                GameManager.gameOver = false;
                GameManager.sceneToLoad = "SampleScene";
                SceneManager.LoadScene("Game_LoadingScreen");
                // SceneManager.LoadScene finishes the switch only later in the frame, so this
                // assignment still runs before the menu is unloaded.
                GameManager.isPlaying = false;
            });
        }


        // This runs when a scenario is displayed, not when it is played. It replaces the shared
        // current data whenever the current data holds a workshop ID.
        if (listType == ListingPage.ListType.Scenarios)
        {
            // If the User is playing a scenario and they collapse it and pick a save from the saves menu,
            // then pick an editable scenario, we neeed to clear that new selected scenario's data
            if (Main.instance.dataLibrary.currentlyLoadedData?.workshopID > 0)
            {
                // Clone all tile details
                var tempCurrentTileDictionary = dataCollection.scenarioData?.DeepCopy();
                // Used to edit this Steam scenario after the game has started
                Main.instance.dataLibrary.currentlyLoadedData = dataCollection.Copy();
                // The copy's ID is set to 0, so later scenario selections skip this branch until a
                // workshop item is loaded again. Example: "Europe 1900" is renamed "Europe 1900
                // (Community Modified)".
                Main.instance.dataLibrary.currentlyLoadedData.workshopID = 0;
                Main.instance.dataLibrary.currentlyLoadedData.gameName += " (Community Modified)";
                Main.instance.dataLibrary.loadedData = tempCurrentTileDictionary;
            }
        }


        // The delete click goes to the owning page's DeleteItem, which each listing subclass
        // overrides.
        deleteButton.onClick.AddListener(delegate
        {
            listingPage.DeleteItem();
        });

        // The info popup uses saveTitle and saveDescription, which may differ from the gameName
        // shown in the panel header.
        infoButton.onClick.AddListener(delegate
        {
            Main.instance.NewPopup(PopupManager.PopUpTypes.Notification, "Map Name: " + dataCollection.saveTitle, dataCollection.saveDescription);
        });

        // 'editButton' can only be seen on singleplayer maps the local user created 
        editButton.gameObject.SetActive(false);
        
        // ListingPage.DisplayRow calls this method first and only afterwards shows the edit button
        // again for Maps lists, so that calling order keeps the button visible there. The listener
        // added here only applies the same short lock as play.
        editButton.onClick.AddListener(() => PlayButtonLock.Lock(0.69f, playButtonLock));
    }

    /// <summary>
    /// Generates the showcase info text box
    /// </summary>
    /// <param name="data"></param>
    /// <returns></returns>
    public string GetInfo(DataCollection data)
    {
        // Example: 12 nations, 40 cities, description "D" and mods "A" and "B" produce the nations
        // line, the cities line, a blank line, "D", then "\n\n MODS: \n" followed by "\nA\nB".
        string nations = "<b>Nations: </b>" + data.AmountNations;
        string citites = "\n<b>Cities: </b>" + "???";

        if (data.coordinatedCities != null) citites = "\n<b>Cities: </b>" + data.coordinatedCities.Count;

        string requiredMods = "";
        // The mods section is left out entirely when the list is empty.
        if (data.requiredMods.Count > 0)
        {
            foreach (var m in data.requiredMods)
            {
                requiredMods = requiredMods + "\n" + m;
            }

            requiredMods = "\n\n MODS: \n" + requiredMods;
        }
        else
        {
            requiredMods = "";
        }

        // The cities line falls back to "???" when coordinatedCities is null.
        string totalInfo = nations + citites + "\n\n" + data.saveDescription + requiredMods;
        return totalInfo;
    }

    /// <summary>
    /// Shows a popup with the rules of the current scenario and its required mods
    /// </summary>
    public void ShowRules()
    {
        // RULE EXPLAINING POPUP TEXT GENERATION
        var nameAndIcons = "";
        // The title, type and creator block is built only when the ES3 key "key" exists in
        // "scenarioData"; otherwise a fixed styled header replaces it. The type name gets spaces
        // before its capitals, and the creator comes from SteamWorkshop.GetCreatedByUser with the
        // current workshop ID.
        if (ES3.KeyExists("key", "scenarioData"))
        {
            var scenarioData = Main.instance.dataLibrary.currentlyLoadedData;

            var title = "";
            if (scenarioData.saveTitle != "") title = scenarioData.saveTitle;

            nameAndIcons = "<indent=10%>"
                + "<size=140%> <b>" + title + "</size></b>"
                + "<size=70%> <style=neutralTitle>| " + scenarioData.type.ToString().AddSpacesBeforeUpperCase() + "</></size>"
                + "\n<size=90%>~ " + SteamWorkshop.GetCreatedByUser(scenarioData.workshopID) + " ~</size>"
                + "\n<size=130%><space=18%><sprite name=flag> <sprite name=globe> <sprite name=citymap></size>";
        }
        else nameAndIcons = "<size=140%><font=\"Minecraft Ten Font SDF\"><color=#ac464f>S<color=#9e4757>Y<color=#9e4858>N<color=#924a59>T<color=#93415d>A<color=#8c485f>X<color=#874a61>T<color=#844963>E<color=#82496a>R</color></font></size>";

        var modsString = "";
        // A null current data falls back to an empty list, so the popup then has no mods section.
        var mods = Main.instance.dataLibrary.currentlyLoadedData?.requiredMods ?? new List<string>();
        if (mods.Count > 0)
        {
            modsString = "\n\n" + "<size=105%><b>Required mods:</b></size>";
            foreach (string m in mods)
            {
                // Add the mod name to the file name
                modsString += "\n<indent=5%><style=neutralHeader><b>" + m + "</></style>";
            }
        }

        // The missions, edicts and diplomatic relations sections are fixed lists; each entry goes
        // on its own indented line under its heading.
        var missionString = "\n\n" + "<size=105%><b>MISSIONS:</b></size>";
        var missions = new List<String>();
        missions.Add("<style=positive> Build a Bar</>");
        missions.Add("<style=positive> Impact the ideological zeitgeist.</>");
        missions.Add("<style=positive> Refuse to be sent to the gulag.</>");
        foreach (var mission in missions) missionString += "\n       <indent=5%>" + mission;

        var edictString = "\n\n" + "<size=105%><b>EDICT:</b></size>";
        var edicts = new List<String>();
        edicts.Add("<style=negative> 500% Tar Subsidy Offical</></size>");
        edicts.Add("<style=negative> No Edicts.</>");
        edicts.Add("<style=negative> Do not empty the clip.</>");
        foreach (var edict in edicts) edictString += "\n       <indent=5%>" + edict;
        
        var diplomaticRelationString = "\n\n" + "<size=105%><b>DIPLOMATIC RELATIONS:</b></size>";
        var diplomaticRelations = new List<String>();
        diplomaticRelations.Add("<style=negative><sprite name=wars> The global two party system: <u><color=#006aff> Centrism</color></u> VS <u><color=#973c2f>Extremism</color></u></> <sprite name=nation></size>");
        diplomaticRelations.Add("<style=neutral>Bear nations</size>");
        foreach (var diploRelation in diplomaticRelations)diplomaticRelationString += "\n       <indent=5%>" + diploRelation;
        
        // The popup body is a fixed paragraph followed by the mods, missions, edicts and relations
        // sections, in that order.
        Main.instance.NewPopup(PopupManager.PopUpTypes.Notification, nameAndIcons, 
            "They are anti-Tea <style=negative>totalitarian</>. Immediately accept a <style=negative>delayed</> <style=negative>doubling</> in scope and then along"
            + "with your boss's much younger <style=warning>girlfriend</>, commit to producing an <style=warning>inspirational</> project which unexpectedly ups the "
            + "ante on your <color=#871212>time</><color=#55130e>commitment</>." 
            + modsString
            + missionString
            + edictString
            + diplomaticRelationString);
    }

    /// <summary>
    /// Hides the showcase page
    /// </summary>
    public void OpenWorkshopView()
    {
        // Only the showcase page is hidden; the two workshop pages keep their current state.
        showcasePage.SetActive(false);
    }

    /// <summary>
    /// Toggles between the listing page and the publishing workshop page
    /// </summary>
    /// <param name="workshopPageOn"></param>
    public void SetWorkshopPageOn(bool workshopPageOn)
    {
        // The two workshop pages are never shown together: one is active exactly when the other is
        // not.
        workshopShowcasePage.SetActive(!workshopPageOn);
        workshopPublishPage.SetActive(workshopPageOn);
    }

    public void DisableButtons()
    {
        // UpdateViewWithGameData never shows play, delete or info again; it only shows the
        // workshop page button for workshop entries, so after this call those three stay hidden on
        // later selections.
        playButton.gameObject.SetActive(false);
        deleteButton.gameObject.SetActive(false);
        infoButton.gameObject.SetActive(false);
        editButton.gameObject.SetActive(false);
        openWorkshopPageButton.gameObject.SetActive(false);
    }
}
