// Stand-in for UnityEngine.UI.HorizontalLayoutGroup (Unity engine): settings held.
namespace UnityEngine.UI
{
    public class HorizontalLayoutGroup : HorizontalOrVerticalLayoutGroup
    {
    }
}
