// Stand-in for ParticleImage (AssetKits.ParticleImage): a UI particle emitter that keeps whether it plays.
// Nothing is drawn.
using UnityEngine;

namespace AssetKits.ParticleImage
{
    public class ParticleImage : MonoBehaviour
    {
        public bool isPlaying { get; private set; }

        public void Play() => isPlaying = true;

        public void Stop() => isPlaying = false;
    }
}
