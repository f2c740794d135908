using DLCV2;
using DLCV2.Modals;
using System.Runtime.ConstrainedExecution;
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

        QualitySettings.vSyncCount = 0;
        Application.targetFrameRate = 30;
    }

    public void QuitToMenu()
    {
       ModalCreator.Instance.Create(ModalType.QUIT_TO_MENU_EDITOR);
    }

    public void Quit()
    {
        ModalCreator.Instance.Create(ModalType.QUIT_GAME_EDITOR);
    }

    /// <summary>
    /// SAVEMAP
    /// </summary>
    public void SaveMap()
    {
        ModalCreator.Instance.Create(ModalType.SAVE_MAP_EDITOR)
            .AddToggle((newName) =>
                DoSaving(newName)
            ).SetValue(MapEditor.Instance.title);
    }

    public void DoSaving(string name)
    {
        MapSaveLoadUtil.SaveMap(name);
        AchievementHandler.Instance.AddMapMade();
        SceneManager.LoadScene("MainMenu");
    }

    public void TurnOnEditor()
    {
        setupCanvas.gameObject.SetActive(false);
        editorCanvas.gameObject.SetActive(true);
    }

    public void Update()
    {
        foreach(LandTile lt in Nation.playerNation.GetLands())
        {
            Vector2 tileLocation = lt.Position;
            GameObject tileGO = new GameObject("tile" + name + ".png");
            tileGO.transform.position = tileLocation;
            SpriteRenderer spriteRenderer = tileGO.AddComponent<SpriteRenderer>();
            spriteRenderer.sprite = MapEditor.Instance.mapSprite;
            spriteRenderer.transform.localPosition = MapUtils.cellSize * new Vector3(0.972f, 0.972f, 0f);
            spriteRenderer.color = Nation.playerNation.color.color;
            spriteRenderer.renderingLayerMask = (uint)MapUtils.mapLayer;
            tileGO.layer = MapUtils.mapLayerIndex;
        }
    }

    public void UpdateName(string newName)
    {

    }
}
