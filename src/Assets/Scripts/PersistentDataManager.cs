/*
 * Holds the one DataCollection currently being played or edited and writes it through its own
 * FileDataHandler. It also assigns starting flags and colors to a collection's empires. SaveAs
 * chains the steps in the order they need: set the collection, name it, then save.
 */
using UnityEngine;

public class PersistentDataManager : MySingletonPersistent<PersistentDataManager>
{
    public DataCollection dataCollection;
    /// <summary>A saved world is being rebuilt.</summary>
    public bool loadingGame;
    public FileDataHandler dataHandler;

    public override void Awake()
    {
        base.Awake();
        dataHandler = new FileDataHandler();
    }

    public void LoadFlagsForCollection(DataCollection collection)
    {
        if (collection == null) return;
        if (collection.empires == null) return;
        // Special empires are set to black and keep their flag. All others are set to white and
        // get a fresh random flag from FlagGenerator, so each call rerolls them.
        foreach (DataCollection.EmpireData empire in collection.empires)
        {
            if (empire.special)
            {
                empire.color = Color.black;
            }
            else
            {
                empire.color = Color.white;
                empire.flag = FlagGenerator.Instance.GetRandomFlag();
            }
        }
    }

    public void PlayEditDataFromMenu(DataCollection collection)
    {
        dataCollection = collection;
    }

    public void ClearAnyData()
    {
        dataCollection = null;
    }

    public bool IsThereAnyData()
    {
        return dataCollection != null;
    }

    public DataCollection GetDataCollection()
    {
        return dataCollection;
    }

    public void SetFilename(string filename)
    {
        // Throws if no collection is set, so PlayEditDataFromMenu or SaveAs must run first.
        dataCollection.name = filename;
    }

    public void SaveGame(bool isScenario)
    {
        dataHandler.Save(dataCollection, isScenario);
    }

    /// <summary>The data becomes the current collection and is written to disk as the named save, scenario or map.</summary>
    public void SaveAs(string filename, DataType dataType, GameData gameData)
    {
        PlayEditDataFromMenu(new DataCollection { dataType = dataType, gameData = gameData });
        SetFilename(filename);
        // Only DataType.SCENARIO saves as a scenario; maps and saves both pass false.
        SaveGame(dataType == DataType.SCENARIO);
    }

    public bool DoesCustomFileExist(string filename, bool isScenario)
    {
        return dataHandler.DoesCustomFileExist(filename, isScenario);
    }

    public bool DoesCustomMapExist(string filename)
    {
        return dataHandler.DoesCustomMapExist(filename);
    }
}
