using System.Collections.Generic;
using Newtonsoft.Json;
using Steamworks;

public enum WorkshopContentType { DefaultFlag, Map, Scenario }

/// <summary>What is shared on the Workshop: its title, author, the game version it was made with, and its content.</summary>
public class WorkshopItemContent
{
    public string title;
    public string author;
    public string version;
    public string content;
    public WorkshopContentType type;

    public WorkshopItemContent(string title, string author, string version, string content, WorkshopContentType type)
    {
        this.title = title;
        this.author = author;
        this.version = version;
        this.content = content;
        this.type = type;
    }

    /// <summary>An item as the share modal fills it: a title and a description.</summary>
    public WorkshopItemContent() { }

    public string ToJson() => JsonConvert.SerializeObject(this);

    // The item as SteamWorkshop submits it: its Workshop id (once it has one), the folder and the preview picture
    // uploaded, who may see it, its tags, and the facts its extra tags come from.
    [JsonIgnore] public string description;
    [JsonIgnore] public string itemTitle { get => title; set => title = value; }
    [JsonIgnore] public string itemDescription { get => description; set => description = value; }
    [JsonIgnore] public PublishedFileId_t itemId;
    [JsonIgnore] public string itemContentFolder;
    [JsonIgnore] public string itemPreviewFile;
    [JsonIgnore] public ERemoteStoragePublishedFileVisibility visibility;
    [JsonIgnore] public List<string> tags = new List<string>();
    [JsonIgnore] public List<string> itemTags { get => tags; set => tags = value; }
    [JsonIgnore] public long dateCreated;
    [JsonIgnore] public bool denyAscendantContent;
    [JsonIgnore] public int mapMode;
}
