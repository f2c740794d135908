/*
 * Checks saving, loading, listing, deleting and flag loading of game data through the persistent
 * data and menu data managers. Facts build a world with Worlds.Generate and write it with SaveAs
 * into Saves, Scenarios or Maps folders under the persistent data path. They then load a scene and
 * read the data back, comparing text snapshots from World, the menu's dictionaries or captured log
 * lines. Some facts also write empty, broken or loose files by hand to check what listing skips
 * and logs. Test parallelization is turned off, so each fact runs alone on the shared static game
 * state.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class SaveLoadTests
{
    /// <summary>What a save keeps of the running world, a line a fact.</summary>
    static string[] World() =>
        Events.allNations.Select(n => $"{n.id} {n.name} {n.destroyed} {n.gold} {(Color32)n.color} {n.liegeId} {n.lives.Count} {n.tiles.Count} {n.capital.position} {n.wars.Count} {n.alliance?.name}")
        .Concat(Map.grid.allTheList.OrderBy(t => t.y).ThenBy(t => t.x).Select(t => $"{t.position} {t.type} {t.owner?.id}"))
        .Concat(Events.allCities.OrderBy(c => c.tile.y).ThenBy(c => c.tile.x).Select(c => $"{c.name} {c.tile.position} {c.nation.id} {c.isCapital} {c.type}"))
        .Concat(Events.alliances.Select(a => $"{a.name} {string.Join(",", a.ids)} {a.unified}"))
        .Concat(Events.activeWars.Select(w => $"{string.Join(",", w.attackers)} against {string.Join(",", w.defenders)}"))
        .Concat(HistoryLogManager.instance.logItems.Select(item => item.GetText()))
        .ToArray();

    /// <summary>Saves the data as the named save, scenario or map, as the game's save buttons do.</summary>
    static void Save(string name, DataType type, GameData data) => PersistentDataManager.Instance.SaveAs(name, type, data);

    [Fact]
    public void C1_ARunningGameIsSavedAndLoadedBack()
    {
        // Three nations, with 0 and 2 allied and 1 at war with 0, then 120 frames, so alliances,
        // wars, tile changes and history entries all exist before saving.
        Nation[] n = Worlds.Generate(3);
        Events.instance.DoAlliance(n[0], n[2]);
        Events.instance.TryWar(n[1], n[0]);
        Play.Frames(120);
        Time.timeScale = 0;                                             // paused to save
        // One paused frame, so nothing changes between the snapshot and the save.
        Play.Frames(1);
        string[] before = World();
        // The raw map pixels are compared too, alongside the World text.
        Color32[] map = Map.instance.mainTexture.GetPixelData<Color32>(0);
        var data = new GameData();
        Events.instance.SaveData(data, false);
        Save("Long War", DataType.SAVE, data);

        // The scene is loaded again and the save is read back from disk by its name, not from the
        // data object still in memory.
        SceneManager.LoadScene("SampleScene");
        Play.Frames(1);
        Events.instance.LoadData(PersistentDataManager.Instance.dataHandler.LoadSaveDirectory("Long War", true).gameData);
        Play.Frames(1);

        Assert.Equal(before, World());
        Assert.Equal(map, Map.instance.mainTexture.GetPixelData<Color32>(0));
    }

    /// <summary>
    /// Single requires exactly one .json file anywhere under the folder, and throws otherwise.
    /// </summary>
    static string DataFile(string folder) => Directory.GetFiles(Application.persistentDataPath + "/" + folder, "*.json", SearchOption.AllDirectories).Single();

    [Fact]
    public void C2_SavedMapsAndScenariosAreListedBesideTheDefaultAndWorkshopOnes()
    {
        Worlds.Generate(2);
        var scenario = new GameData();
        Events.instance.SaveData(scenario, true);
        Save("Border Dispute", DataType.SCENARIO, scenario);
        // The same data is also saved as Autumn, so the saves list has exactly one entry.
        Save("Autumn", DataType.SAVE, scenario);
        var map = new GameData();
        // The map's data comes from SaveTerrain, not from SaveData.
        Map.instance.SaveTerrain(map);
        Save("Plains", DataType.MAP, map);
        // The Plains and Border Dispute files are copied into workshop folders 1 and 2, so both
        // names are also found among workshop items.
        foreach (var (item, file) in new[] { ("1", DataFile("Maps/Plains")), ("2", DataFile("Scenarios/Border Dispute")) })
        {
            Directory.CreateDirectory(Application.persistentDataPath + "/workshop/" + item);       // subscribed Workshop items
            File.Copy(file, Application.persistentDataPath + "/workshop/" + item + "/" + Path.GetFileName(file));
        }

        SceneManager.LoadScene("MainMenu");
        Play.Frames(1);
        MenuDataManager menu = MenuDataManager.Instance;
        // The handlers record each list event in order. They are removed right after the loads
        // because the events are static and would outlive this fact.
        var heard = new List<string>();
        System.Action<List<DataCollection>> onSaves = list => heard.Add("saves: " + string.Join(", ", list.Select(c => c.name)));
        System.Action<List<DataCollection>> onScenarios = list => heard.Add("scenarios: " + string.Join(", ", list.Select(c => c.name)));
        MenuDataManager.onSavesLoaded += onSaves;
        MenuDataManager.onScenariosLoaded += onScenarios;
        menu.LoadDefaultMaps();
        menu.LoadCustomMaps();
        menu.LoadWorkshopMaps();
        menu.LoadAllSaves();
        menu.LoadAllScenarios();
        MenuDataManager.onSavesLoaded -= onSaves;
        MenuDataManager.onScenariosLoaded -= onScenarios;

        // The map loads report through onSavesLoaded, listing the default Twin Isles and then the
        // custom and workshop Plains. The saves load names Autumn, and scenarios list the default
        // first, then both Border Dispute copies.
        Assert.Equal(new[] { "saves: Twin Isles, Plains, Plains", "saves: Autumn", "scenarios: Twin Kingdoms, Border Dispute, Border Dispute" }, heard);
        // The width is read from the workshop copy and the height from the custom one; both must
        // match the 20 by 10 map.
        Assert.Equal((20, 10), (menu.workshopMaps["Plains"].mapTexture.width, menu.customMaps["Plains"].mapTexture.height));
        Assert.Equal(2, menu.customScenarios["Border Dispute"].gameData.nations.Count);
        // The workshop copy is counted through GetNationCount, and the custom scenario through its
        // nations list; both must give the 2 nations saved.
        Assert.Equal(2, menu.workshopScenarios["Border Dispute"].gameData.GetNationCount());
        Assert.Equal(new[] { "Autumn" }, menu.saves.Keys);

        PersistentDataManager.Instance.ClearAnyData();                               // nothing chosen: the last save above is not played
        SceneManager.LoadScene("SampleScene");                                        // the default scenario played: land from its nations' landTiles
        Play.Frames(1);
        Events.instance.LoadData(menu.defaultScenarios[0].gameData);
        // Each default nation's name, tile count and capital position, in order.
        Assert.Equal(new[] { "Westmark 6 (1, 2)", "Eastreach 5 (5, 2)", "Free Harbour 1 (6, 3)" },
            Events.allNations.Select(n => $"{n.name} {n.tiles.Count} {n.capital.position}"));
    }

    [Fact]
    public void C2_ListingSkipsFoldersWithoutTheirFileUnreadableFilesAndTakenNames()
    {
        // Play.Start gives an empty data folder, with the menu scene loaded.
        Play.Start("MainMenu");
        MenuDataManager menu = MenuDataManager.Instance;
        string saves = Application.persistentDataPath + "/Saves/";
        menu.LoadSaves();                                                             // no Saves folder yet: none listed
        Assert.Empty(menu.saves);

        // Written through the menu's loader with false. DoesCustomFileExist then finds Good with
        // that same false flag and not with true.
        menu.loader.Save(new DataCollection { name = "Good", dataType = DataType.SAVE, gameData = new GameData { vanilla = true } }, false);
        Assert.True(PersistentDataManager.Instance.DoesCustomFileExist("Good", false));  // the name is taken
        Assert.False(PersistentDataManager.Instance.DoesCustomFileExist("Good", true));
        // Three bad folders: Empty holds no file, Broken holds text that is not JSON, and Copy
        // holds Good.json under another folder name.
        Directory.CreateDirectory(saves + "Empty");
        Directory.CreateDirectory(saves + "Broken");
        File.WriteAllText(saves + "Broken/Broken.json", "{ not json");
        Directory.CreateDirectory(saves + "Copy");
        File.Copy(saves + "Good/Good.json", saves + "Copy/Good.json");
        var logged = new List<string>();
        System.Action<string, LogType> log = (message, type) => logged.Add(message);
        Debug.logged += log;
        menu.LoadSaves();
        Debug.logged -= log;

        // Only one Good entry is kept. Going by the log order, Copy's file takes the name first,
        // so the real Good folder is then refused.
        Assert.Equal(new[] { "Good" }, menu.saves.Keys);
        Assert.Equal(new[] { "The save folder Broken could not be loaded.", "The save folder Empty lacks its file.", "The save folder Good could not be loaded." }, logged);   // Broken, Empty, then Good after Copy

        string root = Application.persistentDataPath;
        // Scenarios get an Empty and a Broken folder, and maps only a Broken one; each kind's log
        // message names its own folder kind.
        Directory.CreateDirectory(root + "/Scenarios/Empty");
        foreach (string kind in new[] { "/Scenarios/", "/Maps/" })
        {
            Directory.CreateDirectory(root + kind + "Broken");
            File.WriteAllText(root + kind + "Broken/Broken.json", "{ not json");
        }
        logged.Clear();
        Debug.logged += log;
        menu.LoadCustomScenarios();
        menu.LoadCustomMaps();
        Debug.logged -= log;
        Assert.Equal(new[] { "The scenario folder Broken could not be loaded.", "The scenario folder Empty lacks its file.", "The map folder Broken could not be loaded." }, logged);
    }

    [Fact]
    public void C3_DeletingSavesAndScenariosRemovesTheirFiles()
    {
        Worlds.Generate(2);
        var data = new GameData();
        Events.instance.SaveData(data, false);
        Save("Spring", DataType.SAVE, data);
        Save("Summer", DataType.SAVE, data);
        Save("Plan", DataType.SCENARIO, data);
        string root = Application.persistentDataPath;
        File.Copy(DataFile("Saves/Spring"), root + "/Saves/Loose.json");              // kept loose, as older versions did

        SceneManager.LoadScene("MainMenu");
        Play.Frames(1);
        MenuDataManager menu = MenuDataManager.Instance;
        // The loose file is moved into a folder named after it, leaving no files directly under
        // Saves.
        menu.MoveSoloFilesToFolders();
        Assert.Equal(new[] { root + "/Saves/Loose/Loose.json" }, Directory.GetFiles(root + "/Saves/Loose"));
        Assert.Empty(Directory.GetFiles(root + "/Saves"));
        menu.LoadSaves();
        menu.LoadCustomScenarios();

        // The second argument is true for the scenario and false for the save.
        Assert.True(menu.DeleteSaveOrScenario(menu.customScenarios["Plan"], true));
        Assert.False(Directory.Exists(root + "/Scenarios/Plan"));
        Assert.Empty(menu.customScenarios);
        Assert.True(menu.DeleteSaveOrScenario(menu.saves["Spring"], false));
        // Only Spring's folder is gone; the moved Loose folder and Summer remain.
        Assert.Equal(new[] { root + "/Saves/Loose", root + "/Saves/Summer" }, Directory.GetDirectories(root + "/Saves").OrderBy(d => d));
        // DeleteAllSaves empties Saves but leaves the folder itself, since listing its entries
        // afterwards still works and finds none.
        menu.DeleteAllSaves();
        menu.LoadSaves();
        Assert.Empty(menu.saves);
        Assert.Empty(Directory.GetFileSystemEntries(root + "/Saves"));
    }

    [Fact]
    public void C4_SpecialEmpiresOfALoadedScenarioGoBlackAndTheOthersGetRandomFlags()
    {
        Play.Start("MainMenu");
        MenuDataManager.Instance.LoadDefaultScenarios();
        // The first default scenario is chosen as the menu's play button would do, then the Flags
        // scene is loaded so flags can be made for it.
        PersistentDataManager.Instance.PlayEditDataFromMenu(MenuDataManager.Instance.defaultScenarios[0]);
        SceneManager.LoadScene("Flags");                                              // a scene with the flag generator
        Play.Frames(1);
        DataCollection scenario = PersistentDataManager.Instance.GetDataCollection();
        PersistentDataManager.Instance.LoadFlagsForCollection(scenario);

        Assert.Equal(new[] { false, false, true }, scenario.empires.Select(e => e.special));
        // The special third empire is black with no flag, while the other two get white and a 30
        // by 20 flag texture.
        Assert.Equal((Color.black, null), (scenario.empires[2].color, scenario.empires[2].flag));
        Assert.All(scenario.empires.Take(2), e => Assert.Equal((Color.white, 30, 20), (e.color, e.flag.width, e.flag.height)));
    }
}
