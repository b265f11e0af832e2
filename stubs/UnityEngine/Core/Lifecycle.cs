// Stand-in for Unity's script life cycle (Unity engine): Awake/OnEnable/OnDisable as objects turn active, and destruction.
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Drives scripts through Awake, OnEnable and OnDisable as their GameObject's activity or
    /// enabled flag changes, queuing Start once and stopping coroutines when the object goes
    /// inactive; scripts on asset objects get no callbacks. Destruction runs at once: OnDisable for
    /// every live script in the hierarchy, then OnDestroy for every awoken one. After that,
    /// components are detached and marked destroyed, and the scripts are dropped from the player
    /// loop.
    /// </summary>
    internal static class Lifecycle
    {
        // Brings a script's Awake/OnEnable/OnDisable state in line with its object's activity and its enabled flag.
        internal static void Refresh(Component c)
        {
            if (!(c is MonoBehaviour mb) || mb.isDestroyed) return;
            var go = mb.gameObjectField;
            if (ReferenceEquals(go, null) || go.isAsset || go.isDestroyed) return;
            bool active = go.activeInHierarchy;
            if (active && !mb.awoken)
            {
                mb.awoken = true;
                Engine.behaviours.Add(mb);
                Messages.Call(mb, "Awake", null);
                if (mb.isDestroyed) return;
                active = go.activeInHierarchy;
            }
            bool live = active && mb.enabledField;
            if (live && !mb.live)
            {
                mb.live = true;
                Messages.Call(mb, "OnEnable", null);
                if (!mb.started && !mb.startQueued && !mb.isDestroyed)
                {
                    mb.startQueued = true;
                    Engine.pendingStarts.Add(mb);
                }
            }
            else if (!live && mb.live)
            {
                mb.live = false;
                Messages.Call(mb, "OnDisable", null);
            }
            if (!active && mb.awoken) Coroutines.Stop(mb, co => true);
        }

        // Refreshes every script of the object and its children (parents first), after activity changed.
        internal static void RefreshTree(GameObject go)
        {
            if (go.isAsset) return;
            foreach (var t in go.transform.SelfAndDescendants())
                foreach (var c in t.gameObjectField.components.ToArray())
                    Refresh(c);
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj.isDestroyed) return;
            switch (obj)
            {
                case GameObject go:
                    DestroyGameObject(go);
                    break;
                case Transform t:
                    Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
                    break;
                case Component c:
                    DestroyComponent(c);
                    break;
                case ScriptableObject so:
                    Messages.Call(so, "OnDisable");
                    Messages.Call(so, "OnDestroy");
                    so.isDestroyed = true;
                    Engine.assets.Remove(so);
                    break;
                default:
                    obj.isDestroyed = true;
                    break;
            }
        }

        static void DestroyComponent(Component c)
        {
            var go = c.gameObjectField;
            if (c is MonoBehaviour mb && !go.isAsset)
            {
                if (mb.live) { mb.live = false; Messages.Call(mb, "OnDisable", null); }
                if (mb.awoken) Messages.Call(mb, "OnDestroy", null);
                Drop(mb);
            }
            if (c.isDestroyed) return;
            go.components.Remove(c);
            if (!go.isAsset) c.OnComponentRemoved();
            c.isDestroyed = true;
        }

        static void DestroyGameObject(GameObject root)
        {
            var all = new List<GameObject>();
            foreach (var t in root.transform.SelfAndDescendants()) all.Add(t.gameObjectField);
            if (!root.isAsset)
            {
                foreach (var go in all)
                    foreach (var c in go.components.ToArray())
                        if (c is MonoBehaviour mb && mb.live && !mb.isDestroyed) { mb.live = false; Messages.Call(mb, "OnDisable", null); }
                foreach (var go in all)
                    foreach (var c in go.components.ToArray())
                        if (c is MonoBehaviour mb && mb.awoken && !mb.isDestroyed) Messages.Call(mb, "OnDestroy", null);
            }
            if (root.isDestroyed) return;
            var rt = root.transform;
            rt.parentField?.children.Remove(rt);
            rt.parentField = null;
            foreach (var go in all)
            {
                foreach (var c in go.components.ToArray())
                {
                    if (c is MonoBehaviour mb) Drop(mb);
                    if (!go.isAsset && !c.isDestroyed) c.OnComponentRemoved();
                    c.isDestroyed = true;
                }
                go.isDestroyed = true;
                Engine.Unregister(go);
            }
        }

        // Takes a script out of the player loop.
        static void Drop(MonoBehaviour mb)
        {
            Coroutines.Stop(mb, co => true);
            Invokes.Cancel(mb, null);
            mb.live = false;
            Engine.behaviours.Remove(mb);
        }
    }
}
