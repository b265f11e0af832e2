// Stand-in for UnityEngine.Shader (Unity engine): shaders by name, property ids and global values, held.
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class Shader : Object
    {
        private static readonly Dictionary<string, Shader> s_Found = new Dictionary<string, Shader>();
        private static readonly List<string> s_Names = new List<string>();
        private static readonly Dictionary<int, object> s_Globals = new Dictionary<int, object>();

        static Shader()
        {
            Engine.Resetting += () =>
            {
                s_Found.Clear();
                s_Globals.Clear();
            };
        }

        private Shader() { }

        public int renderQueue { get; set; } = 2000;
        public bool isSupported { get { return true; } }
        public int maximumLOD { get; set; } = -1;

        // Every name is found: shaders are not compiled here, so each name stands for one shader object.
        public static Shader Find(string name)
        {
            if (name == null) return null;
            Shader s;
            if (!s_Found.TryGetValue(name, out s) || s == null)
            {
                s = new Shader { name = name };
                s_Found[name] = s;
            }
            return s;
        }

        internal static string IdToName(int id)
        {
            return id >= 1 && id <= s_Names.Count ? s_Names[id - 1] : null;
        }
    }
}
