// Stand-in for UnityEngine.GUIContent (Unity engine): text, image and tooltip of an IMGUI control.
namespace UnityEngine
{
    public class GUIContent
    {
        public static GUIContent none { get { return new GUIContent(string.Empty); } }

        public GUIContent() { }
        public GUIContent(string text) { this.text = text; }

        public string text { get; set; } = string.Empty;
        public string tooltip { get; set; } = string.Empty;
    }
}
