/*
 * Pause menu controller. Start binds the menu buttons and the history toggle, and pausing works
 * through Time.timeScale and GameController's runMode. PauseGame freezes scaled time and shows the
 * pause screen and icon. ResumeGame restores a scale of 1 and picks Timed or Unlimited mode from
 * the game setup. Every menu button first closes the settings panel and then runs its action.
 */
using System;
using BriveTor;
using BriveTor.DevTools.MessageBox;
using BriveTor.DevTools.Reporter;
using BriveTor.DevTools.UndoRedoSystem;
using BriveTor.ExtensionMethods;
using BriveTor.Rendering;
using BriveTor.UI;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public partial class PauseManager : MySingleton<PauseManager>
{
    [Header("Normal Pause")]
    public GameObject pauseIcon;

    [Header("Main Menu")]
    public GameObject menu;
    public Button resume;
    public Button save;
    public Button settings;
    public Button controls;
    public Button restart;
    public Button quit;
    [SerializeField] public Toggle saveHistoryToggle;
    [SerializeField] public Button saveHistoryHintMobile;
    [SerializeField] public GameObject settingsMenu;

    #region Unity engine

    public void Start()
    {
        #region Configure settings
        #region History

        // The toggle takes the stored value before its listener is attached, so this assignment
        // does not trigger HistorySettingChanged or a save.
        saveHistoryToggle.isOn = ReporterManager.save_history;
        saveHistoryToggle.onValueChanged.AddListener(HistorySettingChanged);
        void MobileHistoryTip()
        {
            new MessageBoxComponent.MessageBoxModel()
            {
                title = "Your phone's clock",
                message = "Chronicle its name is out of concern for your privacy, as it neither saves date or time to the disk, nor saves any of your personal information, though it assigns an ID to your save. No data you share with us will never leave us or the developer for any reason.\n\nIf you think this might not be true, please contact us through the list from the main menu.",
                cancelButtonTitle = "OK",
            }.SpawnMessageBox(false);
        }
        saveHistoryHintMobile.onClick.AddListener(MobileHistoryTip);
        #endregion
        #region Controls

        controls.onClick.AddListener(OnControls);
        #endregion
        #region Settings Menu

        settings.onClick.AddListener(OnSettings);
        #endregion
        #region Resuming

        // Closes the settings panel before the wrapped action runs.
        void ResumeCondition(Action action, int buttons = 2)
        {
            settingsMenu.SetActive(false);
            action();
        }

        restart.onClick.AddListener(() => ResumeCondition(OnRestart));
        quit.onClick.AddListener(() => ResumeCondition(OnQuit));
        resume.onClick.AddListener(() => ResumeCondition(ResumeGame));
        save.onClick.AddListener(() => ResumeCondition(SaveGame));
        #endregion
        #endregion
    }

    public void HistorySettingChanged(bool isOn)
    {
        ReporterManager.save_history = isOn;
        // The privacy hint button is visible only while history saving is on, and the change is
        // persisted immediately.
        saveHistoryHintMobile.gameObject.SetActive(isOn);
        ReporterManager.Instance.SaveSettings();
    }
    #endregion

    #region Settings
    public void OnControls() => new MessageBoxComponent.MessageBoxModel { title = "Learn", message = GetControlsText(), cancelButtonTitle = "Understood!" }.SpawnMessageBox(false);

    public string GetControlsText()
    {
        // On mobile platforms the touch gestures replace the keyboard names in the text.
        bool touch = Application.isMobilePlatform;
        string
            enter = touch ? "Tap" : "Enter",
            arrow = touch ? "\U0001F883" : "Arrow_Keys",
            esc = touch ? "Tap Back" : "Esc",
            of = touch ? "Double-Tap Back" : "F1",
            cf = touch ? "Long Tap" : "F2",
            arrowClick = touch ? "Tap the picture" : "Click arrow keys";
        return
            $"If you forgot how to play, here are these useful game controls.\n" +
            $"- {of}: Open the quick menu, right from where you are. It contains vital information about your country and world, and you're recommended to check it all the time.\n" +
            $"- {cf}: Open the command form, which shows all commands in brief description and shows controls.\n" +
            $"- {esc}: Cancel and close.\n" +
            $"- {enter}: View the Chronicle of your nation.\n" +
            $"- {arrow}: Rotate the camera a bit around the nation. {arrowClick} if you have a touch screen.\n" +
            $"Don't forget you can switch between Original Border Mode and Exact Border Mode by doing {cf} and selecting the eye near your culture. In general, improv icons/logos will always remain at their place, regardless of the zoom levels.";
    }

    public void OnSettings()
    {
        settingsMenu.SetActive(true);
    }
    #endregion
    
    public void SaveGame()
    {
        GameController.Instance.SaveGame();
    }

    #region Toggling

    public void TogglePause()
    {
        // Pauses when not already paused and resumes otherwise.
        SetPause(GameController.Instance.runMode != Mode.Paused);
    }
    public void SetPause(bool state)
    {
        if (state)
            PauseGame();
        else ResumeGame();
    }
    public void PauseGame()
    {
        // A time scale of 0 makes Time.deltaTime zero, so frame-scaled logic stalls while Update
        // calls continue.
        Time.timeScale = 0f;
        GameController.Instance.runMode = Mode.Paused;
        DisplayPauseScreen();
        pauseIcon.SetActive(true);
    }
    public void ResumeGame()
    {
        Time.timeScale = 1f;
        // CurrentConditionalSetting chooses between Timed and Unlimited, and the result is cast
        // back to Mode.
        GameController.Instance.runMode = (Mode)GameSetup.Instance.CurrentConditionalSetting(Mode.Timed, Mode.Unlimited);
        pauseIcon.SetActive(false);
        DeactivatePauseScreen();
    }
    #endregion
    #region Menu

    public void HandleShowMenu()
    {
        // An open menu resumes the game; a closed one is opened, which also pauses.
        if (menu.activeSelf)
        {
            ResumeGame();
            DeactivatePauseScreen();
        }
        else
        {
            ShowMenu();
        }
    }
    public void ShowMenu()
    {
        PauseGame();
        menu.SetActive(true);
    }
    public void HideMenu()
    {
        // Hides the panels without resuming the game.
        settingsMenu.SetActive(false);
        menu.SetActive(false);
    }
    #endregion
    #region Callbacks

    public void OnRestart()
    {
        GameController.Restart();
    }
    public void OnQuit()
    {
        GameController.onQuit.Invoke(null);
    }

    #endregion
}
