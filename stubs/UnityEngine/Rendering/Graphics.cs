// Stand-in for UnityEngine.Graphics (Unity engine): Blit copies pixels (scaled, nearest); drawing calls draw nothing.
namespace UnityEngine
{
    public sealed class Graphics
    {
        public static void Blit(Texture source, RenderTexture dest)
        {
            Copy(source, dest);
        }

        // The material's shader is not run: the copy is what the default blit shader would give.
        public static void Blit(Texture source, RenderTexture dest, Material mat)
        {
            Copy(source, dest);
        }

        public static void Blit(Texture source, RenderTexture dest, Material mat, int pass)
        {
            Copy(source, dest);
        }

        public static void Blit(Texture source, Material mat)
        {
            Copy(source, RenderTexture.active);
        }

        public static void Blit(Texture source, RenderTexture dest, Vector2 scale, Vector2 offset)
        {
            Copy(source, dest);
        }

        public static void DrawTexture(Rect screenRect, Texture texture) { }
        public static void DrawTexture(Rect screenRect, Texture texture, Material mat) { }
        public static void DrawTexture(Rect screenRect, Texture texture, Material mat, int pass) { }
        public static void DrawTexture(Rect screenRect, Texture texture, int leftBorder, int rightBorder, int topBorder, int bottomBorder, Material mat) { }
        public static void DrawMesh(Mesh mesh, Matrix4x4 matrix, Material material, int layer) { }
        public static void DrawMeshNow(Mesh mesh, Matrix4x4 matrix) { }

        public static void CopyTexture(Texture src, Texture dst)
        {
            Copy(src, dst);
        }

        private static void Copy(Texture source, Texture dest)
        {
            if (source == null || dest == null || dest.m_Pixels == null) return;
            int w = dest.m_Width, h = dest.m_Height;
            for (int y = 0; y < h; y++)
            {
                int sy = source.m_Height > 0 ? y * source.m_Height / h : 0;
                for (int x = 0; x < w; x++)
                {
                    int sx = source.m_Width > 0 ? x * source.m_Width / w : 0;
                    dest.m_Pixels[y * w + x] = source.Texel(sx, sy);
                }
            }
        }
    }
}
