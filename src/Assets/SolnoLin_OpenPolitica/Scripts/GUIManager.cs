using TMPro;
using UnityEngine;

/// <summary>The editor's top bar: how much land the map has.</summary>
public partial class GUIManager : MySingleton<GUIManager>
{
    [SerializeField] public TextMeshProUGUI topBarText;

    public void UpdateTopBarInfo()
    {
        topBarText.text = $"Land: {TerrainEditor.Inst.GetLandCount()}";
    }

    public void TryToUpdateString()
    {
        // Does nothing in scenes where the top bar text is not assigned.
        if (topBarText != null) UpdateTopBarInfo();
    }
}
