// Stand-in for UnityEngine.AudioSource (Unity engine): nothing is heard; settings held, and a played clip counts as playing until stopped or its length has passed.
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class AudioSource : Behaviour
    {
        private static readonly HashSet<AudioSource> s_Live = new HashSet<AudioSource>();

        [System.NonSerialized] private bool m_Playing;
        [System.NonSerialized] private bool m_Paused;
        [System.NonSerialized] private float m_Time;

        static AudioSource()
        {
            Engine.Ticked += Tick;
        }

        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public float pitch { get; set; } = 1f;
        public bool loop { get; set; }
        public bool ignoreListenerPause { get; set; }

        public bool isPlaying { get { return m_Playing && !m_Paused; } }

        protected internal override void OnComponentAdded()
        {
            base.OnComponentAdded();
            s_Live.Add(this);
        }

        protected internal override void OnComponentRemoved()
        {
            base.OnComponentRemoved();
            s_Live.Remove(this);
        }

        public void Play()
        {
            if (clip == null) return;
            s_Live.Add(this);
            m_Playing = true;
            m_Paused = false;
            m_Time = 0f;
        }

        public void Stop()
        {
            m_Playing = false;
            m_Paused = false;
            m_Time = 0f;
        }

        // Sound runs on real time, not the game's time scale; the listener's pause holds it.
        private static void Tick(float deltaTime)
        {
            if (s_Live.Count == 0) return;
            foreach (var s in new List<AudioSource>(s_Live))
            {
                if (s == null) { s_Live.Remove(s); continue; }
                // Being active and enabled is never checked, here or in Play, so a disabled source
                // still plays and counts down; Unity refuses to play a disabled source and stops
                // one that is disabled.
                if (!s.m_Playing || s.m_Paused || (AudioListener.pause && !s.ignoreListenerPause)) continue;
                s.m_Time += Time.unscaledDeltaTime * System.Math.Abs(s.pitch);
                float length = s.clip != null ? s.clip.length : 0f;
                if (s.m_Time >= length)
                {
                    if (s.loop && length > 0f) s.m_Time %= length;
                    else s.Stop();
                }
            }
        }
    }
}
