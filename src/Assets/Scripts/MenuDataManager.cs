/*
 * Keeps in-memory catalogs of maps, scenarios and saves, keyed by each collection's name, and
 * rebuilds them through FileDataHandler. Built-in maps and scenarios are read from Resources once.
 * Custom and workshop entries, and saves, are cleared and reloaded from disk on every call. Each
 * disk load first cancels and replaces the shared cancellation token and moves solo files into
 * folders, then reads single-file entries before directory entries, logging and skipping any entry
 * that throws. Scenario and save loads end by raising static events with the combined lists.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class MenuDataManager : MySingleton<MenuDataManager>
{
    public FileDataHandler loader;
    /// <summary>
    /// Keyed by DataCollection.name. Dictionary.Add rejects a second entry with an existing name,
    /// and the load loops catch that in their generic catch.
    /// </summary>
    public Dictionary<string, DataCollection> saves;
    public List<DataCollection> defaultMaps;
    public Dictionary<string, DataCollection> customMaps;
    public Dictionary<string, DataCollection> workshopMaps;
    public List<DataCollection> defaultScenarios;
    public Dictionary<string, DataCollection> customScenarios;
    public Dictionary<string, DataCollection> workshopScenarios;
    /// <summary>
    /// Filled once in Awake from FileDataHandler.GetCompatibleVersions and not changed by this
    /// class.
    /// </summary>
    public string[] combatableVersions;

    /// <summary>
    /// Static backing delegate, so handlers can subscribe without an instance and stay attached
    /// across instances until they remove themselves.
    /// </summary>
    private static Action<List<DataCollection>> _onSavesLoaded;
    public static event Action<List<DataCollection>> onSavesLoaded
    {
        add
        {
            _onSavesLoaded += value;
        }
        remove
        {
            _onSavesLoaded -= value;
        }
    }

    private static Action<List<DataCollection>> _onScenariosLoaded;
    public static event Action<List<DataCollection>> onScenariosLoaded
    {
        add
        {
            _onScenariosLoaded += value;
        }
        remove
        {
            _onScenariosLoaded -= value;
        }
    }

    /// <summary>
    /// The source and its token are swapped together on every disk load. Anything that captured the
    /// old token sees it cancelled and must read cancellationToken again to get the new one.
    /// </summary>
    public CancellationTokenSource cancellationTokenSource;
    public CancellationToken cancellationToken;

    public override void Awake()
    {
        base.Awake();
        // All containers are created here, so any Load or Delete call that runs before Awake finds
        // them null.
        loader = new FileDataHandler();
        saves = new Dictionary<string, DataCollection>();
        defaultMaps = new List<DataCollection>();
        customMaps = new Dictionary<string, DataCollection>();
        workshopMaps = new Dictionary<string, DataCollection>();
        defaultScenarios = new List<DataCollection>();
        customScenarios = new Dictionary<string, DataCollection>();
        workshopScenarios = new Dictionary<string, DataCollection>();
        combatableVersions = FileDataHandler.GetCompatibleVersions();

        cancellationTokenSource = new CancellationTokenSource();
        cancellationToken = cancellationTokenSource.Token;
    }

    public void OnApplicationQuit()
    {
        cancellationTokenSource.Cancel();
    }

    /// <summary>
    /// Only combines what earlier calls cached, in the order default, custom, workshop. Nothing is
    /// read from disk, and each call returns a new list.
    /// </summary>
    public List<DataCollection> LoadAllMaps()
    {
        List<DataCollection> allItems = new List<DataCollection>();
        allItems.AddRange(defaultMaps);
        allItems.AddRange(customMaps.Values);
        allItems.AddRange(workshopMaps.Values);
        return allItems;
    }

    public void LoadAllSaves() { LoadSaves(); }
    public void LoadAllScenarios() { LoadScenarios(); }

    public void LoadScenarios()
    {
        LoadDefaultScenarios();
        LoadCustomScenarios();
        LoadWorkshopScenarios();
        // The event list follows the same order as the loads: default, then custom, then workshop
        // scenarios.
        _onScenariosLoaded?.Invoke(defaultScenarios.Concat(customScenarios.Values).Concat(workshopScenarios.Values).ToList());
    }

    public void LoadDefaultMaps()
    {
        // Do nothing if default maps are already loaded
        if (defaultMaps.Count > 0) { return; }
        // Every SO_CommonDataObject under the Official Maps resource folder is converted once.
        foreach (var value in Resources.LoadAll<SO_CommonDataObject>("Official Maps"))
            defaultMaps.Add(DataCollection.FromObject(value));
    }
    public void LoadCustomMaps()
    {
        // Cancel runs before Dispose so holders of the previous token are signalled before the
        // source goes away. A fresh source and token then replace them.
        cancellationTokenSource.Cancel();
        cancellationTokenSource.Dispose();
        cancellationTokenSource = new CancellationTokenSource();
        cancellationToken = cancellationTokenSource.Token;

        // Done at the beginning of the run, just in case a user modified the folder while not in editor
        MoveSoloFilesToFolders();

        // Clearing first means a map deleted on disk drops out of the catalog on reload.
        customMaps.Clear();
        DataCollection collection;
        foreach (string map in loader.GetStoredMapNames(false, false))
        {
            try
            {
                collection = loader.LoadMap(map, false, false);
                // Example: if a single file and a directory both load as "Alps", the file is kept
                // because it is read first. The directory's Add then throws and is logged with the
                // folder failure message.
                customMaps.Add(collection.name, collection);
            }
            catch (SoloDirectoryException e) { Debug.LogWarning(Localization.Format("Log_Warning_MapDirectoryMissingFiles", map)); continue; }
            catch (Exception e) { Debug.LogError(Localization.Format("Log_Warning_MapLoadingFailed", map)); continue; }
        }

        // Directory entries are read second, after the solo files were moved into folders above.
        foreach (string map in loader.GetStoredMapDirectoryNames(false, false))
        {
            try
            {
                collection = loader.LoadMapDirectory(map, false, false);
                customMaps.Add(collection.name, collection);
            }
            catch (SoloDirectoryException e) { Debug.LogWarning(Localization.Format("Log_Warning_MapDirectoryMissingFiles", map)); continue; }
            catch (Exception e) { Debug.LogError(Localization.Format("Log_Warning_MapLoadingFailed_Folder", map)); continue; }
        }
    }

    public void LoadWorkshopMaps()
    {
        cancellationTokenSource.Cancel();
        cancellationTokenSource.Dispose();
        cancellationTokenSource = new CancellationTokenSource();
        cancellationToken = cancellationTokenSource.Token;

        // Done at the beginning of the run, just in case a user modified the folder while not in editor
        MoveSoloFilesToFolders();

        workshopMaps.Clear();
        DataCollection collection;
        foreach (string map in loader.GetStoredMapNames(false, true))
        {
            try
            {
                // The last argument is true here where LoadCustomMaps passes false; otherwise the
                // two methods match step for step.
                collection = loader.LoadMap(map, false, true);
                workshopMaps.Add(collection.name, collection);
            }
            catch (SoloDirectoryException e) { Debug.LogWarning(Localization.Format("Log_Warning_MapDirectoryMissingFiles", map)); continue; }
            catch (Exception e) { Debug.LogError(Localization.Format("Log_Warning_MapLoadingFailed", map)); continue; }
        }

        foreach (string map in loader.GetStoredMapDirectoryNames(false, true))
        {
            try
            {
                collection = loader.LoadMapDirectory(map, false, true);
                workshopMaps.Add(collection.name, collection);
            }
            catch (SoloDirectoryException e) { Debug.LogWarning(Localization.Format("Log_Warning_MapDirectoryMissingFiles", map)); continue; }
            catch (Exception e) { Debug.LogError(Localization.Format("Log_Warning_MapLoadingFailed_Folder", map)); continue; }
        }
    }

    public void LoadDefaultScenarios()
    {
        // Same one-time guard as LoadDefaultMaps: once any scenario is cached, this returns
        // without reading the Official Scenarios folder.
        if (defaultScenarios.Count > 0) { return; }
        foreach (var value in Resources.LoadAll<SO_CommonDataObject>("Official Scenarios"))
            defaultScenarios.Add(DataCollection.FromObject(value));
    }

    public void LoadSaves()
    {
        cancellationTokenSource.Cancel();
        cancellationTokenSource.Dispose();
        cancellationTokenSource = new CancellationTokenSource();
        cancellationToken = cancellationTokenSource.Token;

        // Done at the beginning of the run, just in case a user modified the folder while not in editor
        MoveSoloFilesToFolders();

        saves.Clear();
        DataCollection collection;
        foreach (string save in loader.GetStoredSaveNames())
        {
            try
            {
                // Each entry fails on its own: a SoloDirectoryException logs a warning, anything
                // else logs an error, and the loop moves to the next save.
                collection = loader.LoadSave(save, false);
                saves.Add(collection.name, collection);
            }
            catch (SoloDirectoryException e) { Debug.LogWarning(Localization.Format("Log_Warning_SaveDirectoryMissingFiles", save)); continue; }
            catch (Exception e) { Debug.LogError(Localization.Format("Log_Warning_SaveLoadingFailed", save)); continue; }
        }

        foreach (string save in loader.GetStoredSaveDirectoryNames())
        {
            try
            {
                collection = loader.LoadSaveDirectory(save, false);
                saves.Add(collection.name, collection);
            }
            catch (SoloDirectoryException e) { Debug.LogWarning(Localization.Format("Log_Warning_SaveDirectoryMissingFiles", save)); continue; }
            catch (Exception e) { Debug.LogError(Localization.Format("Log_Warning_SaveLoadingFailed_Folder", save)); continue; }
        }
        // Handlers run twice per LoadSaves, first with every cached map and then with the saves,
        // and must tell the two lists apart themselves.
        _onSavesLoaded?.Invoke(LoadAllMaps()); // Needed for flags
        _onSavesLoaded?.Invoke(saves.Values.ToList());
    }

    public void LoadCustomScenarios()
    {
        cancellationTokenSource.Cancel();
        cancellationTokenSource.Dispose();
        cancellationTokenSource = new CancellationTokenSource();
        cancellationToken = cancellationTokenSource.Token;

        // Done at the beginning of the run, just in case a user modified the folder while not in editor
        MoveSoloFilesToFolders();

        customScenarios.Clear();
        DataCollection collection;
        // The scenario name and load queries take a workshop flag, false here and true in
        // LoadWorkshopScenarios.
        foreach (string scenario in loader.GetStoredScenarioNames(false))
        {
            try
            {
                collection = loader.LoadScenario(scenario, false, false);
                customScenarios.Add(collection.name, collection);
            }
            catch (SoloDirectoryException e) { Debug.LogWarning(Localization.Format("Log_Warning_ScenarioDirectoryMissingFiles", scenario)); continue; }
            catch (Exception e) { Debug.LogError(Localization.Format("Log_Warning_ScenarioLoadingFailed", scenario)); continue; }
        }

        foreach (string scenario in loader.GetStoredScenarioDirectoryNames(false))
        {
            try
            {
                collection = loader.LoadScenarioDirectory(scenario, false, false);
                customScenarios.Add(collection.name, collection);
            }
            catch (SoloDirectoryException e) { Debug.LogWarning(Localization.Format("Log_Warning_ScenarioDirectoryMissingFiles", scenario)); continue; }
            catch (Exception e) { Debug.LogError(Localization.Format("Log_Warning_ScenarioLoadingFailed_Folder", scenario)); continue; }
        }
    }

    public void LoadWorkshopScenarios()
    {
        cancellationTokenSource.Cancel();
        cancellationTokenSource.Dispose();
        cancellationTokenSource = new CancellationTokenSource();
        cancellationToken = cancellationTokenSource.Token;

        // Done at the beginning of the run, just in case a user modified the folder while not in editor
        MoveSoloFilesToFolders();

        workshopScenarios.Clear();
        DataCollection collection;
        foreach (string scenario in loader.GetStoredScenarioNames(true))
        {
            try
            {
                collection = loader.LoadScenario(scenario, false, true);
                workshopScenarios.Add(collection.name, collection);
            }
            catch (SoloDirectoryException e) { Debug.LogWarning(Localization.Format("Log_Warning_ScenarioDirectoryMissingFiles", scenario)); continue; }
            catch (Exception e) { Debug.LogError(Localization.Format("Log_Warning_ScenarioLoadingFailed", scenario)); continue; }
        }

        foreach (string scenario in loader.GetStoredScenarioDirectoryNames(true))
        {
            try
            {
                collection = loader.LoadScenarioDirectory(scenario, false, true);
                workshopScenarios.Add(collection.name, collection);
            }
            catch (SoloDirectoryException e) { Debug.LogWarning(Localization.Format("Log_Warning_ScenarioDirectoryMissingFiles", scenario)); continue; }
            catch (Exception e) { Debug.LogError(Localization.Format("Log_Warning_ScenarioLoadingFailed_Folder", scenario)); continue; }
        }
    }

    /// <summary>
    /// Hands off to FileDataHandler.MoveAllSoloFilesToFolders. Every disk load and DeleteAllSaves
    /// call it before listing names.
    /// </summary>
    public void MoveSoloFilesToFolders()
    {
        loader.MoveAllSoloFilesToFolders();
    }

    public bool DeleteSaveOrScenario(DataCollection collection, bool isScenario)
    {
        // The passed collection is changed in place: a non-empty internalName replaces its name,
        // and that name is then used for both the file and the dictionary key.
        if (collection.internalName != null && collection.internalName != "")
            collection.name = collection.internalName;
        bool existsAndDeleted = false;
        // Returns true if either the file was deleted or a cached entry was removed. For example,
        // a cached save whose file is already gone still yields true.
        if (loader.DoesCustomFileExist(collection.name, isScenario))
        {
            loader.Delete(collection.name, isScenario);
            existsAndDeleted = true;
        }
        if (!isScenario && saves.ContainsKey(collection.name))
        {
            saves.Remove(collection.name);
            existsAndDeleted = true;
        }
        else if (isScenario && customScenarios.ContainsKey(collection.name))
        {
            customScenarios.Remove(collection.name);
            existsAndDeleted = true;
        }

        return existsAndDeleted;
    }

    /// <summary>
    /// Because of the guard in LoadDefaultMaps, this reads nothing once defaultMaps has entries.
    /// </summary>
    public void ReloadDefaultMaps() { LoadDefaultMaps(); }

    public void DeleteAllSaves()
    {
        // Solo files are moved into folders before the two name lists are taken.
        MoveSoloFilesToFolders();
        foreach (string map in loader.GetStoredSaveNames())
        {
            // Each call passes false, the same flag DeleteSaveOrScenario uses for saves. The saves
            // dictionary is not cleared here; a later LoadSaves rebuilds it from disk.
            loader.Delete(map, false);
        }

        foreach (string scenario in loader.GetStoredSaveDirectoryNames())
        {
            loader.Delete(scenario, false);
        }
    }
}
