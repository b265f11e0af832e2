// Stand-in for Unity's Invoke/InvokeRepeating timers (Unity engine): calls a script method by name when its (scaled) time comes.
using System.Collections.Generic;

namespace UnityEngine
{
    internal static class Invokes
    {
        sealed class Entry
        {
            public MonoBehaviour owner;
            public string method;
            public float time;
            public float repeatRate;
            public bool cancelled;
        }

        static readonly List<Entry> entries = new List<Entry>();

        internal static void Add(MonoBehaviour owner, string method, float time, float repeatRate)
        {
            if (!Messages.HasMethod(owner, method))
            {
                Debug.LogError("Trying to Invoke method: " + owner.GetType().Name + "." + method + " couldn't be called.");
                return;
            }
            entries.Add(new Entry { owner = owner, method = method, time = Time.time + time, repeatRate = repeatRate });
        }

        internal static void Cancel(MonoBehaviour owner, string method)
        {
            foreach (var e in entries)
                if (e.owner == (object)owner && (method == null || e.method == method)) e.cancelled = true;
            entries.RemoveAll(e => e.cancelled);
        }

        internal static void Clear() => entries.Clear();

        internal static void Tick()
        {
            foreach (var e in entries.ToArray())
            {
                if (e.cancelled) continue;
                if (e.owner.isDestroyed) { e.cancelled = true; continue; }
                if (Time.time < e.time) continue;
                // A repeatRate of zero or below makes a one-shot call here, whereas Unity's
                // InvokeRepeating throws for a repeat rate that small.
                if (e.repeatRate > 0f) e.time += e.repeatRate;
                else e.cancelled = true;
                Messages.Call(e.owner, e.method, null);
            }
            entries.RemoveAll(e => e.cancelled);
        }
    }
}
