// Stand-in for UnityEngine.GUIStyleState (Unity engine): a style's colour and background per state.
namespace UnityEngine
{
    public sealed class GUIStyleState
    {
    }
}
