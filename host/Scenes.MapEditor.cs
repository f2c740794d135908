// The "MapEditorScene": the terrain editor's map, its tools (terrain toggles, brush, bucket, undo), the top bar
// with save and quit, the editor's controls and camera, and the dialogs. The map comes from the menu's setup
// (MapEditor survives the scene change); started alone, the scene's own MapEditor gives 20 x 15.
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public static partial class Scenes
{
    /// <summary>
    /// A toggle with a text label as its child.
    /// </summary>
    static Toggle LabelledToggle(GameObject parent, string name)
    {
        var toggle = Child<Toggle>(parent, name);
        Child<TextMeshProUGUI>(toggle.gameObject, "Label");
        return toggle;
    }

    static void MapEditorScene()
    {
        var editor = new GameObject("Map Editor").AddComponent<MapEditor>();
        editor.width = 20;
        editor.height = 15;
        new GameObject("Persistent Data", typeof(PersistentDataManager));     // on its own: a second copy destroys its object
        new GameObject("Managers", typeof(GameManager), typeof(UnityEngine.EventSystems.EventSystem), typeof(GUIManager));

        // Tagged "MainCamera" so that Camera.main finds it. Both scripts are given this same
        // camera.
        var camera = new GameObject("Main Camera", typeof(Camera), typeof(CameraFollowZoom), typeof(MapEditorCameraControl), typeof(MapEditorControls));
        camera.tag = "MainCamera";
        camera.GetComponent<CameraFollowZoom>().mainCamera = camera.GetComponent<Camera>();
        camera.GetComponent<MapEditorControls>().mainCamera = camera.GetComponent<Camera>();

        var canvas = new GameObject("Canvas", typeof(Canvas));
        var handler = Child<MapEditorHandler>(canvas, "Top Bar");         // opens the map before the editor's tools start
        handler.quitBtn = Pressing(canvas, "Quit", handler.QuitToMenu);

        var terrainEditor = new GameObject("Terrain Editor").AddComponent<TerrainEditor>();
        terrainEditor.map = new GameObject("Map Mesh", typeof(MeshRenderer), typeof(MeshFilter));
        terrainEditor.map.transform.SetParent(terrainEditor.transform, false);
        terrainEditor.brush = new GameObject("Brush").transform;
        new GameObject("Brush Mesh", typeof(MeshRenderer)).transform.SetParent(terrainEditor.brush, false);
        // The brush starts hidden.
        terrainEditor.brush.gameObject.SetActive(false);
        // Each name is both the toggle's object name and a public field of TerrainEditor. A name
        // with no field makes GetField return null and SetValue throw.
        foreach (var field in new[] { "landTgl", "forestTgl", "hillsTgl", "grasslandTgl", "desertTgl", "tundraTgl", "mountainsTgl", "crossingTgl", "waterTgl" })
            typeof(TerrainEditor).GetField(field).SetValue(terrainEditor, LabelledToggle(canvas, field));
        var brushSize = terrainEditor.brushSlider = Child<Slider>(canvas, "Brush Size");
        (brushSize.minValue, brushSize.maxValue, brushSize.wholeNumbers) = (1, 10, true);

        // The collider is added with the object, so it is in place before Map's own Awake runs on
        // AddComponent.
        var map = new GameObject("Map", typeof(BoxCollider2D)).AddComponent<Map>();
        map.gameObject.layer = DLCV2.MapUtils.mapLayerIndex;
        StandIn.Engine.LeaveUnassigned(map, nameof(Map.defaultTexture));

        Dialogs(canvas);
    }
}
