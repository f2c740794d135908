/*
 * Holds a whole world as saved: size, start date, game time, nations, cities, alliances, wars,
 * terrain and ownership grids, and the history log, plus fields the running game fills in.
 * DeepCopy gives an independent copy of the parts that hold nested objects.
 * ApplyDifferencesFromOlderVersions and CleanPresetDiplomacy repair loaded data in place, and the
 * version helpers compare version strings as numbers.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using System;

[Serializable]
public class GameData
{
    public string version;
    public int width;
    public int height;
    public int startingYear;
    public int startingMonth;
    public float currentGameTime = 0f;
    public AchievementData achData;
    public List<NationBase> nations;
    public List<SaveCity> cities;
    public List<Alliance> alliances;
    public List<War> wars;
    public CompactGrid<Terrain> terrain2;
    public CompactGrid<int> owner2, occupations;
    public List<Terrain> terrain;
    public List<int> owner;
    public List<HistoryLogItem> history;

    public GameData DeepCopy()
    {
        GameData copiedData = new GameData();
        // Reflection first copies every public field, and the lines below then replace the nested
        // lists and grids with copies of their own. Fields that are not replaced, such as terrain,
        // owner, mapTexture and atlas, stay shared with the source.
        foreach (var p in this.GetType().GetFields())
        {
            p.SetValue(copiedData, p.GetValue((this)));
        }
        copiedData.nations = nations?.Select(nation => nation.DeepCopy()).ToList();
        copiedData.cities = cities?.Select(city => city.DeepCopy()).ToList();
        copiedData.alliances = alliances?.Select(alliance => alliance.DeepCopy()).ToList();
        copiedData.wars = wars?.Select(war => war.DeepCopy()).ToList();
        copiedData.history = history?.Select(logItem => logItem.DeepCopy()).ToList();
        copiedData.achData = achData?.DeepCopy();
        copiedData.terrain2 = terrain2?.DeepCopy();
        copiedData.owner2 = owner2?.DeepCopy();
        copiedData.occupations = occupations?.DeepCopy();
        return copiedData;
    }

    public void ApplyDifferencesFromOlderVersions()
    {
        if (IsVersionOrNewerThan("1.0"))
            return;

        try
        {
            var mainNations = nations.Where(n => n.type == NationClass.Main).ToList();
            var notMain = nations.Where(n => n.type != NationClass.Main);

            for (int i = 0; i < alliances.Count; i++)
            {
                for (int j = 0; j < alliances[i].ids.Count; j++)
                {
                    // Before 1.0, alliance ids are indexes into the full nation list. Each is
                    // turned into an index among Main nations, and the list is then reordered with
                    // Main nations first. With nations [Main A, other R, Main B], id 2 names B and
                    // becomes 1, and the list becomes [A, B, R]. Any error is logged rather than
                    // thrown.
                    alliances[i].ids[j] = mainNations.IndexOf(nations[alliances[i].ids[j]]);
                }
            }
            nations = mainNations.Concat(notMain).ToList();
        }
        catch (Exception e)
        {
            Debug.LogError($"Incorrect alliance data: {e.Message}");
        }
    }

    public int GetCityCount()
    {
        int c = 0;
        foreach (var city in cities)
        {
            if (city.r != 3)
            {
                c++;
            }
        }
        return c;
    }

    /// <summary>
    /// Counts only nations of the Main class.
    /// </summary>
    public int GetNationCount()
    {
        int i = 0;
        foreach (var nation in nations)
        {
            if (nation.type == NationClass.Main)
            {
                i++;
            }
        }
        return i;
    }

    public bool IsVersionOrNewerThan(string _version)
    {
        return VersionToInt(version) >= VersionToInt(_version);
    }

    public int VersionToInt(string version)
    {
        int number = version.Split('.').Select(int.Parse).Concat(new int[3]).Take(3).Aggregate(0, (n, part) => n * 1000 + part);
        Debug.Log($"version: {version} => {number} ");
        return number;
    }

    public void ApplyChineseLoc()
    {
        // Translates nation and city names only when the system language is Simplified or
        // Traditional Chinese.
        if (Application.systemLanguage == SystemLanguage.ChineseSimplified || Application.systemLanguage == SystemLanguage.ChineseTraditional)
        {
            foreach (NationBase nation in nations)
            {
                nation.Translate();
            }

            foreach (SaveCity city in cities)
            {
                city.Translate();
            }
        }
    }

    public void CleanPresetDiplomacy()
    {
        try
        {
            nations.RemoveAll(nation => nation == null);

            foreach (var city in cities)
            {
                city.r = (int)City.CityType.Political;
                city.rp = -1;
            }
        }
        catch (Exception e)
        {
            Debug.LogError($"Incorrect alliance data: {e.Message}");
        }
    }

    /// <summary>The game being played.</summary>
    public static GameData Inst;

    public int tileIDS;
    public int mapMaxCoords;
    public MapMode targetMapMode;
    public byte[] mapTexture;
    public uint landArea;
    public uint landValue;
    public float hMapCenterX;
    public float vMapCenterX;
    /// <summary>Each tile's rectangle on the map image.</summary>
    public Rect[,] atlas;

    /// <summary>The map the world was built on.</summary>
    public string mapName;
    /// <summary>The folder the save or scenario is kept in.</summary>
    public string scenarioPath;
    /// <summary>Made from a map or scenario shipped with the game.</summary>
    public bool vanilla;
    /// <summary>The player's nation was seized: the save goes on as a random simulation.</summary>
    public bool seizedPlayer;
    /// <summary>The save being played, by its name under Saves.</summary>
    public static string dataSavePath;
    /// <summary>The folder of the save being played.</summary>
    public static string dataFolderPath;
    /// <summary>The name of the game's own map: saves on other maps are kept apart, under Customs.</summary>
    public static string mapVersion;

    public Vector2Int Size() => new Vector2Int(width, height);
}
