// Stand-in for UnityEngine.ReflectionProbe (Unity engine): settings held; a render request finishes at once.
namespace UnityEngine
{
    /// <summary>
    /// Render requests return rising ids and report finished at once; nothing is drawn.
    /// </summary>
    public sealed class ReflectionProbe : Behaviour
    {
        private int m_LastRender;

        public float intensity { get; set; } = 1f;
        public Vector3 size { get; set; } = new Vector3(10f, 10f, 10f);
        public Vector3 center { get; set; }
        public int resolution { get; set; } = 128;
        public bool boxProjection { get; set; }
        public Texture bakedTexture { get; set; }
        public Texture customBakedTexture { get; set; }

        public int RenderProbe() { return RenderProbe(null); }

        public int RenderProbe(RenderTexture targetTexture)
        {
            return ++m_LastRender;
        }

        public bool IsFinishedRendering(int renderId) { return true; }
    }
}
