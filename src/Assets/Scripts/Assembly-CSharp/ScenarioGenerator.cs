using System.Collections.Generic;
using System.IO;
using System.Linq;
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

        var data = new GameData { allNations = new List<NationBase>(), allCities = new List<CityBase>() };

        // Create Atlas
        data.atlas = new Rect[terrainMap.width, terrainMap.height];
        for (int x = 0; x < terrainMap.width; x++)
        {
            for (int y = 0; y < terrainMap.height; y++)
            {
                data.atlas[x, y] = new Rect(x, y, x+0.99f, y+0.99f);
            }
        }

        // Create Nations
        for (int x = 0; x < terrainMap.width; x++)
        {
            for (int y = 0; y < terrainMap.height; y++)
            {
                var nationTile = terrainMap.GetPixel(x, y);

                if (nationTile == Color.white) // Land
                {
                    CheckExistingNation(terrainMap.GetPixel(x, y, 1), x, y, data, out NationBase nation);
                    nation.landTiles.Add(new Vector2Int(x, y));

                    // Check neighbours
                    if (y + 1 <= terrainMap.height - 1)
                        CheckExistingNation(terrainMap.GetPixel(x, y + 1, 1), x, y + 1, data, out _);
                    if (x + 1 <= terrainMap.width - 1)
                        CheckExistingNation(terrainMap.GetPixel(x + 1, y, 1), x + 1, y, data, out _);
                    if (x + 1 <= terrainMap.width - 1 && y + 1 <= terrainMap.height - 1)
                        CheckExistingNation(terrainMap.GetPixel(x + 1, y + 1, 1), x + 1, y + 1, data, out _);
                    if (x - 1 >= 0 && y + 1 <= terrainMap.height - 1)
                        CheckExistingNation(terrainMap.GetPixel(x - 1, y + 1, 1), x - 1, y + 1, data, out _);
                    if (x - 1 >= 0)
                        CheckExistingNation(terrainMap.GetPixel(x - 1, y, 1), x - 1, y, data, out _);
                    if (x - 1 >= 0 && y - 1 >= 0)
                        CheckExistingNation(terrainMap.GetPixel(x - 1, y - 1, 1), x - 1, y - 1, data, out _);
                    if (y - 1 >= 0)
                        CheckExistingNation(terrainMap.GetPixel(x, y - 1, 1), x, y - 1, data, out _);
                    if (x + 1 <= terrainMap.width - 1 && y - 1 >= 0)
                        CheckExistingNation(terrainMap.GetPixel(x + 1, y - 1, 1), x + 1, y - 1, data, out _);
                }
            }
        }

        // Setup allies
        data.allNations.ForEach(_ => { _.stat = new Dictionary<int, NationStat>(); });

        // Setup war
        data.allNations.ForEach(_ => { _.forceGoals = new List<ForceGoal>(0); });

        // Setup puppets
        data.allNations.ForEach(_ => { _.puppets = new List<int>(0); });

        // Setup indexes
        data.allNations.ForEach(_ => { _.nationAlert = new int[data.allNations.Count]; });

        // Setup cities
        int i = 0;
        foreach (var nationBase in data.allNations)
        {
            foreach (var tile in nationBase.landTiles)
            {
                CityBase city = new CityBase
                {
                    id = i,
                    x = tile.x,
                    y = tile.y,
                    level = 5,
                    cityType = (CityType)Random.Range(0, 5),
                    owner = nationBase.id,
                    previousOwner = nationBase.id,
                    fortLevel = 1,
                    port = terrainMap.GetPixel(tile.x + 1, tile.y).b == 1 || terrainMap.GetPixel(tile.x - 1, tile.y).b == 1 || terrainMap.GetPixel(tile.x, tile.y + 1).b == 1 || terrainMap.GetPixel(tile.x, tile.y - 1).b == 1 || 
                           terrainMap.GetPixel(tile.x + 1, tile.y - 1).b == 1 || terrainMap.GetPixel(tile.x + 1, tile.y + 1).b == 1 || terrainMap.GetPixel(tile.x - 1, tile.y - 1).b == 1 || terrainMap.GetPixel(tile.x - 1, tile.y + 1).b == 1 
                };
                i++;
                data.allCities.Add(city);
                nationBase.cities.Add(city.id);
            }
        }

        string path = Path.Combine(GlobalSettings.saveFolderPath, "mods", mapName + ".json");
        GlobalSettings.SaveJSONToFile(data, path);
    }

    public void CheckExistingNation(Color color, int x, int y, GameData data, out NationBase nation)
    {
        var nat = data.allNations.FirstOrDefault(o => o.color == color);
        if (nat != null)
        {
            nation = nat;
        }
        else
        {
            var newNation = new NationBase { color = color, id = data.allNations.Count, cities = new List<int>(0), landTiles = new List<Vector2Int>(0) };
            data.allNations.Add(newNation);
            nation = newNation;
        }
    }

    public bool ColorsAreSimilarEnough(Color a, Color b)
    {
        const float epsilon = 10 / 255f;
        return Mathf.Abs(a.r - b.r) < epsilon && Mathf.Abs(a.g - b.g) < epsilon && Mathf.Abs(a.b - b.b) < epsilon;
    }
}
