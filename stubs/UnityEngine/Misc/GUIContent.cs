// Stand-in for UnityEngine.GUIContent (Unity engine): text, image and tooltip of an IMGUI control.
namespace UnityEngine
{
    public class GUIContent
    {
        public static GUIContent none { get { return new GUIContent(string.Empty); } }

        public GUIContent() { }
        public GUIContent(string text) { this.text = text; }
        public GUIContent(Texture image) { this.image = image; }
        public GUIContent(string text, Texture image) { this.text = text; this.image = image; }
        public GUIContent(string text, string tooltip) { this.text = text; this.tooltip = tooltip; }
        public GUIContent(string text, Texture image, string tooltip) { this.text = text; this.image = image; this.tooltip = tooltip; }
        public GUIContent(GUIContent src) { text = src.text; image = src.image; tooltip = src.tooltip; }

        public string text { get; set; } = string.Empty;
        public Texture image { get; set; }
        public string tooltip { get; set; } = string.Empty;
    }
}
