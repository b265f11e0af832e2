// Stand-in for UnityEngine.Texture2D (Unity engine): real pixels, raw data, PNG/JPG encoding and PNG decoding.
using System;

namespace UnityEngine
{
    /// <summary>
    /// Keeps one CPU-side level of Color32 pixels, with each write reduced to what the format
    /// holds. There is no GPU copy, so Apply does nothing. Mipmap levels are only counted and never
    /// stored.
    /// </summary>
    public class Texture2D : Texture
    {
        private static Texture2D s_Black;
        private static Texture2D s_White;

        private TextureFormat m_Format;
        private bool m_MipChain;

        // Art placeholder (Resources/bundles): a small blank texture.
        private Texture2D() : this(4, 4) { }

        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }

        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
            : this(width, height, textureFormat, mipChain, false)
        {
        }

        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain, bool linear)
        {
            m_Width = width;
            m_Height = height;
            m_Format = textureFormat;
            m_MipChain = mipChain;
            m_Pixels = new Color32[width * height];
        }

        public static Texture2D blackTexture
        {
            get { return s_Black != null ? s_Black : (s_Black = Filled("UnityBlack", new Color32(0, 0, 0, 255))); }
        }

        public static Texture2D whiteTexture
        {
            get { return s_White != null ? s_White : (s_White = Filled("UnityWhite", new Color32(255, 255, 255, 255))); }
        }

        private static Texture2D Filled(string name, Color32 c)
        {
            var t = new Texture2D(4, 4);
            t.name = name;
            for (int i = 0; i < t.m_Pixels.Length; i++) t.m_Pixels[i] = c;
            return t;
        }

        public TextureFormat format { get { return m_Format; } }
        public override int mipmapCount { get { return m_MipChain ? 1 + (int)Math.Floor(Math.Log(Math.Max(1, Math.Max(m_Width, m_Height)), 2)) : 1; } }
        /// <summary>
        /// Always true, even after LoadImage(data, true), whose flag is ignored here; in Unity that
        /// flag leaves the texture unreadable.
        /// </summary>
        public bool isReadable { get { return true; } }
        public bool alphaIsTransparency { get; set; }

        public void SetPixel(int x, int y, Color color)
        {
            if (x < 0 || y < 0 || x >= m_Width || y >= m_Height) return;
            m_Pixels[y * m_Width + x] = Quantize(color);
        }

        public Color[] GetPixels()
        {
            return GetPixels(0, 0, m_Width, m_Height);
        }

        public Color[] GetPixels(int x, int y, int blockWidth, int blockHeight)
        {
            var result = new Color[blockWidth * blockHeight];
            for (int j = 0; j < blockHeight; j++)
                for (int i = 0; i < blockWidth; i++)
                    result[j * blockWidth + i] = Texel(x + i, y + j);
            return result;
        }

        // Pixels live on the CPU side only, so uploading has nothing to do.
        public void Apply() { }
        public void Apply(bool updateMipmaps, bool makeNoLongerReadable) { }

        // Copies a block of the active render texture (or of the screen, which holds nothing: black)
        // into this texture at (destX, destY). Rows count from the bottom.
        public void ReadPixels(Rect source, int destX, int destY)
        {
            ReadPixels(source, destX, destY, true);
        }

        public void ReadPixels(Rect source, int destX, int destY, bool recalculateMipMaps)
        {
            RenderTexture rt = RenderTexture.active;
            int sx = (int)source.x, sy = (int)source.y, w = (int)source.width, h = (int)source.height;
            for (int j = 0; j < h; j++)
            {
                for (int i = 0; i < w; i++)
                {
                    int dx = destX + i, dy = destY + j;
                    if (dx < 0 || dy < 0 || dx >= m_Width || dy >= m_Height) continue;
                    int x = sx + i, y = sy + j;
                    Color32 c = new Color32(0, 0, 0, 255);
                    if (rt != null && rt.m_Pixels != null && x >= 0 && y >= 0 && x < rt.m_Width && y < rt.m_Height)
                        c = rt.m_Pixels[y * rt.m_Width + x];
                    m_Pixels[dy * m_Width + dx] = Quantize(c);
                }
            }
        }

        public byte[] GetRawTextureData()
        {
            // Covers the top level only, at one, three or four bytes per pixel. Formats such as
            // RGB565 or DXT1 also take four bytes here, and a mip chain adds nothing. Unity's raw
            // data includes every mip level and uses each format's real size. LoadRawTextureData
            // expects the same layout as this method.
            int bpp = BytesPerPixel(m_Format);
            var data = new byte[m_Pixels.Length * bpp];
            for (int i = 0; i < m_Pixels.Length; i++)
            {
                Color32 c = m_Pixels[i];
                int o = i * bpp;
                switch (m_Format)
                {
                    case TextureFormat.Alpha8: data[o] = c.a; break;
                    case TextureFormat.R8: data[o] = c.r; break;
                    case TextureFormat.RGB24: data[o] = c.r; data[o + 1] = c.g; data[o + 2] = c.b; break;
                    case TextureFormat.ARGB32: data[o] = c.a; data[o + 1] = c.r; data[o + 2] = c.g; data[o + 3] = c.b; break;
                    case TextureFormat.BGRA32: data[o] = c.b; data[o + 1] = c.g; data[o + 2] = c.r; data[o + 3] = c.a; break;
                    default: data[o] = c.r; data[o + 1] = c.g; data[o + 2] = c.b; data[o + 3] = c.a; break;
                }
            }
            return data;
        }

        public void LoadRawTextureData(byte[] data)
        {
            int bpp = BytesPerPixel(m_Format);
            if (data == null || data.Length < m_Pixels.Length * bpp)
                throw new UnityException("LoadRawTextureData: not enough data provided (will result in overread).");
            for (int i = 0; i < m_Pixels.Length; i++)
            {
                int o = i * bpp;
                switch (m_Format)
                {
                    case TextureFormat.Alpha8: m_Pixels[i] = new Color32(255, 255, 255, data[o]); break;
                    case TextureFormat.R8: m_Pixels[i] = new Color32(data[o], 0, 0, 255); break;
                    case TextureFormat.RGB24: m_Pixels[i] = new Color32(data[o], data[o + 1], data[o + 2], 255); break;
                    case TextureFormat.ARGB32: m_Pixels[i] = new Color32(data[o + 1], data[o + 2], data[o + 3], data[o]); break;
                    case TextureFormat.BGRA32: m_Pixels[i] = new Color32(data[o + 2], data[o + 1], data[o], data[o + 3]); break;
                    default: m_Pixels[i] = new Color32(data[o], data[o + 1], data[o + 2], data[o + 3]); break;
                }
            }
        }

        public byte[] EncodeToJPG()
        {
            return EncodeToJPG(75);
        }

        public byte[] EncodeToJPG(int quality)
        {
            return JpegEncoder.Encode(m_Pixels, m_Width, m_Height, quality);
        }

        // PNG data is decoded for real (the texture takes its size and pixels, format ARGB32); a JPEG
        // takes the size its header gives and stays blank (format RGB24). Other data leaves the
        // texture as it was and answers false.
        public bool LoadImage(byte[] data)
        {
            return LoadImage(data, false);
        }

        public bool LoadImage(byte[] data, bool markNonReadable)
        {
            int w, h;
            Color32[] pixels = PngCodec.Decode(data, out w, out h);
            if (pixels != null)
            {
                m_Width = w;
                m_Height = h;
                m_Pixels = pixels;
                m_Format = TextureFormat.ARGB32;
                return true;
            }
            if (JpegEncoder.ReadSize(data, out w, out h))
            {
                m_Width = w;
                m_Height = h;
                m_Pixels = new Color32[w * h];
                m_Format = TextureFormat.RGB24;
                return true;
            }
            return false;
        }

        private Color32 Quantize(Color32 c)
        {
            switch (m_Format)
            {
                case TextureFormat.RGB24:
                case TextureFormat.RGB565:
                case TextureFormat.DXT1:
                    c.a = 255;
                    break;
                case TextureFormat.Alpha8:
                    c.r = c.g = c.b = 255;
                    break;
                case TextureFormat.R8:
                case TextureFormat.R16:
                case TextureFormat.RHalf:
                case TextureFormat.RFloat:
                    c.g = c.b = 0;
                    c.a = 255;
                    break;
            }
            return c;
        }

        private static int BytesPerPixel(TextureFormat f)
        {
            switch (f)
            {
                case TextureFormat.Alpha8:
                case TextureFormat.R8:
                    return 1;
                case TextureFormat.RGB24:
                    return 3;
                default:
                    return 4;
            }
        }
    }
}
