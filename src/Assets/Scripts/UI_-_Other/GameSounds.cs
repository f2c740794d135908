/*
 * Plays one-shot game sound effects through one AudioSource whose volume follows camera zoom.
 * Awake subscribes to BoarderManager's zoom event and sets a starting volume; OnDisable
 * unsubscribes.
 */
using UnityEngine;

public class GameSounds : MySingleton<GameSounds>
{
    public AnimationCurve zoomSoundCurve;
    public AudioClip warDeclaration;
    public AudioClip peaceResolution;
    public AudioClip allianceJoin;
    public AudioClip puppetSound;
    public AudioClip death;
    public AudioClip spawn;
    public AudioClip coins;
    public AudioClip click;
    public AudioSource audioSource;

    public override void Awake()
    {
        base.Awake();
        audioSource = GetComponent<AudioSource>();
        BoarderManager.Instance.OnZoom += UpdatePopupVolume;
        // The main camera's orthographic size is the starting zoom, with zoomMin and zoomMax as
        // the limits.
        UpdatePopupVolume(Camera.main.orthographicSize, new Vector2(BoarderManager.Instance.zoomMin, BoarderManager.Instance.zoomMax));
    }

    public void OnDisable()
    {
        BoarderManager.Instance.OnZoom -= UpdatePopupVolume;
    }

    public void UpdatePopupVolume(float zoom, Vector2 limits)
    {
        if (audioSource == null) // Doesn't exist in menu
            return;
        // Example: limits (2, 10) and zoom 6 give 0.5; a curve value of 0.8 and gameVolume 0.5
        // then set the volume to 0.4. Zoom outside the limits clamps to 0 or 1.
        audioSource.volume = zoomSoundCurve.Evaluate(Mathf.InverseLerp(limits.x, limits.y, zoom)) * Settings.gameVolume;
    }

    public void PlayWarSound()
    {
        // PlayOneShot lets clips overlap and scales each by the source's current volume.
        audioSource.PlayOneShot(warDeclaration);
    }
    public void PlayPeaceSound()
    {
        audioSource.PlayOneShot(peaceResolution);
    }
    public void PlayAllyJoinSound()
    {
        audioSource.PlayOneShot(allianceJoin);
    }

    public void PlayDeathSound()
    {
        audioSource.PlayOneShot(death);
    }

    public void PlaySpawnSound()
    {
        audioSource.PlayOneShot(spawn);
    }

    public void PlayCoinSound()
    {
        audioSource.PlayOneShot(coins);
    }

    public void PlayPuppetSound()
    {
        audioSource.PlayOneShot(puppetSound);
    }

    public void PlayClickSound()
    {
        audioSource.PlayOneShot(click);
    }
}
