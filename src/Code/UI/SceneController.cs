using UnityEngine.SceneManagement;

/// <summary>The scenes a fade ends on (FadeCanvas.FadeToScene): the menu, the world the menu chose, the credits.</summary>
public static class SceneController
{
    public static void LoadConstantScenes()
    {
        SceneManager.LoadScene("MainMenu");
    }

    public static void LoadWorldScene()
    {
        SceneManager.LoadScene(GameManager.sceneToLoad);
    }

    /// <summary>The credits are a page of the menu.</summary>
    public static void LoadCreditsScene()
    {
        Main.instance.dataLibrary.keyToLoadWithState = "credits";
        SceneManager.LoadScene("MainMenu");
    }
}
