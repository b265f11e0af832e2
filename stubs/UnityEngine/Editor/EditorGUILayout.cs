// Stand-in for UnityEditor.EditorGUILayout (Unity editor): inspector controls draw nothing and keep their value.
namespace UnityEditor
{
    public sealed class EditorGUILayout
    {
        public static string TextField(string label, string text, params UnityEngine.GUILayoutOption[] options) { return text; }
        public static string TextField(UnityEngine.GUIContent label, string text, params UnityEngine.GUILayoutOption[] options) { return text; }
        public static void Space() { }
    }
}
