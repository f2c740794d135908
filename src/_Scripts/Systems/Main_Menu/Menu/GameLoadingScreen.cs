using UnityEngine;

/// <summary>The loading screen between the menu and the scene it chose: fades the screen out and loads GameManager.sceneToLoad.</summary>
public class GameLoadingScreen : MonoBehaviour
{
    public void Start()
    {
        FadeCanvas.Instance.FadeToScene(1);
    }
}
