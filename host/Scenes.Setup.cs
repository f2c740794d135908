// The setup screen of the game scene (SetupUI): the nation and city views, the scenario tools and the random
// simulation, their buttons wired as the scene wires them, the player's setup tools, and the dialogs and flag window
// the screen opens. The views start closed.
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
    /// <summary>
    /// The setup screen builds its own dialogs and flag window on its own canvas before the SetupUI
    /// is made, so they exist once the UI's buttons are wired.
    /// </summary>
    static void SetupScreen()
    {
        new GameObject("Setup Tools", typeof(TempManager), typeof(PlayerSetup));
        var canvas = new GameObject("Setup Canvas", typeof(Canvas));
        Dialogs(canvas);
        FlagWindow(canvas);

        var ui = Child<SetupUI>(canvas, "Setup UI");
        GameObject go = ui.gameObject;
        // Each array element is an assignment, so every view is stored in its field on the SetupUI
        // and also collected for the loop.
        foreach (GameObject view in new[] { ui._nationView = new GameObject("Nation View"), ui.cityView = new GameObject("City View"),
            ui._scenarioView = new GameObject("Scenario View"), ui._randomSimulationView = new GameObject("Random Simulation View"),
            ui.colorPickerLine = new GameObject("Color Picker Line"), ui.allianceBox = new GameObject("Alliance Box"), ui.puppetView = new GameObject("Puppets") })
        {
            // Each view is parented under the SetupUI's object with its local values kept, and is
            // then deactivated.
            view.transform.SetParent(go.transform, false);
            view.SetActive(false);
        }
        // Links wake with their view, once the scene has filled them.
        ui.rightfulOwnerLink = Child<NationLink>(ui.cityView, "Rightful Owner");
        ui.puppetMaster = FlagLink(ui.puppetView, "Liege");
        // The colour picker is made under the SetupUI's object and hidden. The Recolor toggle's
        // listener is what handles it.
        ui._colorPicker = Picker(go);
        ui._colorPicker.gameObject.SetActive(false);

        // The nation view.
        ui._renameButton = Pressing(go, "Rename", ui.RenameNation);
        ui.flagButton = Pressing(go, "Flag", ui.OpenFlagPainter);
        ui._deleteButton = Pressing(go, "Delete", ui.DeleteNation);
        (ui.recolorToggle = Child<Toggle>(go, "Recolor")).onValueChanged.AddListener(ui.ToggleColorPicker);
        (ui._goldInput = Child<TMPro.TMP_InputField>(go, "Gold")).onEndEdit.AddListener(ui.GoldInputSubmit);
        (ui.createJoinAllianceToggle = Child<Toggle>(go, "Alliance")).onValueChanged.AddListener(ui.ShowAllianceBox);
        // The alliance buttons are children of the alliance box, and the liege and puppet buttons
        // are children of the puppet view, so each set is inactive along with its parent.
        ui.renameAllianceButton = Pressing(ui.allianceBox, "Rename Alliance", ui.RenameAlliance);
        ui.leaveAllianceButton = Pressing(ui.allianceBox, "Leave Alliance", ui.LeaveAlliance);
        ui.disbandAllianceButton = Pressing(ui.allianceBox, "Disband Alliance", ui.DisbandAlliance);
        ui.removeLiegeButton = Pressing(ui.puppetView, "Remove Liege", ui.RemoveLiege);
        ui.clearPuppetsButton = Pressing(ui.puppetView, "Clear Puppets", ui.ClearPuppets);
        ui.warsContainer = Child<RectTransform>(go, "Wars");
        // The desktop and mobile prefab fields both point to the one war row that WarRow builds.
        ui.warsPrefab = ui.warsPrefabMobile = WarRow();

        // The scenario tools and the random simulation.
        ui._saveScenarioButton = Pressing(go, "Save Scenario", ui.TrySaveScenario);
        ui._saveMapButton = Pressing(go, "Save Map", ui.TrySaveMap);
        ui._playScenarioButton = Pressing(go, "Play Scenario", ui.PlayScenario);
        ui._fillEmptyFlags = Pressing(go, "Fill Empty Flags", ui.FillEmptyFlags);
        ui._coreAllButton = Pressing(go, "Core All", ui.CoreAllCities);
        ui._cityAllButton = Pressing(go, "Uncore All", ui.UncoreAllCities);
        ui.autosaveButton = Pressing(go, "Autosave", ui.ToggleAutoSave);
        (ui._territoryBrushSize = Child<Slider>(go, "Territory Brush")).onValueChanged.AddListener(ui.TerritorySizeChanged);
        (ui._terrainBrushSize = Child<Slider>(go, "Terrain Brush")).onValueChanged.AddListener(ui.TerrainSizeChanged);
        (ui.bucketTool = Child<Toggle>(go, "Bucket")).onValueChanged.AddListener(ui.BucketToolSwitched);
        (ui._spawnToggle = Child<Toggle>(go, "Spawn Nations")).onValueChanged.AddListener(on => { ActiveScenarioInitializer.i.spawnNations = on; ui.ToolSwitched(); });
        (ui._territoryToggle = Child<Toggle>(go, "Territory")).onValueChanged.AddListener(on => { NationManager.i.territoryTool = on; ui.ToolSwitched(); });
        (ui._spawnCitiesToggle = Child<Toggle>(go, "Spawn Cities")).onValueChanged.AddListener(on => { ActiveScenarioInitializer.i.spawnCities = on; ui.ToolSwitched(); });
        (ui._terrainToggle = Child<Toggle>(go, "Terrain")).onValueChanged.AddListener(on => { EditTerrainTool.Instance.editTerrainTool = on; ui.ToolSwitched(); });
        // The random setup is started by its own button, apart from the scenario tools above.
        ui._playRandomButton = Pressing(go, "Play Random", ui.BeginRandomSetup);

    }

    /// <summary>A war row: the two sides' names, allies and add-ally toggles, and the peace button.</summary>
    static GameObject WarRow()
    {
        // The row is built through Prefab, so it sits under the shared inactive root that Prefab
        // creates on its first call.
        var row = Prefab("War Row").AddComponent<SetupWar>();
        row.nation1tooltip = Child<TooltipTrigger>(row.gameObject, "Side 1");
        row.nation2tooltip = Child<TooltipTrigger>(row.gameObject, "Side 2");
        row.deleteButton = Pressing(row.gameObject, "Peace", row.OnDeletePressed);
        // The row's GameObject is returned, not its SetupWar component, because the prefab fields
        // hold GameObjects.
        return row.gameObject;
    }
}
