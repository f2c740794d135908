using TMPro;
using UnityEngine;

/// <summary>The settings menu's names for the display settings (forwarded to static Settings), the font texts use and the joysticks.</summary>
public partial class GUIManager
{
    public static bool uiScreenSafeZone { get => Settings.safeZone; set => Settings.safeZone = value; }
    public static bool hideMobileJoysticks { get => Settings.hideMobileJoysticks; set => Settings.hideMobileJoysticks = value; }
    public static bool useAltFont { get => Settings.usePixelFont; set => Settings.usePixelFont = value; }
    public static bool usePerformanceBoost { get => Settings.performanceBoost; set => Settings.performanceBoost = value; }
    public static bool showFlagOverlay { get => Settings.flagOverlay; set => Settings.flagOverlay = value; }

    /// <summary>The height at the screen's top that a notch or bar covers.</summary>
    public static float SafeZoneHeight => Screen.height - Screen.safeArea.yMax;

    /// <summary>The font texts are set in: the pixel font when chosen, else the language's normal font.</summary>
    public static TMP_FontAsset fontStandard;
    [SerializeField] public TMP_FontAsset pixelFont;
    [SerializeField] public GameObject mobileJoysticks;

    public void LoadStandardFont()
    {
        fontStandard = useAltFont ? pixelFont : FontManager.Instance.GetFontFamily().normalTextFont;
    }
}
