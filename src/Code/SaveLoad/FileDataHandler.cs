/*
 * Reads and writes GameData as JSON under Application.persistentDataPath, with saves, scenarios
 * and maps each in their own folder and workshop items under workshop/. Each loader reads a file
 * with JsonUtility and wraps it in a DataCollection; when forPlay is set, the data is also
 * installed as GameData.Inst. The folder loaders find a folder's JSON file through InFolder and
 * tag the result with FromFolder. Save writes to <kind>/<name>/<name>.json, or to a Customs/
 * subfolder for a non-vanilla game on another map. Stored lists entries by name in ordinal order.
 */
using System;
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using Newtonsoft.Json;
using UnityEngine;
using static Utils;

public class FileDataHandler
{
    /// <summary>
    /// Delete compares this path with the full path of a save, so the save that is loaded now is
    /// not deleted.
    /// </summary>
    public string dataSavePath;
    public string dataScenarioPath;
    public string dataMapPath;



    public bool DoesCustomFileExist(string filename, bool isScenario)
    {
        string path = Application.persistentDataPath + "/Scenarios/" + filename + ".json";
        if (!isScenario)
            path = path.Replace("/Scenarios/", "/Saves/");
        // Either a loose file or a folder with the same name (the .json extension removed) counts
        // as existing.
        return File.Exists(path) || Directory.Exists(Path.ChangeExtension(path, null));
    }

    public bool DoesCustomMapExist(string filename)
    {
        return File.Exists(Application.persistentDataPath + "/Maps/" + filename + ".json") || Directory.Exists(Application.persistentDataPath + "/Maps/" + filename);
    }




    /// <summary>
    /// When the file is missing, gameData is not assigned by this method, yet forPlay still
    /// installs it as GameData.Inst.
    /// </summary>
    public DataCollection LoadMap(string map, bool forPlay, bool isWorkshop)
    {
        string filePath = Root("Maps", isWorkshop) + map + ".json";

        DataCollection collection = new DataCollection { name = Path.GetFileName(map), dataType = DataType.MAP, dataSource = Source(isWorkshop) };

        if (File.Exists(filePath))
        {
            string dataToLoad = "";
            using (FileStream fileStream = new FileStream(filePath, FileMode.Open))
            {
                using (StreamReader reader = new StreamReader(fileStream))
                {
                    dataToLoad = reader.ReadToEnd();
                }
            }

            collection.gameData = JsonUtility.FromJson<GameData>(dataToLoad);
            // The terrain image is built from the loaded data right away, so the map can be
            // previewed without playing it.
            collection.mapTexture = Map.TerrainImage(collection.gameData);
        }
        

        if (forPlay)
            GameData.Inst = collection.gameData;

        return collection;
    }

    /// <summary>
    /// A missing file gives an empty GameData. Without forPlay the collection is returned before
    /// any global state changes. With forPlay, the flags are loaded, the data is installed and the
    /// map name is kept; a seized-player save clears the stored paths and starts a random sim
    /// instead.
    /// </summary>
    public DataCollection LoadSave(string folderPath, bool forPlay)
    {

        DataCollection collection = new DataCollection { name = Path.GetFileName(folderPath), dataType = DataType.SAVE, dataSource = DataCollection.DataSource.CUSTOM };
        GameData data = new GameData();
        string fullPath = Application.persistentDataPath + "/Saves/" + folderPath + ".json";
        if (File.Exists(fullPath))
        {
            using (FileStream fileStream = new FileStream(fullPath, FileMode.Open))
            {
                using (StreamReader reader = new StreamReader(fileStream))
                {
                    string dataToLoad = reader.ReadToEnd();
                    data = JsonUtility.FromJson<GameData>(dataToLoad);
                }
            }
        }

        collection.gameData = data;
        if (!forPlay)
            return collection;

        LoadFlags(collection);



        GameData.Inst = data;
        dataMapPath = data.mapName;

        if (data.seizedPlayer)
        {
            dataMapPath = ""; // THIS WAS CAUSING CRASHES WHEN SIM DEATH WAS CLICKED 
            dataSavePath = "";
            GameData.dataSavePath = "";
            Utils.startRandomSim = true;
        }



        return collection;
    }
    /// <summary>
    /// Works like LoadSave, except the file is looked up under the Scenarios root or the workshop
    /// root.
    /// </summary>
    public DataCollection LoadScenario(string folderPath, bool forPlay, bool isWorkshop)
    {

        DataCollection collection = new DataCollection { name = Path.GetFileName(folderPath), dataType = DataType.SCENARIO, dataSource = Source(isWorkshop) };
        GameData data = new GameData();
        string fullPath = Root("Scenarios", isWorkshop) + folderPath + ".json";
        if (File.Exists(fullPath))
        {
            using (FileStream fileStream = new FileStream(fullPath, FileMode.Open))
            {
                using (StreamReader reader = new StreamReader(fileStream))
                {
                    string dataToLoad = reader.ReadToEnd();
                    data = JsonUtility.FromJson<GameData>(dataToLoad);
                }
            }
        }

        collection.gameData = data;
        if (!forPlay)
            return collection;

        LoadFlags(collection);



        GameData.Inst = data;
        dataMapPath = data.mapName;

        if (data.seizedPlayer)
        {
            dataMapPath = ""; // THIS WAS CAUSING CRASHES WHEN SIM DEATH WAS CLICKED 
            dataSavePath = "";
            GameData.dataSavePath = "";
            Utils.startRandomSim = true;
        }



        return collection;
    }

    public void LoadFlags(DataCollection collection)
    {
        // USED FOR UI SCENE
        string mapFile = GameData.mapVersion + ".json";
        Directory.CreateDirectory(Application.persistentDataPath + "/Maps/");
        var paths = Directory.GetFiles(Application.persistentDataPath + "/Maps/", "*.json");

        collection.internalUnimportedMaps = new();
        if (PlayerPrefs.HasKey("Internal Unimported Maps"))
            collection.internalUnimportedMaps.Add(PlayerPrefs.GetString("Internal Unimported Maps"));

        // MAKE MAP LIST
        foreach (string map in paths)
        {
            // The name is found by removing the folder prefix, which assumes that GetFiles returns
            // paths that begin with that exact prefix.
            string mapName = map.Replace(Application.persistentDataPath + "/Maps/", "");
            GameData data = LoadFile(Application.persistentDataPath + "/Maps/" + mapName);
            mapName = mapName.Replace(".json", "");

            collection.allMaps.Add(data);
            if (data != null && mapName + ".json" != mapFile)
            {
                if (mapName.Contains("(Auto-Generated)"))
                    collection.internalUnimportedMaps.Add(mapName);
                else
                    collection.manualUnimportedMaps.Add(mapName);
            }
                
        }

        // LOAD SAVEGAME
        GameData dataS = LoadFile(Application.persistentDataPath + "/Saves/" + GameData.dataSavePath + ".json");
        collection.allSaves.Add(dataS);

        // LOAD SCENARIOS
        foreach (string scenarioLoc in GetStoredScenarioNames(false))
        {
            GameData dataScenario = LoadFile(Application.persistentDataPath + "/Scenarios/" + scenarioLoc + ".json");
            collection.allScenarios.Add(dataScenario);
        }

    }


    // HELPER TO GET ALL FILE PATHS OF A STANDALONE SCENARIO
    public string[] GetHermitScenarioPaths()
    {
        // Returns null the first time, when the folder is missing and only gets created, so
        // callers must handle null.
        string folderPath = Application.persistentDataPath + "/Scenarios/Hermits/";
        if (Directory.Exists(folderPath))
        {
            string[] filePaths = Directory.GetFiles(folderPath, "*.json", SearchOption.AllDirectories);
            return filePaths;
            
        }
        else
        {
            Directory.CreateDirectory(folderPath);
            return null;
        }
            
    }

    /// <summary>
    /// Returns null for a missing or empty file; otherwise it returns the parsed data.
    /// </summary>
    public GameData LoadFile(string filePath)
    {
        GameData data = null;

        if (File.Exists(filePath))
        {
            string dataToLoad = "";
            using (FileStream fileStream = new FileStream(filePath, FileMode.Open))
            {
                using (StreamReader reader = new StreamReader(fileStream))
                {
                    dataToLoad = reader.ReadToEnd();
                }
            }

            if (dataToLoad == "")
                return null;


            data = JsonUtility.FromJson<GameData>(dataToLoad);
        }

        return data;
    }
    

    /// <summary>
    /// Picks Saves/, or Scenarios/ for a scenario. Maps/ replaces Saves/ only when the kind is MAP
    /// and scenario is false. Any file in that folder whose path equals GameData.dataSavePath plus
    /// .json is deleted. The return value is true when the data went to the Customs/ folder.
    /// </summary>
    public bool Save(DataCollection collection, bool scenario)
    {
        string path = Application.persistentDataPath + "/Saves/";
        if (scenario)
            path = path.Replace("/Saves/", "/Scenarios/");
        if (collection.dataType == DataType.MAP)
            path = path.Replace("/Saves/", "/Maps/");

        // DELTE FALSE SAVES
        string fileToDelete = GameData.dataSavePath + ".json";
        var paths_ = Directory.Exists(path) ? Directory.GetFiles(path) : new string[0];

        foreach (string checkPath in paths_)
        {
            if (fileToDelete == checkPath)
            {
                File.Delete(fileToDelete);
            }
        }

        // CREATE NEW SAVE

        collection.gameData.scenarioPath = collection.name;
        // scenarioPath is set to the name, so the data is written into a folder of its own:
        // <kind>/<name>/<name>.json.
        path = path + collection.gameData.scenarioPath + "/";
        string fullPath = path + collection.name + ".json";


        string mapFile = GameData.mapVersion + ".json";
        bool isCustomScenario = false;


        if (mapFile != collection.gameData.mapName + ".json" && !collection.gameData.vanilla) // When it isnt the name of the first map saved, save it as standalone
        {
            path = path + "Customs/";
            isCustomScenario = true;
            fullPath = path + collection.name + ".json";

        }


        if (!Directory.Exists(path))
            Directory.CreateDirectory(path);


        string dataToStore = JsonUtility.ToJson(collection.gameData);
        // An empty JSON string is logged and nothing is written.
        if (dataToStore == "")
            Debug.Log("EMPTY DUMP FILE");
        else
        {
            using (FileStream fileStream = new FileStream(fullPath, FileMode.Create))
            {
                using (StreamWriter writer = new StreamWriter(fileStream))
                {
                    writer.Write(dataToStore);
                }
            }
        }

        return isCustomScenario;
    }




    /// <summary>
    /// A save is not deleted while dataSavePath equals its file path. When a save is deleted, its
    /// file and folder go and the title load pref is cleared. A scenario's file and folder are
    /// removed if they exist. The method returns true in every case.
    /// </summary>
    public bool Delete(string name, bool scenario)
    {
        string path = Application.persistentDataPath + "/Scenarios";
        if (!scenario)
            path = path.Replace("/Scenarios", "/Saves");

        string fullPath = path + "/" + name + ".json";
        string folder = path + "/" + name;


        if (!scenario && dataSavePath != fullPath)
        {
            File.Delete(fullPath);
            if (Directory.Exists(folder))
                Directory.Delete(folder, true);
            PlayerPrefs.SetString("Title Load File", "");
        }
        else if (scenario)
        {
            if (File.Exists(fullPath))
                File.Delete(fullPath);
            if (Directory.Exists(folder))
                Directory.Delete(folder, true);
        }

        return true;

    }




    /// <summary>
    /// Moves a loose file into a folder named after it by reading the data back into GameData and
    /// writing it out again. Example: ".../Saves/alpha.json" becomes ".../Saves/alpha/alpha.json"
    /// and the loose file is deleted. The path must use "/" separators and end in .json.
    /// </summary>
    public void TransferScenarioFileToFolder(string oldFilePath)
    {
        string[] pathChunks = oldFilePath.Split("/");
        int index = pathChunks.Length - 1;
        string fileName = pathChunks[index];
        int jsonLength = ".json".Length;
        string onlyFileName = fileName.Substring(0, fileName.Length - jsonLength);

        string savePath = oldFilePath.Substring(0, oldFilePath.Length - fileName.Length) + onlyFileName + "/";




        GameData data = new GameData();
        using (FileStream fileStream = new FileStream(oldFilePath, FileMode.Open))
        {
            using (StreamReader reader = new StreamReader(fileStream))
            {
                string dataToLoad = reader.ReadToEnd();
                data = JsonUtility.FromJson<GameData>(dataToLoad);
            }
        }


        if (!Directory.Exists(savePath))
            Directory.CreateDirectory(savePath);


        string dataToStore = JsonUtility.ToJson(data);

        using (FileStream fileStream = new FileStream(savePath + fileName, FileMode.Create))
        {
            using (StreamWriter writer = new StreamWriter(fileStream))
            {
                writer.Write(dataToStore);
            }
        }

        File.Delete(oldFilePath);
    }


    /// <summary>The game versions whose saves this version reads: its own.</summary>
    public static string[] GetCompatibleVersions() => new[] { Application.version };

    /// <summary>
    /// These wrappers differ only in the kind, whether folders are listed, and whether full paths
    /// are returned.
    /// </summary>
    public string[] GetStoredSaveNames() => Stored("Saves", false, false);
    public string[] GetStoredSaveDirectoryNames() => Stored("Saves", false, true);
    public string[] GetStoredScenarioNames(bool isWorkshop) => Stored("Scenarios", isWorkshop, false);
    public string[] GetStoredScenarioDirectoryNames(bool isWorkshop) => Stored("Scenarios", isWorkshop, true);
    public string[] GetStoredMapNames(bool fullPaths, bool isWorkshop) => Stored("Maps", isWorkshop, false, fullPaths);
    public string[] GetStoredMapDirectoryNames(bool fullPaths, bool isWorkshop) => Stored("Maps", isWorkshop, true, fullPaths);

    /// <summary>
    /// InFolder throws SoloDirectoryException when the folder holds no JSON file; FromFolder then
    /// records the folder name and any workshop id.
    /// </summary>
    public DataCollection LoadSaveDirectory(string save, bool forPlay) => FromFolder(LoadSave(InFolder("Saves", save, false), forPlay), save);
    public DataCollection LoadScenarioDirectory(string scenario, bool forPlay, bool isWorkshop) => FromFolder(LoadScenario(InFolder("Scenarios", scenario, isWorkshop), forPlay, isWorkshop), scenario);
    public DataCollection LoadMapDirectory(string map, bool forPlay, bool isWorkshop) => FromFolder(LoadMap(InFolder("Maps", map, isWorkshop), forPlay, isWorkshop), map);

    // EVERY LOOSE SAVE, SCENARIO AND MAP (<name>.json) INTO A FOLDER OF ITS OWN (<name>/<name>.json)
    public void MoveAllSoloFilesToFolders()
    {
        foreach (string kind in new[] { "Saves", "Scenarios", "Maps" })
            foreach (string file in Stored(kind, false, false, true))
                TransferScenarioFileToFolder(file);
    }

    // WHERE EACH KIND IS KEPT: Saves/, Scenarios/, Maps/; WORKSHOP ITEMS, MAPS AND SCENARIOS ALIKE, IN workshop/<item id>/
    static string Root(string kind, bool isWorkshop)
    {
        // The directory is created on every call, so later listing calls find it; the workshop
        // root is the same for every kind.
        string root = Application.persistentDataPath + (isWorkshop ? "/workshop/" : "/" + kind + "/");
        Directory.CreateDirectory(root);
        return root;
    }

    static DataCollection.DataSource Source(bool isWorkshop) => isWorkshop ? DataCollection.DataSource.WORKSHOP : DataCollection.DataSource.CUSTOM;

    // THE LOOSE FILES OR THE FOLDERS OF A KIND, BY NAME; IN THE WORKSHOP A MAP IS THE ITEM WITHOUT NATIONS
    string[] Stored(string kind, bool isWorkshop, bool folders, bool fullPaths = false)
    {
        // Files are listed without their extension and folders by their own name, unless full
        // paths are asked for. Workshop entries count as maps only when their data has no nations.
        return (folders ? Directory.GetDirectories(Root(kind, isWorkshop)) : Directory.GetFiles(Root(kind, isWorkshop), "*.json"))
            .Where(path => !isWorkshop || (LoadFile(folders ? FileInFolder(path) : path)?.nations == null) == (kind == "Maps"))
            .Select(path => fullPaths ? path : folders ? Path.GetFileName(path) : Path.GetFileNameWithoutExtension(path))
            .OrderBy(name => name, StringComparer.Ordinal).ToArray();
    }

    // THE FILE OF A FOLDER (ALSO UNDER Customs/), AS THE NAME LoadSave, LoadScenario AND LoadMap READ
    string InFolder(string kind, string folder, bool isWorkshop)
    {
        // Example: a Saves folder "alpha" holding alpha.json gives "alpha/alpha", and LoadSave
        // adds ".json" to that. If a Customs copy also exists, it sorts first in ordinal order
        // because uppercase letters come before lowercase, so that copy is the one returned.
        string root = Root(kind, isWorkshop);
        string file = FileInFolder(root + folder) ?? throw new SoloDirectoryException(root + folder);
        return file.Substring(root.Length, file.Length - root.Length - ".json".Length);
    }

    static string FileInFolder(string folder) => Directory.GetFiles(folder, "*.json", SearchOption.AllDirectories).OrderBy(f => f, StringComparer.Ordinal).FirstOrDefault();

    static DataCollection FromFolder(DataCollection collection, string folder)
    {
        // For a workshop folder, a numeric name becomes the item id with the Loaded state; a name
        // that is not a number leaves both unset.
        collection.internalName = folder;
        // A WORKSHOP ITEM'S FOLDER IS NAMED BY ITS ITEM ID
        if (collection.dataSource == DataCollection.DataSource.WORKSHOP && ulong.TryParse(folder, out ulong item))
            (collection.workshopItemId, collection.workshopState) = (item, WorkshopState.Loaded);
        return collection;
    }
}

/// <summary>A save, scenario or map folder without its data file.</summary>
public class SoloDirectoryException : Exception
{
    /// <summary>
    /// Thrown when a save, scenario or map folder holds no JSON file.
    /// </summary>
    public SoloDirectoryException(string folder) : base("No data file in " + folder) { }
}
