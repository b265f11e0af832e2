// Stand-in for UnityEngine.UI.Mask (Unity engine): masking flags held; nothing is clipped.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [DisallowMultipleComponent]
    [RequireComponent(typeof(RectTransform))]
    public class Mask : UIBehaviour
    {
    }
}
