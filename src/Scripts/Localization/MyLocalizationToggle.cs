using UnityEngine;

/// <summary>
/// The language switch on the menu's [LOCALIZATION] object: each Choose sets the language, and RerunStart puts
/// every text (TextLocalizer) and font (FontManager) in the language.
/// </summary>
public class MyLocalizationToggle : MySingleton<MyLocalizationToggle>
{
    /// <summary>How many times the texts were put in a language.</summary>
    public int timesUpdated;

    public void Start()
    {
        RerunStart();
    }

    public void RerunStart()
    {
        foreach (TextLocalizer text in Resources.FindObjectsOfTypeAll<TextLocalizer>())
            text.Localize();
        if (FontManager.Instance != null)
            FontManager.Instance.UpdateAllFonts();
        timesUpdated++;
    }

    public void ChooseChinese() => Choose(LocalizationSystem.Language.Chinese_simplified);
    public void ChooseGerman() => Choose(LocalizationSystem.Language.German);
    public void ChoosePolish() => Choose(LocalizationSystem.Language.Polish);
    public void ChooseRussian() => Choose(LocalizationSystem.Language.Russian);
    public void ChooseUkrainian() => Choose(LocalizationSystem.Language.Ukrainian);
    public void ChooseItalian() => Choose(LocalizationSystem.Language.Italian);
    public void ChooseFrench() => Choose(LocalizationSystem.Language.French);
    public void ChooseSpanish() => Choose(LocalizationSystem.Language.Spanish);
    public void ChoosePortuguese() => Choose(LocalizationSystem.Language.Portuguese);

    public void Choose(LocalizationSystem.Language language)
    {
        LocalizationSystem.language = language;
        RerunStart();
    }
}
