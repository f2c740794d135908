// God mode in the game scene: the painter with its brush and masks, the god mode panel (world AI toggles and the
// tools), the statistics panel, the button that opens the panel, and the city labels with their popup.
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
    /// <summary>
    /// Builds god mode into the game scene. It reuses a MapManager already in the scene and makes
    /// one only when none is found.
    /// </summary>
    static void GodMode()
    {
        // The screens the painter reports to (the in-game screens add them when they come first).
        MapManager manager = Object.FindObjectOfType<MapManager>() ?? new GameObject("Map Manager").AddComponent<MapManager>();
        manager.waterNoiseTexture = new[] { new Texture2D(1, 1) };   // the water's noise art: a blank placeholder


        // The brush hangs under the painter, with "border" and "edge" nested below it. The loading
        // screen starts hidden.
        var painter = new GameObject("Area Painter").AddComponent<AreaPainter>();
        painter.spawnSize = 3;
        painter.brush = new GameObject("Brush").transform;
        painter.brush.SetParent(painter.transform, false);
        var border = new GameObject("border").transform;
        border.SetParent(painter.brush, false);
        new GameObject("edge").transform.SetParent(border, false);
        painter.terrainMaskSprite = new GameObject("Terrain Mask", typeof(SpriteRenderer)).transform;
        painter.terrainColorSprite = new GameObject("Terrain Colour", typeof(SpriteRenderer)).transform;
        painter.loadingScreen = new GameObject("Loading");
        painter.loadingScreen.SetActive(false);

        var canvas = new GameObject("God Mode Canvas", typeof(Canvas));
        var panel = Child<GodModePanel>(canvas, "God Mode Panel");
        (panel._viewObject = Child<RectTransform>(panel.gameObject, "View").gameObject).SetActive(false);   // the panel opens closed
        // Each name must match a public field of GodModePanel. GetField gives null for any other
        // name, and SetValue then throws. All ranges are whole numbers, e.g. 2 to 20 for alliance
        // size.
        foreach (var (slider, min, max) in new[] { ("_spawnSize", 1, 20), ("_t_territorySlider", 1, 50), ("_t_terrainSlider", 1, 10), ("_wai_allianceSize", 2, 20) })
        {
            var s = Child<Slider>(panel.gameObject, slider);
            (s.minValue, s.maxValue, s.wholeNumbers) = (min, max, true);
            typeof(GodModePanel).GetField(slider).SetValue(panel, s);
        }
        (panel.bucketTool = Child<Toggle>(panel.gameObject, "Bucket")).onValueChanged.AddListener(panel.BucketToolSwitched);
        // Each press flips the panel, from open to closed and back.
        Pressing(canvas, "God Mode", () => panel.SetActive(!panel.IsActive()));
        Child<StatsPanel>(canvas, "Stats Panel");

        // The cities' labels on the map, and the popup a press on one opens.
        manager.cityLabelPrefab = Prefab("City Label", typeof(CityLogic)).GetComponent<CityLogic>();
        // The labels get a canvas of their own, apart from the god mode canvas.
        manager.cityLabelParent = new GameObject("City Labels", typeof(Canvas)).transform;
        var menu = new GameObject("City Menu").AddComponent<CityMenu>();
        menu.popupPrefab = Prefab("City Popup", typeof(CityPopup)).GetComponent<CityPopup>();
        menu.popupPrefab.nationLink = LinkRow<NationLink>(menu.popupPrefab.gameObject, "Rightful Owner");
        menu.popupParent = canvas.transform;
    }
}
