using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class GodModePanel : MySingleton<GodModePanel>{
    [Header("View")]
    [SerializeField] public GameObject _viewObject;
    
    [Header("World AI Settings")]
    [SerializeField] public Toggle _wai_loopingMap;
    [SerializeField] public Toggle _wai_startWars;
    [SerializeField] public Toggle _wai_alwaysAnnex;
    
    [SerializeField] public Toggle _wai_joinAlliances;
    [SerializeField] public Toggle _wai_createAlliances;
    [SerializeField] public Toggle _wai_leaveAlliances;
    [SerializeField] public Slider _wai_allianceSize;
    
    [SerializeField] public Toggle _wai_revolts;
    [SerializeField] public Toggle _wai_revoltNewNations;
    [SerializeField] public Toggle _wai_coresFromRevolts;
    [SerializeField] public TMP_Dropdown _wai_revoltGeneration;
    
    [SerializeField] public Toggle _wai_createPuppets;
    [SerializeField] public Toggle _wai_puppetIntegration;
    [SerializeField] public Toggle _wai_puppetRevolts;
    
    [SerializeField] public Toggle _wai_maximumGold;
    [SerializeField] public Toggle _wai_corePurchases;
    [SerializeField] public Toggle _wai_donations;
    [SerializeField] public Toggle _wai_unions;
    [SerializeField] public Toggle _wai_allowRazing;
    [SerializeField] public TMP_Dropdown _wai_combatEfficiency;
    
    [Header("Tools")]
    [SerializeField] public Toggle _t_spawnNations;
    [SerializeField] public Toggle _t_editTerritory;
    [SerializeField] public Toggle _t_spawnCities;
    [SerializeField] public Toggle _t_editTerrain;
    [SerializeField] public Slider _spawnSize;
    [SerializeField] public Slider _t_territorySlider;
    [SerializeField] public TextMeshProUGUI _t_territorySelectedNation;
    [SerializeField] public GameObject _maskObject_PC;
    [SerializeField] public TooltipTrigger maskTooltip;
    [SerializeField] public Image _maskNationBackground_PC;
    [SerializeField] public TextMeshProUGUI _maskNation_PC;
    
    [SerializeField] public GameObject _maskObject_Mobile;
    [SerializeField] public Toggle bucketTool;
    [SerializeField] public Image _maskNationBackground_Mobile;
    [SerializeField] public TextMeshProUGUI _maskNation_Mobile;
    [SerializeField] public Toggle _maskToggle_Mobile;
    [SerializeField] public Button _maskClearButton_Mobile;
    [SerializeField] public Toggle ignoreOwnedTiles;
    
    [SerializeField] public Toggle _t_coreToggle;
    
    [SerializeField] public Slider _t_terrainSlider;
    [SerializeField] public Image terrainMaskImage;
    [SerializeField] public TooltipTrigger terrainMaskTooltip;

    public void Start() {
        SetupWorldAISettings();
        SetupTools();
    }

    public void Update() {
        if (Input.GetMouseButton(0)) { // draw tool on
            if (MapController.Instance.tilemap_width <= MapController.Instance.blankSpaceScale.x) {
                return;
            }
            
            UpdateTools();
        }
        
        // scroll to change
        float scroll = -Input.GetAxis("Mouse ScrollWheel");
        if (scroll != 0) { 
            float change = (3000 - DrawTools.instance.transformOffset) * .00005f;
            DrawTools.instance.transformOffset -= change * DrawTools.instance.transformOffset * scroll;
            if (DrawTools.instance.transformOffset > 3000) { DrawTools.instance.transformOffset = 3000;  }
            if (DrawTools.instance.transformOffset < 1) { DrawTools.instance.transformOffset = 1;  }
        }
    }

    public void SetActive(bool state) {

        _viewObject.SetActive(state);
        
        if (state) {
            if (_t_territorySelectedNation.text == "None") {
                Permissions.Instance.SetMaskNation(NationController.Instance.nations[_t_territorySelectedNation.text], true, false);
                _t_territorySelectedNation.text = LocalisationSystem.GetLocalisedValue(LocalisationSystem.Instance.interfaceStrings, "None");
                _maskNation_PC.text = _t_territorySelectedNation.text;
                _maskNation_Mobile.text = _t_territorySelectedNation.text;
            }
            _maskObject_PC.SetActive(DrawTools.instance.isDesktop);
            _maskObject_Mobile.SetActive(!DrawTools.instance.isDesktop);
            TurnOffAllTools();
            MapController.Instance._useRealNations = false;
            MapController.Instance.EnableTerritoryBorder(true);
        } else {
            maskTooltip.content = "None";
            _maskObject_PC.SetActive(false);
            _maskObject_Mobile.SetActive(false);
            TurnOffAllTools();
            _spawnSize.value = 5;
            _t_territorySlider.value = 15;
            _t_territorySelectedNation.text = LocalisationSystem.GetLocalisedValue(LocalisationSystem.Instance.interfaceStrings, "None");
            _maskNation_PC.text = _t_territorySelectedNation.text;
            _maskNation_Mobile.text = _t_territorySelectedNation.text;
            _t_territorySelectedNation.color = Color.white;
            _maskNationBackground_PC.color = Color.white;
            _maskNationBackground_Mobile.color = Color.white;
            _t_terrainSlider.value = 2;
            DrawTools.instance.isEditing = false;
            StatsPanel.Instance.SetActive(false);
            MapController.Instance.EnableTerritoryBorder(false);
            MapController.Instance._useRealNations = false;
        }
    }

    public void SetupWorldAISettings() {
        _wai_loopingMap.onValueChanged.AddListener((isOn) => { GlobalSettings.settingsData.loopingMap = isOn; } );
        _wai_startWars.onValueChanged.AddListener((isOn) => { GlobalSettings.settingsData.startWars = isOn; });
        _wai_alwaysAnnex.onValueChanged.AddListener((isOn) => { GlobalSettings.settingsData.alwaysAnnex = isOn; });
        
        _wai_joinAlliances.onValueChanged.AddListener((isOn) => { GlobalSettings.settingsData.joinAlliances = isOn; });
        _wai_createAlliances.onValueChanged.AddListener((isOn) => { GlobalSettings.settingsData.createAlliances = isOn; });
        _wai_leaveAlliances.onValueChanged.AddListener((isOn) => { GlobalSettings.settingsData.leaveAlliances = isOn; });
        _wai_allianceSize.onValueChanged.AddListener((value) => { GlobalSettings.settingsData.allianceSize = (int)value; });
        
        _wai_revolts.onValueChanged.AddListener((isOn) => { GlobalSettings.settingsData.revolts = isOn; });
        _wai_revoltNewNations.onValueChanged.AddListener((isOn) => { GlobalSettings.settingsData.revoltNewNations = isOn; });
        _wai_coresFromRevolts.onValueChanged.AddListener((isOn) => { GlobalSettings.settingsData.coresFromRevolts = isOn; });
        _wai_revoltGeneration.onValueChanged.AddListener((valueIndex) => { GlobalSettings.settingsData.revoltGeneration = valueIndex; });
        
        _wai_createPuppets.onValueChanged.AddListener((isOn) => { GlobalSettings.settingsData.createPuppets = isOn; });
        _wai_puppetIntegration.onValueChanged.AddListener((isOn) => { GlobalSettings.settingsData.puppetIntegration = isOn; });
        _wai_puppetRevolts.onValueChanged.AddListener((isOn) => { GlobalSettings.settingsData.puppetRevolts = isOn; });
        
        _wai_maximumGold.onValueChanged.AddListener((isOn) => { GlobalSettings.settingsData.maximumGold = isOn; });
        _wai_corePurchases.onValueChanged.AddListener((isOn) => { GlobalSettings.settingsData.corePurchases = isOn; });
        _wai_donations.onValueChanged.AddListener((isOn) => { GlobalSettings.settingsData.donations = isOn; });
        _wai_unions.onValueChanged.AddListener((isOn) => { GlobalSettings.settingsData.unions = isOn; });
        _wai_allowRazing.onValueChanged.AddListener((isOn) => { GlobalSettings.settingsData.allowRazing = isOn; });
        _wai_combatEfficiency.onValueChanged.AddListener((valueIndex) => { GlobalSettings.settingsData.combatEfficiency = valueIndex; });
    }

    public void SetupTools() {
        _t_spawnNations.GetComponent<Toggle>().onValueChanged.AddListener(  (isOn) => ToolSwitch(isOn) );
        _t_editTerritory.GetComponent<Toggle>().onValueChanged.AddListener( (isOn) => ToolSwitch(isOn) );
        _t_spawnCities.GetComponent<Toggle>().onValueChanged.AddListener(   (isOn) => ToolSwitch(isOn) );
        _t_editTerrain.GetComponent<Toggle>().onValueChanged.AddListener(   (isOn) => ToolSwitch(isOn) );

        _spawnSize.onValueChanged.AddListener( (value) => TerrainSizeChanged(value) );
        _t_territorySlider.onValueChanged.AddListener( (value) => TerritorySizeChanged(value) );
        
        _maskToggle_Mobile.onValueChanged.AddListener( (isOn) => DrawTools.instance.isEditing = isOn );
        _maskClearButton_Mobile.onClick.AddListener(
            () => MapController.Instance.ClearMap(int.Parse(Permissions.Instance._maskedNation.Code)));
        
        ignoreOwnedTiles.onValueChanged.AddListener( (isOn) => DrawTools.instance.ignoreOwnedTiles = isOn );
        
        _t_coreToggle.onValueChanged.AddListener( (state) => MapController.Instance.ShowOverlayColor(state) );
    }

    public void BucketToolSwitched(bool isOn) {

        DrawTools.instance.isUsingBucket = isOn;
		
        _t_spawnNations.SetIsOnWithoutNotify(false);
        _t_editTerritory.SetIsOnWithoutNotify(false);
        _t_spawnCities.SetIsOnWithoutNotify(false);
    }

    public void ToolSwitch(bool isOn) {

        if (isOn) {

            if (_t_editTerritory.GetComponent<Toggle>().isOn && _t_editTerrain.GetComponent<Toggle>().isOn) {
                _t_editTerritory.GetComponent<Toggle>().isOn = false;
            }
            else if (_t_spawnNations.GetComponent<Toggle>().isOn && _t_editTerrain.GetComponent<Toggle>().isOn) {
                _t_editTerrain.GetComponent<Toggle>().isOn = false;
            }
            else if (_t_spawnNations.GetComponent<Toggle>().isOn && _t_editTerritory.GetComponent<Toggle>().isOn) {
                _t_editTerritory.GetComponent<Toggle>().isOn = false;
            }
        }
    }

    public void TurnOffAllTools() {
        
        _t_spawnNations.SetIsOnWithoutNotify(false);
        _t_editTerritory.SetIsOnWithoutNotify(false);
        _t_editTerrain.SetIsOnWithoutNotify(false);
    }

    public bool IsActive() {

        return _viewObject.activeSelf;
    }
    
    public void TerrainSizeChanged(float size) {
    }
    
    public void TerritorySizeChanged(float size) {
    }
    
    public void UpdateTools() {
        
        if (GodModePanel.Instance._t_spawnCities.isOn == true) {

            if (DrawTools.instance.isDesktop) {
                // Set data for token
                TokenData tokenData = new TokenData(TokenManager.Instance.draggedToken);
                // Add token for placing
                TokenController.Instance.AddToken(tokenData);
                // Clear handled token
                TokenManager.Instance.draggedToken = null;
            }
            else {
                NationManager.Instance.CreateCityPanel(
                    new CityData(
                        UnityEngine.Random.Range(100000, 999999).ToString(),
                        MapController.Instance.currentTilePos.ToString(),
                        "Melbourne",
                        "02",
                        "30",
                        UnityEngine.Random.Range(int.MinValue, int.MaxValue),
                        1
                    ),
                    "*",
                    MapController.Instance.mouseToTile,
                    Color.white
                );
            }
        }
    }
}
