// Stand-in for UnityEngine.Shader (Unity engine): shaders by name, property ids and global values, held.
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class Shader : Object
    {
        private static readonly Dictionary<string, Shader> s_Found = new Dictionary<string, Shader>();
        private static readonly Dictionary<string, int> s_Ids = new Dictionary<string, int>();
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
        public static int globalMaximumLOD { get; set; } = int.MaxValue;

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

        public static int PropertyToID(string name)
        {
            int id;
            if (!s_Ids.TryGetValue(name, out id))
            {
                id = s_Names.Count + 1;
                s_Ids[name] = id;
                s_Names.Add(name);
            }
            return id;
        }

        internal static string IdToName(int id)
        {
            return id >= 1 && id <= s_Names.Count ? s_Names[id - 1] : null;
        }

        public static void SetGlobalFloat(string name, float value) { s_Globals[PropertyToID(name)] = value; }
        public static void SetGlobalFloat(int nameID, float value) { s_Globals[nameID] = value; }
        public static void SetGlobalColor(string name, Color value) { s_Globals[PropertyToID(name)] = value; }
        public static void SetGlobalVector(string name, Vector4 value) { s_Globals[PropertyToID(name)] = value; }
        public static void SetGlobalTexture(string name, Texture value) { s_Globals[PropertyToID(name)] = value; }

        public static float GetGlobalFloat(string name)
        {
            object v;
            return s_Globals.TryGetValue(PropertyToID(name), out v) && v is float ? (float)v : 0f;
        }

        public static void EnableKeyword(string keyword) { }
        public static void DisableKeyword(string keyword) { }
    }
}
