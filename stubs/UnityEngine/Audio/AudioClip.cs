// Stand-in for UnityEngine.AudioClip (Unity engine): a sound's length, channels and frequency (samples held when made with Create).
namespace UnityEngine
{
    public sealed class AudioClip : Object
    {
        private float[] m_Samples;

        // Art placeholder (Resources/bundles): a silent clip of one second.
        private AudioClip()
        {
            samples = 44100;
            channels = 1;
            frequency = 44100;
        }

        public float length { get { return frequency > 0 ? (float)samples / frequency : 0f; } }
        public int samples { get; private set; }
        public int channels { get; private set; }
        public int frequency { get; private set; }
        public bool preloadAudioData { get { return true; } }
        public AudioDataLoadState loadState { get { return AudioDataLoadState.Loaded; } }
        public bool loadInBackground { get { return false; } }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            var clip = new AudioClip();
            clip.name = name;
            clip.samples = lengthSamples;
            clip.channels = channels;
            clip.frequency = frequency;
            clip.m_Samples = new float[lengthSamples * channels];
            return clip;
        }

        public bool SetData(float[] data, int offsetSamples)
        {
            if (m_Samples == null) m_Samples = new float[samples * channels];
            int start = offsetSamples * channels;
            for (int i = 0; i < data.Length && start + i < m_Samples.Length; i++) m_Samples[start + i] = data[i];
            return true;
        }

        public bool GetData(float[] data, int offsetSamples)
        {
            int start = offsetSamples * channels;
            for (int i = 0; i < data.Length; i++)
                data[i] = m_Samples != null && start + i < m_Samples.Length ? m_Samples[start + i] : 0f;
            return true;
        }

        public bool LoadAudioData() { return true; }
        public bool UnloadAudioData() { return true; }
    }
}
