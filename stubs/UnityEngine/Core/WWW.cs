// Stand-in for UnityEngine.WWW (Unity engine): a download from a URL; nothing is fetched, and its audio clip is a silent clip named by the URL.
namespace UnityEngine
{
    public class WWW
    {
        private readonly string m_Url;

        public WWW(string url)
        {
            m_Url = url;
        }

        public AudioClip GetAudioClip(bool threeD, bool stream)
        {
            var clip = (AudioClip)System.Activator.CreateInstance(typeof(AudioClip), true);
            clip.name = m_Url;
            return clip;
        }
    }
}
