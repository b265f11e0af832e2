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
        public bool mute { get; set; }
        public bool playOnAwake { get; set; } = true;
        public float spatialBlend { get; set; }
        public float panStereo { get; set; }
        public int priority { get; set; } = 128;
        public float minDistance { get; set; } = 1f;
        public float maxDistance { get; set; } = 500f;
        public float dopplerLevel { get; set; } = 1f;
        public float spread { get; set; }
        public bool ignoreListenerPause { get; set; }
        public bool ignoreListenerVolume { get; set; }
        public bool bypassEffects { get; set; }
        public AudioRolloffMode rolloffMode { get; set; }

        public bool isPlaying { get { return m_Playing && !m_Paused; } }

        public float time
        {
            get { return m_Time; }
            set { m_Time = value; }
        }

        public int timeSamples
        {
            get { return clip != null ? (int)(m_Time * clip.frequency) : 0; }
            set { m_Time = clip != null && clip.frequency > 0 ? (float)value / clip.frequency : 0f; }
        }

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

        public void Play(ulong delay) { Play(); }
        public void PlayDelayed(float delay) { Play(); }
        public void PlayScheduled(double time) { Play(); }

        public void Stop()
        {
            m_Playing = false;
            m_Paused = false;
            m_Time = 0f;
        }

        public void Pause() { if (m_Playing) m_Paused = true; }
        public void UnPause() { m_Paused = false; }

        // A one-shot mixes over whatever plays and does not make the source count as playing.
        public void PlayOneShot(AudioClip clip) { }
        public void PlayOneShot(AudioClip clip, float volumeScale) { }

        public static void PlayClipAtPoint(AudioClip clip, Vector3 position) { }
        public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume) { }

        public void GetOutputData(float[] samples, int channel)
        {
            for (int i = 0; i < samples.Length; i++) samples[i] = 0f;
        }

        public void GetSpectrumData(float[] samples, int channel, FFTWindow window)
        {
            for (int i = 0; i < samples.Length; i++) samples[i] = 0f;
        }

        // Sound runs on real time, not the game's time scale; the listener's pause holds it.
        private static void Tick(float deltaTime)
        {
            if (s_Live.Count == 0) return;
            foreach (var s in new List<AudioSource>(s_Live))
            {
                if (s == null) { s_Live.Remove(s); continue; }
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
