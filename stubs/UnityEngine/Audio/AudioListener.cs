// Stand-in for UnityEngine.AudioListener (Unity engine): the global volume and pause, held.
namespace UnityEngine
{
    public sealed class AudioListener : Behaviour
    {
        static AudioListener()
        {
            Engine.Resetting += () =>
            {
                volume = 1f;
                pause = false;
            };
        }

        public static float volume { get; set; } = 1f;
        public static bool pause { get; set; }
        public AudioVelocityUpdateMode velocityUpdateMode { get; set; }

        public static void GetOutputData(float[] samples, int channel)
        {
            for (int i = 0; i < samples.Length; i++) samples[i] = 0f;
        }
    }
}
