/*
 * Runs the map editor end to end: it is opened from the main menu with a chosen size, painted
 * through simulated clicks, undone, saved through the modal name input, and listed or reopened
 * from the menu's map list. The helpers depend on call order. OpenEditor must run before
 * ClickTile, PressUndo or Save, since these read the editor's singletons. SavedAndPicked chains
 * opening, saving and picking a map, so the tests that use it start from a saved 9 x 9 map chosen
 * in the menu.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.UI;
using Xunit;

public class MapEditorTests
{
    /// <summary>The menu's setup opens the editor on a new map of the chosen size.</summary>
    static void OpenEditor(int width, int height)
    {
        Play.Start("MainMenu");
        var setup = Play.Find<MapEditorSetup>();
        // The editor button is a sibling of the setup object and is found by name under their
        // shared parent.
        MenuTests.Press(setup.transform.parent.Find("Open Map Editor").GetComponent<Button>());
        setup.widthSlider.value = width;
        setup.heightSlider.value = height;
        setup.startMapButton.onClick.Invoke();
        // After these two frames the editor scene is the active one, which the first test checks.
        Play.Frames(2);
    }

    /// <summary>A click on the map at tile (x, y), as the mouse gives it.</summary>
    static void ClickTile(int x, int y)
    {
        InputControls.LandActions land = MapEditorControls.Instance.inputs.Land;
        // Tile coordinates serve as world coordinates, so the camera turns tile (x, y) straight
        // into a screen point.
        land.Mouse.Press((Vector2)Camera.main.WorldToScreenPoint(new Vector3(x, y, 0)));
        // Both the Mouse action and legacy mouse button 0 are set before Click fires, so either
        // reading of the pointer sees the press.
        UnityEngine.Input.PressMouseButton(0);
        Play.Frames(1);
        land.Click.Trigger();
        Play.Frames(1);
    }

    static void PressUndo()
    {
        // Mouse button 0 is held for a frame before the undo button is invoked, the same input
        // state a click on the button would give.
        UnityEngine.Input.PressMouseButton(0);
        Play.Frames(1);
        TerrainEditor.Inst.undoButton.onClick.Invoke();
    }

    static void Save(string name)
    {
        MapEditorHandler.Instance.saveBtn.onClick.Invoke();
        var input = ModalInputPanel.instance;
        input._inputField.text = name;
        // Confirm submits the typed name. Once saved, the game is back in the main menu.
        input.Confirm();
        Play.Frames(2);
    }

    /// <summary>A new 9 x 9 map saved as "Lake Isle", then picked in the menu's list of maps.</summary>
    static ListingPage SavedAndPicked()
    {
        OpenEditor(9, 9);
        Save("Lake Isle");
        // The new game toggle shows the view whose ListingPage holds the saved maps, and Pick
        // selects one by name.
        MenuTests.Press(MenuTests.Menu.newGameTgl);
        var maps = MenuTests.Menu.newGameView.GetComponent<ListingPage>();
        MenuTests.Pick(maps, "Lake Isle");
        return maps;
    }

    [Fact]
    public void E1_ANewMapIsPaintedUndoneSavedAndListed()
    {
        OpenEditor(12, 8);
        Assert.Equal("MapEditorScene", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
        Assert.Equal((12, 8), (TerrainEditor.Inst.drawTexture.width, TerrainEditor.Inst.drawTexture.height));
        // On a 12 x 8 map, column 0 belongs to the border, while (5, 3) lies inside.
        Assert.Equal(Terrain.CrossingTile, TerrainEditor.grid[0, 3]);   // a crossing border round the new map
        Assert.Equal(Terrain.Empty, TerrainEditor.grid[5, 3]);

        TerrainEditor.Inst.forestTgl.isOn = true;                   // choosing a terrain puts the brush away
        TerrainEditor.Inst.brushTgl.isOn = true;                    // the brush toggle takes it out: a click paints
        ClickTile(5, 3);
        // (1, 1) staying empty shows that the click painted only around (5, 3).
        Assert.Equal((Terrain.Forest, Terrain.Empty), (TerrainEditor.grid[5, 3], TerrainEditor.grid[1, 1]));
        Assert.Equal((Color32)TerrainEditor.Inst.GetTileColor(Terrain.Forest), (Color32)TerrainEditor.Inst.drawTexture.GetPixel(5, 3));

        PressUndo();
        Assert.Equal(Terrain.Empty, TerrainEditor.grid[5, 3]);

        TerrainEditor.Inst.hillsTgl.isOn = true;
        TerrainEditor.Inst.brushTgl.isOn = true;
        TerrainEditor.Inst.bucketTgl.isOn = true;                   // the bucket, pressed with the brush out: a click fills
        Assert.False(TerrainEditor.Inst.brushTgl.isOn);
        ClickTile(5, 3);
        Assert.Equal(Terrain.Hills, TerrainEditor.grid[1, 1]);       // the whole empty inside, not the border
        Assert.Equal(Terrain.Hills, TerrainEditor.grid[10, 6]);
        Assert.Equal(Terrain.CrossingTile, TerrainEditor.grid[0, 0]);
        Assert.Same(TerrainEditor.Inst.drawTexture, TerrainEditor.Inst.map.GetComponent<MeshRenderer>().material.GetTexture("_BaseMap"));
        Texture2D final = TerrainEditor.Inst.GetFinalImage();      // the image Save exports: each pixel its tile's terrain
        // i % 12 and i / 12 walk all 96 pixels row by row; for example, i = 13 is pixel (1, 1).
        Assert.All(Enumerable.Range(0, 12 * 8), i => Assert.Equal((Color32)TerrainEditor.Inst.GetTileColor(TerrainEditor.grid[i % 12, i / 12]), (Color32)final.GetPixel(i % 12, i / 12)));

        Save("Hill Country");
        Assert.Equal("MainMenu", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
        // The reload fills customMaps from the saved files, so the new map can be read by its
        // name.
        MenuDataManager.Instance.LoadCustomMaps();                 // as the menu's map list does
        Assert.Equal((12, 8), (MenuDataManager.Instance.customMaps["Hill Country"].mapTexture.width, MenuDataManager.Instance.customMaps["Hill Country"].mapTexture.height));
    }

    [Fact]
    public void E1_UndoOnAnOpenedMapTakesBackEachTileOnce()
    {
        // The edit button reopens the saved map in the editor, and 120 frames let it load.
        MenuTests.Press(SavedAndPicked().showcase.editButton);
        Play.Frames(120);
        TerrainEditor editor = TerrainEditor.Inst;
        // A brush of 3 around (4, 4) covers x and y from 3 to 5, so the checked tile (3, 5) is one
        // of its corners.
        editor.brushSlider.value = 3;
        editor.forestTgl.isOn = true;
        editor.brushTgl.isOn = true;
        ClickTile(4, 4);
        editor.landTgl.isOn = true;
        editor.brushTgl.isOn = true;
        ClickTile(4, 4);                                            // the 3 x 3 forest is land again
        Nation land = GameManager.instance.playerNation;
        int area = land.area;

        // The undos take back the strokes in reverse order: first the land stroke, then the forest
        // stroke.
        PressUndo();
        Assert.Equal((Terrain.Forest, area + 9), (TerrainEditor.grid[3, 5], land.area));   // once for each of the 9 tiles
        PressUndo();
        Assert.Equal((Terrain.Empty, 0), (TerrainEditor.grid[3, 5], Map.grid[3, 5].levelOfDevelopment));   // its development starts again
    }

    [Fact]
    public void E1_TheWheelZoomsTheEditorCameraAndTheMoveKeysDoNot()
    {
        OpenEditor(12, 8);
        MapEditorCameraControl control = MapEditorCameraControl.Instance;
        float zoom = control.cameraFollowZoom.zoom;
        control.inputs.Land.Move.Press(new Vector2(0, 1));
        Play.Frames(2);
        control.inputs.Land.Move.Release();
        Assert.Equal(zoom, control.cameraFollowZoom.zoom);

        UnityEngine.Input.SetAxis("Mouse ScrollWheel", 1);
        Play.Frames(1);
        UnityEngine.Input.SetAxis("Mouse ScrollWheel", 0);
        Assert.NotEqual(zoom, control.cameraFollowZoom.zoom);
    }

    [Fact]
    public void E1_QuitAsksThenReturnsToTheMenu()
    {
        OpenEditor(6, 6);
        MapEditorHandler.Instance.quitBtn.onClick.Invoke();
        // Quitting first shows a confirmation, and the scene changes only after the confirm button
        // is pressed.
        Assert.True(ModalWindowPanel.instance.confirmButton.gameObject.activeSelf);
        ModalWindowPanel.instance.confirmButton.onClick.Invoke();
        Play.Frames(1);
        Assert.Equal("MainMenu", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void E1_AnEditorMapPlaysWithItsLand()
    {
        MenuTests.Press(SavedAndPicked().showcase.playButton);
        Play.Frames(120);

        Assert.Equal("SampleScene", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
        // A 9 x 9 map with a one-tile border leaves 7 x 7 = 49 land tiles inside.
        Assert.Equal(49, Map.grid.allTheList.Count(t => t.isLand));      // the inside within the crossing border
        Assert.NotEmpty(Events.activeNations);
    }
}
