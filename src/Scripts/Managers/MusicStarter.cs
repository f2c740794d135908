/*
 * Plays a playlist in a loop through one AudioSource. Each frame, Update checks whether playback
 * has stopped, and if so PlayNextSong picks the next clip and restarts the source with a
 * one-second DOTween fade-in.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.Audio;

public class MusicStarter : MySingleton<MusicStarter>
{
    public AudioSource audioSource;
    [SerializeField] public AudioClip[] playlist;
    public int currentTrackIndex;
    public bool firstSongStarted;

    public override void Awake()
    {
        base.Awake();
    }

    public void FadeMusicIn(float fadeLength) {
        audioSource.volume = 0f;
        audioSource.DOFade(1f, fadeLength);
    }

    public void Update() {
        if(audioSource != null) {
            audioSource.enabled = true;
        }
        
        if (!audioSource.isPlaying)
        {
            PlayNextSong();
        }
    }

    public void PlayNextSong() {
        if (audioSource != null) {
            // Adding the length before the modulo keeps the index non-negative, and the first call
            // adds no step, so playback starts at the stored index. For example, with 3 tracks and
            // the index at 2 after a song: 2+1+3=6, and 6%3=0.
            currentTrackIndex += (firstSongStarted ? 1 : 0) + playlist.Length;
            currentTrackIndex %= playlist.Length;

            audioSource.clip = playlist[currentTrackIndex];
            audioSource.time = 0f;
            FadeMusicIn(1f);
            audioSource.Play();

            firstSongStarted = true;
        }
    }

    public void FadeMusicOut() {
        audioSource.DOFade(0f, 1f);
    }
}
