using UnityEngine;

public class GameLogic : MySingleton<GameLogic>
{
    /// <summary>The nation the player has clicked: the map and the panels show it.</summary>
    public Nation selectedNation;
}
