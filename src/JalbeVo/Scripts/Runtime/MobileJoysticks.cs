using System.Runtime.CompilerServices;
using UnityEngine;

public class MobileJoysticks : MySingleton<MobileJoysticks>
{
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Start()
    {
        UpdateVisibility(Settings.hideMobileJoysticks);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void UpdateVisibility(bool hideJoysticks)
    {
        Settings.hideMobileJoysticks = hideJoysticks;
        gameObject.SetActive(!Settings.hideMobileJoysticks);
    }
}
