// Stand-in for Unity's audio: AudioClip (a length), AudioSource (clip, volume, time and isPlaying, played on
// the frame clock, in real time as Unity's audio is) and UnityEngine.Audio's AudioMixer (named float
// parameters). No sound is made.
using System.Collections.Generic;

namespace UnityEngine
{
    public class AudioClip : Object
    {
        /// <summary>Seconds; a placeholder clip lasts one.</summary>
        public float length = 1f;
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        public bool loop;
        AudioClip playing;
        float startedAt, offset;

        /// <summary>Seconds into the clip.</summary>
        public float time
        {
            get => playing == null ? offset : Mathf.Min(offset + Time.unscaledTime - startedAt, playing.length);
            set { offset = value; startedAt = Time.unscaledTime; }
        }

        public bool isPlaying => playing != null && enabled && (loop || offset + Time.unscaledTime - startedAt < playing.length);

        public void Play() => Start(clip);

        /// <summary>Plays the clip once at the source's volume, leaving the source's own clip as it is.</summary>
        public void PlayOneShot(AudioClip clip) => Start(clip);

        public void Stop() => playing = null;

        void Start(AudioClip clip)
        {
            playing = clip;
            startedAt = Time.unscaledTime;
            if (clip != this.clip) offset = 0;
        }
    }
}

namespace UnityEngine.Audio
{
    /// <summary>A mixer's exposed parameters (group volumes in decibels), kept by name.</summary>
    public class AudioMixer : Object
    {
        readonly Dictionary<string, float> parameters = new Dictionary<string, float>();

        public bool SetFloat(string name, float value)
        {
            parameters[name] = value;
            return true;
        }

        public bool GetFloat(string name, out float value) => parameters.TryGetValue(name, out value);
    }
}
