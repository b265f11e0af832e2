// Stand-in for UnityEngine.MovieTexture (Unity engine): plays nothing; play state held.
namespace UnityEngine
{
    public sealed class MovieTexture : Texture
    {
        private MovieTexture() { }

        public bool isPlaying { get; private set; }
        public bool loop { get; set; }
        public bool isReadyToPlay { get { return true; } }
        public float duration { get { return 0f; } }
        public AudioClip audioClip { get; set; }

        public void Play() { isPlaying = true; }
        public void Stop() { isPlaying = false; }
        public void Pause() { isPlaying = false; }
    }
}
