/*
 * Wraps the Steamworks UGC calls for the game's Workshop content. Queries for the account's
 * published and subscribed items complete asynchronously into publishedWorkshopItems and
 * subscribedWorkshopItems. A new item flows CreateItem, OnCreateItem, SubmitToWorkshop and then
 * OnSubmitItem. OnCreateItem opens the shared itemUpdateHandle and prepares tags and preview on
 * the shared itemToSubmit; SubmitToWorkshop sets the fields and submits; OnSubmitItem reports the
 * outcome and reloads the published list. Updates to an existing item start directly at
 * SubmitToWorkshop with update set to true. Progress goes through SetStatusMessage, which stores,
 * logs and displays it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Steamworks;
using UnityEngine;
using Newtonsoft.Json;

public static class SteamWorkshop
{
    /// <summary>
    /// Starts with an empty delegate, so Invoke needs no null check even when nobody has
    /// subscribed.
    /// </summary>
    public static event Action<List<SteamUGCDetails_t>> createdItemsListUpdated = delegate { };
    // Workshop tags
    public const string TAG_M_HISTORICAL = "Maps - Historical";
    public const string TAG_M_ALT_HISTORY = "Maps - Alternative History";
    public const string TAG_M_FANTASY = "Maps - Fantasy";
    public const string TAG_M_MODERN = "Maps - Modern Day";

    public const string TAG_S_HISTORICAL = "Scenarios - Historical";
    public const string TAG_S_ALT_HISTORY = "Scenarios - Alternative History";
    public const string TAG_S_FANTASY = "Scenarios - Fantasy";
    public const string TAG_S_MODERN = "Scenarios - Modern Day";

    public const string TAG_F_FLAGPACKS = "Flag Packs";

    /// <summary>
    /// A single instance is shared by every create. itemSubmittedResult is built with OnSubmitItem,
    /// so each submit set on it reports there, including those from UpdateTags.
    /// </summary>
    public static Steamworks.CallResult<CreateItemResult_t> itemCreatedResult = new Steamworks.CallResult<CreateItemResult_t>();
    public static Steamworks.CallResult<SubmitItemUpdateResult_t> itemSubmittedResult = new Steamworks.CallResult<SubmitItemUpdateResult_t>(OnSubmitItem);
    public static Steamworks.CallResult<SteamUGCQueryCompleted_t> loadCreatedItemsResult = new Steamworks.CallResult<SteamUGCQueryCompleted_t>();
    public static Steamworks.CallResult<SteamUGCQueryCompleted_t> metadataLoadResult = new Steamworks.CallResult<SteamUGCQueryCompleted_t>();

    /// <summary>
    /// Shared between calls. OnCreateItem opens it for a new item, and SubmitToWorkshop opens a
    /// fresh one only for updates, so a non-update submit relies on OnCreateItem having run first.
    /// </summary>
    public static UGCUpdateHandle_t itemUpdateHandle;

    /// <summary>
    /// Asks for this account's published items of this app, sorted by title, first page only; the
    /// result arrives in OnQueryCompleted.
    /// </summary>
    public static void LoadCreatedItems()
    {
        UGCQueryHandle_t handle = SteamUGC.CreateQueryUserUGCRequest(SteamUser.GetSteamID().GetAccountID(), EUserUGCList.k_EUserUGCList_Published, EUGCMatchingUGCType.k_EUGCMatchingUGCType_All, EUserUGCListSortOrder.k_EUserUGCListSortOrder_TitleAsc, SteamUtils.GetAppID(), SteamUtils.GetAppID(), 1);
        SteamAPICall_t call = SteamUGC.SendQueryUGCRequest(handle);
        // Create makes a fresh CallResult for each query, so overlapping queries each get their
        // own callback.
        Steamworks.CallResult<SteamUGCQueryCompleted_t>.Create(OnQueryCompleted).Set(call);
    }

    public static void OnQueryCompleted(SteamUGCQueryCompleted_t pCallback, bool bIOFailure)
    {

        // The list is replaced before the result is checked. On failure it stays empty and no
        // event fires. On success, every result that can be read is copied, the query handle is
        // released and createdItemsListUpdated is raised.
        publishedWorkshopItems = new List<SteamUGCDetails_t>();
        // May fail if user is not logged on, has not accepted latest Steam Subscriber Agreement, or must verify age
        Debug.Log(pCallback.m_eResult);
        if (pCallback.m_eResult == EResult.k_EResultOK)
        {
            for (uint i = 0; i < pCallback.m_unNumResultsReturned; i++)
            {
                SteamUGCDetails_t details;


                if (SteamUGC.GetQueryUGCResult(pCallback.m_handle, i, out details))
                {
                    publishedWorkshopItems.Add(details);
                }
            }
            SteamUGC.ReleaseQueryUGCRequest(pCallback.m_handle);
            createdItemsListUpdated.Invoke(publishedWorkshopItems);
        }
    }

    /// <summary>
    /// Queries only this item's details but reuses OnQueryCompleted, so the result replaces the
    /// whole published list. For example, afterwards publishedWorkshopItems holds at most this one
    /// item.
    /// </summary>
    public static void UpdateWorkshopItem(PublishedFileId_t itemId)
    {
        UGCQueryHandle_t handle = SteamUGC.CreateQueryUGCDetailsRequest(new PublishedFileId_t[1] { itemId }, 1);
        SteamAPICall_t call = SteamUGC.SendQueryUGCRequest(handle);
        Steamworks.CallResult<SteamUGCQueryCompleted_t>.Create(OnQueryCompleted).Set(call);
    }

    /// <summary>
    /// The item being created. CreateItem sets it, and OnCreateItem reads and edits it (tags and
    /// preview path).
    /// </summary>
    public static WorkshopItemContent itemToSubmit;
    public static void SubmitToWorkshop(WorkshopItemContent item, bool update, int itemIndex)
    {
        // Returns before any handle is touched when the item is refused.
        if (!HasRequiredFiles(item)) return;

        // For updates, opens a handle on item.itemId. Otherwise it reuses the handle that
        // OnCreateItem opened for the new item.
        if (update)
        {
            Debug.Log(itemUpdateHandle);
            itemUpdateHandle = SteamUGC.StartItemUpdate(SteamUtils.GetAppID(), item.itemId);
        }
        SteamUGC.SetItemTitle(itemUpdateHandle, item.itemTitle);
        SteamUGC.SetItemDescription(itemUpdateHandle, item.itemDescription);
        // A null folder or preview is simply not set on the handle.
        if (item.itemContentFolder != null) SteamUGC.SetItemContent(itemUpdateHandle, item.itemContentFolder);
        if (item.itemPreviewFile != null) SteamUGC.SetItemPreview(itemUpdateHandle, item.itemPreviewFile);

        // Updates keep the item's current visibility and tags; only new items have visibility and
        // tags set here. Both paths report through itemSubmittedResult to OnSubmitItem.
        if (update)
        {
            Debug.Log("Updating " + item.itemTitle);
            SteamAPICall_t call = SteamUGC.SubmitItemUpdate(itemUpdateHandle, null);
            SetStatusMessage("Uploading...");
            itemSubmittedResult.Set(call);
        }
        else
        {
            Debug.Log("Submitting " + item.itemTitle);
            SteamUGC.SetItemVisibility(itemUpdateHandle, item.visibility);
            SteamUGC.SetItemTags(itemUpdateHandle, item.itemTags);
            SteamAPICall_t call = SteamUGC.SubmitItemUpdate(itemUpdateHandle, null);
            SetStatusMessage("Uploading...");
            itemSubmittedResult.Set(call);
        }
    }

    public static bool HasRequiredFiles(WorkshopItemContent item)
    {
        return true;
    }

    /// <summary>
    /// On a successful create, opens the update handle for the new id and prepares itemToSubmit's
    /// tags and preview file. On failure nothing happens here; CreateItem reports it.
    /// </summary>
    public static void OnCreateItem(CreateItemResult_t pCallback, bool bIOFailure)
    {
        if (pCallback.m_eResult == EResult.k_EResultOK)
        {
            itemUpdateHandle = SteamUGC.StartItemUpdate(SteamUtils.GetAppID(), pCallback.m_nPublishedFileId);
            Debug.Log("Submit data: " + itemUpdateHandle);
            #region Additional Tags

            // The tags are the type (Map or Scenario), the current year when dateCreated is not
            // negative, "No Ascendants" when set, the mode (Region for mapMode 1, World
            // otherwise), then the item's own tags. The three area markers, matched
            // case-insensitively, are taken out of the item's tags. For example, a map with tags
            // {"Starting Area","Coast"} and mapMode 0 gets Map, World Mode, Coast, Starting Area
            // yes, Unclaimed Area no and Claimed Area no.
            List<string> stringList = new List<string>();
            // Always
            if (itemToSubmit.type == WorkshopContentType.Map)
                stringList.Add("Map");
            else
                stringList.Add("Scenario");

            // Optional
            if (itemToSubmit.dateCreated >= 0)
                stringList.Add(DateTime.Now.Year + "");
            if (itemToSubmit.denyAscendantContent)
                stringList.Add("No Ascendants");
            if (itemToSubmit.mapMode == 1)
                stringList.Add("Region Mode");
            else
                stringList.Add("World Mode");

            bool hasStartingArea = false;
            bool hasUnclaimedArea = false;
            bool hasClaimedArea = false;
            foreach (string s in itemToSubmit.tags)
            {
                if (s.ToLower() == "starting area")
                {
                    hasStartingArea = true;
                    continue;
                }

                if (s.ToLower() == "unclaimed area")
                {
                    hasUnclaimedArea = true;
                    continue;
                }

                if (s.ToLower() == "claimed area")
                {
                    hasClaimedArea = true;
                    continue;
                }

                stringList.Add(s);
            }

            // Area tags are added only for maps that allow ascendant content; otherwise the
            // markers are simply dropped.
            if (itemToSubmit.type == WorkshopContentType.Map && !itemToSubmit.denyAscendantContent)
            {
                stringList.Add("Starting Area " + (hasStartingArea ? "yes" : "no"));
                stringList.Add("Unclaimed Area " + (hasUnclaimedArea ? "yes" : "no"));
                stringList.Add("Claimed Area " + (hasClaimedArea ? "yes" : "no"));
            }
            SetStatusMessage("Gathering information...");
            Debug.Log("What the shit");
            #endregion
            #region Thumbnail

            // First Check Thumbnail for Jpg Support
            if (Path.GetExtension(itemToSubmit.itemPreviewFile)
                .Contains(".png"))
            {
                Debug.Log("Texture Code ");
                Texture2D thumbnailTexture;

                {
                    // Resized previews go to a single temp_thumbnail file, which is deleted first.
                    // Previews within 512 are written under persistentDataPath, named after the
                    // item title.
                    byte[] bytes = System.IO.File.ReadAllBytes(itemToSubmit.itemPreviewFile);
                    thumbnailTexture = new Texture2D(4, 4);
                    thumbnailTexture.LoadImage(bytes);
                    if (thumbnailTexture.width > 512 ||
                        thumbnailTexture.height > 512) //resize to below max if set at 512px x 512px
                    {
                        Debug.Log(itemToSubmit.itemTitle + " thumbnail size too large: " + thumbnailTexture.width + "px x " +
                                  thumbnailTexture.height +
                                  "px > 512px x 512px. Resizing to Max Width\nSave Path: " + Application.persistentDataPath +
                                  "/temp_thumbnail.jpg");
                        thumbnailTexture = thumbnailTexture.ScaleImage(512, thumbnailTexture.height * 512 / thumbnailTexture.width);
                        File.Delete(Application.persistentDataPath +
                                    "/temp_thumbnail.jpg"); // remove temporary resized jpg elsewhere
                        byte[] bytesJPG = thumbnailTexture.EncodeToJPG();
                        File.WriteAllBytes(Application.persistentDataPath + "/temp_thumbnail.jpg", bytesJPG);
                        // itemPreviewFile now points at the written JPG, which SubmitToWorkshop
                        // passes to SetItemPreview.
                        itemToSubmit.itemPreviewFile = Application.persistentDataPath + "/temp_thumbnail.jpg";
                    }
                    else //or just convert it
                    {
                        byte[] bytesJPG = thumbnailTexture.EncodeToJPG();
                        File.WriteAllBytes(Application.persistentDataPath + "/" + itemToSubmit.itemTitle + "_thumbnail.jpg",
                            bytesJPG);
                        itemToSubmit.itemPreviewFile = Application.persistentDataPath + "/" + itemToSubmit.itemTitle + "_thumbnail.jpg";
                    }
                }
            }

            else
            {

                // Previews whose extension lacks .png land here, so each .png/.jpg choice below
                // resolves to .jpg and JPG bytes. The resize rule is the same as above.
                Texture2D thumbnailTexture;
                byte[] bytes = System.IO.File.ReadAllBytes(itemToSubmit.itemPreviewFile);
                thumbnailTexture = new Texture2D(4, 4);
                thumbnailTexture.LoadImage(bytes);
                string type = Path.GetExtension(itemToSubmit.itemPreviewFile);
                if (thumbnailTexture.width > 512 || thumbnailTexture.height > 512) //resize to below max if set at 512px x 512px
                {
                    Debug.Log(itemToSubmit.itemTitle + " thumbnail size too large: " + thumbnailTexture.width + "px x " + thumbnailTexture.height +
                   "px > 512px x 512px. Resizing to Max Width\nSave Path: " + Application.persistentDataPath +
                   "/temp_thumbnail" + (type.Contains(".png") ? ".png" : ".jpg"));
                    thumbnailTexture = thumbnailTexture.ScaleImage(512, thumbnailTexture.height * 512 / thumbnailTexture.width);
                    File.Delete(Application.persistentDataPath +
                                "/temp_thumbnail" + (type.Contains(".png") ? ".png" : ".jpg")); // remove temporary resized jpg elsewhere
                    byte[] bytesJPG = thumbnailTexture.EncodeToJPG();
                    byte[] bytesPNG = thumbnailTexture.EncodeToPNG();
                    File.WriteAllBytes(Application.persistentDataPath + "/temp_thumbnail" + (type.Contains(".png") ? ".png" : ".jpg"), type.Contains(".png") ? bytesPNG : bytesJPG);
                    itemToSubmit.itemPreviewFile = Application.persistentDataPath + "/temp_thumbnail" + (type.Contains(".png") ? ".png" : ".jpg");
                }
                else //or just convert it
                {
                    byte[] bytesJPG = thumbnailTexture.EncodeToJPG();
                    byte[] bytesPNG = thumbnailTexture.EncodeToPNG();
                    File.WriteAllBytes(Application.persistentDataPath + "/" + itemToSubmit.itemTitle + "_thumbnail" + (type.Contains(".png") ? ".png" : ".jpg"), type.Contains(".png") ? bytesPNG : bytesJPG);
                    itemToSubmit.itemPreviewFile = Application.persistentDataPath + "/" + itemToSubmit.itemTitle + "_thumbnail" + (type.Contains(".png") ? ".png" : ".jpg");
                }
            }
            #endregion
            // Ready: CreateItem submits this handle once, with the title, description, content and these tags (a flag pack keeps its own)
            if (itemToSubmit.type != WorkshopContentType.DefaultFlag) itemToSubmit.itemTags = stringList;
        }
    }

    /// <summary>
    /// Reports for both new and updated items, then reloads the published list whatever the result.
    /// </summary>
    public static void OnSubmitItem(SubmitItemUpdateResult_t pCallback, bool bIOFailure)
    {
        if (pCallback.m_eResult == EResult.k_EResultOK)
        {
            Debug.Log("Item Updated or Created");
            SetStatusMessage("Your submission is now being reviewed!");
        }
        else
        {
            Debug.LogWarning("Something went wrong when trying to submit an item! Result: " + pCallback.m_eResult);
            SetStatusMessage("Submission has failed!");
        }
        LoadCreatedItems();
    }

    /// <summary>
    /// Returns the path of each workshop collection that has a _metadata.txt file, found by
    /// replacing "Map.json" in its path. For example, .../123/Map.json is checked as
    /// .../123/_metadata.txt. Other data types give an empty list.
    /// </summary>
    public static List<string> GetDownloadedItemPaths(DataType dataType)
    {
        string metaPath;
        List<string> paths = new List<string>();

        switch (dataType)
        {
            case DataType.MAP:
                foreach (DataCollection map in MenuDataManager.Instance.workshopMaps.Values)
                {
                    metaPath = map.path.Replace("Map.json", "_metadata.txt");

                    if (File.Exists(metaPath)) paths.Add(map.path);
                }
                return paths;

            case DataType.SCENARIO:
                foreach (DataCollection scenario in MenuDataManager.Instance.workshopMaps.Values)
                {
                    metaPath = scenario.path.Replace("Map.json", "_metadata.txt");

                    if (File.Exists(metaPath)) paths.Add(scenario.path);
                }
                return paths;

            default:
                return paths;
        }
    }

    public static List<SteamUGCDetails_t> publishedWorkshopItems = new List<SteamUGCDetails_t>();
    public static List<SteamUGCDetails_t> subscribedWorkshopItems = new List<SteamUGCDetails_t>();

    private static Action<List<SteamUGCDetails_t>> onItemRequestComplete;

    /// <summary>
    /// Follows OnQueryCompleted for subscribed items: the list is reset first and filled only on
    /// OK, the handle is released, then onItemRequestComplete runs if it is set.
    /// </summary>
    public static void OnItemQueryCompleted(SteamUGCQueryCompleted_t pCallback, bool bIOFailure)
    {

        subscribedWorkshopItems = new List<SteamUGCDetails_t>();
        // May fail if user is not logged on, has not accepted latest Steam Subscriber Agreement, or must verify age
        Debug.Log(pCallback.m_eResult);
        if (pCallback.m_eResult == EResult.k_EResultOK)
        {
            for (uint i = 0; i < pCallback.m_unNumResultsReturned; i++)
            {
                SteamUGCDetails_t details;


                if (SteamUGC.GetQueryUGCResult(pCallback.m_handle, i, out details))
                {
                    subscribedWorkshopItems.Add(details);
                }
            }
            SteamUGC.ReleaseQueryUGCRequest(pCallback.m_handle);
            onItemRequestComplete?.Invoke(subscribedWorkshopItems);
        }
    }

    public static string GetCreatedByUser(ulong workshopItemId)
    {

        if (SteamAPI.IsSteamRunning())
        {
            SteamAPICall_t detailsCall = SteamUGC.RequestUGCDetails((PublishedFileId_t)workshopItemId, 333);
            SteamUGC.GetItemInstallInfo((PublishedFileId_t)workshopItemId, out ulong size, out string path, 256, out uint timeStamp);
            if (path != null)
            {
                Steamworks.CallResult<SteamUGCRequestUGCDetailsResult_t>.Create(delegate (SteamUGCRequestUGCDetailsResult_t result, bool ioFailure)
                {
                    try
                    {
                        if (ioFailure) { Debug.LogWarning("SteamWorkshop.getWorkshopItemCreator - request failed, avatar is NULL"); return; }

                        Debug.LogWarning(SteamFriends.GetSmallFriendAvatar(new CSteamID(result.m_details.m_ulSteamIDOwner)));
                    }
                    catch (Exception ex)
                    {
                        UnityEngine.Debug.LogException(ex);
                    }
                }).Set(detailsCall);
            }
        }
        return "";
    }

    /// <summary>
    /// Uses the last segment of the install path as the name, so a path ending in /Coast gives
    /// "Coast". Returns false with an empty name when Steam reports no install path.
    /// </summary>
    public static bool GetItemName(ulong workshopItemId, out string name)
    {
        SteamUGC.RequestUGCDetails((PublishedFileId_t)workshopItemId, 333);
        SteamUGC.GetItemInstallInfo((PublishedFileId_t)workshopItemId, out ulong size, out string path, 256, out uint timeStamp);
        Debug.Log($"Path- {path}");
        if (path != null)
        {
            name = Path.GetFileNameWithoutExtension(path);
            Debug.Log($"Path- {path} Found");
            return true;
        }
        else
        {
            Debug.Log($"Path- {path} Null");
        }
        name = "";
        return false;
    }

    /// <summary>
    /// Formats the install timestamp (Unix seconds, taken as UTC) as yyyy/MM/dd-HH:mm; for example,
    /// 0 gives 1970/01/01-00:00. An item that is not installed gives an empty string.
    /// </summary>
    public static string GetLastEdited(ulong workshopItemId)
    {
        bool installed = SteamUGC.GetItemInstallInfo((PublishedFileId_t)workshopItemId, out ulong size, out string path, 256, out uint timeStamp);

        if (installed)
            return DateTimeOffset.FromUnixTimeSeconds(timeStamp).UtcDateTime.ToString("yyyy/MM/dd-HH:mm");
        return "";
    }
    /// <summary>
    /// Returns the install folder path when the item is installed, or an empty string otherwise.
    /// </summary>
    public static string GetLongDescription(ulong workshopItemId)
    {
        bool installed = SteamUGC.GetItemInstallInfo((PublishedFileId_t)workshopItemId, out ulong size, out string path, 256, out uint timeStamp);

        if (installed)
            return path;
        return "";
    }

    // ---- What the menu's Workshop (SteamManager), the flag pack share (BeginUpload) and the status line ask of it ----

    /// <summary>The Workshop's last word to the player ("Uploading...", "Submission has failed!"), shown on the alert banner.</summary>
    public static string statusMessage;

    public static void SetStatusMessage(string message)
    {
        // The message is stored and logged even when no alert panel exists.
        statusMessage = message;
        Debug.Log("Workshop: " + message);
        if (ModalAlertPanel.Instance != null) ModalAlertPanel.Instance.Show("Steam Workshop", message, false);
    }

    /// <summary>Creates a new item for the content; once created, OnCreateItem readies it, its title, description, content, preview, visibility and tags are submitted, and the caller learns its id.</summary>
    public static void CreateItem(WorkshopItemContent item, Action<PublishedFileId_t> onCreated = null)
    {
        // Set before the call, because OnCreateItem reads itemToSubmit rather than the item
        // captured below.
        itemToSubmit = item;
        SetStatusMessage("Creating item...");
        SteamAPICall_t call = SteamUGC.CreateItem(SteamUtils.GetAppID(), EWorkshopFileType.k_EWorkshopFileTypeCommunity);
        itemCreatedResult.Set(call, delegate (CreateItemResult_t result, bool ioFailure)
        {
            // OnCreateItem runs first, so the handle, tags and preview are ready before
            // SubmitToWorkshop uses them. On failure the item is never submitted and onCreated is
            // not called.
            OnCreateItem(result, ioFailure);
            if (result.m_eResult != EResult.k_EResultOK)
            {
                SetStatusMessage("Submission has failed!");
                return;
            }
            item.itemId = result.m_nPublishedFileId;
            SubmitToWorkshop(item, false, 0);
            onCreated?.Invoke(item.itemId);
        });
    }

    /// <summary>
    /// Shares content made in the game (a flag pack): its file and preview go in an upload folder, the share modal
    /// lists the account's items, and its confirm creates a new item from the folder, or updates the item picked.
    /// </summary>
    public static void BeginUpload(string folderName, string content, Texture2D preview)
    {
        // For example, folderName "MyFlags" writes item.json and preview.png under
        // persistentDataPath/WorkshopUploads/MyFlags. The folders are created if needed, and
        // earlier files are overwritten.
        string upload = Path.Combine(Application.persistentDataPath, "WorkshopUploads", folderName);
        Directory.CreateDirectory(upload);
        File.WriteAllText(Path.Combine(upload, "item.json"), content);
        File.WriteAllBytes(Path.Combine(upload, "preview.png"), preview.EncodeToPNG());

        // Cleared so that the modal's confirm creates a new item, unless a published item is
        // picked (SelectedMod set) before the confirm.
        SteamManager.Instance.SelectedMod = null;
        ModalWorkshopShare.Instance.Show(folderName, delegate (WorkshopItemContent item, int itemIndex)
        {
            item.type = WorkshopContentType.DefaultFlag;
            item.itemContentFolder = upload;
            item.itemPreviewFile = Path.Combine(upload, "preview.png");
            item.itemTags = new List<string> { TAG_F_FLAGPACKS };
            if (SteamManager.Instance.SelectedMod == null)
            {
                CreateItem(item);
                return;
            }
            item.itemId = SteamManager.Instance.SelectedMod.details.m_nPublishedFileId;
            SubmitToWorkshop(item, true, itemIndex);
        });
        // Starts the published-items query; its result arrives later through
        // createdItemsListUpdated.
        LoadCreatedItems();
    }

    /// <summary>Lists the items this account is subscribed to (installed), into subscribedWorkshopItems.</summary>
    public static void LoadSubscribedItems()
    {
        // Same query as LoadCreatedItems, but for the Subscribed list, with OnItemQueryCompleted
        // receiving the result.
        UGCQueryHandle_t handle = SteamUGC.CreateQueryUserUGCRequest(SteamUser.GetSteamID().GetAccountID(), EUserUGCList.k_EUserUGCList_Subscribed, EUGCMatchingUGCType.k_EUGCMatchingUGCType_All, EUserUGCListSortOrder.k_EUserUGCListSortOrder_TitleAsc, SteamUtils.GetAppID(), SteamUtils.GetAppID(), 1);
        Steamworks.CallResult<SteamUGCQueryCompleted_t>.Create(OnItemQueryCompleted).Set(SteamUGC.SendQueryUGCRequest(handle));
    }

    /// <summary>Unsubscribes from the item (its content leaves the disk) and deletes it from the Workshop.</summary>
    public static void UnsubscribeAndDelete(PublishedFileId_t itemId)
    {
        // Both requests are sent without waiting for their results.
        SteamUGC.UnsubscribeItem(itemId);
        SteamUGC.DeleteItem(itemId);
    }

    /// <summary>Gives the item the tags of a comma-separated list.</summary>
    public static void UpdateTags(PublishedFileId_t itemId, string tags)
    {
        // For example, "Maps - Fantasy,Flag Packs" gives two tags; any space after a comma stays
        // part of the next tag. The result goes to OnSubmitItem, which also reloads the published
        // list.
        UGCUpdateHandle_t handle = SteamUGC.StartItemUpdate(SteamUtils.GetAppID(), itemId);
        SteamUGC.SetItemTags(handle, tags.Split(','));
        itemSubmittedResult.Set(SteamUGC.SubmitItemUpdate(handle, null));
    }

    /// <summary>Opens a web page in the Steam overlay.</summary>
    public static void OpenUrl(string url) => SteamFriends.ActivateGameOverlayToWebPage(url);
}
