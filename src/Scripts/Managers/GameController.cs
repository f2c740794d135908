using System;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>Whether the game's time runs freely, at its pace, or not at all.</summary>
public enum Mode { Paused, Timed, Unlimited }

/// <summary>The game as a whole: whether time runs and for how long it has, its save, and the restart and quit it tells the managers about.</summary>
public class GameController
{
    public static readonly GameController Instance = new GameController();

    public static event Action onRestart;
    /// <summary>Leaves the game for the scene named, the main menu when none is.</summary>
    public static Action<string> onQuit = scene =>
    {
        SceneManager.sceneLoaded += RunTime;
        SceneManager.LoadScene(scene ?? "MainMenu");
    };

    /// <summary>Time runs again in the scene left for (leaving the game pauses it: AreaPainter.OnDisable); the menu and the next game run on scaled time.</summary>
    static void RunTime(Scene scene, LoadSceneMode mode)
    {
        SceneManager.sceneLoaded -= RunTime;
        Time.timeScale = 1f;
        Instance.runMode = Mode.Timed;
    }

    /// <summary>The managers forget the game, then it is played again from its data (PersistentDataManager's), as the menu's Play loads it.</summary>
    public static void Restart()
    {
        onRestart?.Invoke();
        GameManager.sceneToLoad = "SampleScene";
        onQuit("Game_LoadingScreen");
    }

    public Mode runMode = Mode.Timed;

    /// <summary>The days the world has run.</summary>
    public int cycle => Events.instance == null ? 0 : Mathf.FloorToInt(Events.instance.inGameTime / GameplaySettings.secondsPerYear * 365f);

    /// <summary>The running game is written as a save under the name of what is being played, or under the name the player gives.</summary>
    public void SaveGame()
    {
        DataCollection played = PersistentDataManager.Instance.GetDataCollection();
        if (played != null && !string.IsNullOrEmpty(played.name))
            Save(played.name);
        else
            ModalInputPanel.current.Show(Loc.t("Save"), Loc.t("Name"), "", 1, Save);
    }

    static void Save(string name)
    {
        var data = new GameData();
        Events.instance.SaveData(data, false);
        PersistentDataManager.Instance.SaveAs(name, DataType.SAVE, data);
    }
}
