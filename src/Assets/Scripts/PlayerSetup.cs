using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;

/// <summary>
/// The lobby model's names for the world, the local player and the setup counts, forwarded to their holders:
/// the registries in Events, GameManager's player and phase, and the setup screen's own state.
/// </summary>
public class Database
{
    /// <summary>
    /// One shared model; its parts read the live game and hold nothing of their own.
    /// </summary>
    public static readonly Database i = new Database();
    public readonly WorldData worldData = new WorldData();
    public readonly LobbyData lobbyData = new LobbyData();
    public readonly NetworkData networkData = new NetworkData();

    public class WorldData
    {
        public List<Nation> nations => Events.allNations;
        public string scenarioName => SetupUI.instance._scenarioName;
    }

    public class LobbyData
    {
        public readonly LocalPlayer currentLocalPlayer = new LocalPlayer();
        /// <summary>0 while the world is set up, 6 once the scenario plays (GameManager.isPlaying).</summary>
        public int phase => GameManager.isPlaying ? 6 : 0;
        /// <summary>
        /// The host's and the local check both read the same SetupUI flag.
        /// </summary>
        public bool hostCheckRequirements => SetupUI.instance.hostCheckRequirements;
        public bool localHostCheckRequirements => SetupUI.instance.hostCheckRequirements;
    }

    /// <summary>The player on this machine: in single player the host, playing GameManager's player nation.</summary>
    public class LocalPlayer
    {
        /// <summary>
        /// In single player the local player always leads.
        /// </summary>
        public bool isLobbyLeader => !GameManager.IsCurrentlyMultiplayer();
        public int nationId
        {
            // -1 with no player nation; setting a value below 0 clears it.
            get => GameManager.instance.playerNation?.id ?? -1;
            set => GameManager.SwitchPlayerNation(value < 0 ? null : Events.GetN(value));
        }
    }

    public class NetworkData
    {
        public List<Nation> allWorldNations => Events.allNations;
        /// <summary>
        /// Active nations only, so it can be below the count of allWorldNations.
        /// </summary>
        public int allWorldNationsCount => Events.activeNations.Count;
        public int allCitiesCount => Events.allCities.Count;
        /// <summary>
        /// The same as allCitiesCount: every city counts as local.
        /// </summary>
        public int localCityCount => Events.allCities.Count;
        /// <summary>Cities with a rightful owner (cored).</summary>
        public int localCoreCount => Events.allCities.Count(c => c.rightfulOwner != null);
        /// <summary>Cities held by another than their rightful owner: they would revolt.</summary>
        public int localRevoltCount => Events.allCities.Count(c => c.rightfulOwner != null && c.rightfulOwner != c.nation);
        /// <summary>Cities whose owner has a flag to mark them on the map.</summary>
        public int localMaskCount => Events.allCities.Count(c => c.nation?.flag != null);
        /// <summary>
        /// Both brush sizes live in PlayerSetup.
        /// </summary>
        public float nationBrushSize { get => PlayerSetup.i.nationBrushSize; set => PlayerSetup.i.nationBrushSize = value; }
        public float territoryBrushSize { get => PlayerSetup.i.territoryBrushSize; set => PlayerSetup.i.territoryBrushSize = value; }
        public readonly MapData mapData = new MapData();
    }

    public class MapData
    {
        /// <summary>
        /// Stored as a whole number of at least 1: 3.7 becomes 3, 0.4 becomes 1.
        /// </summary>
        public float terrainBrushSize { get => TerrainEditor.instance.brushSize; set => TerrainEditor.instance.brushSize = Mathf.Max(1, (int)value); }
    }
}

/// <summary>The local player's setup tools: the selection and its requests, brush sizes and the tool targets.</summary>
public class PlayerSetup : MySingleton<PlayerSetup>
{
    /// <summary>
    /// GameLogic holds the selection; Update below watches it for changes.
    /// </summary>
    public Nation selectedNation { get => GameLogic.instance.selectedNation; set => GameLogic.instance.selectedNation = value; }
    public City selectedCity { get => SetupUI.instance.cityToFollow; set => SetupUI.instance.cityToFollow = value; }

    /// <summary>A click on the map while one of the left-click toggles is on.</summary>
    public event Action<LandTile> OnLeftClickOverride { add => Inputs.leftClickWhileToggleOn += value; remove => Inputs.leftClickWhileToggleOn -= value; }

    /// <summary>Until when each city ignores clicks after a change.</summary>
    public Dictionary<City, float> clickCityTimes = new Dictionary<City, float>();

    /// <summary>The scenario brushes' size, 0 to 1.</summary>
    public float scenarioToolBrushSize = 0.1f;
    public float nationBrushSize, territoryBrushSize;
    /// <summary>The nation the territory tool paints, and the one whose cities take the flag mask.</summary>
    public int spawnNationTool, targetMask;

    /// <summary>
    /// The open request: which nations may answer it and what receives the answer. selectedBefore
    /// is the selection last seen.
    /// </summary>
    Func<Nation, bool> selectable;
    Action<Nation> onSelected;
    Nation selectedBefore;

    /// <summary>The next nation the player selects that passes <paramref name="filter"/> goes to <paramref name="selected"/>.</summary>
    public void SelectSingleNation(Func<Nation, bool> filter, Action<Nation> selected)
    {
        selectable = filter;
        onSelected = selected;
        // Taking the current selection means only a later change answers, not the nation already
        // selected.
        selectedBefore = selectedNation;
    }

    /// <summary>The next of <paramref name="nations"/> the player selects goes to <paramref name="selected"/>.</summary>
    public void SelectSpecificNations(List<Nation> nations, Action<Nation> selected) => SelectSingleNation(nations.Contains, selected);

    /// <summary>A nation the player selects answers the open request, or else opens in a fresh nation view.</summary>
    public void Update()
    {
        // Acts only when the selection changes.
        if (selectedNation == selectedBefore) return;
        selectedBefore = selectedNation;
        // Clearing the selection answers nothing and keeps the request open.
        if (selectedNation == null) return;
        if (onSelected == null)
        {
            // The old view closes before the new nation's opens.
            SetupUI.instance.DisableNationViewUI();
            SetupUI.instance.ActivateNationView(selectedNation);
            return;
        }
        // A nation the filter refuses leaves the request open and opens no view.
        if (!selectable(selectedNation)) return;
        Action<Nation> selected = onSelected;
        // Cleared before the call, so the callback may open a new request that stays open.
        onSelected = null;
        selected(selectedNation);
    }
}

/// <summary>What the scenario tools place while the map is clicked.</summary>
public class ActiveScenarioInitializer
{
    public static readonly ActiveScenarioInitializer i = new ActiveScenarioInitializer();
    public bool spawnNations, spawnCities, coresByDefault;

    /// <summary>
    /// coresByDefault is left as it is.
    /// </summary>
    public void ResetScenarioTools() => spawnNations = spawnCities = false;
}

public class EditTerrainTool
{
    public static readonly EditTerrainTool Instance = new EditTerrainTool();
    public bool editTerrainTool;

    /// <summary>The terrain brush shows while the tool is on.</summary>
    public void ResetTool() => TerrainEditor.instance.UseBrush(editTerrainTool);
}

public class PaintTerritoryTool
{
    public static readonly PaintTerritoryTool Instance = new PaintTerritoryTool();
    public bool bucketTool;
}

/// <summary>The scenario's finishing touches: cores, and the requirement check shown on the setup screen.</summary>
public class ScenarioAssetBuilder
{
    public static readonly ScenarioAssetBuilder i = new ScenarioAssetBuilder();

    /// <summary>Every city becomes the rightful land of its owner.</summary>
    public void CoreAllCities()
    {
        // A city no nation holds gets no rightful owner.
        foreach (City city in Events.allCities)
            city.rightfulOwner = city.nation;
        SetupAssetBuilder();
    }

    /// <summary>No city has a rightful owner.</summary>
    public void UncoreAllCities()
    {
        foreach (City city in Events.allCities)
            city.rightfulOwner = null;
        SetupAssetBuilder();
    }

    /// <summary>The requirement checkmark shows when every city's owner has its flag.</summary>
    public void CheckReadyState() =>
        SetupUI.instance._requirementCheckmark.SetActive(Database.i.networkData.localMaskCount == Database.i.networkData.allCitiesCount);

    /// <summary>The counts and the checkmark after the scenario changed.</summary>
    public void SetupAssetBuilder()
    {
        SetupUI.instance.UpdateScenarioViewUI();
        // The checkmark shows once every city's owner has a flag, and also when there are no
        // cities.
        CheckReadyState();
    }
}

public class StepManager
{
    public static readonly StepManager i = new StepManager();

    /// <summary>"Month Year" of a clock time.</summary>
    public string ConvertDateToString(float time)
    {
        (int year, int month) = Timeline.GetMonthYearData(time);
        return $"{SetupUI.instance.GetMonths()[month]} {year}";
    }

    /// <summary>
    /// Non-greedy, so each tag goes on its own: "&lt;b&gt;Hi&lt;/b&gt;" becomes "Hi"; a '&lt;' with
    /// no '&gt;' after it stays.
    /// </summary>
    public string RemoveRichTxt(string text) => Regex.Replace(text, "<.*?>", "");

    /// <summary>The name with the characters a file name can't hold left out (and spaces made '_' when asked).</summary>
    public string MakeFileNameSafeString(string name, bool replaceSpaces)
    {
        // Slashes go on every platform, so the name never makes a subfolder: "My/Map" becomes
        // "MyMap", or "Old_Map" from "Old Map" with replaceSpaces.
        string safe = string.Concat(name.Where(c => !System.IO.Path.GetInvalidFileNameChars().Contains(c) && c != '/' && c != '\\'));
        return replaceSpaces ? safe.Replace(' ', '_') : safe;
    }

    /// <summary>Saves the scenario under the name it is edited as; a new scenario is named first.</summary>
    public void SaveCustomScenario()
    {
        SetupUI ui = SetupUI.instance;
        // A scenario with a name saves at once, without the dialog.
        if (!string.IsNullOrEmpty(ui._scenarioName))
        {
            ui.SaveToDisk(ui._scenarioName, true);
            ui.PushActionMessage($"Scenario '{ui._scenarioName}' saved!");
            return;
        }
        // The callback stores the cleaned name and calls again, which then saves; a name that
        // cleans to empty opens the dialog again.
        ModalInputPanel.instance.Show("Save Scenario", "", "", 1, name =>
        {
            ui._scenarioName = MakeFileNameSafeString(RemoveRichTxt(name), true);
            SaveCustomScenario();
        });
    }
}

/// <summary>The lobby model's clock units, in Timeline's years.</summary>
public class GameDatabase
{
    public static readonly GameDatabase i = new GameDatabase();
    /// <summary>
    /// Fractions of a year: a month 1/12, a day 1/365 with no leap years, an hour 1/8760.
    /// </summary>
    public readonly float scoreMonth = 1f / 12, scoreDay = 1f / 365, scoreHour = 1f / (365 * 24);
}
