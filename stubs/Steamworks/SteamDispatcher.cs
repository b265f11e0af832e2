// Stand-in for the platform's callback pump (Steamworks.NET): queued callbacks and finished calls, delivered by SteamAPI.RunCallbacks.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Steamworks
{
    internal static class SteamDispatcher
    {
        /// <summary>Guards all platform state: the code calls some functions from a worker thread.</summary>
        internal static readonly object Sync = new object();

        static readonly List<object> callbacks = new List<object>();
        static readonly List<object> callResults = new List<object>();
        static readonly Queue<object> posted = new Queue<object>();
        /// <summary>Finished asynchronous calls waiting for RunCallbacks, by handle, in finishing order.</summary>
        static readonly List<KeyValuePair<ulong, object>> finished = new List<KeyValuePair<ulong, object>>();
        static ulong nextCall = 1;
        const int MaxUnclaimed = 256;

        static SteamDispatcher()
        {
            Engine.Resetting += Reset;
        }

        internal static void Register<T>(Callback<T> callback) { lock (Sync) callbacks.Add(callback); }

        internal static void Register<T>(CallResult<T> callResult) { lock (Sync) if (!callResults.Contains(callResult)) callResults.Add(callResult); }

        /// <summary>Queues a callback for every registered Callback&lt;T&gt;.</summary>
        internal static void Post<T>(T data) { lock (Sync) posted.Enqueue(data); }

        /// <summary>Starts an asynchronous call whose result is already known; a CallResult set on the handle gets it at the next RunCallbacks.</summary>
        internal static SteamAPICall_t Call<T>(T result)
        {
            lock (Sync)
            {
                var handle = new SteamAPICall_t(nextCall++);
                finished.Add(new KeyValuePair<ulong, object>(handle.m_SteamAPICall, result));
                // Results nobody ever waits for (a CallResult set again meanwhile) are dropped after a while.
                if (finished.Count > MaxUnclaimed) finished.RemoveAt(0);
                return handle;
            }
        }

        internal static void RunCallbacks()
        {
            var deliveries = new List<Action>();
            lock (Sync)
            {
                while (posted.Count > 0)
                {
                    object data = posted.Dequeue();
                    foreach (var c in callbacks.ToArray())
                    {
                        var callback = (ICallbackTarget)c;
                        if (callback.Accepts(data)) deliveries.Add(() => callback.Deliver(data, false));
                    }
                }
                for (int i = 0; i < finished.Count; i++)
                {
                    var pair = finished[i];
                    ICallbackTarget waiting = null;
                    foreach (var r in callResults)
                    {
                        var cr = (ICallResultTarget)r;
                        if (cr.Handle == pair.Key && ((ICallbackTarget)r).Accepts(pair.Value)) { waiting = (ICallbackTarget)r; break; }
                    }
                    // A result nobody waits for yet is kept until a CallResult is set on its handle.
                    if (waiting == null) continue;
                    ((ICallResultTarget)waiting).Clear();
                    object value = pair.Value;
                    deliveries.Add(() => waiting.Deliver(value, false));
                    finished.RemoveAt(i--);
                }
            }
            foreach (var d in deliveries)
            {
                try { d(); }
                catch (Exception e) { Debug.LogException(e); }
            }
        }

        static void Reset()
        {
            lock (Sync)
            {
                callbacks.Clear();
                callResults.Clear();
                posted.Clear();
                finished.Clear();
                nextCall = 1;
            }
        }
    }
}
