// The host's scene builders: each makes what the Unity scene of that name holds, with the values the
// scene would have set. Unassigned references are then filled by the engine stand-in.
using StandIn;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
    public const string First = "MainMenu";

    /// <summary>A fresh engine with every scene registered, in build order.</summary>
    public static void Register()
    {
        Engine.Reset();
        Engine.RegisterScene("MainMenu", MainMenu);
        Engine.RegisterScene("SampleScene", SampleScene);
        Engine.RegisterScene("Flags", Flags);
        Engine.RegisterScene("MapEditorScene", MapEditorScene);
        Engine.RegisterScene("Game_LoadingScreen", LoadingScreen);
    }

    /// <summary>Registers the scenes and loads the first one (or the one named).</summary>
    public static void Start(string scene = null)
    {
        Register();
        Engine.LoadScene(scene ?? First);
    }

    static T Child<T>(GameObject parent, string name, Vector2 size = default) where T : Component
    {
        var go = new GameObject(name);
        go.transform.SetParent(parent.transform, false);
        ((RectTransform)go.transform).sizeDelta = size;
        return go.AddComponent<T>();
    }

    static GameObject assets;

    /// <summary>An object the code instantiates, carrying just the components it looks up; kept under an inactive root, as an asset outside the scene.</summary>
    static GameObject Prefab(string name, params System.Type[] components)
    {
        if (assets == null)
        {
            assets = new GameObject("Prefabs");
            assets.SetActive(false);
        }
        var prefab = new GameObject(name, components);
        prefab.transform.SetParent(assets.transform, false);
        return prefab;
    }

    static void MainMenu()
    {
        new GameObject("Discord", typeof(DiscordRichPresence));

        var canvas = new GameObject("Canvas", typeof(Canvas), typeof(CanvasScaler));
        ((RectTransform)canvas.transform).sizeDelta = new Vector2(Screen.width, Screen.height);
        var canvasSize = canvas.AddComponent<CanvasSize>();
        canvasSize.canvasScaler = canvas.GetComponent<CanvasScaler>();
        canvasSize.scaleLimit = true;
        canvasSize.limitValues = new Vector2(0.5f, 1.25f);
        canvas.AddComponent<CanvasMatchModeManager>();

        Child<CanvasPanelAutoCenter>(canvas, "Centered Panel", new Vector2(800, 600));
        var row = Child<LayoutElementPlatform>(canvas, "Row");
        row.minHeightDesktop = 40;
        row.minHeightMobile = 80;

        var scroll = Child<ScrollViewAutoSizer>(canvas, "Scroll View", new Vector2(300, 0));
        scroll.minHeight = 100;
        scroll.maxHeight = 400;
        scroll.content = Child<RectTransform>(scroll.gameObject, "Content", new Vector2(300, 250));

        Child<FPSPanel>(canvas, "FPS Panel");
        Child<FPSLimiter>(canvas, "FPS Limiter");
        Child<FPSCounter>(canvas, "FPS Counter");
        Child<LoadingBall>(canvas, "Loading Ball");
        Child<SimpleSuicide>(canvas, "Intro Splash").destroyTime = 2f;
        Child<DestroyIfPlatform>(canvas, "Steam Only").destroyIfDesktop = false;

        var preview = Child<ImageScalerEditor>(canvas, "Map Preview");
        preview.maskTransform = Child<RectTransform>(preview.gameObject, "Mask", new Vector2(300, 200));

        // The map editor's setup: the new map's size, previewed, and the button that opens the editor. It opens
        // hidden (its Start sets the editor's 30 FPS), until the player opens it; a new map is 20 x 15 until then.
        var editor = new GameObject("Map Editor").AddComponent<MapEditor>();
        (editor.width, editor.height) = (20, 15);
        var setup = Child<MapEditorSetup>(canvas, "Map Editor Setup");
        setup.previewImage = preview;
        foreach (var (slider, update) in new[] { ("Width", (UnityEngine.Events.UnityAction<float>)setup.UpdateWidth), ("Height", setup.UpdateHeight) })
        {
            var s = Child<Slider>(setup.gameObject, slider);
            (s.minValue, s.maxValue, s.wholeNumbers) = (3, 600, true);
            s.onValueChanged.AddListener(update);
            if (slider == "Width") setup.widthSlider = s; else setup.heightSlider = s;
        }
        setup.startMapButton = Pressing(setup.gameObject, "Start", setup.CreateEmptyMap);
        setup.gameObject.SetActive(false);
        Pressing(canvas, "Open Map Editor", () => setup.gameObject.SetActive(true));

        new GameObject("Persistent Data", typeof(PersistentDataManager));
        new GameObject("Menu Data", typeof(MenuDataManager));
        Menu(canvas);
    }

    static void SampleScene()
    {
        var camera = new GameObject("Main Camera", typeof(Camera), typeof(CameraFollowZoom));
        camera.tag = "MainCamera";
        camera.GetComponent<CameraFollowZoom>().mainCamera = camera.GetComponent<Camera>();
        camera.AddComponent<BoarderManager>();

        // Game sounds, louder near the map and by the game volume.
        var sounds = new GameObject("Game Sounds", typeof(AudioSource)).AddComponent<GameSounds>();
        sounds.zoomSoundCurve = AnimationCurve.Linear(0f, 1f, 1f, 0.2f);

        // The world comes first: the map, then the events that spawn nations on it.
        var terrainEditor = new GameObject("Terrain Editor").AddComponent<TerrainEditor>();
        terrainEditor.map = new GameObject("Map Mesh", typeof(MeshRenderer), typeof(MeshFilter));
        terrainEditor.map.transform.SetParent(terrainEditor.transform, false);

        var map = new GameObject("Map", typeof(BoxCollider2D)).AddComponent<Map>();
        map.gameObject.layer = DLCV2.MapUtils.mapLayerIndex;                  // clicks find the map on its layer
        Engine.LeaveUnassigned(map, nameof(Map.defaultTexture));

        // Input: the map's actions, the event system and the on-screen joysticks.
        new GameObject("Inputs", typeof(Inputs), typeof(UnityEngine.EventSystems.EventSystem), typeof(DLCV2.ChangingTurns));
        new GameObject("Mobile Joysticks", typeof(MobileJoysticks));
        new GameObject("Rich Presence", typeof(RichPresenceTimer));

        var managers = new GameObject("Managers", typeof(GameManager), typeof(GameLogic), typeof(NationManager), typeof(TileManager),
            typeof(OpinionManager), typeof(EconomyManager), typeof(SkipManager), typeof(UIManager));
        new GameObject("Random Names", typeof(RandomNamesV2));       // persistent: it keeps only its own object
        var eventGiver = managers.AddComponent<EventGiver>();
        eventGiver.originCount = 1;
        eventGiver.randomTimer = 5f;                                  // the first event a few seconds in
        var events = managers.AddComponent<Events>();
        events.allianceNamePrefab = Prefab("Alliance Name", typeof(TextMeshProUGUI));
        events.namePrefab = Prefab("Nation Name", typeof(TextMeshProUGUI));

        var noise = new GameObject("Noise Overlay", typeof(SpriteRenderer), typeof(BriveTor.RotateAutomatically));
        noise.GetComponent<BriveTor.RotateAutomatically>().enabled = false;
        var perlin = noise.AddComponent<PerlinNoiseGen>();
        perlin.textureWidth = perlin.textureHeight = 64;
        perlin.scale = 4f;

        InGameScreens(managers, events);   // the screens: host/Scenes.Screens.cs
        GodMode();                         // god mode: host/Scenes.GodMode.cs

        // Saves: the data the menu chose (kept from the menu when there was one).
        new GameObject("Persistent Data", typeof(PersistentDataManager));
        SetupScreen();                     // the setup screen: host/Scenes.Setup.cs
    }
}
