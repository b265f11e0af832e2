// Stand-in for UnityEngine.UI.Text (Unity engine): the string and its font settings, held; preferred size estimated from the font size.
namespace UnityEngine.UI
{
    public class Text : MaskableGraphic
    {
        [SerializeField] private Font m_Font;
        [SerializeField] private int m_FontSize = 14;
        [SerializeField] private FontStyle m_FontStyle = FontStyle.Normal;
        [SerializeField] private TextAnchor m_Alignment = TextAnchor.UpperLeft;
        [SerializeField] private bool m_RichText = true;
        [SerializeField] private bool m_BestFit;
        [SerializeField] private int m_MinSize = 10;
        [SerializeField] private int m_MaxSize = 40;
        [SerializeField] private float m_LineSpacing = 1f;
        [SerializeField] private HorizontalWrapMode m_HorizontalOverflow = HorizontalWrapMode.Wrap;
        [SerializeField] private VerticalWrapMode m_VerticalOverflow = VerticalWrapMode.Truncate;
        [SerializeField] private bool m_AlignByGeometry;
        [SerializeField] protected string m_Text = string.Empty;

        public virtual string text
        {
            get { return m_Text; }
            set
            {
                value = value ?? string.Empty;
                if (m_Text == value) return;
                m_Text = value;
                SetVerticesDirty();
                SetLayoutDirty();
            }
        }

        public Font font { get { return m_Font; } set { m_Font = value; } }
        /// <summary>
        /// Setting the font or its settings here marks nothing dirty, unlike Unity, where changing
        /// fontSize, for example, redraws the text and rebuilds its layout.
        /// </summary>
        public int fontSize { get { return m_FontSize; } set { m_FontSize = value; } }
        public FontStyle fontStyle { get { return m_FontStyle; } set { m_FontStyle = value; } }
        public TextAnchor alignment { get { return m_Alignment; } set { m_Alignment = value; } }
        public bool supportRichText { get { return m_RichText; } set { m_RichText = value; } }
        public bool resizeTextForBestFit { get { return m_BestFit; } set { m_BestFit = value; } }
        public int resizeTextMinSize { get { return m_MinSize; } set { m_MinSize = value; } }
        public int resizeTextMaxSize { get { return m_MaxSize; } set { m_MaxSize = value; } }
        public float lineSpacing { get { return m_LineSpacing; } set { m_LineSpacing = value; } }
        public HorizontalWrapMode horizontalOverflow { get { return m_HorizontalOverflow; } set { m_HorizontalOverflow = value; } }
        public VerticalWrapMode verticalOverflow { get { return m_VerticalOverflow; } set { m_VerticalOverflow = value; } }
        public bool alignByGeometry { get { return m_AlignByGeometry; } set { m_AlignByGeometry = value; } }
        /// <summary>
        /// This stub always uses the canvas scale factor. Unity uses it only for no font or a
        /// dynamic font, and for a non-dynamic font divides the font's own size by fontSize.
        /// </summary>
        public float pixelsPerUnit { get { return canvas != null ? canvas.scaleFactor : 1f; } }

        public override Texture mainTexture
        {
            get { return font != null && font.material != null && font.material.mainTexture != null ? font.material.mainTexture : base.mainTexture; }
        }

        // No glyphs here: a character is taken as half the font size wide, a line as the font size times the spacing.
        public virtual float preferredWidth
        {
            get
            {
                int longest = 0;
                foreach (var line in m_Text.Split('\n')) longest = System.Math.Max(longest, line.Length);
                return longest * m_FontSize * 0.5f;
            }
        }

        public virtual float preferredHeight
        {
            get { return (m_Text.Split('\n').Length) * m_FontSize * m_LineSpacing; }
        }

        public virtual float minWidth { get { return 0f; } }
        public virtual float minHeight { get { return 0f; } }
        public virtual float flexibleWidth { get { return -1f; } }
        public virtual float flexibleHeight { get { return -1f; } }
    }
}
