using UnityEngine;
using UnityEngine.Audio;

public class AudioLevelManager : MySingleton<AudioLevelManager>
{
    [SerializeField]
    public AudioMixer audioMixer;

    public static readonly string gameAudioKey;
    public static readonly string uiAudioKey;
    public static readonly string musicAudioKey;

    static AudioLevelManager()
    {
        gameAudioKey = "GameVolume";
        uiAudioKey = "UIVolume";
        musicAudioKey = "MusicVolume";
    }

    public void Start()
    {
        ApplyLevels();
    }

    /// <summary>The mixer's group volumes, in decibels, from the sound levels of the settings.</summary>
    public void ApplyLevels()
    {
        // Setting keys have to match the parameter names exposed on the mixer.
        audioMixer.SetFloat(gameAudioKey, ToDecibels(Settings.gameVolume));
        audioMixer.SetFloat(uiAudioKey, ToDecibels(Settings.uiVolume));
        audioMixer.SetFloat(musicAudioKey, ToDecibels(Settings.musicVolume));
    }

    /// <summary>The levels applied where the scene has a mixer.</summary>
    public static void Apply()
    {
        // Does nothing in a scene with no manager.
        if (Instance != null)
            Instance.ApplyLevels();
    }

    /// <summary>
    /// The level is kept at or above 0.0001, so 0 gives -80 dB instead of the log of zero. A level
    /// of 1 gives 0 dB and 0.5 gives about -6 dB.
    /// </summary>
    public static float ToDecibels(float level) => Mathf.Log10(Mathf.Max(level, 0.0001f)) * 20f;
}
