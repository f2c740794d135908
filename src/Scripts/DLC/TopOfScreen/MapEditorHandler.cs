/*
 * Runs the map editor scene. Start wires the save button, gives the game a fresh player Nation
 * named after the map title, and builds the map from the stored gameData texture if there is one
 * or as an empty grid otherwise. It then enables the editor controls and caps the frame rate. Each
 * frame, Update creates one sprite for every player tile not drawn yet. Saving asks for a name,
 * saves through TerrainEditor, records an achievement and returns to the main menu; both quit
 * actions go through a confirmation modal.
 */
using DLCV2;
using DLCV2.Modals;
using System.IO;
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class MapEditorHandler : MySingleton<MapEditorHandler>
{
    [SerializeField] public Canvas setupCanvas;
    [SerializeField] public Canvas editorCanvas;
    [SerializeField] public Image requirementCheckmark;
    [SerializeField] public TMPro.TextMeshProUGUI requirementText;
    [SerializeField] public TMPro.TextMeshProUGUI landCountText;
    [SerializeField] public Button saveBtn;
    [SerializeField] public Button quitBtn;


    // Start is called before the first frame update
    public void Start()
    {
        saveBtn.onClick.AddListener(SaveMap);

        // The editor opens on the new map the menu set up, painted by the editor's own land "nation", with its controls on.
        GameManager.instance.playerNation = new Nation { name = MapEditor.Instance.title };
        // Stored game data means an existing map is being opened; otherwise a blank map of the
        // width and height chosen on the setup screen is built.
        if (MapEditor.Instance.gameData != null)
        {
            Map.instance.CreateMapFromTexture(Map.TerrainImage(MapEditor.Instance.gameData));
            MapEditor.Instance.gameData = null;                  // the next new map starts blank
        }
        else
        {
            TerrainEditor.Inst.CreateEmptyMap(MapEditor.Instance.width, MapEditor.Instance.height);
            // TerrainEditor builds its grid before the Map creates its own empty map.
            Map.instance.CreateEmptyMap();
        }
        MapEditorControls.Instance.EnableInputs();

        QualitySettings.vSyncCount = 0;
        Application.targetFrameRate = 30;
    }

    public void QuitToMenu()
    {
       // The scene load is passed as the modal's callback, so nothing leaves the editor until the
       // modal invokes it.
       ModalWindowPanel.current.Show("Quit to menu", null, "Leave the map editor? What is not saved is lost.", "Continue", "CANCEL", null, () => SceneManager.LoadScene("MainMenu"));
    }

    public void Quit()
    {
        ModalWindowPanel.current.Show("Quit", null, "Quit the game? What is not saved is lost.", "Continue", "CANCEL", null, Application.Quit);
    }

    /// <summary>
    /// SAVEMAP
    /// </summary>
    public void SaveMap()
    {
        // The name field is prefilled with the current map title; the save runs only through the
        // modal's callback.
        ModalInputPanel.instance.Show("Save map", "The map's name", MapEditor.Instance.title, 1,
            (newName) =>
                DoSaving(newName)
            );
    }

    /// <summary>
    /// Saves first, then records the achievement, then leaves the scene.
    /// </summary>
    public void DoSaving(string name)
    {
        TerrainEditor.Inst.SaveMap(name);
        AchievementData.AddMapMade();
        SceneManager.LoadScene("MainMenu");
    }

    public void TurnOnEditor()
    {
        setupCanvas.gameObject.SetActive(false);
        editorCanvas.gameObject.SetActive(true);
    }

    /// <summary>The tiles that have their sprite: each is drawn once.</summary>
    public readonly System.Collections.Generic.HashSet<LandTile> drawnTiles = new System.Collections.Generic.HashSet<LandTile>();

    public void Update()
    {
        // The tiles are re-read every frame, so tiles gained while editing get sprites on later
        // frames.
        foreach(LandTile lt in GameManager.instance.playerNation.GetTiles())
        {
            // HashSet.Add returns false for a tile that was drawn before, so each tile gets one
            // GameObject.
            if (!drawnTiles.Add(lt)) continue;
            Vector2 tileLocation = lt.position;
            // The name is built from this component's object name, not from the tile.
            GameObject tileGO = new GameObject("tile" + name + ".png");
            tileGO.transform.position = tileLocation;
            SpriteRenderer spriteRenderer = tileGO.AddComponent<SpriteRenderer>();
            spriteRenderer.sprite = MapEditor.Instance.mapSprite;
            // Scaled to 0.972 of the cell size on x and y and tinted with the player nation's
            // colour.
            spriteRenderer.transform.localScale = MapUtils.cellSize * new Vector3(0.972f, 0.972f, 0f);
            spriteRenderer.color = GameManager.instance.playerNation.color;
            spriteRenderer.renderingLayerMask = (uint)MapUtils.mapLayer;
            tileGO.layer = MapUtils.mapLayerIndex;
        }
    }

    public void UpdateName(string newName)
    {

    }
}
