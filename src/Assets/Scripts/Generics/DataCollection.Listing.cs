using System.Collections.Generic;
using System.IO;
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
    /// <summary>
    /// Setting writes the file name, not the localized name the getter reads.
    /// </summary>
    public string gameName { get => GetNameLocalized(); set => filename = value; }
    public string saveTitle => name;
    public string saveDescription => GetTypeText();
    public ulong workshopID { get => workshopItemId; set => workshopItemId = value; }
    /// <summary>The game's own maps and scenarios are historical; the player's are custom.</summary>
    public ScenarioManager.ScenarioType type => dataSource == DataSource.DEFAULT ? ScenarioManager.ScenarioType.Historical : ScenarioManager.ScenarioType.Custom;
    public Texture2D iconTexture => mapTexture;
    /// <summary>
    /// A new sprite each read, pivot centred; null with no texture.
    /// </summary>
    public Sprite mapThumbnail => mapTexture == null ? null : Sprite.Create(mapTexture, new Rect(0, 0, mapTexture.width, mapTexture.height), new Vector2(0.5f, 0.5f));
    public int AmountNations => gameData?.nations == null ? 0 : gameData.GetNationCount();
    public List<SaveCity> coordinatedCities => gameData?.cities;
    /// <summary>The mods the data needs to be played.</summary>
    public List<string> requiredMods = new List<string>();
    /// <summary>Made by a version of the game this one reads.</summary>
    public bool hashIsValid => gameData?.version == null || FileDataHandler.GetCompatibleVersions().Contains(gameData.version);
    /// <summary>
    /// Seconds since 1970 of lastEdited; 0 while it was never set.
    /// </summary>
    public int unixDateCreated => lastEdited == default ? 0 : (int)new System.DateTimeOffset(lastEdited).ToUnixTimeSeconds();

    /// <summary>The file it is kept in: under Saves/, Scenarios/ or Maps/ (the Workshop's under workshop/), in its folder when it has one.</summary>
    public string path => Path.Combine(Application.persistentDataPath, dataSource == DataSource.WORKSHOP ? "workshop" : isMap() ? "Maps" : dataType == DataType.SAVE ? "Saves" : "Scenarios",
        string.IsNullOrEmpty(internalName) ? name + ".json" : Path.Combine(internalName, name + ".json"));
    /// <summary>The picture its Workshop item shows: the map's image, or the scenario's map drawn from its data.</summary>
    public Texture2D mapThumbnailBase => mapTexture ?? Map.TerrainImage(gameData);

    /// <summary>Where it stands with the Workshop, and what the Workshop page's button does with it next.</summary>
    public WorkshopState workshopState;
    public ButtonAttachment buttonAttachment;
    /// <summary>Its place among the Workshop items the game plays with; 9999 while it is not one of them.</summary>
    public int loadOrder = 9999;

    public enum VisibilityTypes { Public, Unlisted, FriendsOnly }
    /// <summary>Who sees its Workshop item, as the account's items were last listed.</summary>
    public VisibilityTypes Visibility => (VisibilityTypes)SteamWorkshop.publishedWorkshopItems.Find(item => item.m_nPublishedFileId.m_PublishedFileId == workshopID).m_eVisibility;

    /// <summary>A copy to change apart from the listed collection (its data shared).</summary>
    public DataCollection Copy() => (DataCollection)MemberwiseClone();

    /// <summary>
    /// The longer side decides: a map of 150 by 80 tiles is Medium, one of 401 by 10 Giant.
    /// </summary>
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
    /// <summary>
    /// The type property yields only Historical or Custom.
    /// </summary>
    public enum ScenarioType { Historical, Alt_History, Fantasy, Modern, Custom }
}
