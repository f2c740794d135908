using System.Linq;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.UI;
using Xunit;

public class GodModeTests
{
    // The game scene on a map of the rows (top row first), no nation yet, the god mode panel opened by its button.
    static GodModePanel Open(params string[] rows)
    {
        Play.Start("SampleScene");
        Map.instance.CreateMapFromTexture(World.Image("God", rows));
        Play.Frames(1);
        GameObject.Find("God Mode").GetComponent<Button>().onClick.Invoke();
        Play.Frames(1);
        return GodModePanel.Instance;
    }

    static LandTile Tile(int x, int y) => Map.grid[x, y];

    // The pointer rests on the tile: the mouse the painter reads and the pointer action the map reads.
    static void Point(LandTile tile)
    {
        // Tiles sit at world points equal to their grid indices, at z = 0.
        Vector2 screen = Camera.main.WorldToScreenPoint(new Vector3(tile.x, tile.y, 0));
        Mouse.current.position.Set(screen);
        // Setting only one of the two would leave the painter and the map pointing at different
        // tiles.
        Inputs.instance.inputs.Land.Mouse.Press(screen);
        Play.Frames(1);
    }

    internal static void Click(LandTile tile, bool right = false)
    {
        Point(tile);
        var button = right ? Mouse.current.rightButton : Mouse.current.leftButton;
        // Press and release get a frame each, so the tools see the down and the up in separate
        // updates.
        button.Press();
        Play.Frames(1);
        button.Release();
        Play.Frames(1);
    }

    // A nation spawned on the capital tile, then given the free land the territory tool's click on the other tile reaches.
    static Nation SpawnWithLand(GodModePanel panel, LandTile capital, LandTile land)
    {
        panel._t_spawnNations.isOn = true;
        Click(capital);
        // The spawn tool is turned off before the territory tool is on, so the capital click below
        // picks the nation instead of spawning another.
        panel._t_spawnNations.isOn = false;
        panel._t_editTerritory.isOn = true;
        Click(capital);
        Click(land);
        panel._t_editTerritory.isOn = false;
        return capital.owner;
    }

    // Rows y = 4 (top) to 0: land, with water at x = 9 in the lower three rows, forest and hills at the right edge.
    static readonly string[] Land = { "LLLLLLLLLLLLLLLLLLLL", "LLLLLLLLLLLLLLLLLLLL", "LLLLLLLLLWLLLLLLLLLL", "LLLLLLLLLWLLLLLLLLLF", "LLLLLLLLLWLLLLLLLLLH" };

    [Fact]
    public void E2_GodModeSpawnsNationsAndCitiesWithSpacingAndPaintsTerritoryAndTerrain()
    {
        GodModePanel panel = Open(Land);
        Assert.True(Inputs.instance.godModeArmed);

        panel._t_spawnNations.isOn = true;
        Click(Tile(2, 2));
        Click(Tile(4, 2));                                   // within the spawn size of the first capital: refused
        Click(Tile(15, 2));
        Assert.Equal(new[] { Tile(2, 2), Tile(15, 2) }, Events.activeNations.Select(n => n.capital));
        Nation first = Tile(2, 2).owner;

        panel._t_spawnNations.isOn = false;
        panel._t_editTerritory.isOn = true;
        Click(Tile(2, 2));                                   // picks the nation to paint with
        Click(Tile(6, 4));                                   // its free province is painted, forest and hills refuse
        // (12, 0) lies beyond the water column, so the paint reached it through the top two rows,
        // where x = 9 is land.
        Assert.Same(first, Tile(12, 0).owner);
        Assert.Null(Tile(19, 1).owner);
        Assert.Null(Tile(19, 0).owner);

        panel._t_editTerritory.isOn = false;
        panel._t_spawnCities.isOn = true;
        Click(Tile(12, 0));
        Click(Tile(13, 0));                                  // too near the new city: one goes further off
        Assert.NotNull(Tile(12, 0).city);
        Assert.Null(Tile(13, 0).city);
        // Three cities: the capital's, the one at (12, 0) and the one the refused click placed
        // further off.
        Assert.Equal(3, first.cities.Count);
        // Every pair stands at least 3 tiles apart, which (13, 0), one tile from (12, 0), would
        // break.
        Assert.All(first.cities, c => Assert.True(first.cities.All(o => o == c || Vector2.Distance(o.tile.position, c.tile.position) >= 3)));

        panel._t_spawnCities.isOn = false;
        panel._t_editTerrain.isOn = true;
        Click(Tile(19, 1), right: true);                     // a right click on free land picks its terrain
        Click(Tile(5, 3));
        Assert.Equal(Terrain.Forest, Tile(5, 3).type);
    }

    [Fact]
    public void E2_ClosingGodModeEndsItsTool()
    {
        GodModePanel panel = Open(Land);
        panel._t_spawnNations.isOn = true;
        Click(Tile(2, 2));
        // Closing the panel must end the spawn tool, so the next click spawns nothing.
        GameObject.Find("God Mode").GetComponent<Button>().onClick.Invoke();
        Click(Tile(15, 2));
        Assert.Single(Events.activeNations);

        GameObject.Find("God Mode").GetComponent<Button>().onClick.Invoke();   // opened again, its tool paints again
        panel._t_spawnNations.isOn = true;
        Click(Tile(15, 2));
        Assert.Equal(2, Events.activeNations.Count);

        panel._t_spawnNations.isOn = false;
        panel._t_editTerritory.isOn = true;
        Click(Tile(2, 2));
        Click(Tile(6, 4));                                   // the first nation takes the free land
        panel._t_editTerritory.isOn = false;
        panel._t_spawnCities.isOn = true;
        GameObject.Find("God Mode").GetComponent<Button>().onClick.Invoke();   // the city tool ends with it too
        // (6, 4) is now the first nation's land, so only a live city tool could put a city there;
        // one city means the capital's alone.
        Click(Tile(6, 4));
        Assert.Single(Tile(2, 2).owner.cities);
    }

    [Fact]
    public void E2_TheBucketFillsOnlyTheConnectedLand()
    {
        // Two rows split by water at x = 3: x 0 to 2 on one side, 4 to 6 on the other.
        GodModePanel panel = Open("LLLWLLL", "LLLWLLL");
        panel._t_spawnNations.isOn = true;
        Click(Tile(0, 0));
        panel._t_spawnNations.isOn = false;
        panel.bucketTool.isOn = true;
        panel._t_editTerritory.isOn = true;
        Click(Tile(2, 1));                                   // free land, no nation chosen: the fill ends and clicks go on
        // The frames let any fill that did start run out before the check.
        Play.Frames(10);
        Assert.False(AreaPainter.instance.bucketInProgress || AreaPainter.instance.loadingScreen.activeSelf);
        Click(Tile(0, 0));                                   // picks the nation; its own land is filled first
        Play.Frames(10);
        Click(Tile(5, 1));
        Play.Frames(15);
        Nation nation = Tile(0, 0).owner;
        Assert.All(Map.grid.allTheList.Where(t => t.x > 3), t => Assert.Same(nation, t.owner));
        // (2, 1) stays free: the click with no nation filled nothing, and the water bounds the
        // fill from (5, 1).
        Assert.Null(Tile(2, 1).owner);
    }

    [Fact]
    public void E2_AStrokeWithNoNationChosenPaintsNothing()
    {
        GodModePanel panel = Open("LLLWLLL", "LLLWLLL");
        Nation nation = SpawnWithLand(panel, Tile(0, 0), Tile(2, 1));   // its side of the water
        panel._t_editTerritory.isOn = true;                  // the tool anew: no nation chosen
        Point(Tile(5, 1));
        Mouse.current.leftButton.Press();                    // pressed on free land...
        Play.Frames(1);
        Point(Tile(1, 1));                                   // ...and held over the nation's land
        Mouse.current.leftButton.Release();
        Play.Frames(1);
        // 6 is the 2 by 3 land left of the water, unchanged by the stroke.
        Assert.Equal(6, nation.tiles.Count);
        Assert.All(Map.grid.allTheList.Where(t => t.x > 3), t => Assert.Null(t.owner));
    }

    [Fact]
    public void E2_HoldingTheCityToolSpawnsOneCityAPress()
    {
        GodModePanel panel = Open(Land);
        Nation nation = SpawnWithLand(panel, Tile(2, 2), Tile(6, 4));
        panel._t_spawnCities.isOn = true;
        Point(Tile(3, 2));                                   // too near the capital: a city goes further off
        Mouse.current.leftButton.Press();
        // Six frames held down still make one city: the tool acts per press, not per frame.
        Play.Frames(6);
        Mouse.current.leftButton.Release();
        Play.Frames(1);
        // The capital's city plus the one from the press.
        Assert.Equal(2, nation.cities.Count);
    }

    [Fact]
    public void E2_ScrollSizesTheBrushAndTheWorldAIToggles()
    {
        GodModePanel panel = Open(Land);
        float reach = AreaPainter.instance.transformOffset;
        Input.SetAxis("Mouse ScrollWheel", -1);
        Play.Frames(1);
        // The axis goes back to 0 after one frame so the brush shrinks once.
        Input.SetAxis("Mouse ScrollWheel", 0);
        Assert.True(AreaPainter.instance.transformOffset < reach);

        Assert.Equal((true, Settings.allianceSize), (panel._wai_startWars.isOn, (int)panel._wai_allianceSize.value));   // they open showing the Settings
        panel._wai_startWars.isOn = !panel._wai_startWars.isOn;
        panel._wai_allianceSize.value = 7;
        Assert.Equal(panel._wai_startWars.isOn, Settings.startWars);
        Assert.Equal(7, Settings.allianceSize);
        // Flipped back so Settings.startWars is left as the test found it.
        panel._wai_startWars.isOn = !panel._wai_startWars.isOn;
    }
}
