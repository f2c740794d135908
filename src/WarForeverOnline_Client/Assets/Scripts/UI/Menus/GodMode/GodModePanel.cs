/*
 * Wires the god mode panel's controls to the game. World AI toggles, sliders and dropdowns write
 * straight into static Settings fields, while the tool toggles pick the AreaPainter paint tool
 * through ToolSwitch. Start registers every listener once. SetActive shows or hides the panel and
 * arms Inputs, and on closing it resets the tool controls to their defaults. ShowWorldAISettings
 * copies Settings back onto the controls, mostly without notification so the listeners stay quiet.
 * Each frame, Update runs the city spawn tool while the left button is held and turns the mouse
 * wheel into AreaPainter.transformOffset.
 */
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
            // Tools stay idle while the tilemap is no wider than the blank space scale, though the
            // scroll code below still runs.
            if (Map.instance.tilemap_width <= Map.instance.blankSpaceScale.x) {
                return;
            }
            
            UpdateTools();
        }
        
        // scroll to change
        float scroll = -Input.GetAxis("Mouse ScrollWheel");
        // The wheel scales the offset by a factor that shrinks toward 3000. The axis is negated,
        // so wheel up (axis 0.1) at offset 1000 gives change 2000 × 0.00005 = 0.1, and the offset
        // becomes 1000 − 0.1 × 1000 × −0.1 = 1010. At 3000 the change is 0, and the two checks
        // keep the offset within 1..3000.
        if (scroll != 0) { 
            float change = (3000 - AreaPainter.instance.transformOffset) * .00005f;
            AreaPainter.instance.transformOffset -= change * AreaPainter.instance.transformOffset * scroll;
            if (AreaPainter.instance.transformOffset > 3000) { AreaPainter.instance.transformOffset = 3000;  }
            if (AreaPainter.instance.transformOffset < 1) { AreaPainter.instance.transformOffset = 1;  }
        }
    }

    public void SetActive(bool state) {

        _viewObject.SetActive(state);
        Inputs.instance.godModeArmed = state;
        
        if (state) {
            // This looks up a nation literally named None, and Find gives null when there is none.
            // The text is then replaced by the localised None and copied to both mask labels.
            if (_t_territorySelectedNation.text == "None") {
                AreaPainter.instance.mask = Events.allNations.Find(n => n.name == _t_territorySelectedNation.text);
                _t_territorySelectedNation.text = LocalisationSystem.GetLocalisedValue(LocalisationSystem.Instance.interfaceStrings, "None");
                _maskNation_PC.text = _t_territorySelectedNation.text;
                _maskNation_Mobile.text = _t_territorySelectedNation.text;
            }
            // Only the mask block for the current platform is shown.
            _maskObject_PC.SetActive(AreaPainter.instance.isDesktop);
            _maskObject_Mobile.SetActive(!AreaPainter.instance.isDesktop);
            // TurnOffAllTools doesn't notify, so the painter keeps its tool on opening.
            // ShowWorldAISettings then syncs the AI controls from Settings.
            TurnOffAllTools();
            ShowWorldAISettings();
            Map.instance._useRealNations = false;
            Map.instance.EnableTerritoryBorder(true);
        } else {
            maskTooltip.content = "None";
            _maskObject_PC.SetActive(false);
            _maskObject_Mobile.SetActive(false);
            TurnOffAllTools();
            // Setting slider values fires their listeners only when the value changes.
            // TerrainSizeChanged and TerritorySizeChanged have empty bodies, so just the slider
            // display moves.
            _spawnSize.value = 5;
            _t_territorySlider.value = 15;
            _t_territorySelectedNation.text = LocalisationSystem.GetLocalisedValue(LocalisationSystem.Instance.interfaceStrings, "None");
            _maskNation_PC.text = _t_territorySelectedNation.text;
            _maskNation_Mobile.text = _t_territorySelectedNation.text;
            _t_territorySelectedNation.color = Color.white;
            _maskNationBackground_PC.color = Color.white;
            _maskNationBackground_Mobile.color = Color.white;
            _t_terrainSlider.value = 2;
            AreaPainter.instance.isEditing = false;
            // The closing path selects PaintType.None itself because TurnOffAllTools above left
            // the painter untouched.
            AreaPainter.instance.SelectPaintTool(AreaPainter.PaintType.None);
            StatsPanel.Instance.SetActive(false);
            Map.instance.EnableTerritoryBorder(false);
            Map.instance._useRealNations = false;
        }
    }

    public void SetupWorldAISettings() {
        // Each listener writes the control's new value to one static Settings field. Dropdowns
        // store the selected index, and the alliance slider is truncated to int, so 3.7 becomes 3.
        // Calling this twice would register every listener twice.
        _wai_loopingMap.onValueChanged.AddListener((isOn) => { Settings.loopingMap = isOn; } );
        _wai_startWars.onValueChanged.AddListener((isOn) => { Settings.startWars = isOn; });
        _wai_alwaysAnnex.onValueChanged.AddListener((isOn) => { Settings.alwaysAnnex = isOn; });
        
        _wai_joinAlliances.onValueChanged.AddListener((isOn) => { Settings.joinAlliances = isOn; });
        _wai_createAlliances.onValueChanged.AddListener((isOn) => { Settings.createAlliances = isOn; });
        _wai_leaveAlliances.onValueChanged.AddListener((isOn) => { Settings.leaveAlliances = isOn; });
        _wai_allianceSize.onValueChanged.AddListener((value) => { Settings.allianceSize = (int)value; });
        
        _wai_revolts.onValueChanged.AddListener((isOn) => { Settings.revolts = isOn; });
        _wai_revoltNewNations.onValueChanged.AddListener((isOn) => { Settings.revoltNewNations = isOn; });
        _wai_coresFromRevolts.onValueChanged.AddListener((isOn) => { Settings.coresFromRevolts = isOn; });
        _wai_revoltGeneration.onValueChanged.AddListener((valueIndex) => { Settings.revoltGeneration = valueIndex; });
        
        _wai_createPuppets.onValueChanged.AddListener((isOn) => { Settings.createPuppets = isOn; });
        _wai_puppetIntegration.onValueChanged.AddListener((isOn) => { Settings.puppetIntegration = isOn; });
        _wai_puppetRevolts.onValueChanged.AddListener((isOn) => { Settings.puppetRevolts = isOn; });
        
        _wai_maximumGold.onValueChanged.AddListener((isOn) => { Settings.maximumGold = isOn; });
        _wai_corePurchases.onValueChanged.AddListener((isOn) => { Settings.corePurchases = isOn; });
        _wai_donations.onValueChanged.AddListener((isOn) => { Settings.donations = isOn; });
        _wai_unions.onValueChanged.AddListener((isOn) => { Settings.unions = isOn; });
        _wai_allowRazing.onValueChanged.AddListener((isOn) => { Settings.allowRazing = isOn; });
        _wai_combatEfficiency.onValueChanged.AddListener((valueIndex) => { Settings.combatEfficiency = valueIndex; });
    }

    /// <summary>The world AI controls show the Settings they change.</summary>
    public void ShowWorldAISettings() {
        _wai_loopingMap.SetIsOnWithoutNotify(Settings.loopingMap);
        _wai_startWars.SetIsOnWithoutNotify(Settings.startWars);
        _wai_alwaysAnnex.SetIsOnWithoutNotify(Settings.alwaysAnnex);

        _wai_joinAlliances.SetIsOnWithoutNotify(Settings.joinAlliances);
        _wai_createAlliances.SetIsOnWithoutNotify(Settings.createAlliances);
        _wai_leaveAlliances.SetIsOnWithoutNotify(Settings.leaveAlliances);
        // Unlike the other lines, this assignment notifies. Its listener writes the slider's value
        // back to Settings.allianceSize, which differs only if the slider clamped an out-of-range
        // value.
        _wai_allianceSize.value = Settings.allianceSize;

        _wai_revolts.SetIsOnWithoutNotify(Settings.revolts);
        _wai_revoltNewNations.SetIsOnWithoutNotify(Settings.revoltNewNations);
        _wai_coresFromRevolts.SetIsOnWithoutNotify(Settings.coresFromRevolts);
        _wai_revoltGeneration.SetValueWithoutNotify(Settings.revoltGeneration);

        _wai_createPuppets.SetIsOnWithoutNotify(Settings.createPuppets);
        _wai_puppetIntegration.SetIsOnWithoutNotify(Settings.puppetIntegration);
        _wai_puppetRevolts.SetIsOnWithoutNotify(Settings.puppetRevolts);

        _wai_maximumGold.SetIsOnWithoutNotify(Settings.maximumGold);
        _wai_corePurchases.SetIsOnWithoutNotify(Settings.corePurchases);
        _wai_donations.SetIsOnWithoutNotify(Settings.donations);
        _wai_unions.SetIsOnWithoutNotify(Settings.unions);
        _wai_allowRazing.SetIsOnWithoutNotify(Settings.allowRazing);
        _wai_combatEfficiency.SetValueWithoutNotify(Settings.combatEfficiency);
    }

    public void SetupTools() {
        // GetComponent<Toggle>() returns a Toggle on the same GameObject. All four tools share
        // ToolSwitch, which reads every toggle rather than only the one that changed.
        _t_spawnNations.GetComponent<Toggle>().onValueChanged.AddListener(  (isOn) => ToolSwitch(isOn) );
        _t_editTerritory.GetComponent<Toggle>().onValueChanged.AddListener( (isOn) => ToolSwitch(isOn) );
        _t_spawnCities.GetComponent<Toggle>().onValueChanged.AddListener(   (isOn) => ToolSwitch(isOn) );
        _t_editTerrain.GetComponent<Toggle>().onValueChanged.AddListener(   (isOn) => ToolSwitch(isOn) );

        _spawnSize.onValueChanged.AddListener( (value) => TerrainSizeChanged(value) );
        _t_territorySlider.onValueChanged.AddListener( (value) => TerritorySizeChanged(value) );
        
        _maskToggle_Mobile.onValueChanged.AddListener( (isOn) => AreaPainter.instance.isEditing = isOn );
        // The mask id is read when the button is clicked, so the button clears the nation selected
        // at that moment.
        _maskClearButton_Mobile.onClick.AddListener(
            () => Map.instance.ClearMap(AreaPainter.instance.mask.id));
        
        ignoreOwnedTiles.onValueChanged.AddListener( (isOn) => AreaPainter.instance.ignoreOwnedTiles = isOn );
        
        _t_coreToggle.onValueChanged.AddListener( (state) => Map.instance.ShowOverlayColor(state) );
    }

    /// <summary>
    /// Entering or leaving bucket mode clears the spawn nations, edit territory and spawn cities
    /// toggles without notifying. As a result ToolSwitch does not run, and edit terrain keeps its
    /// state.
    /// </summary>
    public void BucketToolSwitched(bool isOn) {

        AreaPainter.instance.usingBucket = isOn;
        Inputs.instance.inputType = isOn ? Inputs.InputType.Bucket : Inputs.InputType.Explorer;
		
        _t_spawnNations.SetIsOnWithoutNotify(false);
        _t_editTerritory.SetIsOnWithoutNotify(false);
        _t_spawnCities.SetIsOnWithoutNotify(false);
    }

    public void ToolSwitch(bool isOn) {

        // Only a toggle turning on checks for clashes, and the checks don't know which toggle was
        // clicked. With edit terrain on, turning on edit territory switches territory straight
        // back off, while turning on spawn nations switches terrain off. Setting isOn here
        // notifies, so ToolSwitch(false) runs nested and selects a tool before this call selects
        // it again.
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

        // The painter takes the tool the toggles now show.
        AreaPainter.instance.SelectPaintTool(AreaPainter.ToolFor(_t_spawnNations.isOn, _t_editTerritory.isOn, _t_spawnCities.isOn, _t_editTerrain.isOn), _t_territorySlider.value);
    }

    public void TurnOffAllTools() {
        
        // No listener runs here, so AreaPainter keeps its tool. Callers that need the painter
        // cleared must select its tool themselves.
        _t_spawnNations.SetIsOnWithoutNotify(false);
        _t_editTerritory.SetIsOnWithoutNotify(false);
        _t_spawnCities.SetIsOnWithoutNotify(false);
        _t_editTerrain.SetIsOnWithoutNotify(false);
    }

    public bool IsActive() {

        // activeSelf ignores whether parents are active, so this is true even when an inactive
        // parent hides the panel.
        return _viewObject.activeSelf;
    }
    
    public void TerrainSizeChanged(float size) {
    }
    
    public void TerritorySizeChanged(float size) {
    }
    
    public void UpdateTools() {
        
        // Update calls this on every frame the left button is held. On desktop a city is attempted
        // at the hovered tile on each such frame, but only where the tile has an owner and passes
        // the settlement distance check with AreaPainter.spawnSize.
        if (GodModePanel.Instance._t_spawnCities.isOn == true) {

            if (AreaPainter.instance.isDesktop) {
                // Set data for token
                LandTile tokenData = Map.instance.mouseToTile;
                // Add token for placing
                if (tokenData?.owner != null && tokenData.HasSufficientDistanceFromSettlements(AreaPainter.instance.spawnSize, true)) GameLogic.instance.CreateCityAtTile(tokenData, Vector2.one);
                // Clear handled token
                tokenData = null;
            }
            else if (Input.GetMouseButtonDown(0)) { // a city panel a touch, not one a frame
                // Random.Range with int arguments excludes the maximum. The first id string is
                // therefore six digits from 100000 to 999998, and the int argument never equals
                // int.MaxValue.
                NationManager.Instance.CreateCityPanel(
                    new City(
                        UnityEngine.Random.Range(100000, 999999).ToString(),
                        Map.instance.currentTilePos.ToString(),
                        "Melbourne",
                        "02",
                        "30",
                        UnityEngine.Random.Range(int.MinValue, int.MaxValue),
                        1
                    ),
                    "*",
                    Map.instance.mouseToTile,
                    Color.white
                );
            }
        }
    }
}
