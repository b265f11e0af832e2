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

        /// <summary>
        /// Only remembers the object until a reset, whereas Unity marks it for saving.
        /// </summary>
        public static void SetDirty(UnityEngine.Object target)
        {
            if (target != null) s_Dirty.Add(target);
        }
    }
}
