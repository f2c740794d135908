using TMPro;
using UnityEngine;

/// <summary>A text shown in the chosen language: the text of its key.</summary>
[RequireComponent(typeof(TextMeshProUGUI))]
public class TextLocalizer : MonoBehaviour
{
    public string key;

    public void OnEnable()
    {
        Localize();
    }

    public void Localize()
    {
        GetComponent<TextMeshProUGUI>().text = Localization.Get(key);
    }
}
