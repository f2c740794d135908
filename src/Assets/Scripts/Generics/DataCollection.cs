using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class DataCollection
{
    public DataType dataType;
    public DataSource dataSource;
    public string filename;
    public string folderPath;
    public System.DateTime lastEdited;
    public ulong workshopItemId;
    public string group;

    [Header("Map data")]
    public Texture2D mapTexture;

    [Header("Scenario/Save data")]
    public GameData gameData;
    public List<Texture2D> flags;
    public List<string> flagNames;
    public Texture2D defaultFlagCanvas;

    public string GetNameLocalizedWithGroup()
    {
        return filename;
    }
    public string GetNameLocalized()
    {
        if(dataSource == DataSource.MOD)
        {
            return filename + " (Flag Pack)";
        }
        bool isLocalized = filename.Contains(Constants.WORKSHOPITEM_SIZE_TEXT);
        return (isLocalized ? Loc.GetText(filename) :  filename) + (dataSource == DataSource.WORKSHOP ? (" " + (isLocalized ? Loc.GetText(Constants.WORKSHOPITEM_SIZE_TEXT) : Constants.WORKSHOPITEM_SIZE_TEXT)) : (""));
    }
    public Vector2Int GetSize()
    {
        return (dataType == DataType.MAP) ? mapTexture.Size() : gameData.Size();
    }
    public bool isMap()
    {
        return dataType == DataType.MAP;
    }
    public string GetTypeText()
    {
        if (dataType == DataType.MAP || dataType == DataType.TILEMAP)
        {
            return $"Map, ({mapTexture.width}x{mapTexture.height})";
        }
        else
        {
            return $"{Loc.Trans(dataType == DataType.SAVE ? "save" : "scenario").UpperFirst()}, {gameData.version.UpperFirst()} ({GetSize().x}x{GetSize().y})";
        }
    }
    public Texture2D GetFlagBigTexture()
    {
        return (flags.Count > 0) ? flags[0].AddMultipleFlags(9)  : CopyFlag(defaultFlagCanvas);
    }
    public Texture2D CopyFlag(Texture2D flag)
    {
        return flag.CropFlag(Constants.FLAG_WIDTH, Constants.FLAG_HEIGHT).ScaleImage(Constants.FLAG_WIDTH * 4, Constants.FLAG_HEIGHT * 4);
    }
    public void ApplyLocalizationToDataCollection()
    {
        if (Loc.defaultToEnglish)
            return;
        if(gameData != null)
        {
            foreach (var item in gameData.nations)
                item.Translate();
            foreach (var item in gameData.cities)
                item.Translate();
        }
        if(flagNames != null)
            for (int i = 0; i < flagNames.Count; i++)
                if (flagNames[i].StartsWith("$"))
                    flagNames[i] = flagNames[i].TextToKey();
    }
}
