// Stand-in for UnityEngine.UI.RawImage (Unity engine): a texture and its UV rect, held.
namespace UnityEngine.UI
{
    public class RawImage : MaskableGraphic
    {
        [SerializeField] private Texture m_Texture;
        [SerializeField] private Rect m_UVRect = new Rect(0f, 0f, 1f, 1f);

        public Texture texture
        {
            get { return m_Texture; }
            set
            {
                if (m_Texture == value) return;
                m_Texture = value;
                SetVerticesDirty();
                SetMaterialDirty();
            }
        }

        public Rect uvRect { get { return m_UVRect; } set { m_UVRect = value; } }

        public override Texture mainTexture
        {
            get
            {
                if (m_Texture != null) return m_Texture;
                if (material != null && material.mainTexture != null) return material.mainTexture;
                return Texture2D.whiteTexture;
            }
        }

        public override void SetNativeSize()
        {
            Texture tex = mainTexture;
            RectTransform rt = rectTransform;
            if (tex == null || rt == null) return;
            rt.sizeDelta = new Vector2(tex.width * uvRect.width, tex.height * uvRect.height);
        }
    }
}
