using UnityEngine;

/// <summary>The menu's canvas: the click sounds its buttons play (ButtonSoundTrigger), through the interface's mixer group.</summary>
public class MainMenuCanvas : MySingleton<MainMenuCanvas>
{
    [SerializeField] public AudioSource clickAudio;
    [SerializeField] public AudioSource bigClickAudio;
}
