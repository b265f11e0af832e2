// Stand-in for UnityEngine.Texture (Unity engine): size and sampling settings, held; pixels for the kinds that keep them.
namespace UnityEngine
{
    public abstract class Texture : Object
    {
        internal int m_Width;
        internal int m_Height;

        // Pixels (row 0 at the bottom) for textures that keep them (Texture2D, RenderTexture); null otherwise.
        internal Color32[] m_Pixels;

        protected Texture() { }

        public virtual int width { get { return m_Width; } set { m_Width = value; } }
        public virtual int height { get { return m_Height; } set { m_Height = value; } }
        public TextureWrapMode wrapMode { get; set; }
        public virtual int mipmapCount { get { return 1; } }

        // Pixel at (x, y) clamped or wrapped as the wrap mode says; clear when the texture keeps none.
        internal Color32 Texel(int x, int y)
        {
            if (m_Pixels == null || m_Width <= 0 || m_Height <= 0) return new Color32(0, 0, 0, 0);
            if (wrapMode == TextureWrapMode.Repeat)
            {
                x = ((x % m_Width) + m_Width) % m_Width;
                y = ((y % m_Height) + m_Height) % m_Height;
            }
            else
            {
                x = x < 0 ? 0 : (x >= m_Width ? m_Width - 1 : x);
                y = y < 0 ? 0 : (y >= m_Height ? m_Height - 1 : y);
            }
            return m_Pixels[y * m_Width + x];
        }
    }
}
