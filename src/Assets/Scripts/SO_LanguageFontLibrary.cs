using TMPro;
using UnityEngine;

/// <summary>The fonts of one language family, one for each kind of text (FontSwitcher.FontType).</summary>
public class SO_LanguageFontLibrary : ScriptableObject
{
    public TMP_FontAsset normalTextFont;
    public TMP_FontAsset titleFont;
    public TMP_FontAsset boldTextFont;
    public TMP_FontAsset mapFont;
    public TMP_FontAsset largeMapFont;
    public TMP_FontAsset normalTextUnderlayFont;
}
