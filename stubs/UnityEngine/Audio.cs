// Stand-in for UnityEngine's AudioClip and AudioSource: no sound is made, a playing source is playing for its clip's length (headless engine for this project).
using System;

namespace UnityEngine
{
    public class AudioClip : Object
    {
        public float length { get; private set; }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            return new AudioClip { name = name, length = (float)lengthSamples / frequency };
        }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        public bool loop;
        [NonSerialized] bool m_Playing;
        [NonSerialized] float m_PlayTime;

        /// <summary>
        /// Ignores enabled; a disabled Unity AudioSource is not playing.
        /// </summary>
        public bool isPlaying { get { return m_Playing && clip != null && (loop || Time.unscaledTime < m_PlayTime + clip.length); } }

        public void Play()
        {
            m_Playing = true;
            m_PlayTime = Time.unscaledTime;
        }

        public void Stop() { m_Playing = false; }
    }
}
