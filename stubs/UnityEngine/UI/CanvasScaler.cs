// Stand-in for UnityEngine.UI.CanvasScaler (Unity engine): scaling settings held.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [RequireComponent(typeof(Canvas))]
    [ExecuteAlways]
    [DisallowMultipleComponent]
    public class CanvasScaler : UIBehaviour
    {
        [SerializeField] protected Vector2 m_ReferenceResolution = new Vector2(800f, 600f);

        public Vector2 referenceResolution
        {
            get { return m_ReferenceResolution; }
            set
            {
                const float min = 0.00001f;
                // Near-zero negatives become +0.00001 here; Unity keeps the sign, giving -0.00001.
                m_ReferenceResolution = new Vector2(value.x > min || value.x < -min ? value.x : min, value.y > min || value.y < -min ? value.y : min);
            }
        }
    }
}
