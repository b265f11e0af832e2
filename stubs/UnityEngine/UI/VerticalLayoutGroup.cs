// Stand-in for UnityEngine.UI.VerticalLayoutGroup (Unity engine): settings held.
namespace UnityEngine.UI
{
    public class VerticalLayoutGroup : HorizontalOrVerticalLayoutGroup
    {
    }
}
