// Stand-in for Unity's player loop (Unity engine): the host steps frames; the engine runs the scripts' messages, coroutines and timers.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Engine
    {
        // Every live GameObject (scene objects and assets), in creation order.
        internal static readonly List<GameObject> objects = new List<GameObject>();
        // Live non-GameObject assets (ScriptableObjects) for FindObjectsOfType / FindObjectsOfTypeAll.
        internal static readonly List<Object> assets = new List<Object>();
        // Scripts that had Awake, in that order.
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<MonoBehaviour> pendingStarts = new List<MonoBehaviour>();
        static readonly List<(Object obj, float due)> pendingDestroys = new List<(Object, float)>();
        // >0 while prefabs or clones are built: new GameObjects are assets until put into the scene.
        internal static int buildingAssets;
        // True while Step runs; between steps the host acts "after" the last frame.
        internal static bool inFrame;

        // The frame a call belongs to: between steps, the one that just ended.
        internal static int CurrentFrame => inFrame ? Time.frameCount : Time.frameCount - 1;

        /// <summary>Length of a frame for Step() and Run(); 1/30 s by default.</summary>
        public static float FrameTime { get; set; } = 1f / 30f;

        /// <summary>Raised once a frame after Update, with Time.deltaTime, for built-in components that advance with time.</summary>
        internal static event Action<float> Ticked;

        /// <summary>Raised by Reset so other stand-ins can drop their static state.</summary>
        internal static event Action Resetting;

        public static void Step() => Step(FrameTime);

        /// <summary>Runs one frame of deltaTime (unscaled) seconds.</summary>
        public static void Step(float deltaTime)
        {
            inFrame = true;
            try
            {
                Input.NewFrame();
                Time.BeginFrame(deltaTime);
                while (Time.fixedTimeField + Time.fixedDeltaTime <= Time.timeField + 1e-5f)
                {
                    Time.fixedTimeField += Time.fixedDeltaTime;
                    Time.inFixedStep = true;
                    RunStarts();
                    ForEachLive("FixedUpdate");
                    Physics.Simulate(Time.fixedDeltaTime);
                    Coroutines.Tick(Coroutine.Wait.FixedUpdate);
                    Time.inFixedStep = false;
                }
                RunStarts();
                ForEachLive("Update");
                Ticked?.Invoke(Time.deltaTime);
                Coroutines.Tick(Coroutine.Wait.NextFrame);
                Invokes.Tick();
                ForEachLive("LateUpdate");
                Coroutines.Tick(Coroutine.Wait.EndOfFrame);
                RunDestroys();
                SceneManager.ProcessLoads();
                // What a loading scene's objects destroyed in their Awake goes before they start.
                RunDestroys();
                Time.frameCountField++;
            }
            finally
            {
                Time.inFixedStep = false;
                inFrame = false;
            }
        }

        /// <summary>Steps frames of FrameTime until `seconds` of unscaled time passed.</summary>
        public static void Run(float seconds)
        {
            float elapsed = 0f;
            while (elapsed < seconds - 1e-6f)
            {
                float dt = Math.Min(FrameTime, seconds - elapsed);
                Step(dt);
                elapsed += dt;
            }
        }

        /// <summary>Drops every object (no callbacks), scenes and their events, timers, Time, Input, the PlayerPrefs cache, the log.</summary>
        public static void Reset()
        {
            foreach (var go in objects.ToArray())
            {
                foreach (var c in go.components) c.isDestroyed = true;
                go.isDestroyed = true;
            }
            foreach (var a in assets) a.isDestroyed = true;
            objects.Clear();
            assets.Clear();
            behaviours.Clear();
            pendingStarts.Clear();
            pendingDestroys.Clear();
            Coroutines.running.Clear();
            Invokes.Clear();
            buildingAssets = 0;
            inFrame = false;
            Time.Reset();
            SceneManager.Reset();
            Resources.Reset();
            AssetBundle.Reset();
            PlayerPrefs.Reset();
            Application.Reset();
            Debug.Reset();
            Resetting?.Invoke();
        }

        static void RunStarts()
        {
            while (pendingStarts.Count > 0)
            {
                var batch = pendingStarts.ToArray();
                pendingStarts.Clear();
                foreach (var mb in batch)
                {
                    mb.startQueued = false;
                    if (mb.isDestroyed || !mb.live || mb.started) continue;
                    mb.started = true;
                    Messages.Call(mb, "Start", null);
                }
            }
        }

        static void ForEachLive(string message)
        {
            foreach (var mb in behaviours.ToArray())
                if (mb.live && mb.started && !mb.isDestroyed && Messages.Has(mb.GetType(), message))
                    Messages.Call(mb, message, null);
        }

        internal static void ScheduleDestroy(Object obj, float delay)
        {
            pendingDestroys.Add((obj, Time.time + delay));
        }

        static void RunDestroys()
        {
            if (pendingDestroys.Count == 0) return;
            var due = pendingDestroys.Where(d => d.due <= Time.time).ToList();
            pendingDestroys.RemoveAll(d => d.due <= Time.time);
            foreach (var d in due) Lifecycle.DestroyNow(d.obj);
        }

        /// <summary>Sends OnApplicationQuit to every live script (Application.Quit).</summary>
        internal static void Quit()
        {
            foreach (var mb in behaviours.ToArray())
                if (!mb.isDestroyed) Messages.Call(mb, "OnApplicationQuit", null);
        }

        internal static void Register(GameObject go) => objects.Add(go);

        internal static void Unregister(GameObject go) => objects.Remove(go);

        internal static IEnumerable<GameObject> SceneObjects()
        {
            foreach (var go in objects.ToArray())
                if (!go.isAsset && !go.isDestroyed) yield return go;
        }

        // Components, GameObjects or assets of `type`: scene objects (active ones unless includeInactive); assets too if includeAssets.
        internal static List<Object> FindObjects(Type type, bool includeInactive, bool includeAssets = false)
        {
            var found = new List<Object>();
            foreach (var go in objects.ToArray())
            {
                if (go.isDestroyed || (go.isAsset && !includeAssets)) continue;
                if (!includeInactive && !go.activeInHierarchy) continue;
                if (type.IsInstanceOfType(go)) found.Add(go);
                foreach (var c in go.components)
                    if (type.IsInstanceOfType(c)) found.Add(c);
            }
            foreach (var a in assets)
                if (type.IsInstanceOfType(a)) found.Add(a);
            return found;
        }

        // As Unity, the array's element type is the type asked for (so `as Product[]` works).
        internal static Object[] TypedArray(List<Object> items, Type type)
        {
            var array = (Object[])Array.CreateInstance(typeof(Object).IsAssignableFrom(type) ? type : typeof(Object), items.Count);
            for (int i = 0; i < items.Count; i++) array[i] = items[i];
            return array;
        }
    }
}
