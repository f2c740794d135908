using UnityEngine;

/// <summary>The map being made: its size and title, kept from the menu's setup to the editor scene.</summary>
public class MapEditor : MySingletonPersistent<MapEditor>
{
    public int width;
    public int height;
    public string title = "New Map";
    /// <summary>What a painted tile looks like in the editor.</summary>
    [SerializeField] public Sprite mapSprite;
}
