using System;
using System.Collections;
using UnityEngine;

public class GameManager : MySingleton<GameManager>
{
    /// <summary>The nation the player plays; null while only watching.</summary>
    public Nation playerNation;

    /// <summary>While true no tile can be conquered.</summary>
    public bool peace;

    /// <summary>The selected nation takes the tile, as in battle.</summary>
    public void SmallConquerLand(LandTile tile) => tile.AttemptToTakeTile(GameLogic.instance.selectedNation);

    public static bool IsMobile() => Application.isMobilePlatform;

    /// <summary>Runs <paramref name="action"/> after <paramref name="seconds"/> of game time.</summary>
    public void DelayAction(Action action, float seconds)
    {
        StartCoroutine(Delayed());
        IEnumerator Delayed()
        {
            yield return new WaitForSeconds(seconds);
            action();
        }
    }

    /// <summary>The game has begun: false while the world is being set up (the menu clears it before a setup).</summary>
    public static bool isPlaying;

    /// <summary>Single player unless a match is joined.</summary>
    public static bool isSinglePlayer = true;
    public static bool IsCurrentlyMultiplayer() => !isSinglePlayer;

    /// <summary>The player takes over another nation.</summary>
    public static void SwitchPlayerNation(Nation nation) => instance.playerNation = nation;

    /// <summary>The camera was sent to a tile.</summary>
    public static event Action<Vector2Int> onFocusCamera;
    public static void InvokeFocusCameraEvent(Vector2Int position) => onFocusCamera?.Invoke(position);

    /// <summary>The player may act: the game is running.</summary>
    public static bool CanPlayerInteract() => Time.timeScale > 0f;

    /// <summary>The scene the loading screen opens (the menu sets it), and whether the game is over.</summary>
    public static string sceneToLoad = "SampleScene";
    public static bool gameOver;
}
