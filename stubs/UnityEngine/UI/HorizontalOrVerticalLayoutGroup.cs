// Stand-in for UnityEngine.UI.HorizontalOrVerticalLayoutGroup (Unity engine): spacing and child sizing flags held.
namespace UnityEngine.UI
{
    public abstract class HorizontalOrVerticalLayoutGroup : LayoutGroup
    {
        [SerializeField] protected float m_Spacing;

        public float spacing { get { return m_Spacing; } set { m_Spacing = value; } }
    }
}
