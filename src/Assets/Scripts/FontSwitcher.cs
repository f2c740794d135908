/*
 * Sets a TextMeshProUGUI's font from the FontManager's active family, chosen by FontType, on
 * enable and on request. UpdateFont does nothing until the manager, its three families, the
 * localization toggle and the language all exist. Calls made before that are skipped without
 * notice, and a later UpdateAllFonts or re-enable applies the font.
 */
using TMPro;
using UnityEngine;

[RequireComponent(typeof(TextMeshProUGUI))]
public class FontSwitcher : MonoBehaviour
{
    public FontType fontType;
    public TextMeshProUGUI text;

    public void OnEnable()
    {
        UpdateFont();
    }

    public void OnDisable()
    {
        FontManager fontManager = FontManager.Instance;
        // In the editor this returns before touching the font, so only builds reset the text to
        // the family's normal font on disable.
        if (text == null || fontManager == null || Application.isEditor)
            return;
        text.font = fontManager.GetFontFamily().normalTextFont;
    }

    public void UpdateFont()
    {
        FontManager fontManager = FontManager.Instance;
        if (fontManager == null || fontManager.baseFontFamily == null || fontManager.chineseFontFamily == null || fontManager.japaneseFontFamily == null || MyLocalizationToggle.instance == null || Localization.language == null)
            return;

        if (text == null)
            text = GetComponent<TextMeshProUGUI>();

        // A text still using this material name writes its current font into the shared base
        // family as the normal font, and every switcher then reads that font.
        if (text.fontMaterial.name == "BLOB SANS SDF")
            fontManager.baseFontFamily.normalTextFont = text.font;

        SO_LanguageFontLibrary fontFamily = fontManager.GetFontFamily();

        switch (fontType)
        {
            case FontType.NormalText:
                text.font = fontFamily.normalTextFont;
                break;
            case FontType.Title:
                text.font = fontFamily.titleFont;
                break;
            case FontType.BoldText:
                text.font = fontFamily.boldTextFont;
                break;
            case FontType.MapText:
                text.font = fontFamily.mapFont;
                break;
            case FontType.LargeMapText:
                text.font = fontFamily.largeMapFont;
                break;
            case FontType.NormalTextUnderlay:
                text.font = fontFamily.normalTextUnderlayFont;
                break;
        }
    }

    public void UpdateType(FontType _fontType)
    {
        fontType = _fontType;
        UpdateFont();
    }

    public void PreEnableUpdate()
    {
        if (text == null)
            text = GetComponent<TextMeshProUGUI>();
        // Skips the refresh when the toggle's timesUpdated is exactly 1.
        if (!MyLocalizationToggle.instance.timesUpdated.Equals(1))
            UpdateFont();
    }

    public enum FontType
    {
        NormalText,
        Title,
        BoldText,
        MapText,
        LargeMapText,
        NormalTextUnderlay
    }
}
