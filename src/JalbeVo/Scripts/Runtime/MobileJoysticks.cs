using System.Runtime.CompilerServices;
using UnityEngine;

public class MobileJoysticks : MySingleton<MobileJoysticks>
{
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Start()
    {
        UpdateVisibility(GUIManager.hideMobileJoysticks);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void UpdateVisibility(bool hideJoysticks)
    {
        GUIManager.hideMobileJoysticks = hideJoysticks;
        gameObject.SetActive(GUIManager.hideMobileJoysticks);
    }
}
