/// <summary>The player's nation and the current selection.</summary>
public class OS
{
    public static readonly OS Inst = new OS();

    public Nation country => GameManager.instance.playerNation;
    /// <summary>
    /// A new object on each read; its properties read live state, so nothing is cached.
    /// </summary>
    public SelectionInformation selectionInformation => new SelectionInformation();
}

/// <summary>The clicked tile and the selected nation.</summary>
public class SelectionInformation
{
    public LandTile selectedLandTile => Map.instance.selectedLand;
    public Nation country => GameLogic.instance.selectedNation;
}
