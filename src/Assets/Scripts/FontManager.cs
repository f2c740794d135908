/*
 * Picks the font family and outline material name for the current Localization.language, and tells
 * every FontSwitcher to refresh. Chinese and Chinese_Traditional share one family, Japanese has
 * its own, and every other language falls back to the base family.
 */
using TMPro;
using UnityEngine;

[ExecuteInEditMode]
public class FontManager : MySingleton<FontManager>
{
    public SO_LanguageFontLibrary baseFontFamily;
    public SO_LanguageFontLibrary chineseFontFamily;
    public SO_LanguageFontLibrary japaneseFontFamily;

    public override void Awake()
    {
        base.Awake();
    }

    public void UpdateAllFonts()
    {
        // Resources.FindObjectsOfTypeAll also returns inactive objects, so switchers on disabled
        // UI are refreshed too.
        FontSwitcher[] fonts = Resources.FindObjectsOfTypeAll<FontSwitcher>();
        foreach (FontSwitcher font in fonts)
        {
            font.UpdateFont();
        }
    }

    public string GetOutlineMaterialName()
    {
        if (Localization.language == AllLanguages.Chinese)
            return "Outline Chinese";
        if (Localization.language == AllLanguages.Chinese_Traditional)
            return "Outline Chinese_Traditional";
        if (Localization.language == AllLanguages.Japanese)
            return "Outline Japanese";
        // Every language without its own outline entry gets an empty name.
        return "";
    }

    public SO_LanguageFontLibrary GetFontFamily()
    {
        SO_LanguageFontLibrary family;
        if (Localization.language == AllLanguages.Chinese)
            family = chineseFontFamily;
        else if (Localization.language == AllLanguages.Chinese_Traditional)
            family = chineseFontFamily;
        else if (Localization.language == AllLanguages.Japanese)
            family = japaneseFontFamily;
        else
            family = baseFontFamily;

        return family;
    }
}
