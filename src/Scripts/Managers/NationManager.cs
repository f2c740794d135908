using UnityEngine;

/// <summary>The state of the nations' start-up checks; the nations themselves are in Events.</summary>
public partial class NationManager : MySingleton<NationManager>
{
    /// <summary>The nation whose land is being filled in.</summary>
    public Nation settleNation;
    /// <summary>Set once the nations' puppet ties have been checked.</summary>
    public bool safetyChecked;
    /// <summary>Set once the world start has been checked.</summary>
    public bool hasSanityChecked;
}
