using System;
using System.Collections;
using System.Linq;
using TMPro;
using UnityEngine;

// The nation view's flag and colour, its puppet and alliance boxes and war rows, the start and saving of the
// scenario, and the setup screen's messages and confirm dialogs.
public partial class SetupUI {
    /// <summary>The host lets a scenario be saved or played only once its requirements are met.</summary>
    public bool hostCheckRequirements = true;
    public bool saveAvailable;

    [SerializeField] public TextMeshProUGUI sceneName;
    public Color[] sceneColors = new Color[2];

    public void Start() {
        // Recolours only with a nation selected and the recolour toggle on; the name background
        // follows the colour.
        _colorPicker.onColorChanged = color => {
            if (PlayerSetup.i.selectedNation == null || recolorToggle.isOn == false)
                return;
            PlayerSetup.i.selectedNation.backgroundColor = color;
            _nationNameBackground.color = color;
        };
        // A scenario the menu opened for editing comes up in the scenario tools, under its name.
        if (Settings.initState != Settings.InitState.EditScenario) return;
        // Reset at once so the edit request is used only once.
        Settings.initState = Settings.InitState.PlayScenario;
        _scenarioName = PersistentDataManager.Instance.GetDataCollection().name;
        InitScenarioToolsUI();
    }

    public void ApplyFlags(Texture2D flag, Texture2D overlay) {
        flagImage.sprite = flag.SpriteFromTexture();
        ApplyOverlay(overlay);
    }

    public void CloseAnySetupUI() {
        DisableNationViewUI();
        DisableCityViewUI();
    }

    public void CloseNationView() {
        DisableNationViewUI();

        // With the selection cleared, PlayerSetup.Update sees null and opens no view.
        PlayerSetup.i.selectedNation = null;
    }

    /// <summary>The flag painter opens on the selected nation's flag; its flag is shown again when the painter closes.</summary>
    public void OpenFlagPainter() {
        // Only the lobby leader edits flags, and only with a nation selected.
        if (Database.i.lobbyData.currentLocalPlayer.isLobbyLeader == false || PlayerSetup.i.selectedNation == null)
            return;

        ModalFlagWindow.instance.Initialize(PlayerSetup.i.selectedNation);
        ModalFlagWindow.instance.Show(PlayerSetup.i.selectedNation, () => {
            // The painter closes first, then the flag is drawn again from the selected nation.
            ModalFlagWindow.instance.Close();
            UpdateFlag();
        });
    }

    /// <summary>The puppet box: the liege (with the button to break free) and the puppets (with the button to release them).</summary>
    public void CheckPuppetView() {
        // Needs a selected nation: it is read without a null check.
        Nation nation = PlayerSetup.i.selectedNation;
        claimPuppetToggle.gameObject.SetActive(true);
        puppetView.SetActive(true);

        puppetMasterView.SetActive(nation.liege != null);
        removeLiegeButton.gameObject.SetActive(nation.liege != null);
        if (nation.liege != null)
            puppetMaster.SetNation(nation.liege);

        puppetCountText.text = nation.puppets.Count.ToString();
        clearPuppetsButton.gameObject.SetActive(nation.puppets.Count > 0);
    }

    /// <summary>The alliance box of the selected nation: its name and members, leave for a member, disband for the leader.</summary>
    public void ShowAllianceBox(bool isOn) {
        Nation nation = PlayerSetup.i.selectedNation;
        // Hidden when off or when the nation has no alliance; the rest runs only when shown, so
        // nation and alliance are set.
        allianceBox.SetActive(isOn && nation?.alliance != null);
        if (allianceBox.activeSelf == false)
            return;

        allianceNameText.text = nation.allianceName;
        allianceMemberCount.text = nation.alliance.GetNationCount().ToString();
        renameAllianceButton.interactable = Database.i.lobbyData.currentLocalPlayer.isLobbyLeader;
        // A nation whose ally is itself gets disband; any other member gets leave.
        leaveAllianceButton.gameObject.SetActive(nation.ally != nation);
        disbandAllianceButton.gameObject.SetActive(nation.ally == nation);
    }

    /// <summary>A row for each war the selected nation fights, its add-ally toggles in the group that takes over map clicks.</summary>
    public void UpdateWars() {
        // Copied to a list first so the loop doesn't walk the children it removes; Unity destroys
        // them at the end of the frame.
        foreach (Transform row in warsContainer.Cast<Transform>().ToList())
            Destroy(row.gameObject);

        Nation nation = PlayerSetup.i.selectedNation;
        // Handheld devices get the mobile row.
        GameObject prefab = SystemInfo.deviceType == DeviceType.Handheld ? warsPrefabMobile : warsPrefab;
        // Only wars with both sides listed get a row.
        foreach (War war in nation.wars.Where(w => w.attackers.Count > 0 && w.defenders.Count > 0))
            Instantiate(prefab, warsContainer).GetComponent<SetupWar>().Initialize(nation, war, Inputs.instance.leftClickPreventerToggles);
    }

    /// <summary>The scenario plays: the setup tools close and nations can no longer be removed.</summary>
    public void BeginScenario() {
        // Also moves the lobby phase to 6.
        GameManager.isPlaying = true;
        DisableScenarioToolsUI();
        DisableRandomSimulationUI();
        CloseAnySetupUI();
    }

    /// <summary>Writes the world on the setup screen to disk as the named scenario, or its terrain as the named map.</summary>
    public void SaveToDisk(string name, bool scenario) {
        var data = new GameData();
        // A map keeps only the terrain.
        if (scenario) Events.instance.SaveData(data, true);
        else Map.instance.SaveTerrain(data);
        PersistentDataManager.Instance.SaveAs(name, scenario ? DataType.SCENARIO : DataType.MAP, data);
    }

    public void PushErrorMessage(string message) => ModalAlertPanel.instance.Show(message, "", true);

    public void PushActionMessage(string message) => ModalAlertPanel.instance.Show(message, "", false);

    /// <summary>
    /// Any hue; saturation 0.6 to 1 and value 0.7 to 1 keep the colour strong.
    /// </summary>
    public Color GetRandomSaturatedColor() => Color.HSVToRGB(UnityEngine.Random.value, UnityEngine.Random.Range(0.6f, 1f), UnityEngine.Random.Range(0.7f, 1f));

    /// <summary>A shade of <paramref name="foreground"/>'s hue that text in that colour stands out on.</summary>
    public Color GetReadableBackgroundColor(Color foreground) => foreground.WithValue(foreground.ColorToHSV().v > 0.5f ? 0.35f : 0.9f);
}

public static class SetupDialogs {
    /// <summary>
    /// When <paramref name="condition"/> holds, asks to confirm <paramref name="title"/> (the confirmed action runs once the
    /// dialog has closed, so it may open the next one); otherwise the cancel action runs and the alert message is shown.
    /// </summary>
    public static void AlertCondition(this string title, bool condition, string alertMessage, Action confirmAction, Action cancelAction = null) {
        // On refusal the cancel action runs first, then the title and message show as an error.
        if (condition == false) {
            cancelAction?.Invoke();
            ModalAlertPanel.instance.Show(title, alertMessage, true);
            return;
        }

        ModalWindowPanel panel = ModalWindowPanel.current;
        // The panel is taken now, so the coroutine runs on the panel that showed the dialog.
        panel.Show(title, null, "", "CONFIRM", "CANCEL", null, () => panel.StartCoroutine(AfterClosing(confirmAction)), cancelAction);
    }

    static IEnumerator AfterClosing(Action action) {
        // Real time, so the confirm action still runs while the game is paused at time scale 0.
        yield return new WaitForSecondsRealtime(ModalWindowPanel.UI_TRANSITION_TIME);
        action();
    }
}
