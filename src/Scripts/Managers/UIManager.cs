using UnityEngine;

/// <summary>The game screen's interface: the camera the city icons follow.</summary>
public class UIManager : MySingleton<UIManager>
{
    [SerializeField] public Camera cityIconsCamera;
}
