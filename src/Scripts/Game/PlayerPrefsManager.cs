using BriveTor;
using BriveTor.ExtensionMethods;
using UnityEngine;
using UnityEngine.SceneManagement;

public partial class PlayerPrefsManager : MySingletonPersistent<PlayerPrefsManager>
{
    #region Unity engine

    public bool firstSceneChangeDone;
    public override void Awake()
    {
        base.Awake();
        LoadSettings();
    }

    public void OnEnable()
    {
        SceneManager.activeSceneChanged += OnSceneChanged;
    }

    public void OnDisable()
    {
        SceneManager.activeSceneChanged -= OnSceneChanged;
    }
    #endregion
    #region Saving Stuff
    public void LoadSettings()
    {
        RandomNameManager.allCultures = PlayerPrefs.HasKey("Default_Cultures") ? PlayerPrefs.GetString("Default_Cultures") : GetDefaultCultures();
    }
    public string GetDefaultCultures()
    {
        string savedString = PlayerPrefs.HasKey("Default_Cultures") ? PlayerPrefs.GetString("Default_Cultures") : RandomNameManager.CulturesToString();
        return savedString;
    }
    public void SaveSettings()
    {
        
    }
    public bool GetValue(string key, bool baseValue) => !PlayerPrefs.HasKey(key) ? baseValue : PlayerPrefs.GetInt(key) == 1;
    public void SetValue(string key, bool value) => PlayerPrefs.SetInt(key, value ? 1 : 0);
    
    
    public void OnQuit()
    {
        Save();
    }
    public void OnApplicationPause(bool pause)
    {
        if (pause)
            Save();
    }
    public void OnSceneChanged(Scene arg0, Scene arg1)
    {
    }
    #endregion
}
