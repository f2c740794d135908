/*
 * Shows the mobile joystick object only when the stored hide setting is off, and stores each new
 * choice back into that setting.
 */
using UnityEngine;

public class MobileJoysticks : MySingleton<MobileJoysticks>
{
    public void Start()
    {
        UpdateVisibility(Settings.hideMobileJoysticks);
    }

    public void UpdateVisibility(bool hideJoysticks)
    {
        Settings.hideMobileJoysticks = hideJoysticks;
        gameObject.SetActive(!Settings.hideMobileJoysticks);
    }
}
