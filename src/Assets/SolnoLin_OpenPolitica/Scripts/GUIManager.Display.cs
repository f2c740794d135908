using TMPro;
using UnityEngine;

/// <summary>The screen's safe zone, the font texts use and the joysticks.</summary>
public partial class GUIManager
{
    /// <summary>The height at the screen's top that a notch or bar covers.</summary>
    public static float SafeZoneHeight => Screen.height - Screen.safeArea.yMax;

    /// <summary>The font texts are set in: the pixel font when chosen, else the language's normal font.</summary>
    public static TMP_FontAsset fontStandard;
    [SerializeField] public TMP_FontAsset pixelFont;
    [SerializeField] public GameObject mobileJoysticks;

    public void LoadStandardFont()
    {
        // Static, so every GUIManager shares it; it stays null until this method runs.
        fontStandard = Settings.usePixelFont ? pixelFont : FontManager.Instance.GetFontFamily().normalTextFont;
    }
}
