/*
 * Plays MainMenuCanvas's big or normal click sound on pointer down, chosen by bigSound, and only
 * when a MainMenuCanvas exists.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class ButtonSoundTrigger : MonoBehaviour, IPointerDownHandler
{
    public bool bigSound;
    public void PlayClick()
    {
        if (bigSound)
            MainMenuCanvas.instance.bigClickAudio.Play();
        else
            MainMenuCanvas.instance.clickAudio.Play();
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        if (MainMenuCanvas.instance)
            PlayClick();
    }
}
