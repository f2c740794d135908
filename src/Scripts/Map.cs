/*
 * Owns the playable map. A static SimpleGrid<LandTile> holds the tiles, mainTexture and
 * mainColorMap show them, and border and water objects line the edge. Maps are built from a
 * terrain image (CreateMapFromTexture) or from the editor's data, both using TerrainEditor's
 * static grid and drawTexture for sizes. Redraws are batched: callers flag the whole map or queue
 * tiles, and LateUpdate draws them with LandTile.DrawOnMap and uploads the texture once a frame.
 * GetColor picks each tile's colour by map mode, and the closing members convert terrain to and
 * from GameData.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class Map : MySingleton<Map>
{
    /// <summary>
    /// Indexed like TerrainEditor.grid; CreateMapFromTexture builds both over the same -MAX_COORDS
    /// to MAX_COORDS range.
    /// </summary>
    public static SimpleGrid<LandTile> grid;
    public static Vector3 mapCenter;
    [SerializeField] public Texture2D defaultTexture;
    [SerializeField] public GameObject mapBorber;
    [SerializeField] public GameObject water;
    [SerializeField] public Gradient gradient;

    public Mesh mesh;
    public Texture2D mainTexture;
    public Color[] mainColorMap;

    /// <summary>
    /// Read and cleared by LateUpdateMap.
    /// </summary>
    public bool updateWholeMap;

    /// <summary>
    /// Cleared after every LateUpdateMap. A tile queued twice is drawn twice.
    /// </summary>
    public List<LandTile> tilesToUpdate = new List<LandTile>();

    public uint landArea;
    public uint landValue;

    public MapMode targetMapMode = MapMode.Political;

    public FrameSituation frameSituation;

    public override void Awake()
    {
        base.Awake();
        // Both use MAX_COORDS as it stands at Awake: 50 gives a centre of (49, 0, 49).
        // CreateMapFromTexture replaces the grid later.
        mapCenter = new Vector3(MAX_COORDS - 1, 0, MAX_COORDS - 1);
        grid = new SimpleGrid<LandTile>(-MAX_COORDS, MAX_COORDS);
    }

    public void SaveData(GameData data)
    {
        ////Save data to Gamedata file
        data.mapMaxCoords = TerrainEditor.grid.MAX_POS / 2;
        data.targetMapMode = targetMapMode;
        data.mapTexture = mainTexture.EncodeToPNG();

        data.landArea = landArea;
        data.landValue = landValue;

        // The camera's x goes into the horizontal or vertical field by screen shape; a square
        // screen counts as horizontal.
        if (Screen.width >= Screen.height)
            data.hMapCenterX = Camera.main.transform.position.x;
        else data.vMapCenterX = Camera.main.transform.position.x;
    }

    public void CreateMapFromGameData()
    {
        //Map texture and mesh
        mainTexture = new Texture2D(TerrainEditor.Inst.drawTexture.width, TerrainEditor.Inst.drawTexture.height);
        SetupMeshAndTexture();

        //Set Index and Ids
        landArea = 0;
        landValue = 0;
        MapToUpdate mtu = new MapToUpdate();
        // Each tile gets a sequential index (landArea ends as the tile count) and an id from the
        // running counter GameData.Inst.tileIDS.
        foreach (LandTile tile in grid.allTheList)
        {
            tile.index = landArea;
            landArea++;
            tile.id = GameData.Inst.tileIDS;
            GameData.Inst.tileIDS++;

            // Row-major pixel index: tile (3, 2) on a 100-wide texture writes index 203.
            mainColorMap[(tile.z * mainTexture.width) + tile.x] = tile.tileRendering.color;
            if (tile.levelOfDevelopment >= 2 || tile.eraOwned > 0)
                mtu.updateMap.Add(tile.index, tile.tileRendering.color);
        }
        //Apply
        mainTexture.SetPixels(mainColorMap);
        mainTexture.Apply();

        //Update Max Coords
        MAX_COORDS = GameData.Inst.mapMaxCoords;

        // MAX_COORDS must be updated first, since the border and water layout is built from it.
        SetupWaterAndBorder();
        // Draws at once rather than waiting for the next LateUpdate.
        LateUpdateMap();

        SetupRanks();
    }

    public void CreateEmptyMap()
    {
        // A blank map sized like the editor drawing, with the click area fitted to it.
        mainTexture = new Texture2D(TerrainEditor.Inst.drawTexture.width, TerrainEditor.Inst.drawTexture.height);
        SetupMeshAndTexture();
        FitClickArea(mainTexture.width, mainTexture.height);
    }

    public void SetupMeshAndTexture()
    {
        mainColorMap = new Color[mainTexture.width * mainTexture.height];
        // White with zero alpha, so uncoloured cells are transparent.
        Color nearlyClear = Color.white.WithAlpha(0);

        for (int i = 0; i < mainColorMap.Length; i++)
        {
            mainColorMap[i] = nearlyClear;
        }

        mainTexture.SetPixels(mainColorMap);
        mainTexture.Apply();


        ////FOR MODDERS
        if (defaultTexture != null)
        {
            // A defaultTexture set in the Inspector replaces the cleared texture. mainColorMap
            // keeps the size made above, and UpdateMapTexture writes it into whichever texture is
            // current.
            mainTexture = defaultTexture;
            mainTexture.ApplyEdits();
        }
    }

    public void SetupWaterAndBorder()
    {
        MAX_COORDS = GameData.Inst.mapMaxCoords;

        // The first pass places size border pieces on each of four sides, with size taken from the
        // editor grid.
        int size = TerrainEditor.grid.MAX_POS / 2;

        Vector3[] scaleBases = new Vector3[4]
        {
            new Vector3(size, 1, 0.2f), //Edge ones
            new Vector3(0.2f, 1,size), //Edge ones
            new Vector3(size * 4 - 4, 1, 0.2f), //Intermediate
            new Vector3(0.2f, 1, size * 4 - 4) //Intermediate
        };
        Vector3[] rotations = new Vector3[4]
        {
            new Vector3(0, 90, 0),
            new Vector3(0, 0, 0),
            new Vector3(0, 90, 0),
            new Vector3(0, 0, 0)
        };

        int sum = MAX_COORDS;
        for (int i = 0; i < size * 4; i++)
        {
            float x, y, z;
            GameObject newBorder;
            //Bottom
            if (i < size)
            {
                // Example: MAX_COORDS 50 and size 50 give x = i, so the bottom pieces sit at x 0
                // to 49 and z -50.
                x = sum - (size - i);
                z = -MAX_COORDS;
                newBorder = Instantiate(mapBorber, transform);
                newBorder.transform.localPosition = new Vector3(x, 0, z);

                newBorder.transform.localScale = scaleBases[0];
                newBorder.transform.rotation = Quaternion.Euler(rotations[0]);
            }
            //Right
            else if (i >= size && i < size * 2)
            {
                x = MAX_COORDS;
                z = sum - (size * 1 - (i - size * 1));
                newBorder = Instantiate(mapBorber, transform);
                newBorder.transform.localPosition = new Vector3(x, 0, z);

                newBorder.transform.localScale = scaleBases[1];
                newBorder.transform.rotation = Quaternion.Euler(rotations[1]);
            }
            //Left
            else if (i >= size * 2 && i < size * 3)
            {
                x = -MAX_COORDS;
                z = sum - (size * 1 - (i - size * 2));
                newBorder = Instantiate(mapBorber, transform);
                newBorder.transform.localPosition = new Vector3(x, 0, z);

                newBorder.transform.localScale = scaleBases[1];
                newBorder.transform.rotation = Quaternion.Euler(rotations[1]);
            }
            //Up
            else if (i >= size * 3 && i < size * 4)
            {
                x = sum - (size * 1 - (i - size * 3));
                z = MAX_COORDS;
                newBorder = Instantiate(mapBorber, transform);
                newBorder.transform.localPosition = new Vector3(x, 0, z);

                newBorder.transform.localScale = scaleBases[0];
                newBorder.transform.rotation = Quaternion.Euler(rotations[0]);
            }
        }

        // Water uses eight runs of size cells each. The first four lie on the edge at y 0 and are
        // size+1 long. The next four lie one cell further out and one lower, at y -1, and are size
        // long along the other axis.
        size = MAX_COORDS * 2 - 2;
        for (int i = 0; i < size * 8; i++)
        {
            float x, y, z, scaleFloat = 1;
            if (i >= 0 && i < size)
            {
                // Example: MAX_COORDS 50 gives size 98, so the first run goes from x 50 down to
                // -47 along z 50.
                x = sum - i;
                y = 0;
                z = MAX_COORDS;
            }
            else if (i >= size && i < size * 2)
            {
                x = -MAX_COORDS;
                y = 0;
                z = sum - (i - size);
            }
            else if (i >= size * 2 && i < size * 3)
            {
                x = sum - (size * 4 - i);
                y = 0;
                z = -MAX_COORDS;
            }
            else if (i >= size * 3 && i < size * 4)
            {
                x = MAX_COORDS;
                y = 0;
                z = sum - (size * 8 - i);
            }
            else if (i >= size * 4 && i < size * 5)
            {
                x = sum - i + size * 4;
                y = -scaleFloat;
                z = MAX_COORDS + 1;
            }
            else if (i >= size * 5 && i < size * 6)
            {
                x = -MAX_COORDS - 1;
                y = -scaleFloat;
                z = sum - (i - size * 5);
            }
            else if (i >= size * 6 && i < size * 7)
            {
                x = sum - (size * 4 - i + size * 4);
                y = -scaleFloat;
                z = -MAX_COORDS - 1;
            }
            else if (i >= size * 7 && i < size * 8)
            {
                x = MAX_COORDS + 1;
                y = -scaleFloat;
                z = sum - (size * 8 - i);
            }
            else continue;

            GameObject newWater = Instantiate(water, transform);

            newWater.transform.localPosition = new Vector3(x, y, z);

            if (i < size * 4)
                newWater.transform.localScale = new Vector3(scaleFloat * (size + 1), 1, scaleFloat);
            else
                newWater.transform.localScale = new Vector3(scaleFloat, 1, scaleFloat * (size));

            newWater.transform.rotation = Quaternion.Euler(new Vector3(0, i >= 0 && i < size * 4 - 2 || i < size * 8 && i >= size * 4 - 2 ? 90 : 0, 0));
        }
    }

    public void SetupRanks()
    {
        ////Setup Territorial Rank indexes
        foreach (var res in Events.activeNations)
        {
            // Living nations other than the player get territorial ranks first, then the player
            // last; the ?. allows no selected country. Economy ranks skip the player.
            if (res == OS.Inst.country || !res.IsLivingNation()) continue;

            res.UpdateTerritorialRank(true);
        }
        OS.Inst.country?.UpdateTerritorialRank(true);
        foreach (var res in Events.activeNations)
        {
            if (res == OS.Inst.country || !res.IsLivingNation()) continue;

            res.UpdateEconomyRank(true);
        }
    }

    public void OnDrawGizmosSelected()
    {
        if (grid == null) return;

        foreach (var land in grid.allTheList)
        {
            // Tiles are drawn at (x, 0, y): the tile's y is the world z axis.
            Gizmos.DrawSphere(new Vector3(land.x, 0, land.y), 0.1f);
        }
    }

    public void UpdateWholeMap()
    {
        updateWholeMap = true;
    }

    public void AddToUpdateTiles(LandTile tile)
    {
        tilesToUpdate.Add(tile);
    }

    public void UpdateNationTilesOnMap(Nation n)
    {
        tilesToUpdate.AddRange(n.GetTiles());
    }

    public void UpdateNationTilesOnMap(Nation n, MapMode required)
    {
        if (targetMapMode == required)
            UpdateNationTilesOnMap(n);
    }

    public void LateUpdateMap()
    {
        // Any of the three flags redraws every tile. Only updateWholeMap is cleared here; the GM
        // flags keep forcing full redraws while they stay set.
        if (updateWholeMap || GM.redrawWholeMap || GM.outcomeWar)
        {
            foreach (LandTile tile in grid.allTheList)
                tile.DrawOnMap();

            updateWholeMap = false;
        }
        else
        {
            foreach (LandTile tile in tilesToUpdate)
                tile.DrawOnMap();
        }

        // The queue is emptied in both branches, since a full redraw covers the queued tiles too.
        tilesToUpdate.Clear();
    }

    public void CreateMesh()
    {
        // Builds (MAX_POS+1) squared unit quads centred on integer coordinates. Each quad is two
        // triangles with six vertices of its own and white vertex colours, so no vertices are
        // shared: MAX_POS 101 gives 10404 quads and 62424 vertices.
        mesh = new Mesh();
        int vertexCount = 0;
        List<Vector3> verticesTemp = new List<Vector3>();
        List<int> indexTemp = new List<int>();
        List<Color> colorsTemp = new List<Color>();

        int x = TerrainEditor.grid.MAX_POS;
        int y = TerrainEditor.grid.MAX_POS;
        for (int i = 0; i <= y; i++)
        {
            for (int j = 0; j <= x; j++)
            {
                Vector3[] quad = new Vector3[]
                {
                new Vector3(j - 0.5f, 0, i - 0.5f),
                new Vector3(j + 0.5f,0,i - 0.5f),
                new Vector3(j + 0.5f,0,i + 0.5f),
                new Vector3(j - 0.5f,0,i + 0.5f),
                };

                int[] indexes = new int[]
                {
                    0, 2, 1, //face front
                    0, 3, 2,
                };
                for (int k = 0; k < indexes.Length; k++)
                {
                    colorsTemp.Add(Color.white);
                    verticesTemp.Add(quad[indexes[k]]);
                    indexTemp.Add(vertexCount);
                    vertexCount += 1;

                }
            }
        }

        mesh.vertices = verticesTemp.ToArray();
        mesh.colors = colorsTemp.ToArray();
        mesh.SetTriangles(indexTemp.ToArray(), 0);

        GetComponent<MeshFilter>().mesh = mesh;
    }

    public void UpdateMapTexture()
    {
        // Copies the CPU colour array into the texture and uploads it.
        mainTexture.SetPixels(mainColorMap);
        mainTexture.Apply();
    }

    public MapMode GetTrueMapMode()
    {
        // This returns targetMapMode, while the is...View helpers below read
        // frameSituation.trueMapMode, a separate value.
        return targetMapMode;
    }

    public void EconomiesUpdated()
    {
        // Update map
        UpdateWholeMap();
    }

    public bool isAllianceView()
    {
        return frameSituation.trueMapMode == MapMode.Alliances;
    }

    public bool isPuppetView()
    {
        return frameSituation.trueMapMode == MapMode.Puppets;
    }

    public bool isTerrainView()
    {
        return frameSituation.trueMapMode == MapMode.Terrain;
    }

    public bool isWarsView()
    {
        return frameSituation.trueMapMode == MapMode.Wars;
    }

    public void setTargetMapMode(MapMode mapMode)
    {
        targetMapMode = mapMode;
        // Geography falls back to Political. Any change flags a full redraw.
        if (targetMapMode == MapMode.Geography) targetMapMode = MapMode.Political;

        if (mapMode == MapMode.Wars)
        {
            targetMapMode = MapMode.Wars;
        }

        UpdateWholeMap();
    }

    public Color GetColor(LandTile t, Nation selectedNation)
    {
        // Puppets mode and the plain modes read the tile's own colour; Terrain, TerrainFading and
        // Income return early from their own helpers.
        Color color;
        MapMode trueMapMode = GetTrueMapMode();

        // Non-terrain maps
        if (trueMapMode == MapMode.Puppets && selectedNation != null)
        {
            color = t.GetTrueTileColor();

            // Tiles of the selected nation's host, or with eraOwned at 10 or more, are blended
            // halfway between the selected colour and a relation colour. Other tiles fade to grey.
            if (t.hostNation != null && (t.hostNation == selectedNation || t.eraOwned >= 10))
            {
                Color selectedCountryColor = selectedNation.color;
                string selectedCountryRelation = selectedNation.relations[t.hostNation].relationName;
                Color relationColor;
                switch (selectedCountryRelation)
                {
                    case "Puppet":
                        // Any eraOwned above 0 takes the same green whatever the relation.
                        relationColor = t.eraOwned > 0 ? new Color(0.37f, 0.66f, 0.42f) : new Color(0.7f, 0.42f, 0.74f);
                        break;
                    default:
                        relationColor = t.eraOwned > 0 ? new Color(0.37f, 0.66f, 0.42f) : new Color(0.75f, 0.55f, 0.45f);
                        break;
                }

                color = Color.Lerp(selectedCountryColor, relationColor, 0.5f);
            }
            else
            {
                // Fade color towards gray
                float luminance = (0.299f * color.r + 0.587f * color.g + 0.114f * color.b);
                // Rec. 601 luminance weights at alpha 0.3: pure red (1,0,0) becomes grey 0.299.
                color = new Color(luminance, luminance, luminance, 0.3f);
            }
        }
        else if (trueMapMode == MapMode.Terrain)
        {
            return GetBeautifulTerrain(t);
        }
        else if (trueMapMode == MapMode.TerrainFading)
        {
            return GetBeautifulTerrain(t, true);
        }
        else if (trueMapMode == MapMode.Income)
        {
            return GetIncome(t);
        }
        // Default
        else
        {
            color = t.GetTrueTileColor();
            // A tile in the selected nation, or with eraOwned of 10 or more, takes the selected
            // colour before any mode-specific rule.
            if (selectedNation != null && (t.InSelectedCountry(selectedNation) || t.eraOwned >= 10))
            {
                color = selectedNation.color;
            }
            // Show nations not selected in default map mode as white
            else if (trueMapMode == MapMode.Political || trueMapMode == MapMode.Wars || trueMapMode == MapMode.PoliticalTerrainFading)
            {
                // None selected
                if (selectedNation == null)
                {
                    // Nation has an owner
                    if (t.hostNation != null)
                    {
                        // Nation unclaimed
                        if (t.eraOwned == 5)
                        {
                            // Fade color towards gray
                            float luminance = (0.299f * color.r + 0.587f * color.g + 0.114f * color.b);
                            color = new Color(luminance, luminance, luminance, 0.3f);
                        }
                        // Nation owned, make it white
                        else if (t.hostNation.Terrain != Terrain.Empty) color = Color.white;
                    }
                }
            }
            else if (trueMapMode == MapMode.Alliances && selectedNation != null && t.hostNation != null)
            {
                // Alliances mode blends halfway between the selected colour and a relation colour,
                // as Puppets mode does, with a separate colour for allies.
                Color selectedCountryColor = selectedNation.color;
                string selectedCountryRelation = selectedNation.relations[t.hostNation].relationName;
                Color relationColor;
                switch (selectedCountryRelation)
                {
                    case "Ally":
                        relationColor = t.eraOwned > 0 ? new Color(0.37f, 0.66f, 0.42f) : new Color(0.57f, 0.67f, 0.91f);
                        break;
                    default:
                        relationColor = t.eraOwned > 0 ? new Color(0.37f, 0.66f, 0.42f) : new Color(0.75f, 0.55f, 0.45f);
                        break;
                }
                color = Color.Lerp(selectedCountryColor, relationColor, 0.5f);
            }
        }

        return color;
    }

    public Color ApplyTerrainShading(LandTile t, Color color)
    {
        // only apply shading on empires' land 
        if (t.eraOwned > 0 || t.levelOfDevelopment < 2)
        {
            // The -1 + 1 cancels, leaving elevation/40: elevation 20 scales red and green by 0.5.
            // Mountains get blue 0.15 lower.
            float red = (t.elevation / 40f) - 1 + 1;
            float green = red;
            float blue = t.terrain == Terrain.Mountains ? red - 0.15f : red;

            color.r *= red;
            color.g *= green;
            color.b *= blue;
        }
        // Tinge shadow colour with terrain colour for plains etc.
        else
        {
            // Here the factor brightens: elevation 20 gives 1.2 on every channel. Forest uses /34
            // for red and blue and /99 for green.
            float redMultiplier = (t.elevation / 100f) + 1;
            float greenMultiplier = redMultiplier;
            float blueMultiplier = redMultiplier;

            if (t.terrain == Terrain.Forest)
            {
                redMultiplier = (t.elevation / 34f) - 1 + 1;
                greenMultiplier = (t.elevation / 99f) - 1 + 1;
                blueMultiplier = (t.elevation / 34f) - 1 + 1;
            }

            color.r *= redMultiplier;
            color.g *= greenMultiplier;
            color.b *= blueMultiplier;
        }

        return color;
    }

    public Color GetBeautifulTerrain(LandTile t, bool fadeCrossings = false)
    {
        // Starts from the tile's terrain colour and mixes in terrain-based shadows. It then
        // subtracts elevation darkening and overlays a snow or cliff tint whose strength is its
        // alpha. Crossings are recoloured at the end.
        Color color = t.tileRendering.terrainColor;

        // Shadow colour
        Color shadow1 = t.terrain.GetColor().WithLoss(0.7f).WithHue(t.terrain.GetColor().GetHue() + 0.083333333f);

        Color grassShadows = t.terrain.GetBeautifulColor().Mix(t.terrain.GetColor().WithGain(0.7f), 15f);
        Color shadow2 = grassShadows.WithHue(grassShadows.GetHue() - 0.083333333f);

        color = color.Mix(shadow1, t.terrain.GetColor().A());

        // Example: elevation 15 subtracts 0.5 from red, about 0.53 from green and about 0.71 from
        // blue.
        float red = t.elevation / 30f;
        float green = red + 8f / 255f;
        float blue = red + 54f / 255f;
        color.r -= red;
        color.g -= green;
        color.b -= blue;
        Color shadows = color.Mix(shadow2, red * grassShadows.A() * (t.terrain.GetColor().A() + grassShadows.A()));

        // Snow shadow colour
        Color snowShadows;
        if (t.terrain == Terrain.Mountains)
        {
            red = t.elevation / 25f;
            green = red;
            blue = red;
            snowShadows = new Color(1f - red, 1f - green, 1f - blue - 8f / 255f, (1f - blue) / 2f);
        }
        // other shadows
        else
        {
            // shadows on cliffs are a bit brighter, making them stand out
            red = t.elevation / 45f;
            green = red + 8f / 255f;
            blue = t.elevation / 32f;
            snowShadows = new Color(red, green, blue, t.elevation / 50f);
        }

        color = shadows.Mix(snowShadows, snowShadows.A());

        // Non-crossing tiles end here.
        if (t.terrain != Terrain.CrossingTile) return color;

        // If standard crossings, just make it white
        if (t.crossingHost < 2)
        {
            return Color.white;
        }
        else
        {
            // Colours tuned to look good when desaturated, and different crossings are discernible
            Color crossingColor;
            switch (t.crossingHost)
            {
                case 2:
                    crossingColor = new Color(0.85f, 0.8f, 0.75f); // Neutral
                    break;
                case 3:
                    crossingColor = new Color(1f, 0.8f, 0f); // Yellow
                    break;
                case 4:
                    crossingColor = new Color(0.7f, 0f, 1f); // Purple
                    break;
                case 5:
                    crossingColor = new Color(1f, 0f, 0.6f); // Pink
                    break;
                case 6:
                    crossingColor = new Color(0f, 0.9f, 1f); // Blue
                    break;
                case 7:
                    crossingColor = new Color(5f / 255f, 32f / 255f, 170f / 255f); // Dark blue
                    break;
                case 8:
                    crossingColor = new Color(0f, 0.9f, 0.5f); // Teal
                    break;
                default:
                    crossingColor = Color.white; // White, for unknown crossings
                    break;
            }

            // With fadeCrossings (TerrainFading mode) the crossing colour is mixed half and half
            // with the shaded terrain.
            if (fadeCrossings)
            {
                return color.Mix(crossingColor, 0.5f);
            }
            else
            {
                return crossingColor;
            }
        }
    }

    public Color GetIncome(LandTile t)
    {
        // Land reform = black
        if (t.eraOwned == 5) return Color.black;

        // Get terrain multiplier
        Color color;
        color = t.GetTrueTileColor();

        float terrainMultiplier = 0.4f;
        float forestMultiplier = 0.2f;
        float hillsMultiplier = 0.3f;
        float grasslandMultiplier = 0.4f;
        float desertMultiplier = 0.7f;
        float tundraMultiplier = 0.7f;
        float mountainsMultiplier = 0.5f;
        float waterMultiplier = 0.2f;

        switch (t.terrain)
        {
            case Terrain.Forest:
                terrainMultiplier = forestMultiplier;
                break;
            case Terrain.Hills:
                terrainMultiplier = hillsMultiplier;
                break;
            case Terrain.Grassland:
                terrainMultiplier = grasslandMultiplier;
                break;
            case Terrain.Desert:
                terrainMultiplier = desertMultiplier;
                break;
            case Terrain.Tundra:
                terrainMultiplier = tundraMultiplier;
                break;
            case Terrain.Mountains:
                terrainMultiplier = mountainsMultiplier;
                break;
            case Terrain.Water:
                terrainMultiplier = waterMultiplier;
                break;
            default:
                terrainMultiplier = 0.4f;
                break;
        }

        // Apply
        float income = t.landValue * terrainMultiplier;
        float luminance = Mathf.Clamp01(income / (t.era == 0 ? 0.25f : t.era == 1 ? 0.5f : t.era == 2 ? 5.5f : 50.5f));
        return new Color(luminance, luminance, luminance, 1);
    }

    public bool HasStripe(LandTile t)
    {
        // Only eraOwned values 1 to 4 are striped.
        return t.eraOwned > 0 && t.eraOwned < 5;
    }

    public static bool DrawDiploMap()
    {
        SelectionInformation selection = OS.Inst.selectionInformation;

        Color black = Color.black;
        Color red = Color.red.WithTargetValue(0.4f);
        Color lightRed = Color.red.WithTargetValue(0.7f);
        Color desperateRed = Color.red.WithValue(0.3f);

        // Only tiles near the selected land tile are recoloured; the rest keep their previous
        // zoom3Color. The black list is checked first and wins.
        foreach (LandTile tile in grid.allTheList)
        {
            if (tile.isNearBlackList.Contains(selection.selectedLandTile))
            {
                tile.tileRendering.zoom3Color = black;
                continue;
            }

            if (tile.isNearList.Contains(selection.selectedLandTile))
            {
                // Order of checks: war enemy red, puppet black, relations below passive light red,
                // puppet or master dark red, otherwise black.
                if (tile.hostNation.IsWarEnemyOf(selection.country))
                {
                    tile.tileRendering.zoom3Color = red;
                }
                else if (tile.hostNation.IsPuppetOf(selection.country))
                {
                    tile.tileRendering.zoom3Color = black;
                }
                else
                {
                    if (tile.hostNation.GetRelationsWith(selection.country).isLessThanPassive())
                        tile.tileRendering.zoom3Color = lightRed;
                    else if (tile.hostNation.IsPuppetOrMasterTo(selection.country))
                        tile.tileRendering.zoom3Color = desperateRed;
                    else
                        tile.tileRendering.zoom3Color = black;
                }
            }
        }

        // The result is always false.
        return false;
    }

    public static List<LandTile> GetOwnableLandTiles()
    {
        // Tiles of the player's country with era below 10 that are marked ownable.
        return grid.allTheList.Where(item => item.era < 10 && item.hostNation == OS.Inst.country && item.isOwnable).ToList();
    }

    public static Texture2D GetMapTerrainTexture()
    {

        // Walks the editor grid with j as x and i as y. The Map tile at the same cell supplies
        // strategicLocation and crossingHost.
        Texture2D tex = new Texture2D(Map.Inst.mainTexture.width, Map.Inst.mainTexture.height);
        for (int i = 0; i < TerrainEditor.grid.MAX_POS; i++)
        {
            for (int j = 0; j < TerrainEditor.grid.MAX_POS; j++)
            {
                LandTile land = grid[j, i];
                Terrain terrain = TerrainEditor.grid[j, i];
                float hue = terrain.GetHue();
                Color color = terrain.GetColor();

                if (terrain == Terrain.Empty)
                {
                    color = Color.white;
                }
                else if (terrain == Terrain.Forest)
                {
                    // Forest is handled first: strategicLocation 1 turns it white and 2 darkens it
                    // to value 0.38.
                    if (land.strategicLocation == 1) color = Color.white;
                    else if (land.strategicLocation == 2)
                        color = color.WithValue(0.38f);
                }
                else if (land.strategicLocation == 2)
                    color = color.WithValue(0.38f);
                else if (land.strategicLocation == 1)
                {
                    if (terrain == Terrain.CrossingTile)
                    {
                        // Crossings with strategicLocation 1 are white for host 0, dark for host
                        // 1, and otherwise use their GetBeautifulTerrain colour.
                        if (land.crossingHost == 0)
                            color = Color.white;
                        else if (land.crossingHost == 1)
                            color = color.WithValue(0.24f);
                        else
                        {
                            color = Map.Inst.GetBeautifulTerrain(land);
                        }
                    }
                    else if (hue == 0.481f || hue == 0.329f || hue == 0.438f || hue == 0.628f || hue == 0.543f)
                        color = color.WithValue(0.24f);
                }

                tex.SetPixel(j, i, color);
            }
        }
        tex.Apply();
        return tex;
    }

    public void SaveMapScreenshot()
    {
        Texture2D tex = Map.GetMapTerrainTexture();

        // generate a file name from current scenario
        string fileName = string.Concat(mapName.Where(c => !Constants.PATH_CHARS.Contains(c))) + " - ";
        if (!isRandom())
        {
            fileName += getSelectedNationChar() + ".png";
        }
        else
        {
            fileName += "Random.png";
        }

        DownloadManager.Inst.SavePNG(fileName, tex);

        bool isRandom()
        {
            return OS.Inst.country == null;
        }

        string getSelectedNationChar()
        {
            return OS.Inst.country.name;
        }
    }

    public struct FrameSituation
    {
        /// <summary>
        /// The map mode read by isAllianceView, isPuppetView, isTerrainView and isWarsView.
        /// </summary>
        public MapMode trueMapMode;
        public bool displayCrossings;
        public bool displayTerrain;
        public bool isPaintingTerritory;

        public FrameSituation(MapMode _trueMapMode, bool crossings, bool terrain, bool paintingTerritory)
        {
            trueMapMode = _trueMapMode;
            displayCrossings = crossings;
            displayTerrain = terrain;
            isPaintingTerritory = paintingTerritory;
        }
    }

    /// <summary>Half the side of the map: cells run from -MAX_COORDS to MAX_COORDS.</summary>
    public static int MAX_COORDS = 50;
    /// <summary>
    /// Set from the terrain image's name in CreateMapFromTexture and saved by SaveTerrain.
    /// </summary>
    public string mapName = "";

    public LandTile selectedLand;
    public List<LandTile> selected = new List<LandTile>();
    public List<LandTile> settlingTiles = new List<LandTile>();
    /// <summary>
    /// Set to null by CancelFill.
    /// </summary>
    public LinkedList<LandTile> _settleQueue;
    public int fillAmount;

    public void LateUpdate()
    {
        // Nothing is drawn until a map texture exists. Then queued or all tiles are drawn and the
        // texture is uploaded once per frame.
        if (mainTexture == null) return;
        LateUpdateMap();
        mainTexture.Apply();
    }

    /// <summary>
    /// A new world from a terrain image: a tile for each pixel, its terrain read from the colour
    /// (LandTile.SetType), the editor's grid and drawing beside it, then the map coloured.
    /// </summary>
    public void CreateMapFromTexture(Texture2D terrainImage)
    {
        int width = terrainImage.width, height = terrainImage.height;
        // Starts a new world before any tile is made.
        Events.NewWorld();
        // Example: a 100 by 80 image gives MAX_COORDS 50.
        MAX_COORDS = (Mathf.Max(width, height) + 1) / 2;
        // A new GameData.Inst carries the size that SaveTerrain and SetupWaterAndBorder read
        // later.
        GameData.Inst = new GameData { width = width, height = height, mapMaxCoords = MAX_COORDS };
        mapName = terrainImage.name;

        grid = new SimpleGrid<LandTile>(-MAX_COORDS, MAX_COORDS);
        // The editor grid and drawing are rebuilt over the same cells, so the editor tools work on
        // this map.
        TerrainEditor.grid = new SimpleGrid<Terrain>(-MAX_COORDS, MAX_COORDS);
        TerrainEditor.Inst.InitializeMapMeshAndTexture(width, height);
        for (int y = 0; y < height; y++)
            for (int x = 0; x < width; x++)
            {
                var tile = new LandTile(x, y);
                tile.SetType(terrainImage.GetPixel(x, y));
                // Only types below CrossingTile in enum order count as land and ownable.
                tile.isLand = tile.isOwnable = tile.type < Terrain.CrossingTile;
                grid[x, y] = tile;
                TerrainEditor.grid[x, y] = tile.type;
                TerrainEditor.Inst.drawTexture.SetPixel(x, y, TerrainEditor.Inst.GetTileColor(tile.type));
            }
        // Neighbour links are set in a second pass, after every tile exists.
        foreach (LandTile tile in grid.allTheList)
        {
            tile.pright = grid[tile.x + 1, tile.y];
            tile.pleft = grid[tile.x - 1, tile.y];
            tile.pup = grid[tile.x, tile.y + 1];
            tile.pdown = grid[tile.x, tile.y - 1];
        }
        TerrainEditor.Inst.drawTexture.Apply();

        // The flag makes the LateUpdateMap inside CreateMapFromGameData draw every tile.
        UpdateWholeMap();
        CreateMapFromGameData();
        FitClickArea(width, height);
    }

    public List<LandTile> FindLandTilesWithOwner(Nation owner)
    {
        // Tiles of any kind with that owner, land or not.
        return grid.allTheList.Where(t => t.owner == owner).ToList();
    }

    public IEnumerable<LandTile> FindLandTilesWithoutOwner()
    {
        // Deferred LINQ query: it is evaluated again on each enumeration.
        return grid.allTheList.Where(t => t.isLand && t.owner == null);
    }

    /// <summary>Land next to the nation's land that the nation does not hold.</summary>
    public List<LandTile> FindNeighbouringLandTilesWithoutOwner(Nation nation)
    {
        // Distinct drops a tile reached from two owned tiles.
        return nation.tiles
            .SelectMany(t => new[] { t.pright, t.pleft, t.pup, t.pdown })
            .Where(t => t != null && t.isLand && t.owner != nation)
            .Distinct().ToList();
    }

    public LandTile GetTile(Vector2Int position)
    {
        return grid[position.x, position.y];
    }

    public static bool IsNeighbour(LandTile a, LandTile b)
    {
        // Manhattan distance 1: diagonal tiles and the same tile are not neighbours.
        return Mathf.Abs(a.x - b.x) + Mathf.Abs(a.y - b.y) == 1;
    }

    /// <summary>The tile's owner can walk from it to one of its capitals over its own land.</summary>
    public static bool IsPathToAnyCap(LandTile start)
    {
        // Breadth-first search over the four links, staying on tiles of start's owner. seen.Add
        // stops revisits, and start itself counts if it holds the capital.
        var seen = new HashSet<LandTile> { start };
        var open = new Queue<LandTile>();
        open.Enqueue(start);
        while (open.Count > 0)
        {
            LandTile t = open.Dequeue();
            if (t.city != null && t.city.isCapital && t.city.nation == start.owner) return true;
            foreach (LandTile n in new[] { t.pright, t.pleft, t.pup, t.pdown })
                if (n != null && n.owner == start.owner && seen.Add(n)) open.Enqueue(n);
        }
        return false;
    }

    /// <summary>How wide the map is in tiles; none before a map is made.</summary>
    public int tilemap_width => mainTexture == null ? 0 : mainTexture.width;
    /// <summary>The empty space the map sits in before it has tiles.</summary>
    public Vector2 blankSpaceScale;
    /// <summary>The map shows the nations as they are, not god mode's masks.</summary>
    public bool _useRealNations = true;
    public bool territoryBorder, overlayColor;
    /// <summary>
    /// Null when there is no Inputs instance or no tile under the mouse.
    /// </summary>
    public LandTile mouseToTile => Inputs.instance?.tileUnderMouse;
    /// <summary>
    /// Also (0,0) when no tile is under the mouse.
    /// </summary>
    public Vector2Int currentTilePos => mouseToTile?.position ?? Vector2Int.zero;

    public void EnableTerritoryBorder(bool shown) { territoryBorder = shown; UpdateWholeMap(); }

    /// <summary>Cores show their colour over the map.</summary>
    public void ShowOverlayColor(bool shown) { overlayColor = shown; UpdateWholeMap(); }

    /// <summary>The nation's land is cleared: it lies free.</summary>
    public void ClearMap(int nationId)
    {
        // Freeing the land means setting each tile's nation to null; the nation is looked up with
        // Events.GetN.
        foreach (LandTile tile in FindLandTilesWithOwner(Events.GetN(nationId)))
            tile.nation = null;
    }

    /// <summary>What a redraw of the map is for.</summary>
    public enum UpdatePriority { Terrain, Borders }

    /// <summary>The terrain is drawn anew.</summary>
    public void RefreshTerrain() => UpdateWholeMap();

    /// <summary>The tile is drawn anew.</summary>
    public void SetMapTile(LandTile tile) => AddToUpdateTiles(tile);

    /// <summary>Which layer of the map a terrain is painted on.</summary>
    public enum LandType { Terra }

    /// <summary>The map being shown is the map editor's.</summary>
    public static bool InMapEditor => UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "MapEditorScene";

    /// <summary>The highest tile coordinate: the camera zooms out to see it.</summary>
    public int heighestTile => MAX_COORDS;
    /// <summary>The map's tiles are being edited (map editor).</summary>
    public bool isTileEdition;
    /// <summary>The camera zoom the tiles are drawn for.</summary>
    public float tileZoom;

    public void TileResize(float zoom)
    {
        // Only stores the zoom.
        tileZoom = zoom;
    }

    /// <summary>The tile at a world position (tile x, y sits at world x, y), or null off the map.</summary>
    public LandTile GetTileAt(Vector2 worldPosition)
    {
        // Example: world (3.4 × cellSize, 7.6 × cellSize) rounds to tile (3, 8).
        return grid[Mathf.RoundToInt(worldPosition.x / DLCV2.MapUtils.cellSize), Mathf.RoundToInt(worldPosition.y / DLCV2.MapUtils.cellSize)];
    }

    /// <summary>The map's click area (its 2D collider, if the scene gives it one) covers its tiles.</summary>
    public void FitClickArea(int width, int height)
    {
        if (GetComponent<BoxCollider2D>() is not BoxCollider2D area) return;
        // Tile centres sit at multiples of cellSize, so the box is centred between tile 0 and tile
        // width-1. For width 100 the box spans -0.5 to 99.5 cells.
        area.offset = new Vector2(width - 1, height - 1) * DLCV2.MapUtils.cellSize / 2f;
        area.size = new Vector2(width, height) * DLCV2.MapUtils.cellSize;
    }

    /// <summary>Stops filling in the settling nation's land.</summary>
    public void CancelFill()
    {
        _settleQueue = null;
        settlingTiles.Clear();
        fillAmount = 0;
    }

    // ========================
    // THE TERRAIN IN SAVED DATA (saves, scenarios and maps on disk)
    // ========================

    /// <summary>The map's size, name and terrain into <paramref name="data"/>: a tile a value, row by row from the bottom.</summary>
    public void SaveTerrain(GameData data)
    {
        // Width and height come from GameData.Inst, not from data. The index layout matches
        // TerrainEditor.SaveMap: with width 4, entry 6 is tile (2,1).
        data.width = GameData.Inst.width;
        data.height = GameData.Inst.height;
        data.mapName = mapName;
        data.terrain = Enumerable.Range(0, data.width * data.height).Select(i => grid[i % data.width, i / data.width].type).ToList();
    }

    /// <summary>The terrain of saved data as a terrain image, in the colours LandTile.SetType reads (CreateMapFromTexture builds the map from it).</summary>
    public static Texture2D TerrainImage(GameData data)
    {
        // Pixel (i % width, i / width) takes a fixed colour per terrain, and types not listed,
        // Empty among them, become white. No Apply is needed for CreateMapFromTexture, since
        // GetPixel reads the CPU-side pixels SetPixel wrote.
        var image = new Texture2D(data.width, data.height) { name = data.mapName };
        for (int i = 0; i < data.terrain.Count; i++)
            image.SetPixel(i % data.width, i / data.width, data.terrain[i] switch
            {
                Terrain.Land => new Color32(0, 200, 0, 255),
                Terrain.Forest => new Color32(47, 0, 0, 255),
                Terrain.Hills => new Color32(95, 0, 0, 255),
                Terrain.Grassland => new Color32(119, 0, 0, 255),
                Terrain.Desert => new Color32(143, 0, 0, 255),
                Terrain.Tundra => new Color32(191, 0, 0, 255),
                Terrain.Mountains => new Color32(215, 0, 0, 255),
                Terrain.Water => new Color32(239, 0, 0, 255),
                Terrain.CrossingTile => Color.Lerp(new Color(1f, 0.75294117647f, 0.79607843137f, 1f), Color.white, 0.42f),
                _ => Color.white,
            });
        return image;
    }
}
