using AssetKits.ParticleImage;
using UnityEngine;

/// <summary>The assets the interface instantiates: the menu background's particles.</summary>
public class PlayerData : MySingleton<PlayerData>
{
    [SerializeField] public UIAssets ui;

    /// <summary>
    /// Serializable so the prefab slots show in the inspector under ui.
    /// </summary>
    [System.Serializable]
    public class UIAssets
    {
        public ParticleImage basicParticlesPrefab;
        public ParticleImage snow1ParticlesPrefab;
        public ParticleImage snow2ParticlesPrefab;
    }
}
