using UnityEngine;

/// <summary>
/// The frame-rate option: the target the player saved, 60 until one is chosen.
/// </summary>
public class FPSPanel : MonoBehaviour
{
    public const string TARGET_FPS_KEY = "Target FPS";

    public int GetCurrentTargetFPS()
    {
        return PlayerPrefs.GetInt(TARGET_FPS_KEY, 60);
    }
}
