// Stand-in helper for Unity's script lookup by class name (Unity engine): searches every loaded assembly (the game's too).
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class TypeFinder
    {
        static readonly Dictionary<string, Type> cache = new Dictionary<string, Type>();
        static bool referencesLoaded;

        // A Unity object type by full name, or by class name (the game's global classes first, then UnityEngine's).
        internal static Type Find(string name)
        {
            if (string.IsNullOrEmpty(name)) return null;
            lock (cache)
            {
                if (cache.TryGetValue(name, out var found)) return found;
                found = Search(name);
                if (found == null && !referencesLoaded)
                {
                    // The host may not have touched the game's assembly yet: load what the program references.
                    referencesLoaded = true;
                    foreach (var an in Assembly.GetEntryAssembly()?.GetReferencedAssemblies() ?? new AssemblyName[0])
                        try { Assembly.Load(an); } catch (Exception) { }
                    found = Search(name);
                }
                if (found != null) cache[name] = found;
                return found;
            }
        }

        static Type Search(string name)
        {
            Type best = null;
            int bestRank = int.MaxValue;
            foreach (var asm in AppDomain.CurrentDomain.GetAssemblies())
            {
                var exact = asm.GetType(name, false);
                if (exact != null) return exact;
                Type[] types;
                try { types = asm.GetTypes(); }
                catch (ReflectionTypeLoadException e) { types = e.Types; }
                foreach (var t in types)
                {
                    if (t == null || t.Name != name || !typeof(Object).IsAssignableFrom(t)) continue;
                    int rank = t.Namespace == null ? 0 : t.Namespace.StartsWith("UnityEngine") ? 1 : 2;
                    if (rank < bestRank) { best = t; bestRank = rank; }
                }
            }
            return best;
        }
    }
}
