/// <summary>
/// The pause as the game's screens reach it (PauseManager holds it): whether the game stands still and the press that
/// pauses or resumes it; and whether the pointer rests on the bottom bar.
/// </summary>
public partial class GameplayController
{
    public static readonly GameplayController instance = new GameplayController();

    public bool pause
    {
        get => PauseManager.instance.paused;
        // Setting goes through PauseManager, so the menu and the game always agree on whether the
        // game is paused.
        set => PauseManager.instance.SetPause(value);
    }

    /// <summary>Pauses a running game, resumes a paused one.</summary>
    public void PauseGame() => PauseManager.instance.TogglePause();

    /// <summary>True while the pointer rests on the bottom bar.</summary>
    public bool lostBallActive;

    /// <summary>
    /// Only sets the flag; nothing in this class counts anything.
    /// </summary>
    public void StartLostBallCounter() => lostBallActive = true;

    public void StopLostBallCounter() => lostBallActive = false;
}
