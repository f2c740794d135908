using System;
using System.IO;
using System.Xml.Serialization;
using Newtonsoft.Json;
using UnityEngine;
using static Utils;

public class FileDataHandler
{
    public string dataSavePath;
    public string dataScenarioPath;
    public string dataMapPath;



    public bool DoesCustomFileExist(string filename, bool isScenario)
    {
        string path = Application.persistentDataPath + "/Scenarios/" + filename + ".json";
        if (!isScenario)
            path = path.Replace("/Scenarios/", "/Saves/");
        return File.Exists(path);
    }

    public bool DoesCustomMapExist(string filename)
    {
        return File.Exists(Application.persistentDataPath + "/Maps/" + filename + ".json");
    }




    public DataCollection LoadMap(string filePath)
    {

        LoadAllNations();

        DataCollection collection = new DataCollection();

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

            collection = JsonUtility.FromJson<DataCollection>(dataToLoad);
        }
        

        worldData.dataScenario.mapName = filePath;

        return collection;
    }

    public DataCollection LoadSave(string folderPath)
    {

        DataCollection collection = new DataCollection();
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

        LoadFlags(collection);



        worldData.gameData = data;
        worldData.dataScenario = iStaticGameStats;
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
    public DataCollection LoadScenario(string folderPath)
    {

        DataCollection collection = new DataCollection();
        GameData data = new GameData();
        string fullPath = Application.persistentDataPath + "/Scenarios/" + folderPath + ".json";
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

        LoadFlags(collection);



        worldData.gameData = data;
        worldData.dataScenario = iStaticGameStats;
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
        var paths = Directory.GetFiles(Application.persistentDataPath + "/Maps/", "*.json");

        collection.internalUnimportedMaps = new();
        if (PlayerPrefs.HasKey("Internal Unimported Maps"))
            collection.internalUnimportedMaps.Add(PlayerPrefs.GetString("Internal Unimported Maps"));

        // MAKE MAP LIST
        foreach (string map in paths)
        {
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
        foreach (string scenarioLoc in SaveInfo.scenarioLocations)
        {
            GameData dataScenario = LoadFile(Application.persistentDataPath + "/Scenarios/" + scenarioLoc + ".json");
            collection.allScenarios.Add(dataScenario);
        }

    }


    // HELPER TO GET ALL FILE PATHS OF A STANDALONE SCENARIO
    public string[] GetHermitScenarioPaths()
    {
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
    

    public bool Save(DataCollection collection, bool scenario)
    {
        string path = Application.persistentDataPath + "/Saves/";
        if (scenario)
            path = path.Replace("/Saves/", "/Scenarios/");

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

        string fullPath = path + collection.gameData.mapName + ".json";
        if (collection.gameData.scenarioPath == null)
            collection.gameData.scenarioPath = "";
        else
            path = path + collection.gameData.scenarioPath + "/";


        string mapFile = GameData.mapVersion + ".json";
        bool isCustomScenario = false;


        if (mapFile != collection.gameData.mapName + ".json" && !collection.gameData.vanilla) // When it isnt the name of the first map saved, save it as standalone
        {
            path = path + "Customs/";
            isCustomScenario = true;
            fullPath = path + collection.gameData.mapName + ".json";

        }


        if (!Directory.Exists(path))
            Directory.CreateDirectory(path);


        string dataToStore = JsonUtility.ToJson(collection.gameData);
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




    public bool Delete(DataCollection collection, bool scenario)
    {
        string path = Application.persistentDataPath + "/Scenarios";
        if (!scenario)
            path = path.Replace("/Scenarios", "/Saves");

        string fullPath = path + "/" + collection.gameData.mapName + ".json";


        if (!scenario && dataSavePath != fullPath)
        {
            File.Delete(fullPath);
            PlayerPrefs.SetString("Title Load File", "");
        }
        else if (scenario)
        {
            if (File.Exists(fullPath))
                File.Delete(fullPath);
        }

        return true;

    }




    public void TransferScenarioFileToFolder(string oldFilePath)
    {
        string[] pathChunks = oldFilePath.Split("/");
        int index = pathChunks.Length - 1;
        string fileName = pathChunks[index];
        int jsonLength = ".json".Length;
        string onlyFileName = fileName.Substring(0, fileName.Length - jsonLength);

        string savePath = Application.persistentDataPath + "/Scenarios/" + onlyFileName + "/";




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
}
