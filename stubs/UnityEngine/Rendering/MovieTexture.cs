// Stand-in for UnityEngine.MovieTexture (Unity engine): plays nothing; play state held.
namespace UnityEngine
{
    public sealed class MovieTexture : Texture
    {
        private MovieTexture() { }

        public bool isPlaying { get; private set; }

        public void Play() { isPlaying = true; }
        public void Stop() { isPlaying = false; }
    }
}
