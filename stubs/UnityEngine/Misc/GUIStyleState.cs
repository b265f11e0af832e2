// Stand-in for UnityEngine.GUIStyleState (Unity engine): a style's colour and background per state.
namespace UnityEngine
{
    public sealed class GUIStyleState
    {
        public Color textColor { get; set; } = Color.black;
        public Texture2D background { get; set; }
    }
}
