/*
 * Save-game listing page. On setup it either asks the save manager to scan the main path and waits
 * for its files-loaded event, or reuses its own list once the scan has finished. The handler
 * stores the list, hides the loading spinner and marks the page as a Saves list. Deleting asks for
 * confirmation, removes the file and its row, and for workshop saves also unsubscribes and queries
 * the account's items again.
 */
using System.Collections.Generic;
using System.IO;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Newtonsoft.Json;
using Steamworks;
using UnityEngine.Events;

/// <summary>
/// Controls the information show on the left portion of the Menu screen - Loading a save
/// </summary>
public class ListingPage_LoadGame : ListingPage
{
    [Space]
    [SerializeField] public Toggle loadGameMainTgl;
    [SerializeField] public Toggle newGameMainTgl;

    public override void SetupUIComponents()
    {
        base.SetupUIComponents();
        // For the InQueue and Fetching states no handler is attached here, so this page is not
        // notified when that scan ends.
        switch (Main.instance.saveManager.saveFilesState)
        {
            case DataState.None:
                Main.instance.saveManager.eventOnFilesLoaded += OnSavesLoaded;
                Main.instance.saveManager.FindFilesIn(Main.instance.saveManager.mainPath);
                break;
            case DataState.Found:
                // The Found case passes the page's own dataCollections, so it keeps whatever list
                // was already assigned.
                OnSavesLoaded(dataCollections);
                break;
            case DataState.InQueue:
                break;
            case DataState.Fetching:
                break;
        }
    }

    /// <summary>
    /// Removing the handler on disable keeps a finished scan from writing into an inactive page.
    /// </summary>
    public void OnDisable()
    {
        Main.instance.saveManager.eventOnFilesLoaded -= OnSavesLoaded;
    }

    /// <summary>
    /// Called when the Save Manager is done sorting save files (including workshop)
    /// </summary>
    /// <param name="list"></param>
    public void OnSavesLoaded(List<DataCollection> list)
    {
        dataCollections = list;
        loadingBall.gameObject.SetActive(false);

        listType = ListType.Saves;
    }
    

    public override void CreateNewItem()
    {
    }

    public override void DeleteItem()
    {
        var modalManager = Main.instance.modalManager;
        // In playtest builds a modal appears and nothing is deleted.
        if (Main.playtest)
        {
            modalManager.NewModal(showcase.deleteButton.gameObject, ModalManager.ModalType.BigNotificationWithNoElements, "Playtests can't delete save files.");
            return;
        }
        
        // The selected collection is captured before the confirm dialog, so confirming deletes
        // this entry even if the selection changes while the dialog is open.
        DataCollection fileData = selectedRow.GetDataCollection();

        ModalWindowPanel.current.Show("Delete", null, "I delete the save file", "DELETE", "CANCEL", null, delegate
        {
            MenuDataManager.Instance.DeleteSaveOrScenario(fileData, false);
            Debug.Log("File was deleted: " + fileData.file);
            // RemoveRow also hides the showcase and selects the first remaining row.
            RemoveRow(fileData);

            // if workshop, delete workshop too
            if (fileData.workshopID == 0) return;
            
            // Delete the current item.
            Main.instance.steamManager.UnsubscribeFromAndDeleteWorkshopItem(fileData.workshopID);

            // Refresh the user's workshop items
            loadingBall.gameObject.SetActive(true);
            // The spinner is shown before the query; local saves returned earlier, so only
            // workshop saves reach this point.
            Main.instance.steamManager.StartLocalUserItemsQuery();
        });
    }
}
