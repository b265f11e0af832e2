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
    }
}
