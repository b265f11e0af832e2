// Stand-in for UnityEngine.RenderTexture (Unity engine): a texture with real pixels that Blit and cameras fill and ReadPixels reads.
namespace UnityEngine
{
    public class RenderTexture : Texture
    {
        // The render texture ReadPixels reads from; null is the screen.
        public static RenderTexture active { get; set; }

        private bool m_Created;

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

        public RenderTexture(RenderTexture textureToCopy)
            : this(textureToCopy.width, textureToCopy.height, textureToCopy.depth, textureToCopy.format)
        {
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

        public bool Create() { m_Created = true; return true; }
        public void Release() { m_Created = false; }
        public bool IsCreated() { return m_Created; }
        public void DiscardContents() { }

        public static RenderTexture GetTemporary(int width, int height, int depthBuffer = 0, RenderTextureFormat format = RenderTextureFormat.Default)
        {
            return new RenderTexture(width, height, depthBuffer, format);
        }

        public static void ReleaseTemporary(RenderTexture temp) { }

        // Fills every pixel with one colour (what a camera clearing to its background leaves).
        internal void Fill(Color color)
        {
            Color32 c = color;
            for (int i = 0; i < m_Pixels.Length; i++) m_Pixels[i] = c;
        }
    }
}
