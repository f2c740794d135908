using System.Collections.Generic;
using System.Text.RegularExpressions;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Keeps an input field's text to what its validation type allows: characters outside it are dropped as they are
/// typed, and the submit button can be pressed only once the text is at least minLength long.
/// </summary>
[RequireComponent(typeof(TMP_InputField))]
public class TextValidator : MonoBehaviour
{
    public enum ValidationType { None }

    // What each type leaves out: None only control characters (line breaks, tabs...).
    static readonly Dictionary<ValidationType, string> notAllowedByType = new Dictionary<ValidationType, string>
    {
        [ValidationType.None] = @"\p{C}",
    };

    public int minLength;
    [SerializeField] public Button submitButton;
    public Regex notAllowed;

    public void Awake()
    {
        SetRegexFromType(ValidationType.None);
        GetComponent<TMP_InputField>().onValueChanged.AddListener(Validate);
    }

    public void SetRegexFromType(ValidationType validationType)
    {
        notAllowed = new Regex(notAllowedByType[validationType]);
    }

    public void Validate(string text)
    {
        string allowed = notAllowed.Replace(text, "");
        if (allowed != text) GetComponent<TMP_InputField>().text = allowed;
        submitButton.interactable = allowed.Length >= minLength;
    }
}
