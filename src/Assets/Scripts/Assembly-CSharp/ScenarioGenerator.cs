/*
 * Turns two textures into a scenario: white pixels of terrainMap are land, and the colour at the
 * same pixel of nationsMap tells which nation owns it. GenerateGameData walks every pixel, groups
 * nation colours through CheckExistingNation and ColorsAreSimilarEnough, and places one city on
 * every land tile. It writes the result as JSON to mods/<mapName>.json under the save path. Both
 * textures are read by pixel, so they must be readable, and nationsMap must be at least as large
 * as terrainMap.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using UnityEngine;

public class ScenarioGenerator : MonoBehaviour
{
    [Header("Scenario Generator")] public Texture2D terrainMap;
    public Texture2D nationsMap;
    public string mapName;

    public int idCounter;

    public void GenerateGameData()
    {
        idCounter = 0;

        var data = new GameData { nations = new List<NationBase>(), cities = new List<SaveCity>() };

        // Create Atlas
        data.atlas = new Rect[terrainMap.width, terrainMap.height];
        // One rect per pixel at its own coordinates, sized 0.99 by 0.99, which leaves a gap to the
        // next pixel's rect.
        for (int x = 0; x < terrainMap.width; x++)
        {
            for (int y = 0; y < terrainMap.height; y++)
            {
                data.atlas[x, y] = new Rect(x, y, 0.99f, 0.99f);
            }
        }

        // Create Nations
        for (int x = 0; x < terrainMap.width; x++)
        {
            for (int y = 0; y < terrainMap.height; y++)
            {
                var nationTile = terrainMap.GetPixel(x, y);

                // Exact comparison with Color.white, so a slightly off-white pixel is treated as
                // water.
                if (nationTile == Color.white) // Land
                {
                    // Registers the pixel's colour as a nation if no similar one exists yet, then
                    // gives that nation this tile.
                    CheckExistingNation(nationsMap.GetPixel(x, y), x, y, data, out NationBase nation);
                    nation.landTiles.Add(new Vector2Int(x, y));

                    // Check neighbours
                    if (y + 1 <= terrainMap.height - 1)
                        CheckExistingNation(nationsMap.GetPixel(x, y + 1), x, y + 1, data, out _);
                    // The neighbour checks only register colours, without adding tiles, and run
                    // even when the neighbour is water. A colour seen only beside land therefore
                    // becomes a nation with no land tiles, and ids follow where each colour was
                    // first met. The bounds tests keep every read inside terrainMap.
                    if (x + 1 <= terrainMap.width - 1)
                        CheckExistingNation(nationsMap.GetPixel(x + 1, y), x + 1, y, data, out _);
                    if (x + 1 <= terrainMap.width - 1 && y + 1 <= terrainMap.height - 1)
                        CheckExistingNation(nationsMap.GetPixel(x + 1, y + 1), x + 1, y + 1, data, out _);
                    if (x - 1 >= 0 && y + 1 <= terrainMap.height - 1)
                        CheckExistingNation(nationsMap.GetPixel(x - 1, y + 1), x - 1, y + 1, data, out _);
                    if (x - 1 >= 0)
                        CheckExistingNation(nationsMap.GetPixel(x - 1, y), x - 1, y, data, out _);
                    if (x - 1 >= 0 && y - 1 >= 0)
                        CheckExistingNation(nationsMap.GetPixel(x - 1, y - 1), x - 1, y - 1, data, out _);
                    if (y - 1 >= 0)
                        CheckExistingNation(nationsMap.GetPixel(x, y - 1), x, y - 1, data, out _);
                    if (x + 1 <= terrainMap.width - 1 && y - 1 >= 0)
                        CheckExistingNation(nationsMap.GetPixel(x + 1, y - 1), x + 1, y - 1, data, out _);
                }
            }
        }

        // Setup allies
        data.alliances = new List<Alliance>();

        // Setup war
        data.wars = new List<War>();

        // Setup puppets
        data.nations.ForEach(nation => { nation.puppetIds = new List<int>(0); });


        // Setup cities
        int i = 0;
        // Every land tile gets a city owned by its nation's id, with r drawn as 0, 1 or 2 because
        // the int Random.Range excludes 3; nations without tiles get no city.
        foreach (var nationBase in data.nations)
        {
            foreach (var tile in nationBase.landTiles)
            {
                SaveCity city = new SaveCity
                {
                    x = tile.x,
                    y = tile.y,
                    r = Random.Range(0, 3),
                    rp = nationBase.id,
                };
                i++;
                data.cities.Add(city);
            }
        }

        // CreateDirectory makes the mods folder if it is missing and does nothing if it exists; an
        // existing file of the same name is overwritten.
        string path = Path.Combine(Constants.SAVE_PATH, "mods", mapName + ".json");
        Directory.CreateDirectory(Path.GetDirectoryName(path));
        File.WriteAllText(path, JsonConvert.SerializeObject(data));
    }

    public void CheckExistingNation(Color color, int x, int y, GameData data, out NationBase nation)
    {
        // A linear search that returns the first stored nation within tolerance, so a colour close
        // to two stored ones joins the earlier one.
        var nat = data.nations.FirstOrDefault(o => ColorsAreSimilarEnough(o.color, color));
        if (nat != null)
        {
            nation = nat;
        }
        else
        {
            // The id equals the list position at creation, so ids run 0, 1, 2 in discovery order
            // and data.nations[id] is that nation.
            var newNation = new NationBase { color = color, id = data.nations.Count, landTiles = new List<Vector2Int>(0) };
            data.nations.Add(newNation);
            nation = newNation;
        }
    }

    public bool ColorsAreSimilarEnough(Color a, Color b)
    {
        // Each of r, g and b must differ by less than 10/255 (about 0.039), and alpha is ignored.
        // Red 200/255 against 209/255 is the same nation; against 212/255 it is a new one.
        const float epsilon = 10 / 255f;
        return Mathf.Abs(a.r - b.r) < epsilon && Mathf.Abs(a.g - b.g) < epsilon && Mathf.Abs(a.b - b.b) < epsilon;
    }
}
