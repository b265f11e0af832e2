// Stand-in for UnityEngine.CanvasRenderer (Unity engine): the colour a UI element is drawn with (what CrossFadeColor moves), held.
namespace UnityEngine
{
    public sealed class CanvasRenderer : Component
    {
        [System.NonSerialized] private Color m_Color = Color.white;

        public Color GetColor() { return m_Color; }
        public void SetColor(Color color) { m_Color = color; }

        public void SetAlpha(float alpha)
        {
            Color c = m_Color;
            c.a = alpha;
            m_Color = c;
        }
    }
}
