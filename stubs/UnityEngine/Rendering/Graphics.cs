// Stand-in for UnityEngine.Graphics (Unity engine): Blit copies pixels (scaled, nearest); DrawTexture draws into the active render texture; mesh drawing draws nothing.
namespace UnityEngine
{
    public sealed class Graphics
    {
        public static void Blit(Texture source, RenderTexture dest)
        {
            Copy(source, dest);
        }

        public static void DrawTexture(Rect screenRect, Texture texture, Material mat) { Draw(screenRect, texture, mat); }

        // The texture over the rect of the active render texture (the rect in the coordinates GL.LoadPixelMatrix set,
        // else in the target's pixels from its top left), tinted by the material's _Color and blended over by its
        // alpha: what the default texture shader gives (the material's own shader is not run).
        private static void Draw(Rect rect, Texture texture, Material mat)
        {
            RenderTexture target = RenderTexture.active;
            if (texture == null || target == null || target.m_Pixels == null || rect.width == 0f || rect.height == 0f) return;
            int w = target.m_Width, h = target.m_Height;
            Rect view = GL.pixelView ?? new Rect(0f, h, w, -h);
            Color tint = mat != null ? mat.GetColor("_Color") : Color.white;
            // Only the target's pixels the rect covers.
            int y0, y1, x0, x1;
            Span(rect.y, rect.y + rect.height, view.y, view.height, h, out y0, out y1);
            Span(rect.x, rect.x + rect.width, view.x, view.width, w, out x0, out x1);
            for (int py = y0; py <= y1; py++)
            {
                float gy = view.y + (py + 0.5f) / h * view.height;
                float v = (gy - rect.y) / rect.height;
                if (v < 0f || v >= 1f) continue;
                if (view.height < 0f) v = 1f - v;
                for (int px = x0; px <= x1; px++)
                {
                    float u = (view.x + (px + 0.5f) / w * view.width - rect.x) / rect.width;
                    if (u < 0f || u >= 1f) continue;
                    Color src = (Color)texture.Texel((int)(u * texture.m_Width), (int)(v * texture.m_Height)) * tint;
                    Color dst = target.m_Pixels[py * w + px];
                    Color o = src * src.a + dst * (1f - src.a);
                    o.a = src.a + dst.a * (1f - src.a);
                    target.m_Pixels[py * w + px] = o;
                }
            }
        }

        // The pixel rows (or columns) whose centres lie between a and b, in a view of `size` pixels starting at `start`.
        private static void Span(float a, float b, float start, float extent, int size, out int first, out int last)
        {
            float pa = (a - start) / extent * size - 0.5f, pb = (b - start) / extent * size - 0.5f;
            first = Mathf.Max(0, Mathf.FloorToInt(Mathf.Min(pa, pb)));
            last = Mathf.Min(size - 1, Mathf.CeilToInt(Mathf.Max(pa, pb)));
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
