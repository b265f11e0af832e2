// Stand-in for UnityEditor.EditorUtility (Unity editor): objects marked dirty are remembered.
using System.Collections.Generic;

namespace UnityEditor
{
    public sealed class EditorUtility
    {
        private static readonly HashSet<UnityEngine.Object> s_Dirty = new HashSet<UnityEngine.Object>();

        static EditorUtility()
        {
            UnityEngine.Engine.Resetting += () => s_Dirty.Clear();
        }

        public static void SetDirty(UnityEngine.Object target)
        {
            if (target != null) s_Dirty.Add(target);
        }

        public static bool IsDirty(UnityEngine.Object target)
        {
            return target != null && s_Dirty.Contains(target);
        }

        public static void ClearDirty(UnityEngine.Object target)
        {
            s_Dirty.Remove(target);
        }

        public static bool DisplayDialog(string title, string message, string ok) { return true; }
        public static bool DisplayDialog(string title, string message, string ok, string cancel) { return true; }
    }
}
