using UnityEngine;

/// <summary>
/// The menu's hub, as the menu pages reach it (Main.instance): each member forwards to the holder that keeps it,
/// the files to MenuDataManager/FileDataHandler/PersistentDataManager, the messages to the dialogs.
/// The Workshop's members (steamManager, loadGameManager, workshopState, menu) forward to SteamWorkshop (SteamManager.cs).
/// </summary>
public class Main
{
    /// <summary>
    /// This is made on the class's first use, along with the holders below, once for the run.
    /// </summary>
    public static readonly Main instance = new Main();

    /// <summary>The game's version as the menu shows it.</summary>
    public static string Version => "v" + Application.version;

    /// <summary>A playtest build may not play custom maps nor delete files; this build is none.</summary>
    public static bool playtest = false;

    public readonly DataLibrary dataLibrary = new DataLibrary();
    public readonly SaveManager saveManager = new SaveManager();
    public readonly ModalManager modalManager = new ModalManager();
    /// <summary>
    /// This is a property, not a field, so both names always give the one SteamManager.Instance.
    /// </summary>
    public SteamManager steamManager => SteamManager.Instance;
    public readonly LoadGameManager loadGameManager = new LoadGameManager();
    public readonly WorkshopPageState workshopState = new WorkshopPageState();
    public readonly MenuPages menu = new MenuPages();

    /// <summary>A message with a title, in the dialog window.</summary>
    public void NewPopup(PopupManager.PopUpTypes type, string title, string text) => ModalWindowPanel.current.ShowContinue(title, text, null);
}

/// <summary>What the menu chose to play or edit: the chosen collection is PersistentDataManager's, its world GameData.Inst.</summary>
public class DataLibrary
{
    /// <summary>The menu page to open on ("loadGame", "newGame", "scenarios", "options", "credits"); none for the intro.</summary>
    public string keyToLoadWithState;

    /// <summary>
    /// Nothing is stored here. Reading asks PersistentDataManager each time, and assigning hands
    /// the value to PlayEditDataFromMenu, which decides what a later read gives.
    /// </summary>
    public DataCollection currentlyLoadedData { get => PersistentDataManager.Instance.GetDataCollection(); set => PersistentDataManager.Instance.PlayEditDataFromMenu(value); }

    /// <summary>
    /// This is the same GameData.Inst the game reads, so assigning replaces it everywhere.
    /// </summary>
    public GameData loadedData { get => GameData.Inst; set => GameData.Inst = value; }

    /// <summary>Where the chosen data comes from.</summary>
    public DataCollection.DataSource source;

    /// <summary>How the chosen map opens.</summary>
    public DataContainer_ViewCustomMap loadedDataContainer;
}

/// <summary>The menu's dialogs: a notice is the alert banner.</summary>
public class ModalManager
{
    public enum ModalType { BigNotification, BigNotificationWithNoElements }

    /// <summary>A Workshop upload is under way: the pages publish one at a time.</summary>
    public static bool isLoading;

    public void NewModal(GameObject source, ModalType type, string text) => ModalAlertPanel.Instance.ShowLoc("notice", text, true);
}

/// <summary>The kinds of popups; a notification is a message in the dialog window.</summary>
public class PopupManager
{
    public enum PopUpTypes { Notification }
}
