/*
 * Drives the panels for a selected city, a selected nation, random simulation and the scenario
 * editor tools. Selection lives on PlayerSetup.i (selectedCity, selectedNation, spawnNationTool,
 * targetMask, scenarioToolBrushSize), and world state lives on Database.i. Activate* methods set
 * the selection. Init* methods show a panel and call the matching Update*ViewUI, which copies the
 * selection into widgets or closes the UI when the selection is null. Edits go through
 * NationManager, Events, ScenarioAssetBuilder and the city and nation objects, then rerun an
 * Update* method so the widgets match the new data. Several edit handlers return early unless the
 * local player is lobby leader.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.UI;
using TMPro;
using UnityEngine.Events;

public partial class SetupUI : MySingleton<SetupUI> {
    #region RANDOM SIMULATION
    
    /// <summary>
    /// InitRandomSimulationUI shows this panel, and enables its play button only when
    /// Events.instance.GenerateNations() returns true.
    /// </summary>
    [Header("Random Simulation")]
    [SerializeField] public GameObject _randomSimulationView;

    [SerializeField] public Slider _nationCountSlider;

    [SerializeField] public Slider _cityCountSlider;

    [SerializeField] public Button _playRandomButton;
    
    #endregion

    #region SCENARIO TOOL UI

    [Header("Scenario")] [SerializeField] public GameObject _scenarioView;

    [SerializeField] public Toggle _spawnToggle;
    /// <summary>
    /// UpdateScenarioViewUI sets this to networkData.nationBrushSize divided by 500, so a brush of
    /// 250 reads as 0.5.
    /// </summary>
    [SerializeField] public Slider _spawnSize;

    [Header("Edit Territory")] 
    [SerializeField] public Toggle _territoryToggle;
    /// <summary>
    /// Holds PlayerSetup.i.scenarioToolBrushSize. ToolSwitched hides it each time the tool changes.
    /// </summary>
    [SerializeField] public Slider _territoryBrushSize;
    /// <summary>
    /// Colored and labelled from the nation at index PlayerSetup.i.spawnNationTool in
    /// worldData.nations.
    /// </summary>
    [SerializeField] public Image _territoryNationBackground;
    [SerializeField] public TextMeshProUGUI _territoryNation;
    /// <summary>
    /// ToolSwitched shows this and the bucket toggle only while NationManager.i.territoryTool is
    /// on.
    /// </summary>
    [SerializeField] public Toggle ignoreOwnedTiles;
    /// <summary>
    /// Mirrors PaintTerritoryTool.Instance.bucketTool. BucketToolSwitched writes it back.
    /// </summary>
    [SerializeField] public Toggle bucketTool;
    
    /// <summary>
    /// The PC and mobile mask groups both show the nation at index PlayerSetup.i.targetMask.
    /// ToolSwitched shows at most one of them, picked by SystemInfo.deviceType, and only while city
    /// spawning is toggled on.
    /// </summary>
    [SerializeField] public GameObject _targetMaskGroup_PC;
    [SerializeField] public TooltipTrigger maskTooltip;
    [SerializeField] public Image _maskNationBackground_PC;
    [SerializeField] public TextMeshProUGUI _maskNation_PC;

    [SerializeField] public GameObject _targetMaskGroup_Mobile;
    [SerializeField] public Image _maskNationBackground_Mobile;
    [SerializeField] public TextMeshProUGUI _maskNation_Mobile;
    [SerializeField] public Toggle _maskToggle_Mobile;
    [SerializeField] public Button _maskClearButton_Mobile;

    [Header("Spawn Cities")] [SerializeField] public Toggle _spawnCitiesToggle;
    [SerializeField] public Toggle _coresByDefaultToggle;

    [Header("Edit Terrain")] [SerializeField] public Toggle _terrainToggle;

    /// <summary>
    /// TerrainSizeChanged stores the slider value times 360 as mapData.terrainBrushSize.
    /// </summary>
    [SerializeField] public Slider _terrainBrushSize;

    [SerializeField] public Image terrainMaskImage;
    [SerializeField] public TooltipTrigger terrainMaskTooltip;

    [SerializeField] public TMP_Dropdown startMonthDropdown;

    [SerializeField] public TMP_InputField _yearInput;

    [SerializeField] public Button _saveScenarioButton;
    [SerializeField] public Button _saveMapButton;
    [SerializeField] public GameObject _requirementCheckmark;
    [SerializeField] public Button autosaveButton;
    /// <summary>
    /// DisableScenarioToolsUI resets this fill's scale to Vector3.one when the tools close.
    /// </summary>
    [SerializeField] public Image autosaveBarFill;

    [SerializeField] public Button _playScenarioButton;
    [SerializeField] public Button homeButton;

    /// <summary>
    /// UpdateScenarioViewUI fills these counters from networkData. _flagsPainted stays empty while
    /// worldData.scenarioName is empty.
    /// </summary>
    [Header("Stats")] [SerializeField] public TextMeshProUGUI _flagsPainted;
    [SerializeField] public Button _fillEmptyFlags;
    [SerializeField] public TextMeshProUGUI _nationsCount;
    [SerializeField] public TextMeshProUGUI _revoltsCount;
    [SerializeField] public TextMeshProUGUI _coresCount;
    [SerializeField] public TextMeshProUGUI _citiesCount;

    [SerializeField] public Button _coreAllButton;
    [SerializeField] public Button _cityAllButton;

    /// <summary>
    /// ToolSwitched turns these toggles off when NationManager.i.showDiplomacy or showPuppetNetwork
    /// is off. It never turns them on.
    /// </summary>
    [SerializeField] public Toggle _diploView;
    [SerializeField] public Toggle _puppetView;

    /// <summary>
    /// ToggleAutoSave flips autoSaveOn only while this is not empty.
    /// </summary>
    public string _scenarioName;
    public bool scenarioSavedOnce = false;

    #endregion

    #region NATION VIEW UI

    [Header("Nation View")] [SerializeField] public GameObject _nationView;

    [SerializeField] public Image _nationNameBackground;

    [SerializeField] public TextMeshProUGUI _nationName;
    [SerializeField] public Button _renameButton;

    public Texture2D flag;
    public Texture2D flagOverlay;
    /// <summary>
    /// Shown in place of a flag when no nation is selected.
    /// </summary>
    [SerializeField] public Texture2D unknownFlag;

    /// <summary>
    /// Fallback overlay texture. ApplyOverlay(null) uses it at zero alpha, so the overlay image
    /// keeps a sprite but is invisible.
    /// </summary>
    [SerializeField] public Texture2D flagOverlayTexture;

    [SerializeField] public Image flagImage;
    [SerializeField] public Image flagOverlayImage;

    [SerializeField] public Button flagButton;

    [SerializeField] public Button _deleteButton;

    [SerializeField] public Toggle recolorToggle;

    [SerializeField] public GameObject colorPickerLine;

    /// <summary>
    /// ToggleColorPicker opens this and seeds it with the selected nation's color.
    /// </summary>
    [SerializeField] public ColorPicker _colorPicker;

    [SerializeField] public TMP_InputField _goldInput;

    /// <summary>
    /// Shows combatEfficiency rounded to one decimal. The minus and plus buttons lose
    /// interactability at -1000 and 1000.
    /// </summary>
    [SerializeField] public TextMeshProUGUI _ceText;
    [SerializeField] public Button _ceMinus;
    [SerializeField] public Button _cePlus;

    /// <summary>
    /// UpdateNationViewUI makes this interactable only for the lobby leader.
    /// </summary>
    [SerializeField] public Toggle ceLock;

    [SerializeField] public Toggle createJoinAllianceToggle;
    [SerializeField] public GameObject allianceBox;
    [SerializeField] public TextMeshProUGUI allianceNameText;
    [SerializeField] public Button renameAllianceButton;
    [SerializeField] public TextMeshProUGUI allianceMemberCount;
    [SerializeField] public Toggle addAllyToggle;
    [SerializeField] public Button leaveAllianceButton;
    [SerializeField] public Button disbandAllianceButton;

    [SerializeField] public Toggle claimPuppetToggle;
    [SerializeField] public GameObject puppetView;
    [SerializeField] public NationLink2 puppetMaster;
    [SerializeField] public Button removeLiegeButton;
    [SerializeField] public GameObject puppetMasterView;
    [SerializeField] public TextMeshProUGUI puppetCountText;
    [SerializeField] public Toggle addPuppetToggle;
    [SerializeField] public Button clearPuppetsButton;
    [SerializeField] public Toggle annexToggle;

    [SerializeField] public Toggle createWarToggle;
    [SerializeField] public RectTransform warsContainer;
    [SerializeField] public GameObject warsPrefab;
    [SerializeField] public GameObject warsPrefabMobile;

    #endregion

    #region CITY VIEW UI

    [Header("City View")] [SerializeField] public GameObject cityView;
    [SerializeField] public Button closeButton;

    [SerializeField] public Image citySprite;

    [SerializeField] public TextMeshProUGUI cityName;

    [SerializeField] public Button renameCity;
    [SerializeField] public Button turnIntoCapital;
    [SerializeField] public Button deleteCity;

    [SerializeField] public NationLink rightfulOwnerLink;
    [SerializeField] public Button uncoreButton;

    [SerializeField] public GameObject noOneLabel;
    [SerializeField] public Button selectRightfulOwnerButton;
    [SerializeField] public Button reviveButton;

    #endregion

    public City cityToFollow;

    public bool autoSaveOn;
    public float autoSaveTimer;

    #region SETUP UI

    #region CITY VIEW

    /// <summary>
    /// Shows the panel before refreshing it. Callers set PlayerSetup.i.selectedCity first, as
    /// ActivateCityView does.
    /// </summary>
    public void InitCityViewUI() {
        cityView.SetActive(true);

        UpdateCityViewUI();
    }

    public void DisableCityViewUI() {
        cityView.SetActive(false);
    }

    /// <summary>
    /// Rebuilds the whole city panel from PlayerSetup.i.selectedCity. A null city or null cityData
    /// closes the panel and clears the selection instead.
    /// </summary>
    public void UpdateCityViewUI() {
        if (PlayerSetup.i.selectedCity == null || PlayerSetup.i.selectedCity.cityData == null) {
            CloseCityView();
            return;
        }

        // A targetNationId of -1 shows the "no one" label. Any other value is used directly as an
        // index into worldData.nations.
        if (PlayerSetup.i.selectedCity.targetNationId == -1) {
            rightfulOwnerLink.gameObject.SetActive(false);
            noOneLabel.SetActive(true);
        } else {
            rightfulOwnerLink.gameObject.SetActive(true);
            noOneLabel.SetActive(false);
            rightfulOwnerLink.SetNation(Database.i.worldData.nations[PlayerSetup.i.selectedCity.targetNationId]);
        }

        PlayerSetup.i.selectedCity.UpdateNameLabel();

        cityName.text = PlayerSetup.i.selectedCity.cityData.name;
        // Rename and capital buttons hide when the lobby phase is 4. Delete also needs the city's
        // nationId to be -2.
        bool active = (Database.i.lobbyData.phase != 4);
        renameCity.gameObject.SetActive(active);
        turnIntoCapital.gameObject.SetActive(active);
        active = active && PlayerSetup.i.selectedCity.cityData.nationId == -2;
        deleteCity.gameObject.SetActive(active);

        active = PlayerSetup.i.selectedCity.CanBeUncored();
        uncoreButton.gameObject.SetActive(active);

        CheckRightfulOwnerUI();

        // Revive is shown for any city whose nationId is non-negative. It is interactable only if
        // some city of the owning nation has a non-negative targetNationId that differs from that
        // nation. ReviveNation applies a similar filter.
        if (PlayerSetup.i.selectedCity.cityData.nationId >= 0) {
            Nation nation = Database.i.worldData.nations[PlayerSetup.i.selectedCity.cityData.nationId];
            reviveButton.gameObject.SetActive(true);
            reviveButton.interactable = false;
            foreach (City city in nation.cities) {
                if (city.targetNationId == nation.nationId || city.targetNationId < 0)
                    continue;
                reviveButton.interactable = true;
                break;
            }
        } else {
            reviveButton.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Order matters: the selection must be set before InitCityViewUI reads it.
    /// </summary>
    public void ActivateCityView(City cityLogic) {
        PlayerSetup.i.selectedCity = cityLogic;

        InitCityViewUI();
    }

    /// <summary>
    /// The rightful-owner picker appears only for cities whose nationId is -2. A nationId of -1,
    /// and every other id, hides it.
    /// </summary>
    public void CheckRightfulOwnerUI() {
        switch (PlayerSetup.i.selectedCity.cityData.nationId) {
            case -1:
                selectRightfulOwnerButton.gameObject.SetActive(false);
                break;
            case -2:
                selectRightfulOwnerButton.gameObject.SetActive(true);
                break;
            default:
                selectRightfulOwnerButton.gameObject.SetActive(false);
                break;
        }
    }

    /// <summary>
    /// Once the selection is cleared, a later UpdateCityViewUI closes the panel again instead of
    /// showing stale data.
    /// </summary>
    public void CloseCityView() {
        DisableCityViewUI();

        PlayerSetup.i.selectedCity = null;
    }

    /// <summary>
    /// Lobby leader only. Offers only nations with at least one city. The pick becomes the local
    /// player's nation and the city's target nation, and the city changes team to it without an
    /// alert.
    /// </summary>
    public void SelectRightfulOwner() {
        if (Database.i.lobbyData.currentLocalPlayer.isLobbyLeader == false)
            return;
        
        PlayerSetup.i.SelectSingleNation((nation) => {
            if (nation.cities.Count == 0)
                return false;
            return true;
        }, (nation) => {
            Database.i.lobbyData.currentLocalPlayer.nationId = nation.nationId;
            PlayerSetup.i.selectedCity.cityData.targetNationId = nation.nationId;
            PlayerSetup.i.selectedCity.ChangeTeam(nation.nationId, alert: false);
            // Every entry in clickCityTimes is set to 30 seconds past the current Time.time. The
            // keys are snapshotted with ToList before the values are rewritten.
            foreach (var otherLogic in PlayerSetup.i.clickCityTimes.Keys.ToList())
                PlayerSetup.i.clickCityTimes[otherLogic] = Time.time + 30;
            PlayerSetup.i.selectedCity.UpdateNameLabel();
            UpdateCityViewUI();
        });
    }

    /// <summary>
    /// From the nation that owns the selected city, collects each city's target nation when the
    /// target differs from the city's nationId and lies in 0..4999. Duplicates are kept when
    /// several cities share a target. If none is found, it reports an error and stops.
    /// </summary>
    public void ReviveNation() {
        List<Nation> nations = new List<Nation>();
        bool found = false;
        foreach (City city in Database.i.worldData.nations[PlayerSetup.i.selectedCity.cityData.nationId].cities) {
            if (city.targetNationId == city.nationId)
                continue;
            if (city.targetNationId is < 0 or >= 5000)
                continue;
            nations.Add(Database.i.worldData.nations[city.targetNationId]);
            found = true;
        }
        if (found == false) {
            PushErrorMessage("Not enough cities in eligible nation.");
            return;
        }

        // The chosen nation becomes the local player's nation. Every city of the owner whose
        // targetNationId equals it changes team to it, without an alert. The panel then closes.
        PlayerSetup.i.SelectSpecificNations(nations, (selectedNation) => {
            Database.i.lobbyData.currentLocalPlayer.nationId = selectedNation.nationId;
            City[] revivingCities = Database.i.worldData.nations[PlayerSetup.i.selectedCity.cityData.nationId].cities
                .Where((city) => city.targetNationId == selectedNation.nationId).ToArray();
            foreach (City city in revivingCities) {
                city.targetNationId = selectedNation.nationId;
                city.ChangeTeam(selectedNation.nationId, alert: false);
                foreach (City otherLogic in PlayerSetup.i.clickCityTimes.Keys.ToList())
                    PlayerSetup.i.clickCityTimes[otherLogic] = Time.time + 30;

                // Name labels of the chosen nation's covered cities are refreshed after each team
                // change.
                foreach (City shadowCity in selectedNation.coveredCities)
                    shadowCity.cityLogic.UpdateNameLabel();
            }
            PlayerSetup.i.selectedCity.UpdateNameLabel();

            CloseCityView();
        });
    }

    /// <summary>
    /// GetCored(-1) runs before the refresh, so the panel reflects its result. The click timers are
    /// then pushed 30 seconds ahead, as in SelectRightfulOwner.
    /// </summary>
    public void UncoreCity() {
        PlayerSetup.i.selectedCity.GetCored(-1);
        UpdateCityViewUI();
        foreach (City cityLogic in PlayerSetup.i.clickCityTimes.Keys.ToList())
            PlayerSetup.i.clickCityTimes[cityLogic] = Time.time + 30;
    }

    /// <summary>
    /// Marks the city with PickForDeletion, then closes the panel, which also clears the selection.
    /// </summary>
    public void DeleteCity() {
        PlayerSetup.i.selectedCity.PickForDeletion();
        CloseCityView();
    }

    public void RenameCity() {
        if (Database.i.lobbyData.currentLocalPlayer.isLobbyLeader == false)
            return;
    }

    /// <summary>
    /// Order matters: the owning nation's current capital gets ChangeCapital(false) before the
    /// selected city gets ChangeCapital(true). If the selected city already is the capital, the
    /// second call sets it back to capital.
    /// </summary>
    public void TurnIntoCapital() {
        if (Database.i.lobbyData.currentLocalPlayer.isLobbyLeader == false)
            return;
        
        Database.i.worldData.nations[PlayerSetup.i.selectedCity.cityData.nationId].capital.city.ChangeCapital(false);
        PlayerSetup.i.selectedCity.ChangeCapital(true);
        PlayerSetup.i.selectedCity.cityLogic.UpdateNameLabel();
    }

    #endregion

    /// <summary>
    /// Shows and fills the nation panel, then sets saveAvailable to false.
    /// </summary>
    public void InitNationViewUI() {
        _nationView.SetActive(true);

        UpdateNationViewUI();

        saveAvailable = false;
    }

    /// <summary>
    /// Non-leaders get the flag button disabled. With no nation selected, the unknown flag and the
    /// fallback overlay are shown. A nation without a stored flag gets a screen-sized linear ARGB32
    /// texture filled by GetFlagTexture. A stored flag is shown as it is.
    /// </summary>
    public void UpdateFlag() {

        if (Database.i.lobbyData.currentLocalPlayer.isLobbyLeader == false)
            flagButton.interactable = false;
        
        if (PlayerSetup.i.selectedNation == null) {
            ApplyFlags(this.unknownFlag, this.flagOverlayTexture);
            flagButton.interactable = false;
            return;
        }

        if (Database.i.worldData.nations[PlayerSetup.i.selectedNation.nationId].flag == null) {
            Texture2D newTexture = new Texture2D(Screen.width, Screen.height, TextureFormat.ARGB32, false, true);
            Database.i.worldData.nations[PlayerSetup.i.selectedNation.nationId].GetFlagTexture(ref newTexture);
            ApplyFlags(newTexture, null);
        }
        else
            ApplyFlags(Database.i.worldData.nations[PlayerSetup.i.selectedNation.nationId].flag, null);
    }

    /// <summary>
    /// Wraps the texture in a new sprite with a centered pivot at full opacity. A null texture
    /// falls back to flagOverlayTexture at alpha 0. A new Sprite is created on every call.
    /// </summary>
    public void ApplyOverlay(Texture2D flag) {
        if (flag != null) {
            this.flagOverlayImage.sprite = Sprite.Create(flag, new UnityEngine.Rect(0f, 0f, flag.width, flag.height), new Vector2(0.5f, 0.5f));
            this.flagOverlayImage.color = new Color(1, 1, 1, 1);
        } else {
            this.flagOverlayImage.sprite = Sprite.Create(flagOverlayTexture, new UnityEngine.Rect(0f, 0f, flagOverlayTexture.width, flagOverlayTexture.height), new Vector2(0.5f, 0.5f));
            this.flagOverlayImage.color = new Color(1, 1, 1, 0);
        }
    }

    /// <summary>
    /// Ignores negative nation ids. Otherwise it reseeds the picker with the nation's color on
    /// every toggle, whether on or off.
    /// </summary>
    public void ToggleColorPicker(bool isOn) {
        if (PlayerSetup.i.selectedNation.nationId < 0) return;

        _colorPicker.gameObject.SetActive(isOn);
        _colorPicker.OverhaulColor(PlayerSetup.i.selectedNation.color);
    }

    /// <summary>
    /// Hiding the panel also turns off the alliance, war, puppet, annex and recolor modes and hides
    /// their sub-panels, so reopening starts with no pending action.
    /// </summary>
    public void DisableNationViewUI() {
        _nationView.SetActive(false);
        if (createJoinAllianceToggle)
            createJoinAllianceToggle.isOn = false;
        createWarToggle.isOn = false;
        colorPickerLine.SetActive(false);
        allianceBox.SetActive(false);
        puppetView.SetActive(false);
        claimPuppetToggle.isOn = false;
        annexToggle.isOn = false;
        recolorToggle.isOn = false;
    }

    /// <summary>
    /// With no selected nation, it closes any setup UI. Rename is allowed for the nation's own
    /// player or the leader. Delete is allowed when the nation has more cities than covered cities,
    /// or a positive neutralCounter. Outside lobby phase 6, the puppet controls are hidden and the
    /// method returns before CheckPuppetView.
    /// </summary>
    public void UpdateNationViewUI() {
        if (PlayerSetup.i.selectedNation == null) {
            CloseAnySetupUI();
            return;
        }

        _nationNameBackground.color = Database.i.worldData.nations[PlayerSetup.i.selectedNation.nationId].backgroundColor;

        _nationName.text = Database.i.worldData.nations[PlayerSetup.i.selectedNation.nationId].name;
        _nationName.color = Database.i.worldData.nations[PlayerSetup.i.selectedNation.nationId].foregroundColor;
        _renameButton.interactable = (Database.i.lobbyData.currentLocalPlayer.nationId == PlayerSetup.i.selectedNation.nationId) || Database.i.lobbyData.currentLocalPlayer.isLobbyLeader;

        UpdateFlag();

        _deleteButton.interactable = Database.i.worldData.nations[PlayerSetup.i.selectedNation.nationId].cities.Count > PlayerSetup.i.selectedNation.coveredCities.Count || Database.i.worldData.nations[PlayerSetup.i.selectedNation.nationId].neutralCounter > 0;

        // Treasury is rounded to an int and shown with group separators. For example, 12345.6
        // displays as 12,346 under an English-style culture.
        _goldInput.text = $"{(int)Math.Round(Database.i.worldData.nations[PlayerSetup.i.selectedNation.nationId].treasury):n0}";

        // Rounded to one decimal and printed in general format, so 3.14159 shows as 3.1 and 2.0
        // shows as 2.
        _ceText.text = $"{Math.Round((double)Database.i.worldData.nations[PlayerSetup.i.selectedNation.nationId].combatEfficiency, 1):g}";
        _ceMinus.interactable = Database.i.worldData.nations[PlayerSetup.i.selectedNation.nationId].combatEfficiency > -1000;
        _cePlus.interactable = Database.i.worldData.nations[PlayerSetup.i.selectedNation.nationId].combatEfficiency < 1000;
        ceLock.interactable = Database.i.lobbyData.currentLocalPlayer.isLobbyLeader;

        bool isMine = Database.i.lobbyData.currentLocalPlayer.nationId == PlayerSetup.i.selectedNation.nationId;
        _goldInput.interactable = isMine || Database.i.lobbyData.currentLocalPlayer.isLobbyLeader;

        UpdateWars();

        if (Database.i.lobbyData.phase != 6) {
            claimPuppetToggle.gameObject.SetActive(false);
            puppetView.SetActive(false);
            return;
        }
        
        CheckPuppetView();
    }

    /// <summary>
    /// Order matters: the selection must be set before InitNationViewUI reads it.
    /// </summary>
    public void ActivateNationView(Nation nation) {
        PlayerSetup.i.selectedNation = nation;

        InitNationViewUI();
    }

    /// <summary>
    /// The confirmation counts only the puppets whose liege is the selected nation, but
    /// ClearAllPuppets receives the nation itself. The condition passed to AlertCondition is that
    /// the nation has no wars.
    /// </summary>
    public void ClearPuppets() {
        List<Nation> targetNations = new List<Nation>(Database.i.worldData.nations[PlayerSetup.i.selectedNation.nationId].puppets);
        targetNations.RemoveAll((n) => n.liege != Database.i.worldData.nations[PlayerSetup.i.selectedNation.nationId]);
        $"Are you sure you want to release your entire puppet empire ({targetNations.Count} nations)? They are not going to be happy...".AlertCondition(
            condition: Database.i.worldData.nations[PlayerSetup.i.selectedNation.nationId].HasWars() == false,
            alertMessage: "Can't revolt while at war!",
            confirmAction: () => {
                NationManager.i.ClearAllPuppets(Database.i.worldData.nations[PlayerSetup.i.selectedNation.nationId]);
                UpdateNationViewUI();
            });
    }

    /// <summary>
    /// The revolt is carried out by the liege calling Disband on the selected nation. The no-war
    /// condition matches ClearPuppets.
    /// </summary>
    public void RemoveLiege() {
        $"Are you sure you want to revolt against your liege ({PlayerSetup.i.selectedNation.liege.name})? This will weaken your relations and cost you 50 prestige.".AlertCondition(
            condition: Database.i.worldData.nations[PlayerSetup.i.selectedNation.nationId].HasWars() == false,
            alertMessage: "Can't revolt while you're involved in a war!",
            confirmAction: () => {
                PlayerSetup.i.selectedNation.liege.Disband(PlayerSetup.i.selectedNation);
                UpdateNationViewUI();
            });
    }

    /// <summary>
    /// The condition passed is that the nation has no friendly wars involving its ally.
    /// </summary>
    public void DisbandAlliance() {
        $"Are you sure you want to leave <color=#{ColorUtility.ToHtmlStringRGB(PlayerSetup.i.selectedNation.ally.backgroundColor)}>{PlayerSetup.i.selectedNation.ally.name}</color>'s alliance?".AlertCondition(
            condition: Database.i.worldData.nations[PlayerSetup.i.selectedNation.nationId].HasFriendlyWars(Database.i.worldData.nations[PlayerSetup.i.selectedNation.nationId].ally) == false,
            alertMessage: "Can't leave battle mid-alliance!",
            confirmAction: () => {
                NationManager.i.DisbandAlliance(Database.i.worldData.nations[PlayerSetup.i.selectedNation.nationId]);
                UpdateNationViewUI();
            });
    }

    /// <summary>
    /// Picks one of two prompts, depending on whether the ally is its own liege. Both pass an empty
    /// war list as the condition and both call ManualBreakAlly. The second prompt adds a warning
    /// that the rest of the alliance forms a new one.
    /// </summary>
    public void LeaveAlliance() {
        if (Database.i.worldData.nations[PlayerSetup.i.selectedNation.nationId].ally.liege != Database.i.worldData.nations[PlayerSetup.i.selectedNation.nationId].ally) {
            $"Are you sure you want to leave <color=#{ColorUtility.ToHtmlStringRGB(PlayerSetup.i.selectedNation.ally.backgroundColor)}>{PlayerSetup.i.selectedNation.ally.name}</color>'s alliance?".AlertCondition(
                condition: Database.i.worldData.nations[PlayerSetup.i.selectedNation.nationId].diplomacy.wars.Count == 0,
                alertMessage: "Can't leave battle mid-alliance!",
                confirmAction: () => {
                    Events.instance.ManualBreakAlly(Database.i.worldData.nations[PlayerSetup.i.selectedNation.nationId]);
                    UpdateNationViewUI();
                });
            return;
        }

        $"Are you sure you want to leave <color=#{ColorUtility.ToHtmlStringRGB(PlayerSetup.i.selectedNation.ally.backgroundColor)}>{PlayerSetup.i.selectedNation.ally.name}</color>'s alliance? Your entire alliance will form a new alliance as a result.".AlertCondition(
            condition: Database.i.worldData.nations[PlayerSetup.i.selectedNation.nationId].diplomacy.wars.Count == 0,
            alertMessage: "Can't leave battle mid-alliance!",
            confirmAction: () => {
                Events.instance.ManualBreakAlly(Database.i.worldData.nations[PlayerSetup.i.selectedNation.nationId]);
                UpdateNationViewUI();
            });
    }

    /// <summary>
    /// Lobby leader only. Writes the new name to every nation in terrNations, then to the selected
    /// nation itself.
    /// </summary>
    public void RenameAlliance() {
        if (Database.i.lobbyData.currentLocalPlayer.isLobbyLeader == false)
            return;
        
        ModalInputPanel.instance.Show("Rename Alliance", "", PlayerSetup.i.selectedNation.allianceName, 1, (string name) => {
            for (int i = 0; i < Database.i.worldData.nations[PlayerSetup.i.selectedNation.nationId].terrNations.Count; i++) {
                Nation nation = Database.i.worldData.nations[PlayerSetup.i.selectedNation.nationId].terrNations[i];
                nation.allianceName = name;
            }
            PlayerSetup.i.selectedNation.allianceName = name;
            UpdateNationViewUI();
        });
    }

    /// <summary>
    /// Returns unchanged when the nation's rank is above 2 and the local player's nationId is not
    /// -1. Otherwise the difference is applied: with treasury 1000.7 and input 1500, (long)1000.7
    /// is 1000, so ExpandTreasury adds 500. With input 800, LoseTreasury removes 200.7.
    /// </summary>
    public void GoldInputSubmit(string a = "") {
        if (Database.i.worldData.nations[PlayerSetup.i.selectedNation.nationId].rank > 2 && Database.i.lobbyData.currentLocalPlayer.nationId != -1)
            return;

        // Commas are stripped before parsing, so "1,500" parses as 1500. Unparsable text restores
        // the displayed treasury.
        if (long.TryParse(_goldInput.text.Replace(",", "").Replace(",", ""), out long result) == false) {
            _goldInput.text = $"{(int)Math.Round(Database.i.worldData.nations[PlayerSetup.i.selectedNation.nationId].treasury):n0}";
            return;
        }

        if (result >= (long)Database.i.worldData.nations[PlayerSetup.i.selectedNation.nationId].treasury)
            NationManager.i.ExpandTreasury(Database.i.worldData.nations[PlayerSetup.i.selectedNation.nationId], result - (long)Database.i.worldData.nations[PlayerSetup.i.selectedNation.nationId].treasury);
        else
            NationManager.i.LoseTreasury(Database.i.worldData.nations[PlayerSetup.i.selectedNation.nationId], Database.i.worldData.nations[PlayerSetup.i.selectedNation.nationId].treasury - result);

        _goldInput.text = $"{(int)Math.Round(Database.i.worldData.nations[PlayerSetup.i.selectedNation.nationId].treasury):n0}";
    }

    /// <summary>
    /// The condition passed is a lobby phase below 4. On confirm, DestroyNation runs and the nation
    /// panel closes.
    /// </summary>
    public void DeleteNation() {
        $"Are you sure you want to remove '{Database.i.worldData.nations[PlayerSetup.i.selectedNation.nationId].name}'? This is irreversible, and all the nation's cities will be released.".AlertCondition(
            condition: Database.i.lobbyData.phase < 4,
            alertMessage: "Can't remove nations once the game has started.",
            confirmAction: () => {
                Events.instance.DestroyNation(Database.i.worldData.nations[PlayerSetup.i.selectedNation.nationId]);
                CloseNationView();
            });
    }

    /// <summary>
    /// Lobby leader only. The new name goes onto the selected nation, then the panel refreshes.
    /// </summary>
    public void RenameNation() {
        if (Database.i.lobbyData.currentLocalPlayer.isLobbyLeader == false)
            return;
        
        ModalInputPanel.instance.Show("Rename Nation", "", PlayerSetup.i.selectedNation.name, 1, (string name) => {
            PlayerSetup.i.selectedNation.name = name;
            UpdateNationViewUI();
        });
    }

    #endregion

    #region RANDOM MAP SIMULATION

    /// <summary>
    /// GenerateNations is called every time the panel opens, and its return value enables the play
    /// button.
    /// </summary>
    public void InitRandomSimulationUI() {
        _randomSimulationView.SetActive(true);

        _playRandomButton.interactable = Events.instance.GenerateNations();
    }

    public void DisableRandomSimulationUI() {
        _randomSimulationView.SetActive(false);
    }

    /// <summary>
    /// Sets the title and two gray scene colors, light then dark, before BeginScenario.
    /// </summary>
    public void BeginRandomSetup() {
        sceneName.text = "Random Simulation";
        sceneColors[0] = new Color(0.62f, 0.62f, 0.62f);
        sceneColors[1] = new Color(0.41f, 0.41f, 0.41f);
        BeginScenario();
    }

    #endregion

    #region SCENARIO TOOLS UI

    /// <summary>
    /// Refreshes the widgets and reselects the paint tool. It then feeds the shared brush size to
    /// both size handlers, so the terrain and territory brushes match. Both handlers do nothing for
    /// non-leaders.
    /// </summary>
    public void InitScenarioToolsUI() {
        _scenarioView.SetActive(true);

        UpdateScenarioViewUI();

        ToolSwitched();

        TerrainSizeChanged(PlayerSetup.i.scenarioToolBrushSize);
        TerritorySizeChanged(PlayerSetup.i.scenarioToolBrushSize);
    }

    /// <summary>
    /// Returns a new list on every call, starting with January.
    /// </summary>
    public List<string> GetMonths() {
        return new List<string>() {
            "January",
            "February",
            "March",
            "April",
            "May",
            "June",
            "July",
            "August",
            "September",
            "October",
            "November",
            "December"
        };
    }

    public void ToggleAutoSave() {
        if (_scenarioName != "") {
            autoSaveOn = !autoSaveOn;
        }
    }

    /// <summary>
    /// Lobby leader only. Gives a random readable background color and a random flag only to
    /// nations that are non-null, have cities, have no flag, have rank -1 and own their own
    /// capital. The asset builder is set up again afterwards.
    /// </summary>
    public void FillEmptyFlags() {
        if (Database.i.lobbyData.currentLocalPlayer.isLobbyLeader == false)
            return;
        
        foreach (var nation in Database.i.networkData.allWorldNations) {
            if (nation == null)
                continue;

            if (nation.cities.Count == 0)
                continue;

            if (nation.flag != null)
                continue;

            if (nation.rank != -1)
                continue;

            if (nation.capital.owner != nation)
                continue;
            
            nation.backgroundColor = GetReadableBackgroundColor(GetRandomSaturatedColor());
            nation.SetFlag(FlagGenerator.Instance.GetRandomFlag());
        }
        
        ScenarioAssetBuilder.i.SetupAssetBuilder();
    }

    /// <summary>
    /// ActiveScenarioInitializer.i is null-checked before ResetScenarioTools. The paint tool is set
    /// to None last.
    /// </summary>
    public void DisableScenarioToolsUI() {
        autosaveBarFill.transform.localScale = Vector3.one;
        
        _scenarioView.SetActive(false);

        if (ActiveScenarioInitializer.i != null)
            ActiveScenarioInitializer.i.ResetScenarioTools();
        AreaPainter.instance.SelectPaintTool(AreaPainter.PaintType.None);
    }

    /// <summary>
    /// Copies the tool flags, brush sizes, nations and counters into the widgets. spawnNationTool
    /// and targetMask are used directly as nation indices. _targetMaskGroup_Mobile is set twice,
    /// and the later device-type check decides its final state.
    /// </summary>
    public void UpdateScenarioViewUI() {
        _spawnToggle.isOn = ActiveScenarioInitializer.i.spawnNations;
        _spawnSize.value = Database.i.networkData.nationBrushSize / 500f;

        Nation nationHandler = Database.i.worldData.nations[PlayerSetup.i.spawnNationTool];
        _territoryNationBackground.color = nationHandler.backgroundColor;
        _territoryNation.text = nationHandler.name;
        _territoryNation.color = nationHandler.foregroundColor;

        _maskNationBackground_PC.color = Database.i.worldData.nations[PlayerSetup.i.targetMask].backgroundColor;
        _maskNation_PC.text = Database.i.worldData.nations[PlayerSetup.i.targetMask].name;
        _maskNation_PC.color = Database.i.worldData.nations[PlayerSetup.i.targetMask].foregroundColor;
        _maskNationBackground_Mobile.color = Database.i.worldData.nations[PlayerSetup.i.targetMask].backgroundColor;
        _maskNation_Mobile.text = Database.i.worldData.nations[PlayerSetup.i.targetMask].name;
        _maskNation_Mobile.color = Database.i.worldData.nations[PlayerSetup.i.targetMask].foregroundColor;

        _territoryToggle.isOn = NationManager.i.territoryTool;
        _territoryBrushSize.value = Database.i.networkData.territoryBrushSize / 482f;

        recolorToggle.isOn = false;

        bucketTool.isOn = PaintTerritoryTool.Instance.bucketTool;
        _spawnCitiesToggle.isOn = ActiveScenarioInitializer.i.spawnCities;
        _targetMaskGroup_PC.SetActive(_spawnCitiesToggle.isOn);
        _targetMaskGroup_Mobile.SetActive(_spawnCitiesToggle.isOn);
        _coresByDefaultToggle.isOn = ActiveScenarioInitializer.i.coresByDefault;
        _terrainToggle.isOn = EditTerrainTool.Instance.editTerrainTool;
        _nationsCount.text = Database.i.networkData.allWorldNationsCount.ToString();
        _revoltsCount.text = Database.i.networkData.localRevoltCount.ToString();
        _coresCount.text = Database.i.networkData.localCoreCount.ToString();
        _citiesCount.text = Database.i.networkData.localCityCount.ToString();

        // Stays empty until the scenario has a name.
        _flagsPainted.text = Database.i.worldData.scenarioName == "" ? "" : $"{Database.i.networkData.localMaskCount}";

        _targetMaskGroup_Mobile.SetActive(SystemInfo.deviceType == DeviceType.Handheld);

        // The rename button hides in lobby phase 5.
        _renameButton.gameObject.SetActive(Database.i.lobbyData.phase != 5);
    }

    public void UncoreAllCities() {
        ScenarioAssetBuilder.i.UncoreAllCities();
    }

    public void CoreAllCities() {
        ScenarioAssetBuilder.i.CoreAllCities();
    }

    /// <summary>
    /// Sets only the title and orange scene colors. Unlike BeginRandomSetup, it does not call
    /// BeginScenario.
    /// </summary>
    public void BeginScenarioSetup() {
        sceneName.text = "Scenario Creator";
        sceneColors[0] = new Color(1f, 0.6f, 0f);
        sceneColors[1] = new Color(0.7f, 0.49f, 0.1f);
    }

    /// <summary>
    /// Hides the territory brush slider and shows the territory-only options. It then picks
    /// AreaPainter's paint tool from the spawn-nations, territory, spawn-cities and terrain flags
    /// through AreaPainter.ToolFor.
    /// </summary>
    public void ToolSwitched(bool a = true) {
        _territoryBrushSize.gameObject.SetActive(false);

        if (NationManager.i.showDiplomacy == false)
            _diploView.isOn = false;

        if (NationManager.i.showPuppetNetwork == false)
            _puppetView.isOn = false;

        ignoreOwnedTiles.gameObject.SetActive(NationManager.i.territoryTool);
        bucketTool.gameObject.SetActive(NationManager.i.territoryTool);
        _targetMaskGroup_PC.SetActive(_spawnCitiesToggle.isOn && SystemInfo.deviceType != DeviceType.Handheld);
        _targetMaskGroup_Mobile.SetActive(_spawnCitiesToggle.isOn && SystemInfo.deviceType == DeviceType.Handheld);

        _renameButton.gameObject.SetActive(Database.i.lobbyData.phase != 5);
        AreaPainter.instance.SelectPaintTool(AreaPainter.ToolFor(ActiveScenarioInitializer.i.spawnNations, NationManager.i.territoryTool,
            ActiveScenarioInitializer.i.spawnCities, EditTerrainTool.Instance.editTerrainTool));
    }

    /// <summary>
    /// Each flag is cleared together with its toggle, so state and widgets stay in step. These are
    /// the six flags ScenarioToolsActive checks.
    /// </summary>
    public void TurnOffAllScenarioTools() {
        NationManager.i.showDiplomacy = false;
        _diploView.isOn = false;

        NationManager.i.showPuppetNetwork = false;
        _puppetView.isOn = false;

        ActiveScenarioInitializer.i.spawnNations = false;
        _spawnToggle.isOn = false;

        NationManager.i.territoryTool = false;
        _territoryToggle.isOn = false;

        ActiveScenarioInitializer.i.spawnCities = false;
        _spawnCitiesToggle.isOn = false;

        EditTerrainTool.Instance.editTerrainTool = false;
        _terrainToggle.isOn = false;
    }

    /// <summary>
    /// True if any of the six tool flags is on.
    /// </summary>
    public bool ScenarioToolsActive() {
        return NationManager.i.showDiplomacy || NationManager.i.showPuppetNetwork || ActiveScenarioInitializer.i.spawnNations || NationManager.i.territoryTool || ActiveScenarioInitializer.i.spawnCities || EditTerrainTool.Instance.editTerrainTool;
    }

    /// <summary>
    /// Lobby leader only. Writes the shared scenarioToolBrushSize, overwriting what
    /// TerritorySizeChanged stored. For example, 0.5 gives a terrainBrushSize of 180. The terrain
    /// tool is reset afterwards.
    /// </summary>
    public void TerrainSizeChanged(float size) {
        if (Database.i.lobbyData.currentLocalPlayer.isLobbyLeader == false)
            return;
        
        PlayerSetup.i.scenarioToolBrushSize = size;
        Database.i.networkData.mapData.terrainBrushSize = PlayerSetup.i.scenarioToolBrushSize * 360;
        _terrainBrushSize.value = PlayerSetup.i.scenarioToolBrushSize;
        EditTerrainTool.Instance.ResetTool();
    }

    /// <summary>
    /// Lobby leader only. Shares scenarioToolBrushSize with the terrain handler. For example, 0.5
    /// gives a territoryBrushSize of 241.
    /// </summary>
    public void TerritorySizeChanged(float size) {
        if (Database.i.lobbyData.currentLocalPlayer.isLobbyLeader == false)
            return;
        
        PlayerSetup.i.scenarioToolBrushSize = size;
        Database.i.networkData.territoryBrushSize = PlayerSetup.i.scenarioToolBrushSize * 482;
        _territoryBrushSize.value = PlayerSetup.i.scenarioToolBrushSize;
    }

    /// <summary>
    /// Lobby leader only. Writes the toggle state into PaintTerritoryTool.
    /// </summary>
    public void BucketToolSwitched(bool isOn) {
        if (Database.i.lobbyData.currentLocalPlayer.isLobbyLeader == false)
            return;
        
        PaintTerritoryTool.Instance.bucketTool = isOn;
    }

    /// <summary>
    /// Compares localMaskCount with allCitiesCount. Too few masks or too many masks each add one
    /// instruction, never both, so the "1) " prefix numbers a single line. With an instruction,
    /// hostCheckRequirements being false is passed as the condition: confirm asks once more before
    /// BeginScenario, and cancel rechecks ready state and reports an error. Equal counts start at
    /// once.
    /// </summary>
    public void PlayScenario() {
        var actionList = new List<string>();
        if (Database.i.networkData.localMaskCount < Database.i.networkData.allCitiesCount)
            actionList.Add("Create the required map masks.\n");
        else if (Database.i.networkData.localMaskCount > Database.i.networkData.allCitiesCount)
            actionList.Add("Clear at least one map mask to launch.\n");

        if (actionList.Count > 0) {
            var errorMessage = actionList.Aggregate("", (current, action) => current + $"1) {action}");
            errorMessage += "\nThis requirement can only be ignored if this project was a save from a previous match or <b>Host Check Requirements</b> is off.";
            
            "#WARNING: NOT ALL REQUIREMENTS ARE IN ORDER".AlertCondition(
                condition: Database.i.lobbyData.hostCheckRequirements == false,
                alertMessage: errorMessage,
                confirmAction: () => "Are you sure you want to start a match even though requirements are not completed?".AlertCondition(
                    condition: true,
                    alertMessage: "",
                    confirmAction: () => {
                        BeginScenario();
                    }),
                cancelAction: () => {
                    ScenarioAssetBuilder.i.CheckReadyState();
                    PushErrorMessage("Not all requirements are in order.");
                });
        }
        else {
            BeginScenario();
        }
    }

    /// <summary>
    /// Runs the same mask check as PlayScenario, but uses localHostCheckRequirements as the
    /// condition and ends in StepManager.SaveCustomScenario.
    /// </summary>
    public void TrySaveScenario() {
        var actionList = new List<string>();
        if (Database.i.networkData.localMaskCount < Database.i.networkData.allCitiesCount)
            actionList.Add("Create the required map masks.\n");
        else if (Database.i.networkData.localMaskCount > Database.i.networkData.allCitiesCount)
            actionList.Add("Clear at least one map mask to save.\n");

        if (actionList.Count > 0) {
            var errorMessage = actionList.Aggregate("", (current, action) => current + $"1) {action}");

            "#WARNING: NOT ALL REQUIREMENTS ARE IN ORDER".AlertCondition(
                condition: Database.i.lobbyData.localHostCheckRequirements == false,
                alertMessage: errorMessage,
                confirmAction: () => "Are you sure you want to save a scenario even though requirements are not completed?".AlertCondition(
                    condition: true,
                    alertMessage: "",
                    confirmAction: () => {
                        StepManager.i.SaveCustomScenario();
                    }),
                cancelAction: () => {
                    ScenarioAssetBuilder.i.CheckReadyState();
                    PushErrorMessage("Not all requirements are in order.");
                });
        }
        else {
            StepManager.i.SaveCustomScenario();
        }
    }

    /// <summary>
    /// After a confirm, strips a leading "0_" from the scenario name to prefill the input. For
    /// example, "0_Islands" prefills "Islands", and "0" stays "0".
    /// </summary>
    public void TrySaveMap() {
        "Are you sure you want to save this as a map?".AlertCondition(
            condition: true,
            alertMessage: "",
            confirmAction: () => {
                var name = Database.i.worldData.scenarioName;
                if (name.Substring(0, Mathf.Min(2, name.Length)).Equals("0_"))
                    name = name.Substring(Mathf.Min(2, name.Length));
                
                ModalInputPanel.instance.Show("Save Map", "", name, 1, (name) => {
                    SaveMap(name);
                    PushActionMessage($"Map '{name}' saved!");
                });
            });
    }

    /// <summary>
    /// Strips rich text, then makes the name file-name safe, before calling SaveToDisk with false
    /// as its second argument.
    /// </summary>
    public void SaveMap(string name) {
        var mapName = StepManager.i.MakeFileNameSafeString(StepManager.i.RemoveRichTxt(name), true);
        SaveToDisk(mapName, false);
    }

    /// <summary>
    /// True while the territory tool is on and either allyTerritoryTool is on with Left Control
    /// held, or allyPaintMode is on.
    /// </summary>
    public bool isAllying => (Camera.main.ScreenPointToRay(Input.mousePosition).origin.y + 2) / 4 < Map.MAX_COORDS ?
        (NationManager.i.territoryTool == true && NationManager.i.allyTerritoryTool == true && Input.GetKey(KeyCode.LeftControl)) || (NationManager.i.territoryTool == true && NationManager.i.allyPaintMode == true) :
        (NationManager.i.territoryTool == true && NationManager.i.allyTerritoryTool == true && Input.GetKey(KeyCode.LeftControl)) || (NationManager.i.territoryTool == true && NationManager.i.allyPaintMode == true);

    /// <summary>
    /// The same rule as isAllying, using warTerritoryTool and warPaintMode.
    /// </summary>
    public bool isAttacking => (Camera.main.ScreenPointToRay(Input.mousePosition).origin.y + 2) / 4 < Map.MAX_COORDS ?
        (NationManager.i.territoryTool == true && NationManager.i.warTerritoryTool == true && Input.GetKey(KeyCode.LeftControl)) || (NationManager.i.territoryTool == true && NationManager.i.warPaintMode == true) :
        (NationManager.i.territoryTool == true && NationManager.i.warTerritoryTool == true && Input.GetKey(KeyCode.LeftControl)) || (NationManager.i.territoryTool == true && NationManager.i.warPaintMode == true);

    #endregion
}
