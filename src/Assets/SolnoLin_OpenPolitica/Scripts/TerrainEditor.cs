/*
 * Map editor that paints terrain. The static grid holds one Terrain per cell, and drawTexture
 * mirrors it at one pixel per cell on the map mesh. Toggles choose the terrain (UseColor), the
 * tool (brush or bucket) and the colour scheme. Paint and Bucket then write the grid and the
 * texture together. Before any cell changes, its old terrain goes into the last dictionary of
 * undoSections, and the land count at that moment goes into undoLandCounts. Start, every mouse
 * press and every bucket fill open a new step. Undo restores the newest non-empty step. SaveMap
 * flattens the grid into GameData with a rendered picture.
 */
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class TerrainEditor : MySingleton<TerrainEditor>
{
    /// <summary>
    /// The grid is static so Map can read it directly; Map uses its MAX_POS to size meshes, borders
    /// and textures. It is null until a map is created or edited, which GetLandCount and Update
    /// check.
    /// </summary>
    public static SimpleGrid<Terrain> grid;
    public static Vector3 mapCenter;
    [SerializeField] public GameObject map;
    [SerializeField] public GameObject mapBorber;
    [HideInInspector] public Texture2D drawTexture;

    /// <summary>
    /// Update acts once for each time this is set, clearing it before the highlight pass.
    /// </summary>
    public static bool updateNeeded;
    [Header("Paint")]
    public Toggle landTgl;
    public Toggle forestTgl;
    public Toggle hillsTgl;
    public Toggle grasslandTgl;
    public Toggle desertTgl;
    public Toggle tundraTgl;
    public Toggle mountainsTgl;
    public Toggle crossingTgl;
    public Toggle waterTgl;
    public Toggle beautifulColorsTgl;
    [Space]
    public Toggle moveCameraTgl;
    public Toggle brushTgl;
    public Toggle bucketTgl;
    public Button undoButton;
    public Toggle smartBrushToggle;
    public Slider brushSlider;
    public Transform brush;

    public Terrain chosenTerrain;
    public int brushSize = 1;
    public Color[] colorMap;
    public int LandCount;

    /// <summary>
    /// One dictionary per undo step, mapping a cell to the terrain it had before its first change
    /// in that step. TryAdd and ContainsKey keep the earliest value, so an undo returns the cell to
    /// where the step began.
    /// </summary>
    public List<Dictionary<Vector2Int, Terrain>> undoSections;
    /// <summary>
    /// Parallel to undoSections: the land count at the moment each step was opened. Undo reads the
    /// second-to-last entry.
    /// </summary>
    public List<int> undoLandCounts;

    public void Start()
    {
        // Both lists must exist before NewUndoStep, which appends to each. The first step gives
        // Undo a baseline count.
        undoLandCounts = new List<int>();
        undoSections = new List<Dictionary<Vector2Int, Terrain>>();
        NewUndoStep();

        forestTgl.onValueChanged.AddListener((isOn) => UseColor(isOn, Terrain.Forest));
        hillsTgl.onValueChanged.AddListener((isOn) => UseColor(isOn, Terrain.Hills));
        grasslandTgl.onValueChanged.AddListener((isOn) => UseColor(isOn, Terrain.Grassland));
        desertTgl.onValueChanged.AddListener((isOn) => UseColor(isOn, Terrain.Desert));
        tundraTgl.onValueChanged.AddListener((isOn) => UseColor(isOn, Terrain.Tundra));
        mountainsTgl.onValueChanged.AddListener((isOn) => UseColor(isOn, Terrain.Mountains));
        crossingTgl.onValueChanged.AddListener((isOn) => UseColor(isOn, Terrain.CrossingTile));
        waterTgl.onValueChanged.AddListener((isOn) => UseColor(isOn, Terrain.Water));
        beautifulColorsTgl.onValueChanged.AddListener((isOn) => UpdateBeautifulColors(isOn));

        brushTgl.onValueChanged.AddListener((isOn) => UseBrush(isOn));
        bucketTgl.onValueChanged.AddListener((isOn) => UseBucket(isOn));
        undoButton.onClick.AddListener(() => Undo());
        brushSlider.onValueChanged.AddListener((size) => SetBrushSize(size));

        // The Land toggle selects Terrain.Empty, the erasing terrain. Bucket treats Empty as
        // removing land.
        landTgl.onValueChanged.AddListener((isOn) => UseColor(isOn, Terrain.Empty));
    }

    /// <summary>
    /// Only the labels change. Colours come from GetTileColor, which reads beautifulColorsTgl at
    /// paint time, so pixels already drawn keep their old scheme.
    /// </summary>
    public void UpdateBeautifulColors(bool isOn)
    {
        landTgl.GetComponentInChildren<TMP_Text>().text = isOn ? "Sea" : "Land";
        forestTgl.GetComponentInChildren<TMP_Text>().text = isOn ? "Beech" : "Forest";
        hillsTgl.GetComponentInChildren<TMP_Text>().text = isOn ? "Hazel" : "Hills";
        grasslandTgl.GetComponentInChildren<TMP_Text>().text = isOn ? "Moss" : "Grassland";
        desertTgl.GetComponentInChildren<TMP_Text>().text = isOn ? "Dry Grass" : "Desert";
        tundraTgl.GetComponentInChildren<TMP_Text>().text = isOn ? "Ice" : "Tundra";
        mountainsTgl.GetComponentInChildren<TMP_Text>().text = isOn ? "Rock" : "Mountains";
        crossingTgl.GetComponentInChildren<TMP_Text>().text = isOn ? "Neutral" : "Crossing";
        waterTgl.GetComponentInChildren<TMP_Text>().text = isOn ? "Ocean" : "Outside deep ocean";
    }

    public Texture2D GetFinalImage()
    {
        // The Blit rescales drawTexture to the size of Map.Inst.mainTexture. ReadPixels reads from
        // RenderTexture.active, which is why it is set first.
        RenderTexture tex = new RenderTexture(Map.Inst.mainTexture.width, Map.Inst.mainTexture.height, 24);
        Graphics.Blit(drawTexture, tex);

        RenderTexture.active = tex;
        Texture2D mapBackground = new Texture2D(tex.width, tex.height);
        mapBackground.ReadPixels(new Rect(0, 0, tex.width, tex.height), 0, 0);
        mapBackground.Apply();

        return mapBackground;
    }

    public void UseColor(bool isOn, Terrain type)
    {
        // Every label is reset and then the one matching type is bolded. This happens whether the
        // toggle turned on or off; only the steps under isOn depend on the toggle state.
        landTgl.GetComponentInChildren<TMP_Text>().fontStyle = FontStyles.Normal;
        forestTgl.GetComponentInChildren<TMP_Text>().fontStyle = FontStyles.Normal;
        hillsTgl.GetComponentInChildren<TMP_Text>().fontStyle = FontStyles.Normal;
        grasslandTgl.GetComponentInChildren<TMP_Text>().fontStyle = FontStyles.Normal;
        desertTgl.GetComponentInChildren<TMP_Text>().fontStyle = FontStyles.Normal;
        tundraTgl.GetComponentInChildren<TMP_Text>().fontStyle = FontStyles.Normal;
        mountainsTgl.GetComponentInChildren<TMP_Text>().fontStyle = FontStyles.Normal;
        crossingTgl.GetComponentInChildren<TMP_Text>().fontStyle = FontStyles.Normal;
        waterTgl.GetComponentInChildren<TMP_Text>().fontStyle = FontStyles.Normal;

        switch (type)
        {
            case Terrain.Empty:
                landTgl.GetComponentInChildren<TMP_Text>().fontStyle = FontStyles.Bold;
                break;
            case Terrain.Forest:
                forestTgl.GetComponentInChildren<TMP_Text>().fontStyle = FontStyles.Bold;
                break;
            case Terrain.Hills:
                hillsTgl.GetComponentInChildren<TMP_Text>().fontStyle = FontStyles.Bold;
                break;
            case Terrain.Grassland:
                grasslandTgl.GetComponentInChildren<TMP_Text>().fontStyle = FontStyles.Bold;
                break;
            case Terrain.Desert:
                desertTgl.GetComponentInChildren<TMP_Text>().fontStyle = FontStyles.Bold;
                break;
            case Terrain.Tundra:
                tundraTgl.GetComponentInChildren<TMP_Text>().fontStyle = FontStyles.Bold;
                break;
            case Terrain.Mountains:
                mountainsTgl.GetComponentInChildren<TMP_Text>().fontStyle = FontStyles.Bold;
                break;
            case Terrain.CrossingTile:
                crossingTgl.GetComponentInChildren<TMP_Text>().fontStyle = FontStyles.Bold;
                break;
            case Terrain.Water:
                waterTgl.GetComponentInChildren<TMP_Text>().fontStyle = FontStyles.Bold;
                break;
        }

        if (isOn)
        {
            // Choosing a terrain switches both tools off, so a tool has to be picked again.
            UseBrush(false);
            UseBucket(false);
            chosenTerrain = type;

            // Integer division gives the centre cell: MAX_POS 101 gives 50. HighlightRow receives
            // it together with whether the cell holds the chosen terrain.
            Vector3 center = new Vector3((grid.MAX_POS - 1) / 2, 2, (grid.MAX_POS - 1) / 2);
            foreach (var land in grid.grid)
            {
                Terrain currentT = land.Value;
                // Map.grid is indexed with the editor grid's keys. The ?. skips cells that have no
                // LandTile.
                Map.grid[land.Key.x, land.Key.y]?.HighlightRow(currentT == chosenTerrain, center);
            }
            foreach (var land in grid.borderGrid)
            {
                Terrain currentT = land.Value;
                if (currentT == chosenTerrain) Map.grid[land.Key.x, land.Key.y]?.Highlight();
                else Map.grid[land.Key.x, land.Key.y]?.UnHighlight();
            }

            MeshRenderer brushM = brush.GetChild(0).GetComponent<MeshRenderer>();
            // The brush tint follows the player's country terrain, not chosenTerrain. An Empty
            // country gets a 0.25 alpha brush whose top colour equals its base; any other country
            // gets an opaque brush topped with its terrain colour.
            if (OS.Inst.country.Terrain == Terrain.Empty)
            {
                brushM.materials[0].color = brushM.materials[0].color.WithAlpha(0.25f);
                brushM.materials[0].SetColor("_TopColor", brushM.materials[0].color);
            }
            else
            {
                brushM.materials[0].color = brushM.materials[0].color.WithAlpha(1f);
                brushM.materials[0].SetColor("_TopColor", OS.Inst.country.Terrain.GetColor());
            }
        }

    }

    public void EditExistingMap()
    {
        // Rebuilds the editor grid from the live Map.grid. Interior cells take a terrain from the
        // tile's levelOfDevelopment and get a pixel. Cells without a tile become Empty and are not
        // drawn.
        grid = new SimpleGrid<Terrain>(Map.grid.smallestX, Map.grid.smallestX + Map.grid.MAX_POS / 2);
        // Indices 1 to MAX_POS-2 skip the outer ring, which the edge pass below handles.
        for (int i = 1; i < grid.MAX_POS - 1; i++)
        {
            for (int j = 1; j < grid.MAX_POS - 1; j++)
            {
                LandTile t = Map.grid[j, i];
                Terrain terrain;
                if (t == null) terrain = Terrain.Empty;
                else
                {
                    // Codes other than 0 to 4, 6 and 7 become Empty. That includes 5, the code the
                    // edge pass gives to crossings.
                    terrain = t.levelOfDevelopment switch
                    {
                        0 => Terrain.Forest,
                        1 => Terrain.Hills,
                        2 => Terrain.Grassland,
                        3 => Terrain.Desert,
                        4 => Terrain.Mountains,
                        6 => Terrain.Ice,
                        7 => Terrain.Congo,
                        _ => Terrain.Empty
                    };
                    drawTexture.SetPixel(j, i, GetTileColor(terrain));
                }

                grid[j, i] = terrain;
            }
        }
        int size = grid.MAX_POS / 2;
        int sum = grid.MAX_POS;
        float x;
        float z;
        // Four runs of size steps each: bottom, right, left, then up. A step is skipped when its
        // coordinate exceeds MAX_POS in magnitude or when Map.grid has no tile there.
        // IsMapTileTaken adds smallestX to x before that lookup.
        for (int i = 0; i < size * 4; i++)
        {
            //Bottom
            if (i < size)
            {
                x = sum - (size - i) - grid.smallestX;
                z = grid.smallestX;
                if (Mathf.Abs(x) > grid.MAX_POS) continue;
                if (!IsMapTileTaken(x, z)) continue;

                // Level 5 marks the tile as a crossing on the live map, matching the CrossingTile
                // written to the editor grid.
                Map.grid[x + grid.smallestX, z].levelOfDevelopment = 5;
                grid[x, z] = Terrain.CrossingTile;
            }
            //Right
            else if (i >= size && i < size * 2)
            {
                x = grid.MAX_POS + grid.smallestX - 1;
                z = sum - (size * 1 - (i - size * 1)) - grid.smallestX;
                if (Mathf.Abs(z) > grid.MAX_POS) continue;
                if (!IsMapTileTaken(x, z)) continue;

                Map.grid[x + grid.smallestX, z].levelOfDevelopment = 5;
                grid[x, z] = Terrain.CrossingTile;
            }
            //Left
            else if (i >= size * 2 && i < size * 3)
            {
                x = grid.smallestX;
                z = sum - (size * 3 - (i - size * 2)) - grid.smallestX;
                if (Mathf.Abs(z) > grid.MAX_POS) continue;
                if (!IsMapTileTaken(x, z)) continue;

                Map.grid[x + grid.smallestX, z].levelOfDevelopment = 5;
                grid[x, z] = Terrain.CrossingTile;
            }
            //Up
            else if (i >= size * 3 && i < size * 4)
            {
                x = sum - (size * 4 - (i - size * 3)) - grid.smallestX;
                z = grid.MAX_POS + grid.smallestX - 1;
                if (Mathf.Abs(x) > grid.MAX_POS) continue;
                if (!IsMapTileTaken(x, z)) continue;

                Map.grid[x + grid.smallestX, z].levelOfDevelopment = 5;
                grid[x, z] = Terrain.CrossingTile;
            }
        }
    }

    /// <summary>
    /// Builds a blank editor map of width by height cells. The outer ring becomes CrossingTile, the
    /// interior Empty, and each cell gets its pixel.
    /// </summary>
    public void CreateEmptyMap(int width, int height)
    {
        ////Initialize Size, UVs and DrawTexture
        InitializeMapMeshAndTexture(width, height);

        ////Define the MAX_POS number
        Map.MAX_COORDS = (Mathf.Max(width, height) + 1) / 2;
        // Example: width 100 and height 80 give MAX_COORDS (100+1)/2 = 50, so the grid spans -50
        // to 50.
        grid = new SimpleGrid<Terrain>(-Map.MAX_COORDS, Map.MAX_COORDS);

        ////Add cells and land accordingly to it's type
        for (int i = 0; i < height; i++)
        {
            for (int j = 0; j < width; j++)
            {
                // y goes into pos, but only pos.x and pos.z reach the texture.
                float y = 5;
                Color color;
                //// Bottom
                if (i == 0)
                {
                    if (IsMapTileTaken(j, i)) continue;
                    grid[j, i] = Terrain.CrossingTile;
                    y = 2;
                    color = GetTileColor(Terrain.CrossingTile);
                }
                //// Right
                else if (j == width - 1)
                {
                    if (IsMapTileTaken(j, i)) continue;
                    grid[j, i] = Terrain.CrossingTile;
                    y = 2;
                    color = GetTileColor(Terrain.CrossingTile);
                }
                //// Left
                else if (j == 0)
                {
                    if (IsMapTileTaken(j, i)) continue;
                    grid[j, i] = Terrain.CrossingTile;
                    y = 2;
                    color = GetTileColor(Terrain.CrossingTile);
                }
                //// Up
                else if (i == height - 1)
                {
                    if (IsMapTileTaken(j, i)) continue;
                    grid[j, i] = Terrain.CrossingTile;
                    y = 2;
                    color = GetTileColor(Terrain.CrossingTile);
                }
                else
                {
                    grid[j, i] = Terrain.Empty;
                    color = GetTileColor(Terrain.Empty);
                }

                Vector3 pos = new Vector3(j, y, i);
                drawTexture.SetPixel((int)pos.x, (int)pos.z, color);
            }
        }
        // SetPixel changes only reach the GPU texture through Apply.
        drawTexture.Apply();
    }

    bool IsMapTileTaken(float x, float z)
    {
        // Only x is shifted by grid.smallestX before the Map.grid lookup; z is used as given.
        if (Map.grid[x + grid.smallestX, z] != null) return true;

        return false;
    }

    public void InitializeMapMeshAndTexture(int _width, int _height)
    {
        //Set Texture Size According to Height and Width
        drawTexture = new Texture2D(_width, _height);
        drawTexture.name = "TerrainEditor Texture";
        drawTexture.filterMode = FilterMode.Point;
        MeshRenderer mapMeshRenderer = map.GetComponent<MeshRenderer>();

        // MeshFilter.mesh and MeshRenderer.material give this object its own instances, so the
        // vertex colours and texture set here do not touch the shared assets.
        Mesh mesh = map.GetComponent<MeshFilter>().mesh;

        List<Color> colors = new List<Color>();
        for (int i = 0; i < mesh.vertexCount; i++)
        {
            colors.Add(Color.white);
        }
        mesh.SetColors(colors);

        ////////SET SHADERS
        //Shader stuff
        Shader shader = Shader.Find("Shader Graphs/MapUI");
        mapMeshRenderer.material.shader = shader;
        mapMeshRenderer.material.SetTexture("_BaseMap", drawTexture);
        mapMeshRenderer.material.SetColor("_BaseColor", new Color(1f, 1f, 1f, 1));
        mapMeshRenderer.material.SetColor("_EmissionColor", new Color(1f, 1f, 1f, 1));
    }

    public void LateUpdate()
    {
        // Each left mouse press opens a new undo step, so one step covers every brush cell painted
        // until the next press.
        if (Input.GetMouseButtonDown(0))
        {
            NewUndoStep();
        }
    }

    public void UpdateMapTexture()
    {
        drawTexture.Apply();
    }

    public void Update()
    {
        if (!updateNeeded) return;
        updateNeeded = false;

        if (grid == null) return;


        // The same highlight pass as in UseColor, run once per updateNeeded request.
        Vector3 center = new Vector3((grid.MAX_POS - 1) / 2, 0, (grid.MAX_POS - 1) / 2);
        foreach (var land in grid.grid)
        {
            Terrain currentT = land.Value;
            Map.grid[land.Key.x, land.Key.y]?.HighlightRow(currentT == chosenTerrain, center);
        }
        foreach (var land in grid.borderGrid)
        {
            Terrain currentT = land.Value;
            if (currentT == chosenTerrain) Map.grid[land.Key.x, land.Key.y]?.Highlight();
            else Map.grid[land.Key.x, land.Key.y]?.UnHighlight();
        }
    }

    public bool IsActive()
    {
        return gameObject.activeInHierarchy;
    }

    public void Paint(Vector3 worldPosition)
    {
        // World x and z are rounded to the nearest cell. MyMath.DoForEachTileBrush hands every
        // cell under a brush of brushSize to the local function, and the texture is uploaded once
        // at the end.
        int i = Mathf.RoundToInt(worldPosition.x);
        int j = Mathf.RoundToInt(worldPosition.z);

        MyMath.DoForEachTileBrush(i, j, brushSize, TerrainEditorSoloTilePaint);

        void TerrainEditorSoloTilePaint(int i, int j)
        {
            void UpdateTerrain(int t)
            {
                // TryAdd keeps the first old value when one stroke passes over a cell twice.
                undoSections[^1].TryAdd(new Vector2Int(i, j), grid[i, j]);
                Color c = GetTileColor((Terrain)t);
                grid[i, j] = (Terrain)t;
                drawTexture.SetPixel(i, j, c);
            }

            // The rule follows the Terrain enum order. A chosen terrain below CrossingTile only
            // paints cells at or above Empty. A chosen terrain at or above CrossingTile only
            // paints cells at or below Empty.
            if (!((grid[i, j] >= Terrain.Empty && chosenTerrain < Terrain.CrossingTile) ||
                (grid[i, j] <= Terrain.Empty && chosenTerrain >= Terrain.CrossingTile))) return;

            // A cell already holding the chosen terrain is left alone and gets no undo record.
            if (grid[i, j] == chosenTerrain) return;

            // With the smart brush on, a non-Empty cell is repainted only when some opposite pair
            // of neighbours is non-Empty: vertical or either diagonal. Example: at (5,5),
            // non-Empty (5,4) and (5,6) are enough, even when the diagonals are Empty.
            if (!smartBrushToggle.isOn || grid[i, j] == Terrain.Empty) UpdateTerrain((int)chosenTerrain);
            else
            {
                if (grid[i, j - 1] != Terrain.Empty && grid[i, j + 1] != Terrain.Empty &&
            grid[i - 1, j - 1] != Terrain.Empty && grid[i + 1, j + 1] != Terrain.Empty &&
            grid[i + 1, j - 1] != Terrain.Empty && grid[i - 1, j + 1] != Terrain.Empty) UpdateTerrain((int)chosenTerrain);
                else if (grid[i, j - 1] != Terrain.Empty && grid[i, j + 1] != Terrain.Empty) UpdateTerrain((int)chosenTerrain);
                else if (grid[i - 1, j - 1] != Terrain.Empty && grid[i + 1, j + 1] != Terrain.Empty) UpdateTerrain((int)chosenTerrain);
                else if (grid[i - 1, j + 1] != Terrain.Empty && grid[i + 1, j - 1] != Terrain.Empty) UpdateTerrain((int)chosenTerrain);
            }
        }
        drawTexture.Apply();
    }

    public Color GetTileColor()
    {
        // The colour scheme is read from the toggle at each call.
        return beautifulColorsTgl.isOn ? chosenTerrain.GetBeautifulColor() : chosenTerrain.GetColor();
    }

    public Color GetTileColor(Terrain terrain)
    {
        return beautifulColorsTgl.isOn ? terrain.GetBeautifulColor() : terrain.GetColor();
    }

    public void Bucket(Vector3 worldPosition)
    {
        // The step opens before any early return. A click that changes nothing leaves an empty
        // step, which Undo passes over.
        NewUndoStep();

        // The (int) cast truncates toward zero, whereas Paint rounds.
        Terrain replacedTerrain = grid[(int)worldPosition.x, (int)worldPosition.z];
        if (replacedTerrain == Terrain.Water) return;

        // Past this line either the chosen terrain or the clicked cell is Empty. Empty over Empty
        // returns just below.
        if (chosenTerrain != Terrain.Empty && replacedTerrain != Terrain.Empty) return;

        if (chosenTerrain == Terrain.Empty) //remove from current owner
        {
            if (grid[(int)worldPosition.x, (int)worldPosition.z] == Terrain.Empty) return;

            // Land counts for the player's country, and for the battle's attacker and defender
            // when the country is one of them, are adjusted here. A country with Empty terrain
            // logs the act instead.
            if (OS.Inst.country.Terrain == Terrain.Empty)
            {
                GM.log.Add(new LogItem(OS.Inst.country, OS.Inst.country, "Simulation Bombed by Gods", $"Simulation Bombed by Gods", "Map", map: true, x: (int)worldPosition.x, z: (int)worldPosition.z));
            }
            else
            {
                OS.Inst.country.DecreaseLandCountBy1();

                if (BattleSimulator.Inst.attacker == OS.Inst.country || BattleSimulator.Inst.defender == OS.Inst.country)
                {
                    BattleSimulator.Inst.attacker.DecreaseLandCountBy1();
                    BattleSimulator.Inst.defender.DecreaseLandCountBy1();
                }
            }
        }
        else //add to empty or current owner
        {
            OS.Inst.country.DecreaseLandCountBy1();
            OS.Inst.country.IncreaseLandCountBy1();

            if (BattleSimulator.Inst.attacker == OS.Inst.country || BattleSimulator.Inst.defender == OS.Inst.country)
            {
                BattleSimulator.Inst.attacker.DecreaseLandCountBy1();
                BattleSimulator.Inst.defender.DecreaseLandCountBy1();
                BattleSimulator.Inst.attacker.IncreaseLandCountBy1();
                BattleSimulator.Inst.defender.IncreaseLandCountBy1();
            }
        }

        Dictionary<Vector2Int, Terrain> section = undoSections[^1];
        int x = (int)worldPosition.x;
        int y = (int)worldPosition.z;
        if (!section.ContainsKey(new Vector2Int(x, y)))
        {
            section.Add(new Vector2Int(x, y), grid[x, y]);
        }

        // The fill runs on a copy of drawTexture, MAX_POS pixels square. In the copy loop j is x
        // and i is y.
        Texture2D tex = new Texture2D(grid.MAX_POS, grid.MAX_POS);
        for (int i = 0; i < grid.MAX_POS; i++)
        {
            for (int j = 0; j < grid.MAX_POS; j++)
                tex.SetPixel(j, i, drawTexture.GetPixel(j, i));
        }

        // Erasing fills with the Empty colour, filling with the chosen terrain's colour. Other
        // combinations leave the copy unchanged.
        if (chosenTerrain != Terrain.Empty && replacedTerrain == Terrain.Empty) tex.FloodFillArea(x, y, GetTileColor());
        else if (chosenTerrain == Terrain.Empty && replacedTerrain != Terrain.Empty) tex.FloodFillArea(x, y, GetTileColor(Terrain.Empty));
        tex.Apply();

        // Any pixel whose colour differs after the fill counts as filled. The comparison is exact
        // colour equality.
        for (int i = 0; i < grid.MAX_POS; i++)
        {
            for (int j = 0; j < grid.MAX_POS; j++)
            {
                if (tex.GetPixel(i, j) == drawTexture.GetPixel(i, j)) continue;

                if (!section.ContainsKey(new Vector2Int(i, j))) section.Add(new Vector2Int(i, j), grid[i, j]);
                drawTexture.SetPixel(i, j, tex.GetPixel(i, j));
                // Filled cells on the outer ring become CrossingTile whatever the chosen terrain,
                // matching the ring CreateEmptyMap builds. Inner cells take chosenTerrain, which
                // is Empty when erasing.
                if (j == 0)
                    grid[i, j] = Terrain.CrossingTile;
                else if (j == grid.MAX_POS - 1)
                    grid[i, j] = Terrain.CrossingTile;
                else if (i == 0)
                    grid[i, j] = Terrain.CrossingTile;
                else if (i == grid.MAX_POS - 1)
                    grid[i, j] = Terrain.CrossingTile;
                else grid[i, j] = chosenTerrain;
            }
        }

        // The map is flagged for a full redraw, the GUI is refreshed, and LandCount is recounted
        // from the grid.
        drawTexture.Apply();
        Map.instance.UpdateWholeMap();
        GUIManager.Inst.TryToUpdateString();
        GUIManager.Inst.UpdateTopBarInfo();

        LandCount = GetLandCount();
    }

    /// <summary>
    /// Steps start empty and are filled as Paint and Bucket change cells. Because every click opens
    /// one, many steps stay empty.
    /// </summary>
    public void NewUndoStep()
    {
        Dictionary<Vector2Int, Terrain> d = new Dictionary<Vector2Int, Terrain>();
        undoSections.Add(d);
        undoLandCounts.Add(GetLandCount());
    }

    public void Undo()
    {
        // The newest step with recorded cells is chosen. When every step is empty, the last one is
        // used.
        Dictionary<Vector2Int, Terrain> section = undoSections.LastOrDefault(step => step.Count > 0) ?? undoSections[^1];
        foreach (var item in section)
        {
            //Save the previous terrain
            Terrain previousTer = grid[item.Key.x, item.Key.y];
            Terrain ter = item.Value;
            grid[item.Key.x, item.Key.y] = ter;
            drawTexture.SetPixel(item.Key.x, item.Key.y, GetTileColor(ter));

            TerrainEditorSoloTilePaint(item.Key.x, item.Key.y); // once a tile: the undo step holds each tile the brush painted

            void TerrainEditorSoloTilePaint(int i, int j)
            {
                // Ascent mode bookkeeping. If the cell held a terrain before the undo, the
                // player's country is added back to Ascent's played empires and
                // GM.log.Remove(0.01f) runs. If the cell was Empty and regains a terrain, the
                // country is removed.
                if (GameDataExtension.isAscentMode)
                {
                    if (previousTer != Terrain.Empty)
                    {
                        Ascent.AddEmpiresToEmpiresPlayed(OS.Inst.country);
                        GM.log.Remove(0.01f);
                        if (OS.Inst.country == BattleSimulator.Inst.attacker || OS.Inst.country == BattleSimulator.Inst.defender)
                        {
                            BattleSimulator.Inst.attacker.IncreaseLandCountBy1();
                            BattleSimulator.Inst.defender.IncreaseLandCountBy1();
                            BattleSimulator.Inst.attacker.DecreaseLandCountBy1();
                            BattleSimulator.Inst.defender.DecreaseLandCountBy1();
                        }
                    }
                    else if (ter != Terrain.Empty)
                    {
                        Ascent.RemoveEmpireFromEmpiresPlayed(OS.Inst.country);
                        if (OS.Inst.country == BattleSimulator.Inst.attacker || OS.Inst.country == BattleSimulator.Inst.defender)
                        {
                            BattleSimulator.Inst.attacker.DecreaseLandCountBy1();
                            BattleSimulator.Inst.defender.DecreaseLandCountBy1();
                            BattleSimulator.Inst.attacker.IncreaseLandCountBy1();
                            BattleSimulator.Inst.defender.IncreaseLandCountBy1();
                        }
                    }
                }

                //If it was land before
                if (ter != Terrain.Empty && previousTer == Terrain.Empty)
                {
                    // Land restored onto an Empty cell: the first other active nation whose
                    // terrain is below CrossingTile and who owns the tile declares war on the
                    // player through it and loses one land. ToArray iterates a snapshot, so
                    // changes to Events.activeNations during the loop do not disturb it.
                    foreach (var country in Events.activeNations.ToArray())
                    {
                        if (country == OS.Inst.country) continue;
                        if (country.Terrain >= Terrain.CrossingTile) continue;
                        if (Map.grid[item.Key.x, item.Key.y]?.owner != country) continue;

                        Map.grid[item.Key.x, item.Key.y].DeclareWarOn(OS.Inst.country, !GM.game.cheatsOn);
                        country.DecreaseLandCountBy1();

                        break;
                    }

                    // A restored crossing lowers the crossing land count; any other restored
                    // terrain adds land.
                    if (ter >= Terrain.CrossingTile) OS.Inst.country.DecreaseCrossingLandCountBy1();
                    else OS.Inst.country.IncreaseLandCountBy1();
                }
                //If it wasn't land before
                else if (ter == Terrain.Empty && previousTer != Terrain.Empty)
                {
                    // Empty restored over a crossing stamps the tile with the current era. Over
                    // other land it resets levelOfDevelopment to 0. The is pattern also skips
                    // missing tiles.
                    if (previousTer >= Terrain.CrossingTile)
                    {
                        if (Map.grid[item.Key.x, item.Key.y] is LandTile crossing) crossing.eraOwned = GM.era;
                    }
                    else
                        if (Map.grid[item.Key.x, item.Key.y] is LandTile land) land.levelOfDevelopment = 0;
                }
                else
                    print($"{ter} | {previousTer} So this land tiles should be empty");
            }
        }

        //Remove last section
        undoSections.Remove(undoSections[^1]);

        //Undo to previous section
        Texture2D tex = new Texture2D(drawTexture.width, drawTexture.height);

        // This runs after the restore, so it reads the restored terrain. It stays true when every
        // restored cell is at or above CrossingTile, or when the section was empty. In that case
        // every Water cell on the map is whitened in the rebuilt texture.
        bool isUndoingOnlyWater = true;
        foreach (var cell in section)
        {
            if (grid[cell.Key.x, cell.Key.y] < Terrain.CrossingTile)
            {
                isUndoingOnlyWater = false;
                break;
            }
        }

        // Emptying the restored step makes LastOrDefault skip it on the next Undo, so it is never
        // applied twice.
        section.Clear();
        for (int i = 0; i < grid.MAX_POS; i++)
        {
            for (int j = 0; j < grid.MAX_POS; j++)
            {
                tex.SetPixel(i, j, drawTexture.GetPixel(i, j));
                if (isUndoingOnlyWater)
                {
                    if (grid[i, j] == Terrain.Water)
                        tex.SetPixel(i, j, Color.white);
                }
            }
        }
        tex.Apply();
        // The rebuilt texture replaces drawTexture and must be rebound to the material to be
        // shown.
        drawTexture = tex;
        map.GetComponent<MeshRenderer>().material.SetTexture("_BaseMap", drawTexture);

        // Worked example: counts [10, 12, 15] set LandCount to 12 and leave [10, 12]. The ^2 index
        // needs at least two entries.
        LandCount = undoLandCounts[^2];
        undoLandCounts.Remove(undoLandCounts[^1]);

        Map.instance.UpdateWholeMap();
        GUIManager.Inst.TryToUpdateString();
        GUIManager.Inst.UpdateTopBarInfo();
    }

    public void SetBrushSize(float size)
    {
        // The slider value is truncated for painting, while the mesh uses the raw value. For 3.7,
        // brushSize is 3 and the brush scale is 3.2.
        brushSize = (int)size;

        UpdateBrushMesh(size);
    }

    public void UpdateBrushMesh(float size)
    {
        brush.GetChild(0).localScale = new Vector3(size - 0.5f, 1, size - 0.5f);
    }

    public void UseBrush(bool use)
    {
        if (use) UseBucket(false);

        brush.gameObject.SetActive(use);
        // SetIsOnWithoutNotify updates the toggle without raising onValueChanged, so UseBrush is
        // not called back.
        brushTgl.SetIsOnWithoutNotify(use);
    }

    public void UseBucket(bool use)
    {
        if (use) UseBrush(false);

        if (use)
        {
            // Turning the bucket on snapshots grid.grid into
            // GameDataExtension.terrainForSmartBucket. It then switches both tools off and sets
            // the bucket toggle off.
            GameDataExtension.terrainForSmartBucket.Clear();
            // The Dictionary copy constructor makes a separate dictionary, so later grid edits do
            // not change the snapshot.
            GameDataExtension.terrainForSmartBucket = new Dictionary<Vector2Int, Terrain>(grid.grid);
            UseBrush(false);
            UseBucket(false);
            bucketTgl.isOn = false;
        }
    }

    public int GetLandCount()
    {
        int count = 0;
        if (grid == null) return count;                     // the game scene started on its own: no map yet
        for (int i = 0; i < grid.MAX_POS; i++)
        {
            for (int j = 0; j < grid.MAX_POS; j++)
            {
                // Every non-Empty cell counts, crossings and water included.
                if (grid[i, j] != Terrain.Empty) count++;
            }
        }
        return count;
    }

    /// <summary>Saves the editor's terrain as the named map, with the final image as its picture.</summary>
    public void SaveMap(string name)
    {
        // Terrain is flattened row by row from the bottom, so index i maps to (i % width, i /
        // width); with width 4, i = 6 is cell (2,1). Map.SaveTerrain and Map.TerrainImage use the
        // same layout.
        int width = Map.Inst.mainTexture.width, height = Map.Inst.mainTexture.height;
        var data = new GameData
        {
            width = width, height = height, mapName = name, mapTexture = GetFinalImage().EncodeToPNG(),
            terrain = Enumerable.Range(0, width * height).Select(i => grid[i % width, i / width]).ToList(),
        };
        PersistentDataManager.Instance.SaveAs(name, DataType.MAP, data);
    }
}
