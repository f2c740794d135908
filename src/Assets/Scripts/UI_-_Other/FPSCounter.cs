/*
 * Shows frames per second, averaged over each polling window. Example: 61 frames in 1.02 s gives
 * 59.8, which is truncated to "FPS: 59".
 */
using TMPro;
using UnityEngine;

public class FPSCounter : MonoBehaviour
{
    public float pollingTime = 1f;
    public float time;
    public int frameCount;
    public TextMeshProUGUI fpsText;

    public void Start()
    {
        time = Time.realtimeSinceStartup;
    }

    public void Update()
    {
        frameCount++;
        float timeNow = Time.realtimeSinceStartup;

        if (timeNow > time + pollingTime)
        {
            fpsText.text = "FPS: " + (int)(frameCount / (timeNow - time));
            time = timeNow;
            frameCount = 0;
        }
    }
}
