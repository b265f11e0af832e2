// Stand-in for UnityEngine.RenderTexture (Unity engine): a texture with real pixels that Blit and cameras fill and ReadPixels reads.
namespace UnityEngine
{
    public class RenderTexture : Texture
    {
        // The render texture ReadPixels reads from; null is the screen.
        public static RenderTexture active { get; set; }

        static RenderTexture()
        {
            Engine.Resetting += () => active = null;
        }

        public RenderTexture(int width, int height, int depth)
            : this(width, height, depth, RenderTextureFormat.Default)
        {
        }

        public RenderTexture(int width, int height, int depth, RenderTextureFormat format)
        {
            m_Width = width;
            m_Height = height;
            this.depth = depth;
            this.format = format;
            m_Pixels = new Color32[width * height];
        }

        public override int width
        {
            get { return m_Width; }
            set { m_Width = value; m_Pixels = new Color32[m_Width * m_Height]; }
        }

        public override int height
        {
            get { return m_Height; }
            set { m_Height = value; m_Pixels = new Color32[m_Width * m_Height]; }
        }

        public int depth { get; set; }
        public RenderTextureFormat format { get; set; }
        public int antiAliasing { get; set; } = 1;
        public bool useMipMap { get; set; }
        public bool autoGenerateMips { get; set; } = true;
        public bool enableRandomWrite { get; set; }
    }
}
