using Newtonsoft.Json;

public enum WorkshopContentType { DefaultFlag }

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

    public string ToJson() => JsonConvert.SerializeObject(this);
}
