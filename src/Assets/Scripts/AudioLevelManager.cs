using UnityEngine;
using UnityEngine.Audio;

public class AudioLevelManager : MySingleton<AudioLevelManager>
{
    [SerializeField]
    public AudioMixer audioMixer;

    public static readonly string gameAudioKey;
    public static readonly string uiAudioKey;
    public static readonly string musicAudioKey;
}
