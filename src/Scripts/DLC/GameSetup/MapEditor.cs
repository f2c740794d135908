using UnityEngine;

/// <summary>The map being made: its size and title, kept from the menu's setup to the editor scene.</summary>
public class MapEditor : MySingletonPersistent<MapEditor>
{
    public int width;
    public int height;
    public string title = "New Map";
    /// <summary>The map chosen to edit (its terrain); none for a new blank map.</summary>
    [System.NonSerialized] public GameData gameData;
    /// <summary>What a painted tile looks like in the editor.</summary>
    [SerializeField] public Sprite mapSprite;
}
