using UnityEngine;
using UnityEngine.UI;

/// <summary>A flag pack's row in the pack list: the toggle that selects it and its icon.</summary>
public class FlagGroupToggle : MonoBehaviour
{
    /// <summary>
    /// These are public, so Unity serialises them for the Inspector.
    /// </summary>
    public Toggle toggle;
    public Image nationImage;
}
