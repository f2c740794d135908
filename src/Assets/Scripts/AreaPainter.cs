using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.InputSystem;
using UnityEngine.Rendering;
using UnityEngine.UI;
using Settlement = City;

public partial class AreaPainter : MySingleton<AreaPainter>
{
    public PaintType _paintType;
    public PaintType paintType
    {
        get
        {
            return _paintType;
        }
        set
        {
            _paintType = value;

            if (value == PaintType.None)
            {
                MapManager.instance.EnableBordersDisplay();
            }
            else
            {
                MapManager.instance.DisableBordersDisplay();
            }
        }
    }

    public enum PaintType
    {
        None, Nation, City, Terrain, Territory
    }
    public bool ignoreOwnedTiles = false;
    public bool spawnCitiesAsCores = true;
    public int spawnSize;

    [SerializeField]
    public Transform brush;
    public int brushSize;
    public Nation mask;

    public Terrain selectedTerrain;
    public Terrain? terrainMask;
    public bool terrainMaskActive;
    [SerializeField]
    public Transform terrainMaskSprite;
    [SerializeField]
    public Transform terrainColorSprite;

    public System.Action<Terrain> onTerrainRightCLicked;

    public void Start()
    {
        Inputs.instance.overridePRIORITY_LAND_INPUT_SYSTEM = false;
    }

    public void OnDisable()
    {
        if (!GameplayController.instance.pause)
        {
            GameplayController.instance.PauseGame();
        }
        BottomCanvas.instance.displayOptionsBox.SetActive(false);
    }

    // For continious, alt-less painting.
    public bool usingBucket;
    public bool bucketOnCrossing;
    public bool bucketInProgress;
    [SerializeField]
    public GameObject loadingScreen;

    public void Update()
    {
        PaintType type = paintType;
        Mouse mouse = Mouse.current;
        Vector2 mousePosition = mouse.position.ReadValue();

        bool isOverCanvas = EventSystem.current.IsPointerOverGameObject();
        bool overadeMode = Inputs.instance.godModeArmed;

        Vector3 worldPosition = MapManager.instance.worldCam.ScreenToWorldPoint(mousePosition);

        LandTile t = MapManager.instance.GetTileAt(worldPosition.Vector2());
        if (t == null || t.area == null)
        {
            return;
        }

        // Preview Logic
        if (!isOverCanvas)
        {
            // Get the world position (not offset)
            brush.position = worldPosition;
            Paint(worldPosition);

            if (type == PaintType.Nation || type == PaintType.City)
            {
                SetMaskNation(t);
                ClearMaskTerrain();
            }
            else if (type == PaintType.Terrain)
            {
                SetMaskTerrain(t);
                ClearMaskNation();
            }
            else
            {
                ClearMaskNation();
                ClearMaskTerrain();
            }
        }

        // Painting logic
        if ((overadeMode || paintType != PaintType.None)) 
        {
            if (Mouse.current.leftButton.wasPressedThisFrame)
            {
                LeftClickOverrideCheck(t);
            }

            if (Mouse.current.rightButton.wasPressedThisFrame && type == PaintType.Terrain && t.nation == null)
            {
                 selectedTerrain = t.terrain;
                 onTerrainRightCLicked?.Invoke(selectedTerrain);
            }

            if (Mouse.current.leftButton.isPressed && type != PaintType.None && !isOverCanvas && (type != PaintType.City || Mouse.current.leftButton.wasPressedThisFrame)) // a city a press
            {
                PerformClick(t);
            }
        }
    }

    // This is called constantly when left mouse is held
    public void PerformClick(LandTile t)
    {
        if (loadingScreen.activeInHierarchy)
        {
            return; // Don't allow clicking again while loading.
        }

        Nation n = GameLogic.instance.selectedNation;
        PaintType currentPaintType = paintType;

        // We don't allow set resources or tiles outside of nations territory
        if (n != null && t.area.nationID != 0 && t.area.nation != n && !Inputs.instance.godModeArmed && (currentPaintType == PaintType.Terrain || currentPaintType == PaintType.Territory))
        {
            return;
        }

        if (currentPaintType == PaintType.Nation || currentPaintType == PaintType.City)
        {
            if (n != null) // We find the distance of closest border to this tile and don't allow the set if its too close.
            {
                if (t.area.nation != n)
                {
                    int closestBorder = int.MaxValue;

                    foreach (var tile in t.area.neighbours)
                    {
                        if (tile.area.nationID != t.area.nationID)
                        {
                            float distance = Vector2.Distance(t.position, tile.position);

                            if (distance < closestBorder)
                            {
                                closestBorder = Mathf.FloorToInt(distance);
                            }
                        }
                    }

                    if (closestBorder < spawnSize || closestBorder == int.MaxValue)
                    {
                        return;
                    }
                }
            }
        }

        // Execute actions
        if ((Inputs.instance.alt && currentPaintType == PaintType.Territory && GameLogic.instance.selectedNation == null && PersistentDataManager.Instance.loadingGame == false) ||
            ((Inputs.instance.inputType == Inputs.InputType.Bucket || Inputs.instance.inputType == Inputs.InputType.LostBall) && !Inputs.instance.alt && currentPaintType == PaintType.Territory && !bucketInProgress))
        {
            bucketInProgress = true;
            StartCoroutine(BucketAsync(t));
        }
        else if ((currentPaintType == PaintType.Nation || currentPaintType == PaintType.Territory) && GameLogic.instance.selectedNation != null && t.nation != GameLogic.instance.selectedNation && !GameLogic.instance.AreAllied(t.nation, GameLogic.instance.selectedNation) && PersistentDataManager.Instance.loadingGame == false &&
              (!LandTile.CheckIsBorder(t, ref t.area.borders) || MapManager.instance.owner.landForm == MapManager.LandForm.Circle || MapManager.instance.owner.landForm == MapManager.LandForm.Hexagon) && t.neighbours.Where(x => x.nation == t.nation).Count() > 1)
        {
            LandArea newArea = LandArea.JoinAreas(new List<LandArea>() { GameLogic.instance.selectedNation.areas.Last(), t.area }, currentPaintType == PaintType.Nation ? true : false); // To prevent vanilla lands breaking, set containsSeaTiles if Nation paintType, this is to prevent vanilla nations acquiring seas in "islands"
            newArea.center = newArea.landTiles.Where(x => x.nation != null).ClosestToWorld(newArea.center);

            // To prevent spawning on Lost Bal nations that have been cut off by snake-like areas
            if (currentPaintType == PaintType.Nation && t.area.nationID == 0 && t.nation.capital == null)
            {
                DoManualSpawn(t);
            }
        }
        else if ((currentPaintType == PaintType.Nation || currentPaintType == PaintType.Territory || currentPaintType == PaintType.City) && t.nation != null && t.nation == GameLogic.instance.selectedNation)
        {
            if (currentPaintType == PaintType.Nation) // This will never be called if Inputs.instance.alt from previous check
            {
                LandArea oldArea = t.nation.areas.Where(x => x.landTiles.Contains(t)).FirstOrDefault();
                if (oldArea != null)
                {
                    LandArea.SplitArea(oldArea, new List<LandTile>() { t });

                    if (!LandTile.CheckIsBorder(t, ref t.area.borders))
                    {
                        // Find a Nation that this tile can merge with
                        List<Nation> qualifiedNations = new List<Nation>();
                        foreach (LandArea a in t.neighbours.Select(x => x.area).ToList())
                        {
                            if (a != t.area && a.nation != null) // free land has no nation to merge with
                            {
                                qualifiedNations.Add(a.nation);
                            }
                        }

                        if (qualifiedNations.Count > 0)
                        {
                            qualifiedNations = qualifiedNations.DistinctBy(x => x.id).ToList();

                            LandArea newArea = LandArea.JoinAreas(new List<LandArea>() { t.nation.areas.Last(), qualifiedNations.Last().areas.Last() });
                            newArea.center = newArea.landTiles.Where(x => x.nation != null).ClosestToWorld(newArea.center);
                        }
                    }

                    GameLogic.instance.RippleFromCapital(t.nation);
                    MapManager.instance.DisplayCurrentCharts();

                    MapLabel.instance.RefreshLabels(GameLogic.instance.selectedNation);
                }
            }
            else if (currentPaintType == PaintType.Territory)
            {
                LandArea oldArea = t.nation.areas.Where(x => x.landTiles.Contains(t)).FirstOrDefault();

                if (oldArea != null)
                {
                    LandArea.SplitArea(oldArea, new List<LandTile>() { t });
                }
            }
            else if (currentPaintType == PaintType.City)
            {
                // Get LandArea of this tile
                LandArea area = t.area;
                SetMaskNation(t);

                if (t.nation.capital == null)
                {
                    Settlement settlement = null;
                    if (spawnCitiesAsCores)
                    {
                        settlement = GameLogic.instance.CreateCityAtTile(t, Vector2.one);
                    }
                    else
                    {
                        settlement = GameLogic.instance.CreateCoreAtTile(t, Vector2.one, false, false);
                    }

                    settlement.GetNation().center = t;
                    SelectedNationChanged(settlement.GetNation());

                    MapLabel.instance.RefreshLabels(settlement.GetNation());
                }
                else
                {
                    // Get all land tiles of a given area that are valid for spawning a new settlement
                    // They should have consisten distance from current cities/cores
                    IEnumerable<LandTile> validTiles = area.landTiles
                        .Where(landTile => landTile.nation != null)
                        .Where(landTile => landTile.HasSufficientDistanceFromSettlements(spawnSize, inNation: true))
                        .Where(landTile => 
                            (!landTile.HasSettlementAt() && spawnCitiesAsCores == false) || 
                            (landTile.HasSettlementAt() && landTile.GetCurrentSettlement().settlementType == Settlement.SettlementType.City && spawnCitiesAsCores == true));

                    Debug.Log("It is " + ((t.HasSettlementAt() && t.GetCurrentSettlement().settlementType == Settlement.SettlementType.City && spawnCitiesAsCores == true) ? "valid tile!":"Not a valid tile") + ", hasSettlementAt is " + t.HasSettlementAt().ToString() + ", currentSettlement type is " + ((t.HasSettlementAt()) ? t.GetCurrentSettlement().type.ToString() : "-"));

                    // Check if this landtile is directly one of the valid tiles.
                    if (validTiles.Contains(t))
                    {
                        // If it is, spawn the city directly
                        if (spawnCitiesAsCores == false)
                        {
                            Settlement settlement = GameLogic.instance.CreateCoreAtTile(t, Vector2.one, false, false);
                            Debug.Log("Ive settled this core at: " + settlement.GetTile().name);
                        }
                        else if (t.GetCurrentSettlement().settlementType == Settlement.SettlementType.Core)
                        {
                            Settlement settlement = GameLogic.instance.CreateCityAtTile(t, Vector2.one);
                            Debug.Log("Ive settled this city at: " + settlement.GetTile().name);
                        }
                        else
                        {
                            Debug.Log("City exists here");
                            Debug.Log((t.HasSettlementAt()) ? t.GetCurrentSettlement().type.ToString() : "-");
                        }
                    }
                    else
                    {
                        // If it is not, get a random valid tile from that array and spawn a city there
                        if (validTiles.Count() > 0)
                        {
                            LandTile randomTile = validTiles.ElementAt(Random.Range(0, validTiles.Count()));

                            Settlement settlement = GameLogic.instance.CreateCityAtTile(randomTile, Vector2.one);
                        }
                        else
                        {
                            Debug.Log("Its not lol");
                            Debug.Log("No valid tiles");
                            Debug.Log(t + ": " + t.HasSettlementAt() + " value leading to this");
                            Debug.Log(validTiles.Count());
                            Debug.Log((t.HasSettlementAt()) ? t.GetCurrentSettlement().type.ToString() : "-");
                            ModalAlertPanel.instance.Show(t.nation.name, "The province is too big to rebel.", true);
                        }
                    }
                }
            }
        }
        else if (currentPaintType == PaintType.Terrain)
        {
            if (selectedTerrain != Terrain.CrossingTile)
            {
                SetNewTerrain(selectedTerrain, Mouse.current.rightButton.isPressed);
            }
            else // For crossing tiles, we allow terrain painting on both water and land, so non-owned crossings arent ever displayed
            {
                t.SetTerrain(selectedTerrain);
            }
        }
        else if (currentPaintType == PaintType.None && Inputs.instance.inputType == Inputs.InputType.Explorer && t.nation == GameLogic.instance.selectedNation)
        {
            if (Mouse.current.leftButton.wasPressedThisFrame)
            {
                ModalAlertPanel.instance.Show(t.area.name, "Province: " + t.area.name + "\n" + "Accumulated Income: " + Currency.instance.SymbolPrefix((t.area.income + (t.area.income == 0f ? t.nation.GetDefaultIncome(t) * WorldTime.instance.incomeReductionYears : 0)).ToString("F2")) + "\n" + "Tool Tip: Accumulated income is typically amplified by changes to core importance or total capital importance of the nation, but as this province lacks a city it is not currently accumulating gold.", false);
            }
        }
    }

    public void Paint(Vector3 worldPosition)
    {
        GameplayController.instance.UnhoverRefresh();

        if (paintType != PaintType.None || GameLogic.instance.selectedNation != null)
        {
            worldPosition.SetZ(2.5f + brush.position.z);
            LandTile tile = MapManager.instance.GetTileAt(worldPosition);

            if (tile == null || tile.nation == null)
            {
                return;
            }

            if (paintType == PaintType.Nation || paintType == PaintType.Territory)
            {
                brush.transform.localScale = new Vector3(brushSize * 2, brushSize * 2, brushSize * 2);
            }

            GameplayController.instance.Hover(tile);
        }
    }

    public void SelectedNationChanged(Nation nation)
    {
        if (nation == null)
        {
            ignoreOwnedTiles = false;
            spawnCitiesAsCores = true;
        }
        else
        {
            ignoreOwnedTiles = nation.rebels;
            spawnCitiesAsCores = nation.rebels;
        }
    }
    public void SetAlt(bool pressed)
    {
        Inputs.instance.wasAlt = pressed;
        Inputs.instance.alt = pressed;
    }

    public void IncrementActionAchievement()
    {
        Events.instance.achievementData.IncrementAchievement("level_up_actions", 1);
    }
    public void SetMaskNation(LandTile t)
    {
        if (mask != t.nation)
        {
            mask = t.nation;
            if (mask == null) return; // free land belongs to no nation here: no mask to draw

            List<LandTile> tiles = t.area.landTiles;

            List<LandTile> landTiles = new List<LandTile>();
            List<LandTile> waterTiles = new List<LandTile>();

            foreach (LandTile tile in tiles)
            {
                if (tile.nation != null)
                {
                    landTiles.Add(tile);
                }

                if (tile.sea != null)
                {
                    waterTiles.Add(tile);
                }
            }

            // Scan for overlap of outter (A-B) while keeping everything else on yellow and get only overlap of on-screen tiles
            List<LandTile> uniqueTiles = t.nation.territory.Except(t.nation.provinces).Union(t.nation.provinces.Except(t.nation.territory)).Where(x => x.isOnScreen == true).ToList();

            StartCoroutine(MapManager.instance.nationsMask.DrawMask(landTiles, waterTiles, uniqueTiles));
        }
    }
    public void ClearMaskNation()
    {
        mask = null;
    }

    public void SetNewTerrain(Terrain terrain, bool rightClicked = false)
    {
        // Set Tile Terrain
        foreach (LandTile tile in MapManager.instance.cursorBrush.tilesUnderBrush)
        {
            if (tile.nation == GameLogic.instance.selectedNation)
            {
                foreach (Settlement city in tile.currentSettlements)
                {
                    if (city.settlementType == Settlement.SettlementType.City)
                    {
                        city.trainTime = 0;
                    }
                }
            }

            tile.SetTerrain(terrain, Map.LandType.Terra);
        }
        if (Map.InMapEditor)
        {
            MapManager.instance.UpdateNationsBorders();
            MapManager.instance.UpdateBorderSystem(Map.UpdatePriority.Terrain);
        }

        // Refresh also corners
        MapManager.instance.mapRenderer.RefreshTerrain();

        TerrainEditor.Inst.UpdateMapTexture();
    }
    public void SetMaskTerrain(LandTile t)
    {
        if (terrainMask != t.terrain)
        {
            if ((terrainMask == null && t.terrain != Terrain.Empty) || (terrainMask != null && ((terrainMask == Terrain.Empty && t.terrain != Terrain.Empty) || (terrainMask != Terrain.Empty && t.terrain == Terrain.Empty) || (terrainMask != Terrain.Empty && t.terrain != Terrain.Empty) && terrainMask != t.terrain))) // Prevents constant material setting on idle & constant material setting when adjacent tiles are both "Terrain.Type.Nothing"
            {
                terrainMask = t.terrain;
                terrainMaskActive = true;

                if (t.terrain != Terrain.Empty)
                {
                    terrainMaskSprite.gameObject.SetActive(true);

                    terrainColorSprite.gameObject.SetActive(true);
                    terrainColorSprite.GetComponent<SpriteRenderer>().material.SetInt("_NationID", t.nation?.id ?? -1); // free land: no nation
                }
                else
                {
                    terrainMaskSprite.gameObject.SetActive(false);
                    terrainColorSprite.gameObject.SetActive(false);
                }
            }
        }
    }
    public void ClearMaskTerrain()
    {
        terrainMask = null;
        terrainMaskActive = false;

        terrainMaskSprite.gameObject.SetActive(false);
        terrainColorSprite.gameObject.SetActive(false);
    }

    public bool IsPainting()
    {
        return IsPaintingTerritory() || IsPaintingTerrain() || IsSpawningNations() || IsSpawningCities();
    }
    public bool IsPaintingTerritory()
    {
        return paintType == PaintType.Territory;
    }
    public bool IsPaintingTerrain()
    {
        return paintType == PaintType.Terrain;
    }
    public bool IsSpawningNations()
    {
        return paintType == PaintType.Nation;
    }
    public bool IsSpawningCities()
    {
        return paintType == PaintType.City;
    }
    public bool IsActive()
    {
        return Inputs.instance.godModeArmed || IsPainting();
    }
    public void DoManualSpawn(LandTile location)
    {
        if (!Inputs.instance.godModeArmed)
        {
            spawnCitiesAsCores = Settings.nationSpawnAsCore;
        }

        GameLogic.instance.CreateCoreAtTile(location, spawnCitiesAsCores ? Vector2.zero : Vector2.one, false, spawnCitiesAsCores == true, true);
    }
    public IEnumerator BucketAsync(LandTile t)
    {
        loadingScreen.SetActive(true);
        yield return null;

        List<LandTile> area = t.area.landTiles;
        Nation n = GameLogic.instance.selectedNation;

        List<LandTile> landTiles = (n?.areas ?? new List<LandArea>()).SelectMany(x => x.landTiles.Where(y => y != null)).ToList();
        List<LandTile> tilesToMerge = new List<LandTile>(); // All tiles associated with other countries and are adjacent to item.nation

        // Set all tiles to area nation
        foreach (LandTile tile in area)
        {
            yield return null;
            tile.nation = n;

            if (tile.nation != GameLogic.instance.neutralNation && tile.nation != GameLogic.instance.decolonizingNation)
            {
                tile.isContinous = false;
                tile.isMergeable = false;
            }

            MapManager.instance.mapRenderer.SetMapTile(tile);

            if (landTiles.Where(x => tile.neighbours.Contains(x) && x.isMergeable == true && x.nation == tile.nation).Count() == 0)
            {
                tile.isContinous = true;
                tile.isMergeable = true;

                tilesToMerge.Add(tile);
            }
        }

        yield return null;

        if (tilesToMerge.Count > 0)
        {
            LandArea.JoinAreas(tilesToMerge); // There could be more than one outer LandArea, so join respective tiles to merge
            LandArea.JoinAreas(t.neighbours.Where(x => x.area.nation != n).ToList()); // Join all adjacent LandAreas that are not from selected nation
        }

        yield return null;

        MapManager.instance.waterMaterial.SetTexture("_NoiseTex", MapManager.instance.waterNoiseTexture[Random.Range(0, MapManager.instance.waterNoiseTexture.Length)]);

        Event _event = Events.instance.events.Where(x => x.id == 11).FirstOrDefault();
        if (_event != null)
        {
            _event.OnEffectMessage();
        }

        MapManager.instance.DisplayCurrentCharts();
        bucketInProgress = false;

        yield return null;
        loadingScreen.SetActive(false);
    }

    public bool AllowTerritoryPainting(LandTile t)
    {
        return paintType == PaintType.Territory && GameLogic.instance.selectedNation != null && t != null && t.nation == GameLogic.instance.selectedNation && t.nation.provinces.Count > 1; // Don't allow splitting if it leaves the province empty.
    }

    public void SelectPaintTool(PaintType paintType, float brushSize = 0f)
    {
        if (GameLogic.instance)
        {
            GameLogic.instance.UnSelectNation();
        }

        this.paintType = paintType;

        UpdateBrushMesh(Mathf.Max(1, Mathf.FloorToInt(brushSize)));
    }

    public void UpdateBrushMesh(int size)
    {
        brushSize = size;
        MapManager.instance.cursorBrush.brushSize = size;

        if (brush == null)
        {
            brush = MapManager.instance.cursor.transform;
        }

        if (brush == null)
        {
            Debug.LogError("Brush is NULL!");
            return;
        }

        // Search for a child named "border"
        Transform border = brush.transform.Find("border");
        if (border == null)
        {
            Debug.LogError("Border hierarchy is NULL within brush!");
            return;
        }

        float size2 = (float)size * 2 + 4;

        for (int i = 0; i < border.childCount; i++)
        {
            Transform edge = border.GetChild(i);
            edge.transform.localScale = new Vector3(size2, 1, size2);
        }
    }
}
