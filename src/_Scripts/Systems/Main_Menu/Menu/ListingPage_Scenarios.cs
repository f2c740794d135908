/*
 * Scenario listing page. On setup it either starts a scenario scan and waits for the save
 * manager's files-loaded event, or reuses its list once the scan has finished. Editing sends the
 * selected scenario into the game scene in edit-scenario mode. Deleting either unsubscribes a
 * workshop scenario or deletes a local file, removes the row and queries the subscribed items
 * again. Publishing takes the title, description, size, type, thumbnail and mods from the selected
 * collection and hands them to the load game manager.
 */
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using Newtonsoft.Json;
using Steamworks;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Debug = UnityEngine.Debug;

/// <summary>
/// Controls the information show on the left portion of the Menu screen - Loading data in from Scenarios
/// </summary>
public class ListingPage_Scenarios : ListingPage
{
    [Space]
    [SerializeField] public Toggle newGameMainTgl;
    [SerializeField] public Toggle scenariosMainTgl;
    
    public void OnDisable()
    {
        // Removing the handler on disable keeps a finished scan from writing into an inactive
        // page.
        Main.instance.saveManager.eventOnFilesLoaded -= OnScenariosLoaded;
    }

    public override void SetupUIComponents()
    {
        base.SetupUIComponents();
        switch (Main.instance.saveManager.scenarioFilesState)
        {
            case DataState.None:
                // The old list is emptied before the scan so stale entries are not kept while it
                // runs.
                dataCollections.Clear();
                Main.instance.saveManager.eventOnFilesLoaded += OnScenariosLoaded;
                Main.instance.saveManager.FindScenariosIn(Main.instance.saveManager.mainPath);
                break;
            case DataState.Found:
                OnScenariosLoaded(dataCollections);
                // Only the Found case hides the spinner here; OnScenariosLoaded leaves it as it
                // is.
                loadingBall.gameObject.SetActive(false);
                break;
            case DataState.InQueue:
                break;
            case DataState.Fetching:
                break;
        }
    }

    /// <summary>
    /// Called when the Save Manager is done sorting scenarios files
    /// </summary>
    /// <param name="list"></param>
    public void OnScenariosLoaded(List<DataCollection> list)
    {
        dataCollections = list;

        // The page marks itself as a Scenarios list, which changes how the showcase wires play and
        // shows workshop status.
        listType = ListType.Scenarios;
    }

    public override void CreateNewItem()
    {
        // Creating a new item on this page only removes the edit button's listeners.
        showcase.editButton.onClick.RemoveAllListeners();
    }

    public override void EditItem()
    {
        var modalManager = Main.instance.modalManager;
        // Multiplayer sessions get a modal and no edit.
        if (!GameManager.isSinglePlayer)
        {
            modalManager.NewModal(showcase.editButton.gameObject, ModalManager.ModalType.BigNotificationWithNoElements, "[Debug] No Multiplayer editing.");
            return;
        }
        
        Main.instance.dataLibrary.loadedData = selectedRow.GetDataCollection().gameData;
        string file = selectedRow.GetDataCollection().file;
        if (file.StartsWith("steam_")) file = file.Substring("steam_".Length); // remove steam prefix
        Main.instance.dataLibrary.source = selectedRow.GetDataCollection().source;
        // The shared collection's name is overwritten with the unprefixed file name. Example:
        // "steam_123" becomes "123".
        selectedRow.GetDataCollection().name = file;
        Main.instance.dataLibrary.currentlyLoadedData = selectedRow.GetDataCollection();
        GameManager.isPlaying = false;
        GameManager.gameOver = false;
        // Edit-scenario mode is set on Settings before the game scene is loaded through the
        // loading screen.
        Settings.initState = Settings.InitState.EditScenario;
        GameManager.sceneToLoad = "SampleScene";
        SceneManager.LoadScene("Game_LoadingScreen");
    }

    public override void DeleteItem()
    {
        var modalManager = Main.instance.modalManager;
        if (Main.playtest)
        {
            // In playtest builds a modal appears and nothing is deleted.
            modalManager.NewModal(showcase.deleteButton.gameObject, ModalManager.ModalType.BigNotificationWithNoElements, "Playtests can't delete scenarios.");
            return;
        }
        else if (selectedRow.GetDataCollection().source == DataCollection.DataSource.WORKSHOP)
        {
            // Are you sure you want to unsubscribe from this collection or scenario?
            DataCollection fileData = selectedRow.GetDataCollection();

            // Workshop-sourced scenarios are only unsubscribed; no local delete call is made for
            // them.
            ModalWindowPanel.current.Show("Unsubscribe", null, "Are you sure you want to unsubscribe from this <b>stock</b> collection or scenario?", "Yes", "No", null, delegate
            {
                // This overload takes the whole collection, while the map and save pages pass only
                // the ID.
                Main.instance.steamManager.UnsubscribeFromAndDeleteWorkshopItem(fileData);
                RemoveRow(fileData);

                // Refresh the subscribed items
                loadingBall.gameObject.SetActive(true);
                Main.instance.steamManager.StartSubscribedItemsQuery();
            });
        }
        else
        {
            DataCollection fileData = selectedRow.GetDataCollection();

            // Local scenarios are deleted with the scenario flag set, and the workshop is touched
            // only when the entry has a workshop ID.
            ModalWindowPanel.current.Show("Delete", null, "I delete the scenario file", "DELETE", "CANCEL", null, delegate
            {
                MenuDataManager.Instance.DeleteSaveOrScenario(fileData, true);
                Debug.Log("File was deleted: " + fileData.file);
                RemoveRow(fileData);

                // if workshop, delete workshop too
                if (fileData.workshopID == 0) return;

                // Unsubscribe from the item.
                Main.instance.steamManager.UnsubscribeFromAndDeleteWorkshopItem(fileData);

                // Refresh the subscribed items
                loadingBall.gameObject.SetActive(true);
                Main.instance.steamManager.StartSubscribedItemsQuery();
            });
        }
    }

    public override void PublishToWorkshop()
    {
        //get selected map for scenarioData
        DataCollection selectedData = selectedRow.GetDataCollection();
        // The title, description and size are read into a Hashtable and cast back to strings
        // below.
        Hashtable loadedMeta = new Hashtable { ["Title"] = selectedData.saveTitle, ["Description"] = selectedData.saveDescription, ["SelectedMapSize"] = selectedData.size.ToString() };
        
        
        // ModalManager.isLoading is set at once and blocks a second publish while one is running.
        if (!ModalManager.isLoading)
        {
            ModalManager.isLoading = true;
            
            // Fill out tags list
            var tagsList = new List<string>
            {
                "Scenario", (string)loadedMeta["SelectedMapSize"]
            };
            
            // Example: Alt_History with size "Medium" gives the tags
            // "Scenario,Medium,Alt-History"; Custom adds no type tag.
            switch (selectedData.type)
            {
                case ScenarioManager.ScenarioType.Fantasy:
                    tagsList.Add("Fantasy");
                    break;
                case ScenarioManager.ScenarioType.Historical:
                    tagsList.Add("Historical");
                    break;
                case ScenarioManager.ScenarioType.Alt_History:
                    tagsList.Add("Alt-History");
                    break;
                case ScenarioManager.ScenarioType.Modern:
                    tagsList.Add("Modern");
                    break;
                case ScenarioManager.ScenarioType.Custom:
                    break;
            }

            
            // A stored title or description equal to "empty" leaves the matching showcase input as
            // it is, and the upload then uses the input's text.
            var scenarioTitle = (string)loadedMeta["Title"];
            var description = (string)loadedMeta["Description"];
            
            // Change object to triggering upload.
            if (scenarioTitle != "empty") showcase.itemTitleInput.text = scenarioTitle;
            if (description != "empty") showcase.itemDescriptionInput.text = description;
            ApplyTags(string.Join(",", tagsList));
            // Instantiate gives the load game manager its own copy of the thumbnail to use as the
            // upload preview.
            Main.instance.loadGameManager.workshopPreviewImage = Instantiate(selectedData.mapThumbnailBase);

            var mods = selectedData.requiredMods;
            
            if (ModalManager.isLoading)
            {
                // The upload uses the input fields' text, which may be the values copied above,
                // together with the collection's required mods.
                Main.instance.loadGameManager.CreateWorkshopItem(showcase.itemTitleInput.text, showcase.itemDescriptionInput.text, selectedData, mods);
            }
            else
            {
                ModalManager.isLoading = false;
            }
        }
    }

    public override void ApplyTags(string tagsList)
    {
        string currentSelectedItem = selectedRow.GetDataCollection().workshopID.ToString();
            
        if (currentSelectedItem != "null")
            Main.instance.steamManager.UpdateTagsOnWorkshopItem(new PublishedFileId_t(ulong.Parse(currentSelectedItem)), tagsList);
    }
    
    public List<string> GetTags() // currently not being used
    {
        List<string> tags = new List<string>();
        tags.Add("Scenario");
        tags.Add(Main.instance.menu.scenarios.scenarioMapSize);
        // A null current data makes this switch throw.
        switch (Main.instance.dataLibrary.currentlyLoadedData.type)
        {
            case ScenarioManager.ScenarioType.Fantasy:
                tags.Add("Fantasy");
                break;
            case ScenarioManager.ScenarioType.Historical:
                tags.Add("Historical");
                break;
            case ScenarioManager.ScenarioType.Alt_History:
                tags.Add("Alt-History");
                break;
            case ScenarioManager.ScenarioType.Modern:
                tags.Add("Modern");
                break;
            case ScenarioManager.ScenarioType.Custom:
                break;
        }
        
        return tags;
    }
}
