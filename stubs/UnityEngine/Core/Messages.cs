// Stand-in for Unity's message dispatch (Unity engine): finds script methods by name like Unity (private too, most derived first) and calls them.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class Messages
    {
        const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        // The overloads of one message on one class: without parameter, and with one.
        sealed class Handler
        {
            public MethodInfo none;
            public readonly List<(MethodInfo method, ParameterInfo parameter)> one = new List<(MethodInfo, ParameterInfo)>();
        }

        static readonly Dictionary<(Type, string), Handler> cache = new Dictionary<(Type, string), Handler>();

        // The methods named `name` of the most derived class that declares one (0 or 1 parameter); null if none.
        static Handler Find(Type type, string name)
        {
            // The player loop is single-threaded, so the cache takes no lock.
            if (cache.TryGetValue((type, name), out var found)) return found;
            for (var t = type; found == null && t != null && t != typeof(MonoBehaviour) && t != typeof(ScriptableObject) && t != typeof(object); t = t.BaseType)
            {
                foreach (var m in t.GetMethods(Flags))
                {
                    if (m.Name != name || m.IsGenericMethodDefinition) continue;
                    var ps = m.GetParameters();
                    if (ps.Length > 1) continue;
                    found = found ?? new Handler();
                    if (ps.Length == 0) found.none = m;
                    else found.one.Add((m, ps[0]));
                }
            }
            cache[(type, name)] = found;
            return found;
        }

        internal static bool Has(Type type, string name) => Find(type, name) != null;

        internal static bool HasMethod(Object target, string name) => Find(target.GetType(), name) != null;

        // Calls `name` on one script (the overload taking `arg`, else the one without parameter) and returns its result;
        // exceptions are logged as Unity does, not thrown. An IEnumerator result runs as a coroutine unless the caller wants it.
        internal static object Call(Object target, string name, object arg = null, bool returnRoutine = false)
        {
            var h = Find(target.GetType(), name);
            if (h == null) return null;
            MethodInfo method = null;
            object[] args = null;
            foreach (var (m, p) in h.one)
            {
                bool takes = arg == null ? p.HasDefaultValue || !p.ParameterType.IsValueType : p.ParameterType.IsInstanceOfType(arg);
                if (!takes || (arg == null && h.none != null)) continue;
                method = m;
                args = new[] { arg ?? (p.HasDefaultValue ? p.DefaultValue : null) };
                break;
            }
            method = method ?? h.none;
            if (method == null) return null;
            object result;
            try
            {
                result = method.Invoke(target, args);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e);
                return null;
            }
            if (!returnRoutine && result is IEnumerator routine && target is MonoBehaviour mb) Coroutines.Start(mb, routine, null);
            return result;
        }

        // Whether a live script of `go` has `method`.
        internal static bool Listens(GameObject go, string method)
        {
            if (ReferenceEquals(go, null) || go.isDestroyed) return false;
            foreach (var c in go.components)
                if (c is MonoBehaviour mb && !mb.isDestroyed && Find(mb.GetType(), method) != null) return true;
            return false;
        }

        // Invokes `method` (0 or 1 parameter, any access) on every script of `go`; true if one had it.
        internal static bool Send(GameObject go, string method, object arg)
        {
            if (!Listens(go, method)) return false;
            bool any = false;
            foreach (var c in go.components.ToArray())
            {
                if (!(c is MonoBehaviour mb) || mb.isDestroyed || Find(mb.GetType(), method) == null) continue;
                any = true;
                Call(mb, method, arg);
            }
            return any;
        }
    }
}
