// Stand-in for UnityEngine.UI.Outline (Unity engine): outline colour and width held.
namespace UnityEngine.UI
{
    public class Outline : Shadow
    {
    }
}
