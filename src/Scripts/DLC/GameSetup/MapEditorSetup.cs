/*
 * Keeps the map width and height chosen on the setup screen in step with the sliders and the
 * preview image, then hands them to MapEditor.Instance and loads the editor scene. Start resets
 * the size to 20 by 15, turns vsync off and caps the frame rate at 30.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class MapEditorSetup : MySingleton<MapEditorSetup>
{
    public int width;
    public int height;

    [SerializeField] public Slider widthSlider;
    [SerializeField] public Slider heightSlider;
    [SerializeField] public Slider overallSizeSlider;
    [SerializeField] public ImageScalerEditor previewImage;
    [SerializeField] public Button startMapButton;

    /// <summary>
    /// 600 x 600, so 360000 cells.
    /// </summary>
    public const int MAX_MAP_SIZE = 600 * 600;

    // Start is called before the first frame update
    public void Start()
    {
        // Every visit to the setup screen starts from 20 by 15, whatever size was chosen before.
        MapEditor.Instance.width = 20;
        MapEditor.Instance.height = 15;
        width = MapEditor.Instance.width;
        height = MapEditor.Instance.height;
        previewImage.UpdateMap(width, height);
        widthSlider.value = width;
        heightSlider.value = height;

        QualitySettings.vSyncCount = 0;
        Application.targetFrameRate = 30;
    }

    public void CreateEmptyMap()
    {
        MapEditor.Instance.width = width;
        MapEditor.Instance.height = height;
        // Clears the UI selection before the scene changes.
        EventSystem.current.SetSelectedGameObject(null);
        SceneManager.LoadSceneAsync("MapEditorScene");
    }

    public void UpdateWidth(float _width)
    {
        // A zero value is ignored. Other values are truncated, so 37.8 becomes 37.
        if (_width == 0)
            return;

        width = (int)_width;
        previewImage.UpdateMap(width, height);
        widthSlider.value = (int)_width;
    }

    public void UpdateHeight(float _height)
    {
        // A zero value is ignored. Other values are truncated, so the stored height and the slider
        // always hold whole numbers.
        if (_height == 0)
            return;

        height = (int)_height;
        previewImage.UpdateMap(width, height);
        heightSlider.value = (int)_height;
    }
}
