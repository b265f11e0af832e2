// Stand-in for UnityEngine.UI.BaseMeshEffect (Unity engine): base of effects on a graphic's mesh (no mesh is built here).
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [ExecuteAlways]
    public abstract class BaseMeshEffect : UIBehaviour
    {
    }
}
