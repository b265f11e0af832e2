// Stand-in for UnityEngine.UI.Image (Unity engine): sprite, fill and display settings held.
namespace UnityEngine.UI
{
    public class Image : MaskableGraphic
    {
        public enum Type
        {
            Simple = 0,
            Sliced = 1,
            Tiled = 2,
            Filled = 3,
        }

        public enum FillMethod
        {
            Horizontal = 0,
            Vertical = 1,
            Radial90 = 2,
            Radial180 = 3,
            Radial360 = 4,
        }

        [SerializeField] private Sprite m_Sprite;
        [SerializeField] private Type m_Type = Type.Simple;
        [SerializeField] private bool m_PreserveAspect;
        [SerializeField] private bool m_FillCenter = true;
        [SerializeField] private FillMethod m_FillMethod = FillMethod.Radial360;
        [SerializeField] private float m_FillAmount = 1f;
        [SerializeField] private bool m_FillClockwise = true;
        [SerializeField] private int m_FillOrigin;
        private Sprite m_OverrideSprite;
        private float m_AlphaHitTestMinimumThreshold;

        public Sprite sprite
        {
            get { return m_Sprite; }
            set
            {
                if (m_Sprite == value) return;
                m_Sprite = value;
                SetAllDirty();
            }
        }

        public Sprite overrideSprite
        {
            get { return m_OverrideSprite != null ? m_OverrideSprite : sprite; }
            set { m_OverrideSprite = value; }
        }

        public Type type { get { return m_Type; } set { m_Type = value; } }
        public bool preserveAspect { get { return m_PreserveAspect; } set { m_PreserveAspect = value; } }
        public bool fillCenter { get { return m_FillCenter; } set { m_FillCenter = value; } }
        public FillMethod fillMethod { get { return m_FillMethod; } set { m_FillMethod = value; } }
        public float fillAmount { get { return m_FillAmount; } set { m_FillAmount = Mathf.Clamp01(value); } }
        public bool fillClockwise { get { return m_FillClockwise; } set { m_FillClockwise = value; } }
        public int fillOrigin { get { return m_FillOrigin; } set { m_FillOrigin = value; } }
        public bool useSpriteMesh { get; set; }

        public float alphaHitTestMinimumThreshold
        {
            get { return m_AlphaHitTestMinimumThreshold; }
            set { m_AlphaHitTestMinimumThreshold = value; }
        }

        public float eventAlphaThreshold
        {
            get { return 1f - m_AlphaHitTestMinimumThreshold; }
            set { m_AlphaHitTestMinimumThreshold = 1f - value; }
        }

        public bool hasBorder
        {
            get
            {
                Sprite s = overrideSprite;
                return s != null && s.border.sqrMagnitude > 0f;
            }
        }

        public float pixelsPerUnit
        {
            get
            {
                Sprite s = overrideSprite;
                float spritePixelsPerUnit = s != null ? s.pixelsPerUnit : 100f;
                float reference = canvas != null ? canvas.referencePixelsPerUnit : 100f;
                return spritePixelsPerUnit / reference;
            }
        }

        public override Texture mainTexture
        {
            get
            {
                Sprite s = overrideSprite;
                if (s == null)
                    return m_Material != null && m_Material.mainTexture != null ? m_Material.mainTexture : Texture2D.whiteTexture;
                return s.texture;
            }
        }

        /// <summary>
        /// Uses the whole sprite rect for every image type; Unity uses the sprite's border size
        /// instead for Sliced and Tiled images.
        /// </summary>
        public float preferredWidth { get { Sprite s = overrideSprite; return s != null ? s.rect.width / pixelsPerUnit : 0f; } }
        /// <summary>
        /// Same as width: Sliced and Tiled borders are ignored, unlike Unity.
        /// </summary>
        public float preferredHeight { get { Sprite s = overrideSprite; return s != null ? s.rect.height / pixelsPerUnit : 0f; } }
    }
}
