/*
 * Sets the engine frame cap from the first FPSPanel found.
 */
using UnityEngine;

public class FPSLimiter : MonoBehaviour
{
    public void Awake()
    {
        Application.targetFrameRate = FindAnyObjectByType<FPSPanel>().GetCurrentTargetFPS();
    }
}
