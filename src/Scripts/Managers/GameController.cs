using System;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>Whether the game's time runs freely, at its pace, or not at all.</summary>
public enum Mode { Paused, Timed, Unlimited }

/// <summary>The game as a whole: whether time runs and for how long it has, and the restart, save and quit it tells the managers about.</summary>
public class GameController
{
    public static readonly GameController Instance = new GameController();

    public static event Action onRestart;
    /// <summary>Raised when the player saves the running game; the save system answers it.</summary>
    public static event Action onSave;
    /// <summary>Leaves the game for the scene named, the main menu when none is.</summary>
    public static Action<string> onQuit = scene => SceneManager.LoadScene(scene ?? "MainMenu");

    public static void Restart() => onRestart?.Invoke();

    public Mode runMode = Mode.Timed;

    /// <summary>The days the world has run.</summary>
    public int cycle => Events.instance == null ? 0 : Mathf.FloorToInt(Events.instance.inGameTime / GameplaySettings.secondsPerYear * 365f);

    public void SaveGame() => onSave?.Invoke();
}
