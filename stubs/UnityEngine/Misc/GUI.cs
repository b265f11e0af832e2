// Stand-in for UnityEngine.GUI (Unity engine): immediate-mode controls draw nothing and report no input (a button is not pressed; a field keeps its value).
namespace UnityEngine
{
    public class GUI
    {
        private static GUISkin s_Skin;

        static GUI()
        {
            Engine.Resetting += () =>
            {
                changed = false;
                enabled = true;
                s_Skin = null;
            };
        }

        public static bool changed { get; set; }
        public static bool enabled { get; set; } = true;
        public static Color color { get; set; } = Color.white;

        public static bool Button(Rect position, string text) { return false; }
        public static bool Button(Rect position, GUIContent content) { return false; }
        public static bool Button(Rect position, string text, GUIStyle style) { return false; }
    }
}
