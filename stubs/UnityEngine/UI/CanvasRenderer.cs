// Stand-in for UnityEngine.CanvasRenderer (Unity engine): the colour a UI element is drawn with (what CrossFadeColor moves), held.
namespace UnityEngine
{
    public sealed class CanvasRenderer : Component
    {
        [System.NonSerialized] private Color m_Color = Color.white;

        public bool cull { get; set; }
        public bool cullTransparentMesh { get; set; }
        public bool hasMoved { get { return false; } }
        public int absoluteDepth { get { return 0; } }
        public int materialCount { get; set; }

        public Color GetColor() { return m_Color; }
        public void SetColor(Color color) { m_Color = color; }
        public float GetAlpha() { return m_Color.a; }

        public void SetAlpha(float alpha)
        {
            Color c = m_Color;
            c.a = alpha;
            m_Color = c;
        }

        public void Clear() { }
    }
}
