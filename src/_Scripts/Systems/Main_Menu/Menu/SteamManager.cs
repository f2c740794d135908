using System;
using System.Collections.Generic;
using System.IO;
using Steamworks;
using TMPro;
using UnityEngine;

/// <summary>
/// The menu's Workshop (SteamManager.Instance, Main.instance.steamManager): each member forwards to
/// SteamWorkshop, which keeps the account's items and makes the calls.
/// </summary>
public class SteamManager
{
    public static readonly SteamManager Instance = new SteamManager();

    /// <summary>
    /// These are read from SteamWorkshop on each access.
    /// </summary>
    public List<SteamUGCDetails_t> userAccountWorkshopItems => SteamWorkshop.publishedWorkshopItems;
    public List<SteamUGCDetails_t> temporaryWorkshopItems => SteamWorkshop.subscribedWorkshopItems;

    /// <summary>The account's items, each time a query has listed them.</summary>
    public event Action<List<SteamUGCDetails_t>> onWorkshopItemsRecieved { add => SteamWorkshop.createdItemsListUpdated += value; remove => SteamWorkshop.createdItemsListUpdated -= value; }
    /// <summary>
    /// Both events hook the same SteamWorkshop event, so a handler added through one can be removed
    /// through the other.
    /// </summary>
    public event Action<List<SteamUGCDetails_t>> CreatedItemsLoaded { add => SteamWorkshop.createdItemsListUpdated += value; remove => SteamWorkshop.createdItemsListUpdated -= value; }

    /// <summary>The account's items as the share modal lists them, and the one picked there to be updated (none: a new item).</summary>
    public List<WorkshopMod> loadedMods => SteamWorkshop.publishedWorkshopItems.ConvertAll(details => new WorkshopMod { details = details });
    /// <summary>
    /// loadedMods builds new WorkshopMod objects on every read, so this is never the same object as
    /// an entry of a later read.
    /// </summary>
    public WorkshopMod SelectedMod;

    /// <summary>The file of the Workshop save the menu shows.</summary>
    public string steamLoadedSaveFile;

    public void StartLocalUserItemsQuery() => SteamWorkshop.LoadCreatedItems();
    public void StartSubscribedItemsQuery() => SteamWorkshop.LoadSubscribedItems();
    /// <summary>
    /// The plain id is wrapped as Steamworks' PublishedFileId_t.
    /// </summary>
    public void UnsubscribeFromAndDeleteWorkshopItem(ulong itemId) => SteamWorkshop.UnsubscribeAndDelete(new PublishedFileId_t(itemId));
    public void UnsubscribeFromAndDeleteWorkshopItem(DataCollection collection) => UnsubscribeFromAndDeleteWorkshopItem(collection.workshopID);
    public void UpdateTagsOnWorkshopItem(PublishedFileId_t itemId, string tags) => SteamWorkshop.UpdateTags(itemId, tags);
    public void OpenUrl(string url) => SteamWorkshop.OpenUrl(url);
    /// <summary>
    /// This opens the Workshop page of the running app, by the app ID Steam reports.
    /// </summary>
    public void OpenWorkshopPage() => SteamWorkshop.OpenUrl("https://steamcommunity.com/app/" + SteamUtils.GetAppID() + "/workshop/");
}

/// <summary>One of the account's Workshop items, as the share modal picks it.</summary>
public class WorkshopMod
{
    public SteamUGCDetails_t details;
}

/// <summary>
/// The menu's publisher (Main.instance.loadGameManager): a map or scenario becomes a Workshop item through
/// SteamWorkshop, its data file (as the game keeps it on disk) in an upload folder as content, its image as preview.
/// </summary>
public class LoadGameManager
{
    /// <summary>The picture the next item shows; the map's own image when none is set.</summary>
    public Texture2D workshopPreviewImage;

    /// <summary>
    /// Publishes the collection as a new item, or, when its Workshop button is set to update, updates its item.
    /// The collection then knows its item, the lists select it, and the page may publish again. The mods a
    /// scenario needs are the game's own (DataCollection.requiredMods), not Workshop items it could depend on.
    /// </summary>
    public void CreateWorkshopItem(string title, string description, DataCollection collection, List<string> mods = null)
    {
        // The folder is WorkshopUploads/<name>, so another upload of the same name writes over its
        // files.
        string upload = Path.Combine(Application.persistentDataPath, "WorkshopUploads", collection.name);
        // This does nothing when the folder already exists.
        Directory.CreateDirectory(upload);
        // Only the game data goes into the content folder, as <name>.json.
        File.WriteAllText(Path.Combine(upload, collection.name + ".json"), JsonUtility.ToJson(collection.gameData));
        // The preview goes beside the folder (WorkshopUploads/<name>.png), not in it, so it is not
        // part of the item's content.
        string preview = upload + ".png";
        // An image set for this upload takes precedence over the map's thumbnail.
        File.WriteAllBytes(preview, (workshopPreviewImage ?? collection.mapThumbnailBase).EncodeToPNG());
        // It is cleared so the next item does not reuse this picture.
        workshopPreviewImage = null;

        var item = new WorkshopItemContent
        {
            itemTitle = title,
            itemDescription = description,
            type = collection.isMap() ? WorkshopContentType.Map : WorkshopContentType.Scenario,
            itemContentFolder = upload,
            itemPreviewFile = preview,
            dateCreated = collection.unixDateCreated,
        };
        // An update needs both the Update button and a known item; an id of 0 falls through to
        // creating a new item.
        if (collection.buttonAttachment == ButtonAttachment.Update && collection.workshopID != 0)
        {
            item.itemId = new PublishedFileId_t(collection.workshopID);
            SteamWorkshop.SubmitToWorkshop(item, true, 0);
            // The id is already known here, while the create path gets its id through the
            // callback.
            Published(collection, item.itemId);
        }
        else SteamWorkshop.CreateItem(item, id => Published(collection, id));
        // This is reset on both paths, so the next press creates a new item unless the button is
        // set to Update again.
        collection.buttonAttachment = ButtonAttachment.Publish;
        // This lets the pages start the next upload.
        ModalManager.isLoading = false;
    }

    static void Published(DataCollection collection, PublishedFileId_t itemId)
    {
        collection.workshopID = itemId.m_PublishedFileId;
        collection.workshopState = WorkshopState.Published;
        // false keeps gameID, which the next line sets to this item.
        Main.instance.workshopState.SetState(WorkshopState.Published, false);
        Main.instance.workshopState.gameID = collection.workshopID;
    }
}

/// <summary>Where a map, save or scenario stands with the Workshop.</summary>
public enum WorkshopState { None, Published, Loaded }

/// <summary>What the Workshop page's button does with the chosen collection: publish it as a new item or update its item.</summary>
public enum ButtonAttachment { Publish, Update }

/// <summary>What the menu's Workshop page last did (Main.instance.workshopState), and with which item: the lists select its row.</summary>
public class WorkshopPageState
{
    public WorkshopState state;
    public ulong gameID;

    /// <summary>
    /// forgetItem clears gameID, so no row is picked out.
    /// </summary>
    public void SetState(WorkshopState newState, bool forgetItem)
    {
        state = newState;
        if (forgetItem) gameID = 0;
    }
}

/// <summary>The menu's pages as the Workshop lines reach them (Main.instance.menu): the map chosen on each.</summary>
public class MenuPages
{
    /// <summary>
    /// Each read searches the scene, inactive objects included, and makes a new ChosenMap. With no
    /// such page, it holds null.
    /// </summary>
    public ChosenMap newGame => new ChosenMap(UnityEngine.Object.FindObjectOfType<ListingPage_NewGame>(true));
    public ChosenMap scenarios => new ChosenMap(UnityEngine.Object.FindObjectOfType<ListingPage_Scenarios>(true));
}

/// <summary>The row chosen on a page: its map's size and type as the Workshop's tags name them.</summary>
public class ChosenMap
{
    readonly ListingPage page;

    public ChosenMap(ListingPage page) => this.page = page;

    /// <summary>
    /// This is read anew on each access, so it follows the page's current selection.
    /// </summary>
    DataCollection chosen => page.selectedRow.GetDataCollection();
    public string selectedMapSize => chosen.size.ToString();
    public string scenarioMapSize => selectedMapSize;
    /// <summary>
    /// Two types use the Workshop tags' wording, and every other type uses its enum name.
    /// </summary>
    public string selectedMapType => chosen.type switch
    {
        ScenarioManager.ScenarioType.Alt_History => "Alternative History",
        ScenarioManager.ScenarioType.Modern => "Modern (Empty)",
        var type => type.ToString(),
    };
    public TextMeshProUGUI mapType => page.showcase.mapType;
}
