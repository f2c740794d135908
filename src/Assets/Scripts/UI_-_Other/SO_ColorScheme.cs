using UnityEngine;

/// <summary>The colours a random flag's pattern and icon are painted in.</summary>
public class SO_ColorScheme : ScriptableObject
{
    /// <summary>
    /// Both colours start white when the asset is created.
    /// </summary>
    public Color patternColor = Color.white;
    public Color iconColor = Color.white;
}
