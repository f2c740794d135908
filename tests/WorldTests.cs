/*
 * Builds worlds from small terrain images made by World.Image, then checks the map's tile grid,
 * the editor grid, the drawn textures, the border and water pieces, the map-mode colours, the
 * screenshot file, the Perlin overlay and ScenarioGenerator's JSON. Each test starts SampleScene
 * again with Play.Start, so no tiles carry over from one test to the next. Tiles are read as
 * Map.grid[x, y] with y = 0 at the bottom, since World.Image writes its first string to the top
 * row. Colours are compared as Color32, so differences smaller than one byte step do not count.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using BriveTor;
using Newtonsoft.Json;
using UnityEngine;
using Xunit;

public class WorldTests
{
    static void Shows(Color expected, Color actual) => Assert.Equal((Color32)expected, (Color32)actual);

    [Fact]
    public void B1_AWorldIsBuiltFromATerrainImage()
    {
        Play.Start("SampleScene");
        // The top string lands at y = 1, so x runs through the eight terrain letters there, and
        // the bottom row is all land.
        Map.instance.CreateMapFromTexture(World.Image("Isles", "LFHDTWC.", "LLLLLLLL"));
        Play.Frames(1);

        Terrain[] expected = { Terrain.Land, Terrain.Forest, Terrain.Hills, Terrain.Desert, Terrain.Tundra, Terrain.Water, Terrain.CrossingTile, Terrain.Empty };
        for (int x = 0; x < expected.Length; x++)
        {
            LandTile tile = Map.grid[x, 1];
            Assert.Equal(expected[x], tile.type);
            Assert.Equal(expected[x], TerrainEditor.grid[x, 1]);
            Assert.Equal((Color32)expected[x].GetColor(), (Color32)Map.instance.mainTexture.GetPixel(x, 1)); // the map shows the terrain
        }
        Assert.True(Map.grid[0, 0].isLand && !Map.grid[5, 1].isLand && Map.grid[7, 1].isLand);   // Empty is plain land, as the editor paints it
        // pright is the neighbour at x + 1 and pdown the one at y - 1.
        Assert.Same(Map.grid[1, 1], Map.grid[0, 1].pright);
        Assert.Same(Map.grid[0, 0], Map.grid[0, 1].pdown);
    }

    [Fact]
    public void B1_AnEmptyMapHasACrossingBorderAroundNothing()
    {
        Play.Start("SampleScene");
        // The editor's empty map is made first, then the map's own empty map.
        TerrainEditor.Inst.CreateEmptyMap(60, 40);
        Map.instance.CreateEmptyMap();

        Assert.Equal(60, TerrainEditor.grid.MAX_POS);
        // The midpoints of the four edges must be crossing tiles, and the centre must be Empty.
        foreach (var (x, y) in new[] { (0, 20), (59, 20), (30, 0), (30, 39) })
            Assert.Equal(Terrain.CrossingTile, TerrainEditor.grid[x, y]);
        Assert.Equal(Terrain.Empty, TerrainEditor.grid[30, 20]);
        Texture2D drawing = TerrainEditor.Inst.drawTexture;
        Assert.Equal((Color32)Terrain.CrossingTile.GetColor(), (Color32)drawing.GetPixel(59, 39));
        Assert.Equal((Color32)Terrain.Empty.GetColor(), (Color32)drawing.GetPixel(30, 20));
        Assert.Equal((60, 40), (Map.instance.mainTexture.width, Map.instance.mainTexture.height));
        Assert.Equal(0f, Map.instance.mainTexture.GetPixel(30, 20).a);   // nothing drawn on the map yet
    }

    [Fact]
    public void B1_TheBorderAndTheWaterLieOnTheMapsEdge()
    {
        Play.Start("SampleScene");
        Map.instance.CreateMapFromTexture(World.Image("Wide", Enumerable.Repeat(new string('L', 20), 10).ToArray()));
        float edge = Map.MAX_COORDS;
        Transform map = Map.instance.transform;
        // Unity names instantiated copies after the prefab plus "(Clone)", which is how each kind
        // of piece is picked out.
        List<Vector3> Pieces(GameObject prefab) => Enumerable.Range(0, map.childCount).Select(map.GetChild)
            .Where(c => c.name == prefab.name + "(Clone)").Select(c => c.localPosition).ToList();
        List<Vector3> border = Pieces(Map.instance.mapBorber), water = Pieces(Map.instance.water);

        Assert.Equal(border.Where(p => p.z == -edge).Select(p => p.x).Order(), border.Where(p => p.z == edge).Select(p => p.x).Order());   // top over bottom
        Assert.Equal(border.Where(p => p.x == edge).Select(p => p.z).Order(), border.Where(p => p.x == -edge).Select(p => p.z).Order());   // left beside right
        Assert.NotEmpty(water);
        Assert.All(water, p => Assert.Contains(p.y == 0 ? edge : edge + 1, new[] { Mathf.Abs(p.x), Mathf.Abs(p.z) }));   // on the edge, and a tile beyond
    }

    [Fact]
    public void B1_GrasslandAndMountainsComeBackFromSavedTerrain()
    {
        Play.Start("SampleScene");
        // terrain lists tiles by x for this one-row map: grassland, mountains, land.
        var saved = new GameData { width = 3, height = 1, mapName = "Steppe", terrain = new() { Terrain.Grassland, Terrain.Mountains, Terrain.Land } };
        Map.instance.CreateMapFromTexture(Map.TerrainImage(saved));      // as a save, a scenario or a map is loaded

        Assert.Equal(saved.terrain, Enumerable.Range(0, 3).Select(x => Map.grid[x, 0].type));
        // Grassland and mountains count as land.
        Assert.True(Map.grid[0, 0].isLand && Map.grid[1, 0].isLand);
    }

    [Fact]
    public void B6_MapModesRecolourTheTilesOfTwoNations()
    {
        Play.Start("SampleScene");
        // Forest is the bottom row, so (4, 0) is one of blue's forest tiles; red holds columns 0
        // to 2 and blue columns 3 to 5.
        Map.instance.CreateMapFromTexture(World.Image("Two", "LLLLLL", "FFFFFF"));
        Nation red = World.Nation("Red", Color.red), blue = World.Nation("Blue", Color.blue);
        World.Give(red, 0, 2);
        World.Give(blue, 3, 5);
        Map.grid[4, 0].landValue = 1;
        Texture2D map = Map.instance.mainTexture;
        Color Shown(MapMode mode)
        {
            Map.instance.setTargetMapMode(mode);
            Play.Frames(1);
            return map.GetPixel(4, 0);
        }

        Shows(Color.blue, Shown(MapMode.Political));
        Shows(Color.red, map.GetPixel(1, 1));
        Assert.NotEqual((Color32)Color.blue, (Color32)Shown(MapMode.Terrain));
        Shows(Color.blue, Shown(MapMode.Wars));
        Shows(new Color(0.8f, 0.8f, 0.8f), Shown(MapMode.Income));             // land value 1 on forest: 0.2 of 0.25
        Shows(Color.black, map.GetPixel(3, 0));                               // no land value

        GameLogic.instance.selectedNation = red;
        // With red selected and no alliance, blue's tile shows red mixed half way with a brown.
        // Once the two are allied, it shows a blue shade instead.
        Color brownMix = Color.Lerp(Color.red, new Color(0.75f, 0.55f, 0.45f), 0.5f);
        Shows(brownMix, Shown(MapMode.Alliances));
        red.alliance = blue.alliance = new Alliance(red, new() { blue }, false);
        Shows(Color.Lerp(Color.red, new Color(0.57f, 0.67f, 0.91f), 0.5f), Shown(MapMode.Alliances));
        // In puppet view the tile of a nation other than the selected one is drawn with alpha 0.3.
        Assert.Equal(0.3f, Shown(MapMode.Puppets).a, 2);                      // others fade to grey
        Shows(brownMix, map.GetPixel(1, 1));
    }

    [Fact]
    public void B6_TheAllianceViewLeavesTheSeaAsItIs()
    {
        Play.Start("SampleScene");
        // x = 2 is the water tile.
        Map.instance.CreateMapFromTexture(World.Image("Bay", "LLW"));
        Nation red = World.Nation("Red", Color.red);
        World.Give(red, 0, 1);
        GameLogic.instance.selectedNation = red;
        Color Sea(MapMode mode)
        {
            Map.instance.setTargetMapMode(mode);
            Play.Frames(1);
            return Map.instance.mainTexture.GetPixel(2, 0);
        }

        Shows(Sea(MapMode.Political), Sea(MapMode.Alliances));
    }

    [Fact]
    public void B7_MapScreenshotIsAPngOfTheTerrain()
    {
        Play.Start("SampleScene");
        Map.instance.CreateMapFromTexture(World.Image("Shot.1", "LW", "FD"));
        Map.instance.SaveMapScreenshot();

        // The file name is the map's name with its dot dropped, followed by " - Random.png".
        string file = Path.Combine(Application.persistentDataPath, "Screenshots", "Shot1 - Random.png");
        var png = new Texture2D(1, 1);
        Assert.True(png.LoadImage(File.ReadAllBytes(file)));
        Assert.Equal((2, 2), (png.width, png.height));
        // (1, 1) is the top-right W, and (0, 0) is the bottom-left F.
        Assert.Equal((Color32)Terrain.Water.GetColor(), (Color32)png.GetPixel(1, 1));
        Assert.Equal((Color32)Terrain.Forest.GetColor(), (Color32)png.GetPixel(0, 0));
    }

    [Fact]
    public void B7_PerlinNoiseGenShadesItsOverlayAndStartsTurningIt()
    {
        Play.Start("SampleScene");
        var perlin = Play.Find<PerlinNoiseGen>();
        Play.Frames(2);
        var texture = (Texture2D)perlin.targetRenderer.material.GetTexture("_NoiseTex");
        Assert.Equal((64, 64), (texture.width, texture.height));
        Color a = texture.GetPixel(5, 9), b = texture.GetPixel(40, 21);
        Assert.NotEqual(a, b);                                           // noise, not a flat fill
        // Pixel (5, 9) samples the noise at (5/64 * 4, 9/64 * 4): the texture covers four noise
        // units across.
        Assert.Equal(a.r, Mathf.PerlinNoise(5f / 64 * 4, 9f / 64 * 4), 2); // black to white by the noise
        Assert.True(perlin.GetComponent<RotateAutomatically>().enabled);
        Assert.NotEqual(0f, perlin.transform.eulerAngles.z);
    }

    [Fact]
    public void B8_ScenarioGeneratorWritesJsonThatLoadsBackIntoGameData()
    {
        Play.Start("SampleScene");
        var generator = new GameObject("Generator").AddComponent<ScenarioGenerator>();
        generator.mapName = "Twins";
        Color sea = Color.blue;
        generator.terrainMap = new Texture2D(4, 2);                       // bottom row first: land is white
        // SetPixels fills from the bottom row, so y = 0 is all sea, and y = 1 has white land at x
        // = 0 and x = 1.
        generator.terrainMap.SetPixels(new[] { sea, sea, sea, sea, Color.white, Color.white, sea, sea });
        generator.nationsMap = new Texture2D(4, 2);
        // Red marks the land tile at (0, 1) and green the one at (1, 1).
        generator.nationsMap.SetPixels(new[] { sea, sea, sea, sea, Color.red, Color.green, sea, sea });
        generator.GenerateGameData();

        var data = JsonConvert.DeserializeObject<GameData>(File.ReadAllText(Path.Combine(Constants.SAVE_PATH, "mods", "Twins.json")));
        // The third colour is the sea's blue, which is also read from the nations map.
        Assert.Equal(new[] { Color.red, Color.green, Color.blue }, data.nations.ConvertAll(n => n.color));
        Assert.Equal(2, data.cities.Count);                                // a city on each land tile
        // The second city stands on (1, 1) with rp 1.
        Assert.Equal((1, 1, 1), (data.cities[1].x, data.cities[1].y, data.cities[1].rp));
        // Each atlas entry is built with the width of a Rect of 0.99.
        Assert.Equal(new Rect(3, 1, 0.99f, 0.99f).width, data.atlas[3, 1].width);
    }
}
