/*
 * Builds and runs an animated background. Awake creates a basic particle effect from prefabs held
 * in PlayerData.Inst.ui and places it at this object's origin. Start adds two snow effects in its
 * place when isWinter is set. ApplyNewBackground plays whichever set matches isWinter and tints
 * winterGlow by the local time of day. FadeOutWinter switches back to the basic effect, and
 * OnDestroy removes the effects that were created at runtime.
 */
using System.Collections;
using System.Collections.Generic;
using AssetKits.ParticleImage;
using UnityEngine;
using UnityEngine.UI;

public class BackgroundManager : MonoBehaviour
{
    public Image mainBackground;
    [SerializeField] public ParticleImage basicParticles;
    [SerializeField] public ParticleImage snowParticles1;
    [SerializeField] public ParticleImage snowParticles2;
    [SerializeField] public Image winterGlow;

    public bool isWinter;

    /// <summary>
    /// Awake runs before Start, so basicParticles exists by the time SetUpWinterTheme deactivates
    /// it.
    /// </summary>
    public void Awake()
    {
        ParticleImage basicPrefabData = Instantiate(PlayerData.Inst.ui.basicParticlesPrefab);
        // SetParent keeps the world position, so the next line moves the effect back to this
        // object's origin.
        basicPrefabData.transform.SetParent(gameObject.transform);
        basicPrefabData.transform.localPosition = Vector3.zero;
        basicParticles = basicPrefabData;
    }

    public void Start()
    {
        if (isWinter)
        {
            SetUpWinterTheme();
        }
    }

    /// <summary>
    /// The snow fields are only created here. Until this runs they hold whatever the Inspector gave
    /// them, and KillAll reaches them through ?. so it still works when they are null.
    /// </summary>
    public void SetUpWinterTheme()
    {
        ParticleImage basicPrefabData = Instantiate(PlayerData.Inst.ui.snow1ParticlesPrefab);
        basicPrefabData.transform.SetParent(gameObject.transform);
        basicPrefabData.transform.localPosition = Vector3.zero;
        snowParticles1 = basicPrefabData;

        basicPrefabData = Instantiate(PlayerData.Inst.ui.snow2ParticlesPrefab);
        basicPrefabData.transform.SetParent(gameObject.transform);
        basicPrefabData.transform.localPosition = Vector3.zero;
        snowParticles2 = basicPrefabData;

        basicParticles.gameObject.SetActive(false);
    }

    /// <summary>
    /// This must be started as a coroutine. It waits one frame, then hides both snow effects.
    /// </summary>
    public IEnumerator FadeSnowAfterOneFrame()
    {
        yield return null;

        snowParticles1.gameObject.SetActive(false);
        snowParticles2.gameObject.SetActive(false);
    }

    public void FadeOutWinter()
    {
        // Clearing the flag makes a later ApplyNewBackground play the basic particles instead of
        // the snow.
        isWinter = false;

        basicParticles.gameObject.SetActive(true);
        snowParticles1.gameObject.SetActive(false);
        snowParticles2.gameObject.SetActive(false);
    }

    /// <summary>The background as it looks now: its particles (snow in winter) playing and the glow of the time of day.</summary>
    public void ApplyNewBackground()
    {
        mainBackground.gameObject.SetActive(true);
        if (isWinter)
        {
            snowParticles1.Play();
            snowParticles2.Play();
        }
        else
        {
            basicParticles.Play();
        }
        SetBackgroundBrightness();
    }

    /// <summary>Every particle stops.</summary>
    public void KillAll()
    {
        basicParticles.Stop();
        snowParticles1?.Stop();
        snowParticles2?.Stop();
    }

    public void OnDestroy()
    {
        // The basic effect is destroyed one second after this object.
        Destroy(basicParticles.gameObject, 1);
        Destroy(snowParticles1?.gameObject);
        Destroy(snowParticles2?.gameObject);
    }

    public void SetBackgroundBrightness()
    {
        float v = GetValueBasedOnTime();

        if (winterGlow == null) return;

        winterGlow.gameObject.SetActive(true);
        // Worked values: at 06:00 v is 0.5, so alpha is 1 - 1/1.5, about 0.33. At noon v is -0.5,
        // so alpha is 1.
        winterGlow.color = new Color(winterGlow.color.r, winterGlow.color.g, winterGlow.color.b, 1.0f - ((v + 0.5f) / 1.5f));
    }

    public float GetValueBasedOnTime()
    {
        // Seconds since local midnight, from 0 to 86399. The return value falls linearly from 1.5
        // at midnight by 4 over the day, so 06:00 gives 0.5.
        float time = (System.DateTime.Now.Hour * 3600f) + (System.DateTime.Now.Minute * 60f) + (System.DateTime.Now.Second);

        //Set a value based on a timeOfTheDay
        return 1.5f - ((time / (3600f * 24f)) * 4f);
    }
}
