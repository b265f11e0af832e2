// Stand-in for UnityEngine.AudioClip (Unity engine): a sound's length, channels and frequency (samples held when made with Create).
namespace UnityEngine
{
    public sealed class AudioClip : Object
    {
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
    }
}
