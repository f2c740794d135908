using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public partial class DataCollection
{
    /// <summary>
    /// One map, tile map, save or scenario as the menus list it. dataType decides whether
    /// mapTexture or gameData is read, so the matching one must be set.
    /// </summary>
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
        // Flag packs (MOD) always show their filename with the suffix, whatever the rest of the
        // rules say.
        if(dataSource == DataSource.MOD)
        {
            return filename + " (Flag Pack)";
        }
        // Any filename containing WORKSHOPITEM_SIZE_TEXT is treated as a localization key.
        // Workshop entries also get that text appended, localized by the same rule.
        bool isLocalized = filename.Contains(Constants.WORKSHOPITEM_SIZE_TEXT);
        return (isLocalized ? Localization.Get(filename) :  filename) + (dataSource == DataSource.WORKSHOP ? (" " + (isLocalized ? Localization.Get(Constants.WORKSHOPITEM_SIZE_TEXT) : Constants.WORKSHOPITEM_SIZE_TEXT)) : (""));
    }
    public Vector2Int GetSize()
    {
        // Maps take their size from the texture, everything else from gameData.
        return (dataType == DataType.MAP) ? mapTexture.GetSize() : gameData.Size();
    }
    public bool isMap()
    {
        return dataType == DataType.MAP;
    }
    public string GetTypeText()
    {
        // TILEMAP shares the map branch here, so it reads mapTexture, while GetSize reads gameData
        // for it.
        if (dataType == DataType.MAP || dataType == DataType.TILEMAP)
        {
            return $"Map, ({mapTexture.width}x{mapTexture.height})";
        }
        else
        {
            return $"{RandomNamesV2.Capitalize(Localization.Get(dataType == DataType.SAVE ? "save" : "scenario"))}, {RandomNamesV2.Capitalize(gameData.version)} ({GetSize().x}x{GetSize().y})";
        }
    }
    public Texture2D GetFlagBigTexture()
    {
        // With no flags, the default canvas is cropped to one flag and scaled 4× instead.
        return (flags.Count > 0) ? flags[0].AddMultipleFlags(9)  : CopyFlag(defaultFlagCanvas);
    }
    public Texture2D CopyFlag(Texture2D flag)
    {
        return flag.CropFlag(Constants.FLAG_WIDTH, Constants.FLAG_HEIGHT).ScaleImage(Constants.FLAG_WIDTH * 4, Constants.FLAG_HEIGHT * 4);
    }
    public void ApplyLocalizationToDataCollection()
    {
        // In the default language all names are kept as written.
        if (Localization.language == Localization.DEFAULT_LANGUAGE)
            return;
        if(gameData != null)
        {
            foreach (var item in gameData.nations)
                item.Translate();
            foreach (var item in gameData.cities)
                item.Translate();
        }
        // Flag names starting with "$" are keys: "$abc" becomes Localization.Get("abc"). Others
        // are left alone.
        if(flagNames != null)
            for (int i = 0; i < flagNames.Count; i++)
                if (flagNames[i].StartsWith("$"))
                    flagNames[i] = Localization.Get(flagNames[i].Substring(1));
    }

    /// <summary>The name it is listed and kept under on disk.</summary>
    public string name { get => filename; set => filename = value; }
    /// <summary>The folder it was read from, when that differs from its name: the name to delete it by.</summary>
    public string internalName;

    /// <summary>Where a map, save or scenario comes from.</summary>
    public enum DataSource { DEFAULT, CUSTOM, WORKSHOP, MOD }

    /// <summary>A map or scenario shipped with the game.</summary>
    public static DataCollection FromObject(SO_CommonDataObject data)
    {
        // Only MAP data gets a texture, built from its gameData.
        return new DataCollection
        {
            filename = data.name,
            dataType = data.dataType,
            dataSource = DataSource.DEFAULT,
            gameData = data.gameData,
            mapTexture = data.dataType == DataType.MAP ? Map.TerrainImage(data.gameData) : null,
        };
    }

    /// <summary>How a nation of the data shows in the menu: special ones (not Main) apart, the others with a flag.</summary>
    public class EmpireData
    {
        public NationBase nation;
        public bool special => nation.type != NationClass.Main;
        public Color color;
        public Texture2D flag;
    }

    /// <summary>
    /// empires is built on first read and cached, so later changes to gameData.nations don't show.
    /// While gameData or its nations is null it stays null and is retried on the next read.
    /// </summary>
    List<EmpireData> _empires;
    /// <summary>One for each nation of the data, in its order.</summary>
    public List<EmpireData> empires => _empires ??= gameData?.nations?.ConvertAll(n => new EmpireData { nation = n });

    [Header("Lists the game scene reads (FileDataHandler.LoadFlags)")]
    public List<GameData> allMaps = new List<GameData>();
    public List<GameData> allSaves = new List<GameData>();
    public List<GameData> allScenarios = new List<GameData>();
    public List<string> internalUnimportedMaps = new List<string>();
    public List<string> manualUnimportedMaps = new List<string>();
}

/// <summary>What a DataCollection holds: a map image, a tile map, a save or a scenario.</summary>
public enum DataType
{
    MAP,
    TILEMAP,
    SAVE,
    SCENARIO
}
