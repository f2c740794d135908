using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>The menu's names for a collection's facts, each read from the collection and its data.</summary>
public partial class DataCollection
{
    /// <summary>How big a map is, by its longer side: up to 50 tiles tiny, 100 small, 200 medium, 400 large, then giant.</summary>
    public enum MapSize { Tiny, Small, Medium, Large, Giant }

    public string file => name;
    public DataSource source => dataSource;
    public GameData scenarioData => gameData;
    public string gameName => GetNameLocalized();
    public string saveTitle => name;
    public string saveDescription => GetTypeText();
    public ulong workshopID { get => workshopItemId; set => workshopItemId = value; }
    /// <summary>The game's own maps and scenarios are historical; the player's are custom.</summary>
    public ScenarioManager.ScenarioType type => dataSource == DataSource.DEFAULT ? ScenarioManager.ScenarioType.Historical : ScenarioManager.ScenarioType.Custom;
    public Texture2D iconTexture => mapTexture;
    public Sprite mapThumbnail => mapTexture == null ? null : Sprite.Create(mapTexture, new Rect(0, 0, mapTexture.width, mapTexture.height), new Vector2(0.5f, 0.5f));
    public int AmountNations => gameData?.nations == null ? 0 : gameData.GetNationCount();
    public List<SaveCity> coordinatedCities => gameData?.cities;
    /// <summary>The mods the data needs to be played.</summary>
    public List<string> requiredMods = new List<string>();
    /// <summary>Made by a version of the game this one reads.</summary>
    public bool hashIsValid => gameData?.version == null || FileDataHandler.GetCombatableVersions().Contains(gameData.version);
    public int unixDateCreated => lastEdited == default ? 0 : (int)new System.DateTimeOffset(lastEdited).ToUnixTimeSeconds();

    public MapSize size
    {
        get
        {
            Vector2Int tiles = GetSize();
            int side = Mathf.Max(tiles.x, tiles.y);
            return side <= 50 ? MapSize.Tiny : side <= 100 ? MapSize.Small : side <= 200 ? MapSize.Medium : side <= 400 ? MapSize.Large : MapSize.Giant;
        }
    }
}

/// <summary>What a map or scenario portrays.</summary>
public class ScenarioManager
{
    public enum ScenarioType { Historical, Alt_History, Fantasy, Modern, Custom }
}
