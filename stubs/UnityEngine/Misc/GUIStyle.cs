// Stand-in for UnityEngine.GUIStyle (Unity engine): IMGUI style values, held.
namespace UnityEngine
{
    public sealed class GUIStyle
    {
        public GUIStyle() { }

        public static GUIStyle none { get { return new GUIStyle(); } }

        public string name { get; set; } = string.Empty;
        public int fontSize { get; set; }
        public GUIStyleState normal { get; set; } = new GUIStyleState();
        public GUIStyleState active { get; set; } = new GUIStyleState();
    }
}
