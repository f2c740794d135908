using System;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Base page of the main menu the player sees when they click on Load, New Game, Scenarios
/// </summary>
public class ListingPage : MonoBehaviour
{
    [Header("Base Listing Page Info")]
    public ListType listType;
    [SerializeField] public GameObject mapRowPrefab;
    [SerializeField] public GameObject mapRowSmall;
    [SerializeField] public GameObject mapRowHeader;

    [Header("List contents")]
    [SerializeField] public TextLocalizer headerText;
    [SerializeField] public TMP_InputField searchField;
    [SerializeField] public ToggleGroup toggleGroup;
    [SerializeField] public RectTransform listRect;
    [SerializeField] public Transform listContent;
    [SerializeField] public DataShowcase showcase;
    [SerializeField] public Button createNewMapButton;
    [SerializeField] public Button workshopNotification;
    [SerializeField] public TooltipTrigger infoBubble;
    [SerializeField] public LoadingBall loadingBall;

    public List<DataCollection> dataCollections;
    public MenuListRow selectedRow;

    /// <summary>
    /// When the listing page is active, load all the appropriate Listing Rows and add event triggers to the searchfield
    /// </summary>
    public virtual void SetupUIComponents()
    {
        searchField.onValueChanged.AddListener(OnSearch);
        // The create button stays hidden until DisplayRow shows it for a selected Maps row.
        createNewMapButton.gameObject.SetActive(false);
        createNewMapButton.onClick.RemoveAllListeners();
        showcase.editButton.gameObject.SetActive(false);
    }

    public virtual void CreateNewItem()
    {

    }

    /// <summary>
    /// Deletes the selected item
    /// </summary>
    public virtual void DeleteItem()
    {
    }

    /// <summary>
    /// Rename the scenario file
    /// </summary>
    public virtual void RenameItem()
    {

    }

    /// <summary>
    /// Abstraction to change a Steam scenario's tags
    /// </summary>
    /// <param name="tagsList"></param>
    public virtual void ApplyTags(string tagsList)
    {

    }

    /// <summary>
    /// Takes user input and publishes it to Steam
    /// </summary>
    public virtual void PublishToWorkshop()
    {

    }

    /// <summary>
    /// Fills in the default information when the player enters the view
    /// </summary>
    public virtual void DisplayDefaultWorkshopItemInfo()
    {

    }

    /// <summary>
    /// Fills the list with entries and displays data settings the default look based off the showcase
    /// </summary>
    public virtual void Start()
    {
        // Display items created this session
        foreach (var dataCollection in dataCollections)
        {
            MenuListRow row = Instantiate(mapRowPrefab, listContent).GetComponent<MenuListRow>();
            row.Initialize(searchField.text, toggleGroup, DisplayRow, dataCollection, listType);
            // A row is marked new when its creation time is below the stored "x-time". A missing
            // key reads as 0.
            if (dataCollection.unixDateCreated < PlayerPrefs.GetInt("x-time"))
            {
                // mark the entry as 'New'
                row.newMapIcon.gameObject.SetActive(true);
            }
        }

        //Select the first item in the list and apply all its settings
        SelectFirst();
    }

    /// <summary>
    /// Searches for specific entries and hides anything that doesn't match the searchfield
    /// </summary>
    /// <param name="searchText"></param>
    public void OnSearch(string searchText)
    {
        foreach (Transform child in listContent)
        {
            // These named children are fixed list elements, not rows, and keep their visibility
            // during a search.
            if (child.gameObject.name == "Search" || child.gameObject.name == "Header Popup(Clone)" || child.gameObject.name == "[Loading] Down Chevron")
            {
                continue;
            }

            // Case-insensitive substring match on the first text component, inactive ones
            // included. An empty search shows every row, and a child without any TMP_Text throws
            // here.
            if (child.gameObject.GetComponentInChildren<TMP_Text>(true).text.ToLower().Contains(searchText.ToLower()))
            {
                child.gameObject.SetActive(true);
            }
            else
            {
                child.gameObject.SetActive(false);
            }
        }
    }

    /// <summary>The row of a deleted item leaves the list and the showcase, and the first row left is selected.</summary>
    public void RemoveRow(DataCollection collection)
    {
        dataCollections?.Remove(collection);
        // Rows are collected first and removed afterwards, so the children of listContent do not
        // change while they are being iterated.
        var rows = new List<MenuListRow>();
        foreach (Transform child in listContent)
        {
            var row = child.GetComponent<MenuListRow>();
            if (row != null && row.GetDataCollection() == collection) rows.Add(row);
        }
        foreach (var row in rows)
        {
            // Destroy only takes effect at frame end. Detaching first keeps SelectFirst below from
            // picking the dying row.
            row.transform.SetParent(null);
            Destroy(row.gameObject);
        }
        // The showcase stays hidden if no row is left; otherwise UpdateViewWithGameData shows it
        // again for the next selected row.
        showcase.showcasePage.SetActive(false);
        SelectFirst();
    }

    public void CreateRows()
    {
        SelectFirst();
    }

    /// <summary>
    /// When you click on a Listing Page Row, 
    /// </summary>
    /// <param name="isOn"></param>
    /// <param name="current"></param>
    public void DisplayRow(bool isOn, MenuListRow current)
    {
        // Toggle-off events are ignored; only the row being turned on updates the showcase.
        if (isOn)
        {
            showcase.UpdateViewWithGameData(current.GetDataCollection());
            // Runs after UpdateViewWithGameData, which may replace the currentlyLoadedData that
            // the dropdown header reads.
            showcase.BuildCreatedItemsListOptions(Main.instance.steamManager.userAccountWorkshopItems);
            showcase.SetWorkshopPageOn(false);

            selectedRow = current;

            // Enable and attach logic to buttons on the right hand side of the listing page
            if (listType == ListType.Maps)
            {
                // Create New Map button
                createNewMapButton.gameObject.SetActive(true);
                // Listeners are cleared on each selection, so only the current row's action runs
                // on click.
                createNewMapButton.onClick.RemoveAllListeners();
                createNewMapButton.onClick.AddListener(() =>
                {
                    Main.instance.dataLibrary.currentlyLoadedData = selectedRow.GetDataCollection();
                    Main.instance.dataLibrary.loadedDataContainer = new DataContainer_ViewCustomMap();
                    GameManager.isPlaying = false;
                    GameManager.gameOver = false;
                    GameManager.sceneToLoad = "SampleScene";
                    SceneManager.LoadScene("Game_LoadingScreen");
                });

                // Only items already published or loaded from Steam can be updated; local maps get
                // no update button.
                if (current.GetDataCollection().workshopState is WorkshopState.Published or WorkshopState.Loaded)
                {
                    showcase.updateButton.gameObject.SetActive(true);

                    // Update Save button
                    showcase.updateButton.onClick.RemoveAllListeners();
                    showcase.updateButton.onClick.AddListener(() =>
                    {
                        selectedRow.GetDataCollection().workshopState = current.GetDataCollection().workshopState;
                        selectedRow.GetDataCollection().workshopID = current.GetDataCollection().workshopID;
                        showcase.SetWorkshopPageOn(true);
                        current.GetDataCollection().buttonAttachment = ButtonAttachment.Update;
                        showcase.UpdateToggle(true);
                    });

                    showcase.cancelUpdateButton.onClick.RemoveAllListeners();
                    showcase.cancelUpdateButton.onClick.AddListener(() =>
                    {
                        showcase.SetWorkshopPageOn(false);
                    });
                }
                else showcase.updateButton.gameObject.SetActive(false); // only local if it hasn't been Publish to the Workshop.

                showcase.editButton.gameObject.SetActive(true);
            }
            else
            {
                createNewMapButton.gameObject.SetActive(false);
                showcase.updateButton.gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// If the user can't play the game, the entries won't start out pre-selected. This selects the first element in the list
    /// </summary>
    public void SelectFirst()
    {
        // Adjustment for workshop updating state
        if (Main.instance.workshopState.state != WorkshopState.None)
        {
            // During a workshop update, the row with the matching game id wins. Without a match,
            // the first row is chosen below.
            foreach (Transform trans in listContent)
            {
                var row = trans.gameObject.GetComponent<MenuListRow>();
                if (row != null && row.GetDataCollection().workshopID == Main.instance.workshopState.gameID)
                {
                    row.toggle.isOn = true;
                    return;
                }
            }
        }
        
        // Select the first option in the list
        if (listContent != null)
        {
            foreach (Transform trans in listContent)
            {
                var row = trans.gameObject.GetComponent<MenuListRow>();
                // Non-row children such as headers are skipped.
                if (row == null) continue;
                row.toggle.isOn = true;
                break;
            }
        }
    }

    /// <summary>
    /// Massages global game data after entering things a play game - PLAY A SCENARIO
    /// </summary>
    public void PlayItem()
    {
    }

    /// <summary>
    /// Massages global game data after entering things a play game - EDITOR MODE
    /// </summary>
    public virtual void EditItem()
    {

    }

    public void OnItemSelectionChanged(int index)
    {
        Debug.Log("index of on item selection changed: " + index);
    }

    /// <summary>
    /// Unity stores enum fields as their numbers, so renumbering these changes what scenes and
    /// prefabs hold.
    /// </summary>
    public enum ListType
    {
        Maps = 0,
        Saves = 1,
        Scenarios = 2,
    }
}
