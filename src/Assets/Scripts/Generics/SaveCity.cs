using System;
using UnityEngine;

/// <summary> savable city data </summary>
[Serializable]
public class SaveCity
{
    /// <summary>
    /// Field names are the keys serializers write, so renaming one changes the saved format.
    /// </summary>
    public int x;
    public int y;
    public string n;
    public int r;
    public int rp;

    /// <summary>
    /// Every field is a number or an immutable string, so the field copy is fully independent.
    /// </summary>
    public SaveCity DeepCopy()
    {
        SaveCity copiedCity = new SaveCity();
        foreach (var p in this.GetType().GetFields())
        {
            p.SetValue(copiedCity, p.GetValue((this)));
        }
        return copiedCity;
    }

    /// <summary>The name in the player's language.</summary>
    public void Translate()
    {
        n = Localization.Get(n);
    }
}
