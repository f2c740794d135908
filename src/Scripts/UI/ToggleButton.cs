using TMPro;
using UnityEngine;

/// <summary>A toggle in a list of choices, named by its label.</summary>
public class ToggleButton : MonoBehaviour
{
    public TextMeshProUGUI label;

    public void CreateButton(string text)
    {
        label.text = text;
    }
}
