// Stand-in for UnityEngine.GUISkin (Unity engine): the IMGUI styles, held.
namespace UnityEngine
{
    public sealed class GUISkin : ScriptableObject
    {
        public GUIStyle window { get; set; } = new GUIStyle();
    }
}
