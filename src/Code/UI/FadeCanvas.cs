/*
 * Runs a full-screen overlay that fades the game in by tweening the image alpha from 1 to 0 and
 * then hiding the first child. It fades out by tweening from 0 to 1 and then loading a scene by
 * id. fadeMusicIn and fadeMusicOut are set as flags for other code to read, and FadeToScene also
 * fades the music itself when it is playing. Each scene load waits a frame, clears the stored save
 * and folder paths and cancels the tweens on this object first.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using static Utils;

public class FadeCanvas : MySingleton<FadeCanvas>
{



    [SerializeField] public Image screen;
    [SerializeField] public TMPro.TextMeshProUGUI loadingText;

    public bool fadeMusicIn = false;
    public bool fadeMusicOut = false;

    /// <summary>
    /// Waits two frames, not one, before fading in.
    /// </summary>
    public IEnumerator FadeInAfterOneFrame()
    {
        yield return null;
        yield return null;
        FadeIn();
    }


    /// <summary>
    /// The tween always runs from 1 down to 0 over fadeInOutSpeed, and the overlay child is hidden
    /// only when the value reaches exactly 0. If the screen is already clear, it is hidden at once.
    /// </summary>
    public void FadeIn()
    {
        if (screen.color.a > 0)
        {
            fadeMusicIn = true;


            LeanTween.value(Instance.gameObject, 1, 0, fadeInOutSpeed).setOnUpdate((float val) =>
            {
                screen.color = new Color(screen.color.r, screen.color.g, screen.color.b, val);
                if (val == 0)
                {
                    Instance.transform.GetChild(0).gameObject.SetActive(false);
                }
            });
        }
        else
        {
            fadeMusicIn = true;
            Instance.transform.GetChild(0).gameObject.SetActive(false);
        }
    }


    /// <summary>
    /// The alpha is set to 0 first, and the tween waits fadeInOutSpeed + 0.05 seconds before it
    /// starts; the scene loads once the value reaches exactly 1. If the screen is already opaque,
    /// the load starts on the next frame.
    /// </summary>
    public void FadeToScene(int sceneId)
    {
        fadeMusicOut = true;
        if (MusicStarter.Instance)
        {
            if(MusicStarter.Instance.audioSource.isPlaying)
                MusicStarter.Instance.FadeMusicOut();
        }

        


        if (screen.color.a < 1)
        {
            screen.color = new Color(screen.color.r, screen.color.g, screen.color.b, 0);
            loadingText.gameObject.SetActive(false);
            Instance.transform.GetChild(0).gameObject.SetActive(true);

            LeanTween.value(Instance.gameObject, 0, 1, fadeInOutSpeed).setDelay(fadeInOutSpeed + 0.05f).setOnUpdate((float val) =>
            {
                screen.color = new Color(screen.color.r, screen.color.g, screen.color.b, val);
                if(val == 1)
                {
                    StartCoroutine(delayLoader(sceneId));                    
                    
                }
            });

            TurnOff();
        }
        else
        {
            StartCoroutine(delayLoader(sceneId));

        }
    }

    /// <summary>
    /// Waits a frame before loading. Id 0 loads the constant scenes, 1 the world scene and 42 the
    /// credits scene; any other id is only logged.
    /// </summary>
    IEnumerator delayLoader(int sceneId)
    {
        yield return null;
        GameData.dataSavePath = "";
        GameData.dataFolderPath = "";

        switch (sceneId)
        {
            case 0:
                LeanTween.cancel(gameObject);
                SceneController.LoadConstantScenes();
                break;
            case 1:
                LeanTween.cancel(gameObject);
                SceneController.LoadWorldScene();
                break;
            case 42:
                LeanTween.cancel(gameObject);
                SceneController.LoadCreditsScene();
                break;
            default:
                Debug.Log("No scene for specified id");
                break;

        }
    }

    /// <summary>
    /// Starts a coroutine that waits one frame.
    /// </summary>
    public void TurnOff() => StartCoroutine(toggleOff());

    IEnumerator toggleOff()
    {
        yield return null;
    }
}
