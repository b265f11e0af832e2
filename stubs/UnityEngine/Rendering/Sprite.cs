// Stand-in for UnityEngine.Sprite (Unity engine): a rectangle of a texture with pivot and pixels-per-unit.
namespace UnityEngine
{
    /// <summary>
    /// Stores the texture, rect, pixels-per-unit and border as given, with the pivot turned from
    /// 0..1 into pixels. The extrude and mesh type arguments are ignored, so bounds always span the
    /// whole rect, and the sprite is never packed.
    /// </summary>
    public sealed class Sprite : Object
    {
        private Texture2D m_Texture;
        private Rect m_Rect;
        private Vector2 m_Pivot;
        private float m_PixelsPerUnit;
        private Vector4 m_Border;

        // Art placeholder (Resources/bundles): the whole of a small blank texture.
        private Sprite()
        {
            var tex = (Texture2D)System.Activator.CreateInstance(typeof(Texture2D), true);
            Init(tex, new Rect(0f, 0f, tex.width, tex.height), new Vector2(tex.width * 0.5f, tex.height * 0.5f), 100f, new Vector4(0f, 0f, 0f, 0f));
        }

        private void Init(Texture2D texture, Rect rect, Vector2 pivotPixels, float pixelsPerUnit, Vector4 border)
        {
            m_Texture = texture;
            m_Rect = rect;
            m_Pivot = pivotPixels;
            m_PixelsPerUnit = pixelsPerUnit;
            m_Border = border;
        }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            return Create(texture, rect, pivot, 100f);
        }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit)
        {
            return Create(texture, rect, pivot, pixelsPerUnit, 0u);
        }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit, uint extrude)
        {
            return Create(texture, rect, pivot, pixelsPerUnit, extrude, SpriteMeshType.Tight);
        }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit, uint extrude, SpriteMeshType meshType)
        {
            return Create(texture, rect, pivot, pixelsPerUnit, extrude, meshType, new Vector4(0f, 0f, 0f, 0f));
        }

        // pivot is relative to the rect (0..1), as in Unity.
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit, uint extrude, SpriteMeshType meshType, Vector4 border)
        {
            if (texture == null) return null;
            var s = (Sprite)System.Activator.CreateInstance(typeof(Sprite), true);
            s.Init(texture, rect, new Vector2(pivot.x * rect.width, pivot.y * rect.height), pixelsPerUnit, border);
            s.name = string.Empty;
            return s;
        }

        public Texture2D texture { get { return m_Texture; } }
        public Rect rect { get { return m_Rect; } }
        public Rect textureRect { get { return m_Rect; } }
        public Vector2 textureRectOffset { get { return new Vector2(0f, 0f); } }
        public Vector2 pivot { get { return m_Pivot; } }
        public float pixelsPerUnit { get { return m_PixelsPerUnit; } }
        public Vector4 border { get { return m_Border; } }
        public bool packed { get { return false; } }

        // Local bounds in units: the rect's size over pixels-per-unit, placed around the pivot.
        public Bounds bounds
        {
            get
            {
                var size = new Vector3(m_Rect.width / m_PixelsPerUnit, m_Rect.height / m_PixelsPerUnit, 0f);
                var center = new Vector3((m_Rect.width * 0.5f - m_Pivot.x) / m_PixelsPerUnit, (m_Rect.height * 0.5f - m_Pivot.y) / m_PixelsPerUnit, 0f);
                return new Bounds(center, size);
            }
        }
    }
}
