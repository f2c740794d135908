using UnityEngine.SceneManagement;

/// <summary>The game scene's world from the menu's choice (PersistentDataManager), once its scene is loaded.</summary>
public partial class Events
{
    /// <summary>
    /// The world is started only through this subscription, which OnDisable removes again.
    /// </summary>
    public void OnEnable()
    {
        SceneManager.sceneLoaded += StartChosenWorld;
    }

    public void OnDisable()
    {
        SceneManager.sceneLoaded -= StartChosenWorld;
    }

    /// <summary>
    /// A save or scenario is rebuilt (LoadData); a map gets its world from its terrain and nations spawn on it (the random simulation).
    /// Nothing is chosen when the scene starts on its own (the collection a scene load gives is nameless).
    /// </summary>
    public void StartChosenWorld(Scene scene, LoadSceneMode mode)
    {
        SceneManager.sceneLoaded -= StartChosenWorld;       // only the scene's own start
        // With no PersistentDataManager, as when this scene is opened directly, nothing is chosen
        // and the scene starts empty.
        DataCollection chosen = PersistentDataManager.Instance == null ? null : PersistentDataManager.Instance.GetDataCollection();
        if (chosen == null || string.IsNullOrEmpty(chosen.name))
            return;
        // Anything that is not a MAP is rebuilt from its game data.
        if (chosen.dataType == DataType.MAP)
        {
            Map.instance.CreateMapFromTexture(chosen.mapTexture);
            SetupUI.instance.InitRandomSimulationUI();      // nations spawn; the random simulation's Play starts it
        }
        else
            LoadData(chosen.gameData);
    }
}
