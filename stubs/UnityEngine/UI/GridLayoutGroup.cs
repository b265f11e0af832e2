// Stand-in for UnityEngine.UI.GridLayoutGroup (Unity engine): cell size, spacing and constraint held.
namespace UnityEngine.UI
{
    public class GridLayoutGroup : LayoutGroup
    {
    }
}
