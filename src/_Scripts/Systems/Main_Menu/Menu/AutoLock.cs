using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>A button that takes no second press for a moment, so that one press starts one game.</summary>
public class AutoLock : MonoBehaviour
{
    [SerializeField] public Button button;

    public IEnumerator LockFor(float seconds)
    {
        button.interactable = false;
        yield return new WaitForSecondsRealtime(seconds);
        button.interactable = true;
    }
}

public static class PlayButtonLock
{
    public static void Lock(float seconds, AutoLock autoLock)
    {
        autoLock.StartCoroutine(autoLock.LockFor(seconds));
    }
}
