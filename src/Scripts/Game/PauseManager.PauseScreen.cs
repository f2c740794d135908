/// <summary>The pause menu's screen, and whether the game stands still.</summary>
public partial class PauseManager
{
    /// <summary>
    /// Read from the controller's run mode on every call; this class keeps no pause flag of its
    /// own.
    /// </summary>
    public bool paused => GameController.Instance.runMode == Mode.Paused;

    /// <summary>The pause screen: the pause icon shows while time stands still.</summary>
    public void DisplayPauseScreen()
    {
        pauseIcon.SetActive(true);
    }

    /// <summary>Leaves the pause screen: the menu and its settings close.</summary>
    public void DeactivatePauseScreen()
    {
        HideMenu();
    }
}
