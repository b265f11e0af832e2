// Stand-in for UnityEngine.UI.ContentSizeFitter (Unity engine): fit modes held; sizes are not computed.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    public class ContentSizeFitter : UIBehaviour
    {
    }
}
