// Stand-in for UnityEngine.UI.Shadow (Unity engine): shadow colour and offset held.
namespace UnityEngine.UI
{
    public class Shadow : BaseMeshEffect
    {
        [SerializeField] private Color m_EffectColor = new Color(0f, 0f, 0f, 0.5f);
        [SerializeField] private Vector2 m_EffectDistance = new Vector2(1f, -1f);

        public Color effectColor { get { return m_EffectColor; } set { m_EffectColor = value; } }

        // Kept within Unity's ±600 limit.
        public Vector2 effectDistance
        {
            get { return m_EffectDistance; }
            set { m_EffectDistance = new Vector2(Mathf.Clamp(value.x, -600f, 600f), Mathf.Clamp(value.y, -600f, 600f)); }
        }
    }
}
