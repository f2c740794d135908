// The Workshop, store and locks as the scenes hold them: the showcase's Workshop page on the menu's list pages
// (publish, update), the share modal beside the flag window, the full-version store page and a locked button on
// the menu, and the rich presence timer in the game scene.
using TMPro;
using UnityEditor.Events;
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
    /// <summary>The showcase's Workshop page: the button that opens it, the title and description, the account's items, publish.</summary>
    static void WorkshopPage(ListingPage page)
    {
        // The page's showcase must already be set, since everything here hangs under it.
        DataShowcase showcase = page.showcase;
        showcase.workshopPublishPage = Child<RectTransform>(showcase.gameObject, "Workshop Publish Page").gameObject;
        // The publish page starts hidden. The Workshop button calls SetWorkshopPageOn with true.
        showcase.workshopPublishPage.SetActive(false);
        GameObject publish = showcase.workshopPublishPage;
        UnityEventTools.AddBoolPersistentListener(MenuButton(showcase.gameObject, "Workshop").onClick, showcase.SetWorkshopPageOn, true);
        // A Maps page already has its title field on the showcase. Other pages get one on the
        // publish page.
        if (showcase.itemTitleInput == null) showcase.itemTitleInput = Child<TMP_InputField>(publish, "Title");
        showcase.itemDescriptionInput = Child<TMP_InputField>(publish, "Description");
        showcase.createdItemsDropdown = Child<TMP_Dropdown>(publish, "Created Items");
        showcase.publishButton = MenuButton(publish, "Publish", page.PublishToWorkshop);
        // Update sits on the showcase, and Cancel Update sits on the publish page.
        showcase.updateButton = Child<Button>(showcase.gameObject, "Update");
        showcase.cancelUpdateButton = Child<Button>(publish, "Cancel Update");
    }

    /// <summary>The share modal: the account's items as toggles, title and description, confirm, decline and rules.</summary>
    static void WorkshopShare(GameObject canvas)
    {
        var share = Child<ModalWorkshopShare>(canvas, "Modal Workshop Share");
        share.darkBackground = Child<Image>(share.gameObject, "Dark Background");
        share.modalWindow = Child<RectTransform>(share.darkBackground.gameObject, "Window");
        share.optionsGroup = Child<ToggleGroup>(share.modalWindow.gameObject, "Items");
        share.itemTitle = Child<TMP_InputField>(share.modalWindow.gameObject, "Title");
        share.itemDescription = Child<TMP_InputField>(share.modalWindow.gameObject, "Description");
        share.confirmButton = Pressing(share.modalWindow.gameObject, "Confirm", share.Confirm);
        share.declineButton = Pressing(share.modalWindow.gameObject, "Decline", share.Decline);
        share.rulesButton = Pressing(share.modalWindow.gameObject, "Rules", share.Rules);

        // The row the list of items copies: a Toggle with ToggleButton and a label child.
        var item = Prefab("Workshop Item Toggle", typeof(Toggle), typeof(ToggleButton)).GetComponent<ToggleButton>();
        item.label = Child<TextMeshProUGUI>(item.gameObject, "Label");
        share.itemTogglePrefab = item.gameObject;
    }

    /// <summary>The full-version store page (its screen shown by its button) and a button locked without the full version.</summary>
    static void StoreAndLocks(GameObject canvas)
    {
        var store = Child<FullVersionStorePage>(canvas, "Full Version Store Page");
        store.fullVersionScreen = Child<RectTransform>(store.gameObject, "Full Version Screen").gameObject;
        store.fullVersionScreen.SetActive(false);
        // Full Version and Cancel call SetActive on the screen directly, with true and false,
        // stored as persistent listeners.
        UnityEventTools.AddBoolPersistentListener((store.fullVersionButton = MenuButton(store.gameObject, "Full Version")).onClick, store.fullVersionScreen.SetActive, true);
        UnityEventTools.AddBoolPersistentListener((store.cancelButton = MenuButton(store.fullVersionScreen, "Cancel")).onClick, store.fullVersionScreen.SetActive, false);
        store.purchaseButton = Child<Button>(store.fullVersionScreen, "Purchase");
        store.purchaseButtonText = Child<TextMeshProUGUI>(store.purchaseButton.gameObject, "Label");
        store.restoreButton = Child<Button>(store.fullVersionScreen, "Restore");

        // The locked button carries both LockButton and LockWithAd.
        var locked = Child<Button>(canvas, "Locked Button");
        locked.gameObject.AddComponent<LockButton>();
        locked.gameObject.AddComponent<LockWithAd>().titleLoc = "FULL_VERSION";
    }
}
