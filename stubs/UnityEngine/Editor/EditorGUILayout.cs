// Stand-in for UnityEditor.EditorGUILayout (Unity editor): inspector controls draw nothing and keep their value.
namespace UnityEditor
{
    public sealed class EditorGUILayout
    {
        public static string TextField(string text, params UnityEngine.GUILayoutOption[] options) { return text; }
        public static string TextField(string label, string text, params UnityEngine.GUILayoutOption[] options) { return text; }
        public static string TextField(UnityEngine.GUIContent label, string text, params UnityEngine.GUILayoutOption[] options) { return text; }
        public static bool Toggle(string label, bool value, params UnityEngine.GUILayoutOption[] options) { return value; }
        public static int IntField(string label, int value, params UnityEngine.GUILayoutOption[] options) { return value; }
        public static float FloatField(string label, float value, params UnityEngine.GUILayoutOption[] options) { return value; }
        public static void LabelField(string label, params UnityEngine.GUILayoutOption[] options) { }
        public static void LabelField(string label, string label2, params UnityEngine.GUILayoutOption[] options) { }
        public static void Space() { }
    }
}
