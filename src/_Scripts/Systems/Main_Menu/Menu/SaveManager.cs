using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;

/// <summary>How far the listing of a kind of file has got.</summary>
public enum DataState { None, InQueue, Fetching, Found }

/// <summary>
/// The menu's view of the files on disk (Main.instance.saveManager): MenuDataManager lists them, reading
/// them through FileDataHandler, and keeps the lists.
/// </summary>
public class SaveManager
{
    /// <summary>Listed once the menu's lists hold them.</summary>
    public DataState saveFilesState => MenuDataManager.Instance.saves.Count > 0 ? DataState.Found : DataState.None;
    /// <summary>
    /// Only the game's own and the player's scenarios count toward Found; the Workshop's do not.
    /// </summary>
    public DataState scenarioFilesState => MenuDataManager.Instance.defaultScenarios.Count + MenuDataManager.Instance.customScenarios.Count > 0 ? DataState.Found : DataState.None;

    /// <summary>Where saves, maps and scenarios are kept.</summary>
    public string mainPath => Application.persistentDataPath;

    /// <summary>The saves, or the scenarios, once listed.</summary>
    public event Action<List<DataCollection>> eventOnFilesLoaded;

    public void FindFilesIn(string path)
    {
        // The saves are loaded before the event, so listeners get the fresh list.
        MenuDataManager.Instance.LoadSaves();
        // Listeners get a new list of the values, so changing that list leaves the menu's
        // dictionary as it was.
        eventOnFilesLoaded?.Invoke(MenuDataManager.Instance.saves.Values.ToList());
    }

    /// <summary>The game's own scenarios, the player's and the Workshop's.</summary>
    public void FindScenariosIn(string path)
    {
        MenuDataManager data = MenuDataManager.Instance;
        data.LoadScenarios();
        // The list holds the game's scenarios first, then the player's, then the Workshop's.
        eventOnFilesLoaded?.Invoke(data.defaultScenarios.Concat(data.customScenarios.Values).Concat(data.workshopScenarios.Values).ToList());
    }

    /// <summary>The game's own maps, the player's and the Workshop's.</summary>
    public List<DataCollection> FindMapsIn(string path)
    {
        MenuDataManager data = MenuDataManager.Instance;
        // All three kinds are loaded before LoadAllMaps gathers them.
        data.LoadDefaultMaps();
        data.LoadCustomMaps();
        data.LoadWorkshopMaps();
        return data.LoadAllMaps();
    }

    /// <summary>A custom map off the disk (its file or its folder under Maps) and off the menu's list.</summary>
    public static void DeleteCustomMap(DataCollection map)
    {
        // The file is named by internalName when set, else by the shown name. A map "Isle" without
        // internalName is Maps/Isle.json or the folder Maps/Isle.
        string path = Application.persistentDataPath + "/Maps/" + (string.IsNullOrEmpty(map.internalName) ? map.name : map.internalName);
        if (File.Exists(path + ".json"))
            File.Delete(path + ".json");
        // Each of the two is removed only if it is present, and a folder goes with everything in
        // it.
        if (Directory.Exists(path))
            Directory.Delete(path, true);
        // The menu's list is keyed by the shown name, not by internalName.
        MenuDataManager.Instance.customMaps.Remove(map.name);
    }
}
