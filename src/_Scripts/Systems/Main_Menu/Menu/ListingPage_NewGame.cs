/*
 * Listing page for custom maps. On setup it asks the save manager for the maps under the main path
 * and then runs the shared setup. Creating and editing reset the shared game flags, fill the
 * editor and data library, then open the map editor through the loading screen; playtest and
 * multiplayer builds get a modal instead. Deleting confirms, removes the map and its row,
 * unsubscribes the item and queries the account's items again. Publishing builds tags from the
 * new-game menu's size and type, applies them to the selected item and starts creating the
 * workshop item.
 */
using System.Collections.Generic;
using Steamworks;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Base Listing Page - NewGame
/// </summary>
public class ListingPage_NewGame : ListingPage
{
    public override void SetupUIComponents()
    {
        // The list is filled here, before the shared setup, so it is ready when the rows are built
        // from dataCollections in Start.
        dataCollections = Main.instance.saveManager.FindMapsIn(Main.instance.saveManager.mainPath);

        base.SetupUIComponents();
    }

    public override void CreateNewItem()
    {
        var modalManager = Main.instance.modalManager;
        // The workshop state is reset before the new map starts.
        Main.instance.workshopState.SetState(WorkshopState.None, true);
        Debug.Log("Create new map");

        if (Main.playtest)
        {
            modalManager.NewModal(showcase.playButton.gameObject, ModalManager.ModalType.BigNotificationWithNoElements, "Playtest builds aren't allowed to play custom maps. Please play the 'Scenarios' built into the game while playtest continues.");
        }
        else
        {
            // The current data and the editor's game data are cleared so the editor opens with an
            // empty map; the title comes from the showcase title input.
            Main.instance.dataLibrary.currentlyLoadedData = null;
            
            MapEditor.Instance.gameData = null;
            Main.instance.dataLibrary.loadedDataContainer = new DataContainer_ViewCustomMap();
            MapEditor.Instance.title = showcase.itemTitleInput.text;
            
            GameManager.isPlaying = false;
            GameManager.gameOver = false;
            GameManager.sceneToLoad = "MapEditorScene";
            SceneManager.LoadScene("Game_LoadingScreen");
        }
    }

    public override void EditItem()
    {
        var modalManager = Main.instance.modalManager;
        if (Main.playtest)
        {
            modalManager.NewModal(showcase.editButton.gameObject, ModalManager.ModalType.BigNotificationWithNoElements, "I'm sorry, but playtest builds aren't allowed to edit community maps");
            return;
        }
        else if (!GameManager.isSinglePlayer && showcase.editButton.gameObject.activeInHierarchy)
        {
            // The multiplayer block applies only while the edit button is active in the hierarchy.
            modalManager.NewModal(showcase.editButton.gameObject, ModalManager.ModalType.BigNotificationWithNoElements, "I'm sorry, but multiplayer doesn't allow map editing");
            return;
        }
        
        // The editor gets the selected map's gameData and name, and the data library gets its
        // source, before the scene loads.
        MapEditor.Instance.gameData = selectedRow.GetDataCollection().gameData;
        MapEditor.Instance.title = selectedRow.GetDataCollection().name;
        Main.instance.dataLibrary.source = selectedRow.GetDataCollection().source;
        GameManager.isPlaying = false;
        GameManager.gameOver = false;
        GameManager.sceneToLoad = "MapEditorScene";
        Main.instance.dataLibrary.currentlyLoadedData = selectedRow.GetDataCollection();
        // Add dynamically scripted load data container
        Main.instance.dataLibrary.loadedDataContainer = new DataContainer_ViewCustomMap
            {
                InEditorMode = true,
                LoadUnlisted = false,
                SpawnRiver = false,
                DisableAI = false,
                EnableAnarchy = false,
                LoadMapMode = true,
            };
        // The container flags open the editor in map-load mode with no river spawn, AI disabled
        // off and anarchy off.
        SceneManager.LoadScene("Game_LoadingScreen");
    }

    public override void DeleteItem()
    {
        var modalManager = Main.instance.modalManager;
        if (Main.playtest)
        {
            modalManager.NewModal(showcase.deleteButton.gameObject, ModalManager.ModalType.BigNotificationWithNoElements, "Playtests can't delete community maps.");
            return;
        }
        
        DataCollection fileData = selectedRow.GetDataCollection();

        ModalWindowPanel.current.Show("Delete", null, "I delete the custom map", "DELETE", "CANCEL", null, delegate
        {
            // Unlike the save and scenario pages, this path unsubscribes and queries again without
            // checking the workshop ID.
            SaveManager.DeleteCustomMap(fileData);
            RemoveRow(fileData);
            // delete the upload too
            
            // Delete the current item.
            Main.instance.steamManager.UnsubscribeFromAndDeleteWorkshopItem(fileData.workshopID);

            // Refresh the user's workshop items
            loadingBall.gameObject.SetActive(true);
            Main.instance.steamManager.StartLocalUserItemsQuery();
        });
    }

    public override void PublishToWorkshop()
    {
        // ModalManager.isLoading is set at once and blocks a second publish while one is running.
        if (!ModalManager.isLoading)
        {
            ModalManager.isLoading = true;
            var tempTitle = showcase.itemTitleInput.text.Trim();
            // A title of zero or one character is replaced. Example: "A" becomes "Unknown Map".
            if (showcase.itemTitleInput.text.Length <= 1) tempTitle = "Unknown Map";
            var tempDescription = showcase.itemDescriptionInput.text;
            if (showcase.itemDescriptionInput.text.Length <= 1) tempDescription = "(No Description)";
            // Example: size "Large" and type "Alternative History" give the tags "Custom
            // Map,Large,Alt-History"; a type string not matched below adds no type tag.
            var tagsList = new List<string>
            {
                "Custom Map", Main.instance.menu.newGame.selectedMapSize
            };
            var selectedTypeStr = Main.instance.menu.newGame.selectedMapType;

            if (selectedTypeStr == "Historical")
            {
                tagsList.Add("Historical");
            }
            else if (selectedTypeStr == "Alternative History")
            {
                tagsList.Add("Alt-History");
            }
            else if (selectedTypeStr == "Fantasy")
            {
                tagsList.Add("Fantasy");
            }
            else if (selectedTypeStr == "Modern (Empty)")
            {
                tagsList.Add("Modern");
            }
            
            // The tags are applied to the selected row's existing workshop ID before the item is
            // created.
            ApplyTags(string.Join(",", tagsList));
                
            if (ModalManager.isLoading)
            {
                // The item is created only if isLoading is still set after ApplyTags.
                Main.instance.loadGameManager.CreateWorkshopItem(tempTitle, tempDescription, selectedRow.GetDataCollection());
            }
            else ModalManager.isLoading = false;
        }
    }

    public override void ApplyTags(string tagsList)
    {
        // The ID is turned into text and then parsed back into a PublishedFileId_t for the steam
        // manager.
        string currentSelectedItem = selectedRow.GetDataCollection().workshopID.ToString();
            
        if (currentSelectedItem != "null")
            Main.instance.steamManager.UpdateTagsOnWorkshopItem(new PublishedFileId_t(ulong.Parse(currentSelectedItem)), tagsList);
    }

    public List<string> GetTags()
    {
        List<string> tags = new List<string>();
        tags.Add("Custom Map");
        tags.Add(Main.instance.menu.newGame.selectedMapSize);
        // The map type text is parsed as a number: "2" gives Fantasy, values above 3 add no type
        // tag, and text that is not a number makes ulong.Parse throw.
        var tempIndex = (int)ulong.Parse(Main.instance.menu.newGame.mapType.text);
        if (tempIndex == 0)
        {
            tags.Add("Historical");
        } else if (tempIndex == 1)
        {
            tags.Add("Alt-History");
        } else if (tempIndex == 2)
        {
            tags.Add("Fantasy");
        } else if (tempIndex == 3)
        {
            tags.Add("Modern");
        }
        
        return tags;
    }
}
