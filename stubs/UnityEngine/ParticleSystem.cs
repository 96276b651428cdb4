// Stand-in for UnityEngine's ParticleSystem: play state only; a played system stops by itself after its duration unless it loops (headless engine for this project).
using System;

namespace UnityEngine
{
    public class ParticleSystem : Component
    {
        [SerializeField] float m_Duration = 5f;
        [SerializeField] bool m_Loop = true;
        [SerializeField] float m_StartRotation;
        [NonSerialized] bool m_Playing;
        [NonSerialized] float m_PlayTime;

        public struct MainModule
        {
            readonly ParticleSystem m_System;
            internal MainModule(ParticleSystem system) { m_System = system; }
            public float duration { get { return m_System.m_Duration; } set { m_System.m_Duration = value; } }
            public bool loop { get { return m_System.m_Loop; } set { m_System.m_Loop = value; } }
            public float startRotation { get { return m_System.m_StartRotation; } set { m_System.m_StartRotation = value; } }
        }

        public MainModule main { get { return new MainModule(this); } }
        /// <summary>
        /// A non-looping system stops reporting play exactly at play time plus duration. Unity
        /// keeps it playing until its last particles die.
        /// </summary>
        public bool isPlaying { get { return m_Playing && (m_Loop || Time.time < m_PlayTime + m_Duration); } }
        public bool isStopped { get { return !isPlaying; } }

        public void Play()
        {
            m_Playing = true;
            m_PlayTime = Time.time;
        }

        public void Stop() { m_Playing = false; }
    }
}
