// Stand-in for Steamworks.NET (Steamworks): the Workshop (SteamUGC), the user, the app and rich presence
// (SteamFriends), kept on this machine: no Steam client, no network. Items created get ids counting up from 1
// and are kept in Application.persistentDataPath/steam_workshop.json (the Workshop's own record); content
// submitted for an item is copied to persistentDataPath/workshop/<id> (installed); queries return those items;
// rich presence is kept in memory; a web page is only logged. Every call completes at once: a CallResult set on
// a call runs its callback then; an invalid call never completes, as in Steam.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using UnityEngine;

namespace Steamworks
{
    public enum EResult { k_EResultOK, k_EResultFail, k_EResultFileNotFound }
    public enum EUserUGCList { k_EUserUGCList_Published, k_EUserUGCList_Subscribed }
    public enum EUGCMatchingUGCType { k_EUGCMatchingUGCType_All }
    public enum EUserUGCListSortOrder { k_EUserUGCListSortOrder_TitleAsc }
    public enum EWorkshopFileType { k_EWorkshopFileTypeCommunity }
    /// <summary>Who sees an item: the kinds the game names (DataCollection.VisibilityTypes, in this order).</summary>
    public enum ERemoteStoragePublishedFileVisibility { k_ERemoteStoragePublishedFileVisibilityPublic, k_ERemoteStoragePublishedFileVisibilityUnlisted, k_ERemoteStoragePublishedFileVisibilityFriendsOnly }

    public struct AppId_t { public uint m_AppId; public AppId_t(uint value) => m_AppId = value; public override string ToString() => m_AppId.ToString(); }
    public struct AccountID_t { public uint m_AccountID; public AccountID_t(uint value) => m_AccountID = value; }

    public struct CSteamID
    {
        public ulong m_SteamID;
        public CSteamID(ulong id) => m_SteamID = id;
        public AccountID_t GetAccountID() => new AccountID_t((uint)(m_SteamID & 0xFFFFFFFF));
    }

    public struct PublishedFileId_t
    {
        public static readonly PublishedFileId_t Invalid = new PublishedFileId_t(0);
        public ulong m_PublishedFileId;
        public PublishedFileId_t(ulong value) => m_PublishedFileId = value;
        public static explicit operator PublishedFileId_t(ulong value) => new PublishedFileId_t(value);
        public static bool operator ==(PublishedFileId_t a, PublishedFileId_t b) => a.m_PublishedFileId == b.m_PublishedFileId;
        public static bool operator !=(PublishedFileId_t a, PublishedFileId_t b) => !(a == b);
        public override bool Equals(object other) => other is PublishedFileId_t id && id == this;
        public override int GetHashCode() => m_PublishedFileId.GetHashCode();
        public override string ToString() => m_PublishedFileId.ToString();
    }

    public struct UGCQueryHandle_t { public ulong m_UGCQueryHandle; public override string ToString() => m_UGCQueryHandle.ToString(); }
    public struct UGCUpdateHandle_t { public ulong m_UGCUpdateHandle; public override string ToString() => m_UGCUpdateHandle.ToString(); }
    public struct SteamAPICall_t { public static readonly SteamAPICall_t Invalid = default; public ulong m_SteamAPICall; }

    /// <summary>An item as a query gives it.</summary>
    public struct SteamUGCDetails_t
    {
        public PublishedFileId_t m_nPublishedFileId;
        public EResult m_eResult;
        public string m_rgchTitle;
        public string m_rgchDescription;
        public ulong m_ulSteamIDOwner;
        public uint m_rtimeUpdated;
        public ERemoteStoragePublishedFileVisibility m_eVisibility;
        public string m_rgchTags;
    }

    public struct SteamUGCQueryCompleted_t { public UGCQueryHandle_t m_handle; public EResult m_eResult; public uint m_unNumResultsReturned; }
    public struct CreateItemResult_t { public EResult m_eResult; public PublishedFileId_t m_nPublishedFileId; }
    public struct SubmitItemUpdateResult_t { public EResult m_eResult; public PublishedFileId_t m_nPublishedFileId; }
    public struct SteamUGCRequestUGCDetailsResult_t { public SteamUGCDetails_t m_details; }
    public struct RemoteStorageUnsubscribePublishedFileResult_t { public EResult m_eResult; public PublishedFileId_t m_nPublishedFileId; }
    public struct DeleteItemResult_t { public EResult m_eResult; public PublishedFileId_t m_nPublishedFileId; }

    /// <summary>Runs its callback with the result of the call it is set on (at once, here).</summary>
    public class CallResult<T>
    {
        public delegate void APIDispatchDelegate(T param, bool bIOFailure);
        APIDispatchDelegate func;

        public CallResult(APIDispatchDelegate func = null) => this.func = func;
        public static CallResult<T> Create(APIDispatchDelegate func = null) => new CallResult<T>(func);

        public void Set(SteamAPICall_t hAPICall, APIDispatchDelegate func = null)
        {
            if (func != null) this.func = func;
            if (Steam.results.Remove(hAPICall.m_SteamAPICall, out object result) && result is T param) this.func?.Invoke(param, false);
        }
    }

    /// <summary>The local Steam: the user, the Workshop's items and the calls under way.</summary>
    static class Steam
    {
        /// <summary>
        /// One fixed id stands for the user here, where Steam gives the logged-in account's id.
        /// </summary>
        public static readonly CSteamID user = new CSteamID(76561198000000001);
        public static readonly Dictionary<ulong, object> results = new Dictionary<ulong, object>();
        public static readonly Dictionary<ulong, List<SteamUGCDetails_t>> queries = new Dictionary<ulong, List<SteamUGCDetails_t>>();
        public static readonly Dictionary<ulong, Update> updates = new Dictionary<ulong, Update>();
        public static readonly Dictionary<string, string> richPresence = new Dictionary<string, string>();
        static ulong nextHandle = 1;

        public class Update { public PublishedFileId_t item; public string title, description, content, preview, tags; public ERemoteStoragePublishedFileVisibility? visibility; }

        public static SteamAPICall_t Call(object result)
        {
            results[nextHandle] = result;
            return new SteamAPICall_t { m_SteamAPICall = nextHandle++ };
        }

        public static ulong Handle() => nextHandle++;

        static string Record => Path.Combine(Application.persistentDataPath, "steam_workshop.json");
        public static string Installed(PublishedFileId_t id) => Path.Combine(Application.persistentDataPath, "workshop", id.ToString());

        public static List<SteamUGCDetails_t> Items() => File.Exists(Record) ? JsonConvert.DeserializeObject<List<SteamUGCDetails_t>>(File.ReadAllText(Record)) : new List<SteamUGCDetails_t>();
        public static void Keep(List<SteamUGCDetails_t> items) => File.WriteAllText(Record, JsonConvert.SerializeObject(items));
        public static uint Now() => (uint)DateTimeOffset.UtcNow.ToUnixTimeSeconds();
    }

    public static class SteamAPI
    {
        /// <summary>
        /// Always true here, where Steam answers whether its client is running.
        /// </summary>
        public static bool IsSteamRunning() => true;
    }

    public static class SteamUser
    {
        public static CSteamID GetSteamID() => Steam.user;
    }

    public static class SteamUtils
    {
        /// <summary>This game's app id: no Steam app here, one number for the one game.</summary>
        public static AppId_t GetAppID() => new AppId_t(1);
        /// <summary>
        /// The machine's own UTC clock, not Steam's server time.
        /// </summary>
        public static uint GetServerRealTime() => Steam.Now();
    }

    public static class SteamFriends
    {
        public static bool SetRichPresence(string pchKey, string pchValue)
        {
            if (string.IsNullOrEmpty(pchValue)) Steam.richPresence.Remove(pchKey);
            else Steam.richPresence[pchKey] = pchValue;
            // Always true here; Steam returns false for a key or value over its length limits or
            // past its key count.
            return true;
        }

        public static void ClearRichPresence() => Steam.richPresence.Clear();

        /// <summary>
        /// Only the local user's own keys are answered and any other id gives "", where Steam
        /// returns a friend's values once it has them.
        /// </summary>
        public static string GetFriendRichPresence(CSteamID steamIDFriend, string pchKey) =>
            steamIDFriend.m_SteamID == Steam.user.m_SteamID && Steam.richPresence.TryGetValue(pchKey, out string value) ? value : "";

        /// <summary>No avatars here: 0, Steam's answer for a user without one.</summary>
        public static int GetSmallFriendAvatar(CSteamID steamIDFriend) => 0;

        public static void ActivateGameOverlayToWebPage(string pchURL) => Debug.Log("Steam overlay: " + pchURL);
    }

    public static class SteamUGC
    {
        public static SteamAPICall_t CreateItem(AppId_t nConsumerAppId, EWorkshopFileType eFileType)
        {
            List<SteamUGCDetails_t> items = Steam.Items();
            var id = new PublishedFileId_t(items.Count == 0 ? 1 : items.Max(i => i.m_nPublishedFileId.m_PublishedFileId) + 1);
            items.Add(new SteamUGCDetails_t { m_nPublishedFileId = id, m_eResult = EResult.k_EResultOK, m_rgchTitle = "", m_rgchDescription = "", m_rgchTags = "", m_ulSteamIDOwner = Steam.user.m_SteamID, m_rtimeUpdated = Steam.Now() });
            Steam.Keep(items);
            return Steam.Call(new CreateItemResult_t { m_eResult = EResult.k_EResultOK, m_nPublishedFileId = id });
        }

        public static UGCUpdateHandle_t StartItemUpdate(AppId_t nConsumerAppId, PublishedFileId_t nPublishedFileID)
        {
            if (!Steam.Items().Any(i => i.m_nPublishedFileId == nPublishedFileID)) return new UGCUpdateHandle_t { m_UGCUpdateHandle = ulong.MaxValue };
            ulong handle = Steam.Handle();
            Steam.updates[handle] = new Steam.Update { item = nPublishedFileID };
            return new UGCUpdateHandle_t { m_UGCUpdateHandle = handle };
        }

        static bool Change(UGCUpdateHandle_t handle, Action<Steam.Update> change)
        {
            if (!Steam.updates.TryGetValue(handle.m_UGCUpdateHandle, out Steam.Update update)) return false;
            change(update);
            return true;
        }

        public static bool SetItemTitle(UGCUpdateHandle_t handle, string pchTitle) => Change(handle, u => u.title = pchTitle);
        public static bool SetItemDescription(UGCUpdateHandle_t handle, string pchDescription) => Change(handle, u => u.description = pchDescription);
        public static bool SetItemContent(UGCUpdateHandle_t handle, string pszContentFolder) => Change(handle, u => u.content = pszContentFolder);
        public static bool SetItemPreview(UGCUpdateHandle_t handle, string pszPreviewFile) => Change(handle, u => u.preview = pszPreviewFile);
        public static bool SetItemVisibility(UGCUpdateHandle_t handle, ERemoteStoragePublishedFileVisibility eVisibility) => Change(handle, u => u.visibility = eVisibility);
        public static bool SetItemTags(UGCUpdateHandle_t updateHandle, IList<string> pTags) => Change(updateHandle, u => u.tags = string.Join(",", pTags));

        /// <summary>Applies the update's changes to its item; the content folder is copied over the installed one. The handle serves this one submit, as in Steam.</summary>
        public static SteamAPICall_t SubmitItemUpdate(UGCUpdateHandle_t handle, string pchChangeNote)
        {
            // The change note is ignored here, where Steam keeps it with the item's history.
            if (!Steam.updates.Remove(handle.m_UGCUpdateHandle, out Steam.Update update)) return SteamAPICall_t.Invalid;
            List<SteamUGCDetails_t> items = Steam.Items();
            int index = items.FindIndex(i => i.m_nPublishedFileId == update.item);
            if (index < 0 || (update.content != null && !Directory.Exists(update.content)) || (update.preview != null && !File.Exists(update.preview)))
                return Steam.Call(new SubmitItemUpdateResult_t { m_eResult = index < 0 ? EResult.k_EResultFail : EResult.k_EResultFileNotFound, m_nPublishedFileId = update.item });

            SteamUGCDetails_t item = items[index];
            item.m_rgchTitle = update.title ?? item.m_rgchTitle;
            item.m_rgchDescription = update.description ?? item.m_rgchDescription;
            item.m_rgchTags = update.tags ?? item.m_rgchTags;
            item.m_eVisibility = update.visibility ?? item.m_eVisibility;
            item.m_rtimeUpdated = Steam.Now();
            items[index] = item;
            Steam.Keep(items);
            if (update.content != null)
            {
                string installed = Steam.Installed(update.item);
                if (Directory.Exists(installed)) Directory.Delete(installed, true);
                foreach (string file in Directory.GetFiles(update.content, "*", SearchOption.AllDirectories))
                {
                    string copy = Path.Combine(installed, Path.GetRelativePath(update.content, file));
                    Directory.CreateDirectory(Path.GetDirectoryName(copy));
                    File.Copy(file, copy);
                }
            }
            return Steam.Call(new SubmitItemUpdateResult_t { m_eResult = EResult.k_EResultOK, m_nPublishedFileId = update.item });
        }

        /// <summary>The user's published items, or those installed (subscribed), by title.</summary>
        public static UGCQueryHandle_t CreateQueryUserUGCRequest(AccountID_t unAccountID, EUserUGCList eListType, EUGCMatchingUGCType eMatchingUGCType, EUserUGCListSortOrder eSortOrder, AppId_t nCreatorAppID, AppId_t nConsumerAppID, uint unPage)
        {
            // The page, app ids and matching type are ignored, so every match comes back at once,
            // where Steam pages results 50 at a time.
            IEnumerable<SteamUGCDetails_t> items = Steam.Items();
            items = eListType == EUserUGCList.k_EUserUGCList_Subscribed
                ? items.Where(i => Directory.Exists(Steam.Installed(i.m_nPublishedFileId)))
                : items.Where(i => new CSteamID(i.m_ulSteamIDOwner).GetAccountID().m_AccountID == unAccountID.m_AccountID);
            return Query(items.OrderBy(i => i.m_rgchTitle, StringComparer.Ordinal));
        }

        public static UGCQueryHandle_t CreateQueryUGCDetailsRequest(PublishedFileId_t[] pvecPublishedFileID, uint unNumPublishedFileIDs) =>
            Query(Steam.Items().Where(i => pvecPublishedFileID.Take((int)unNumPublishedFileIDs).Contains(i.m_nPublishedFileId)));

        static UGCQueryHandle_t Query(IEnumerable<SteamUGCDetails_t> items)
        {
            ulong handle = Steam.Handle();
            Steam.queries[handle] = items.ToList();
            return new UGCQueryHandle_t { m_UGCQueryHandle = handle };
        }

        public static SteamAPICall_t SendQueryUGCRequest(UGCQueryHandle_t handle) =>
            !Steam.queries.TryGetValue(handle.m_UGCQueryHandle, out var items) ? SteamAPICall_t.Invalid
            : Steam.Call(new SteamUGCQueryCompleted_t { m_handle = handle, m_eResult = EResult.k_EResultOK, m_unNumResultsReturned = (uint)items.Count });

        public static bool GetQueryUGCResult(UGCQueryHandle_t handle, uint index, out SteamUGCDetails_t pDetails)
        {
            bool found = Steam.queries.TryGetValue(handle.m_UGCQueryHandle, out var items) && index < items.Count;
            pDetails = found ? items[(int)index] : default;
            return found;
        }

        public static bool ReleaseQueryUGCRequest(UGCQueryHandle_t handle) => Steam.queries.Remove(handle.m_UGCQueryHandle);

        public static SteamAPICall_t RequestUGCDetails(PublishedFileId_t nPublishedFileID, uint unMaxAgeSeconds)
        {
            SteamUGCDetails_t details = Steam.Items().FirstOrDefault(i => i.m_nPublishedFileId == nPublishedFileID);
            if (details.m_nPublishedFileId != nPublishedFileID) details = new SteamUGCDetails_t { m_nPublishedFileId = nPublishedFileID, m_eResult = EResult.k_EResultFileNotFound };
            return Steam.Call(new SteamUGCRequestUGCDetailsResult_t { m_details = details });
        }

        /// <summary>Where the item is installed, its size and when it was last updated; false (and no folder) when it is not.</summary>
        public static bool GetItemInstallInfo(PublishedFileId_t nPublishedFileID, out ulong punSizeOnDisk, out string pchFolder, uint cchFolderSize, out uint punTimeStamp)
        {
            // cchFolderSize is ignored and the whole path is returned, where Steam cuts the folder
            // to that buffer size.
            string folder = Steam.Installed(nPublishedFileID);
            SteamUGCDetails_t details = Steam.Items().FirstOrDefault(i => i.m_nPublishedFileId == nPublishedFileID);
            bool installed = details.m_nPublishedFileId == nPublishedFileID && Directory.Exists(folder);
            punSizeOnDisk = installed ? (ulong)Directory.GetFiles(folder, "*", SearchOption.AllDirectories).Sum(f => new FileInfo(f).Length) : 0;
            pchFolder = installed ? folder : null;
            punTimeStamp = installed ? details.m_rtimeUpdated : 0;
            return installed;
        }

        /// <summary>Uninstalls the item: its content leaves the workshop folder.</summary>
        public static SteamAPICall_t UnsubscribeItem(PublishedFileId_t nPublishedFileID)
        {
            string folder = Steam.Installed(nPublishedFileID);
            bool installed = Directory.Exists(folder);
            if (installed) Directory.Delete(folder, true);
            return Steam.Call(new RemoteStorageUnsubscribePublishedFileResult_t { m_eResult = installed ? EResult.k_EResultOK : EResult.k_EResultFileNotFound, m_nPublishedFileId = nPublishedFileID });
        }

        /// <summary>Deletes the user's own item from the Workshop.</summary>
        public static SteamAPICall_t DeleteItem(PublishedFileId_t nPublishedFileID)
        {
            List<SteamUGCDetails_t> items = Steam.Items();
            int removed = items.RemoveAll(i => i.m_nPublishedFileId == nPublishedFileID && i.m_ulSteamIDOwner == Steam.user.m_SteamID);
            Steam.Keep(items);
            return Steam.Call(new DeleteItemResult_t { m_eResult = removed > 0 ? EResult.k_EResultOK : EResult.k_EResultFileNotFound, m_nPublishedFileId = nPublishedFileID });
        }
    }
}
