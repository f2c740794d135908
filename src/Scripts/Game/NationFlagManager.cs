using UnityEngine;

/// <summary>Puts a nation's flag on the nation panel, with the panel's overlay over it, when the flag shown changes.</summary>
public class NationFlagManager
{
    public static readonly NationFlagManager Instance = new NationFlagManager();

    /// <summary>
    /// Shows <paramref name="nationFlag"/> (the unknown flag for none) if it is not the one shown yet, each time with an
    /// overlay of its own; <paramref name="oldFlagOverlay"/> is the overlay it replaced, for the caller to destroy, or null.
    /// </summary>
    public void Overlay(Texture2D nationFlag, out Texture2D oldFlagOverlay)
    {
        NationView view = NationView.instance;
        Texture2D flag = nationFlag ?? view.unknownFlag;
        oldFlagOverlay = null;
        if (flag == view.flag)
            return;
        oldFlagOverlay = view.flagOverlay;
        if (view != artOwner)
        {
            artOwner = view;
            overlayArt = view.flagOverlayTexture;
        }
        view.flag = flag;
        view.flagOverlay = view.flagOverlayTexture = new Texture2D(overlayArt.width, overlayArt.height) { name = flag.name + " overlay" };
        view.flagOverlay.SetPixels(overlayArt.GetPixels());
        view.flagOverlay.Apply();
        view.ApplyOverlay(flag);
    }

    // The panel's own overlay art, which each overlay is copied from.
    NationView artOwner;
    Texture2D overlayArt;
}
