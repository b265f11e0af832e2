// Stand-in for UnityEngine.SceneManagement.SceneManager (Unity engine): scenes the host registers as code that builds them.
// A load completes at the end of the frame it was asked in: Single mode destroys what DontDestroyOnLoad didn't keep, the
// scene's build runs (its objects' Awake/OnEnable as they are added), then sceneLoaded is raised.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
    public class SceneManager
    {
        internal sealed class LoadedScene
        {
            public string name;
            public int buildIndex;
        }

        sealed class Registration
        {
            public int buildIndex;
            public string name;
            public Action build;
        }

        sealed class PendingLoad
        {
            public Registration scene;
            public LoadSceneMode mode;
            public AsyncOperation operation;
        }

        static readonly List<Registration> registered = new List<Registration>();
        static readonly Dictionary<int, LoadedScene> loaded = new Dictionary<int, LoadedScene>();
        static readonly List<PendingLoad> pending = new List<PendingLoad>();
        static int activeHandle, lastHandle, loadingHandle;

        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;
        public static event UnityAction<Scene> sceneUnloaded;

        /// <summary>Host: makes a scene loadable by index and name; `build` creates its objects.</summary>
        public static void RegisterScene(int buildIndex, string name, Action build)
        {
            registered.RemoveAll(r => r.buildIndex == buildIndex);
            registered.Add(new Registration { buildIndex = buildIndex, name = name, build = build });
        }

        internal static LoadedScene Loaded(int handle) => loaded.TryGetValue(handle, out var s) ? s : null;

        // Objects made before any load belong to a first scene: build index 0 (the name the host registered for it, if any).
        static int EnsureActive()
        {
            if (activeHandle == 0)
            {
                var first = registered.FirstOrDefault(r => r.buildIndex == 0);
                activeHandle = ++lastHandle;
                loaded[activeHandle] = new LoadedScene { name = first?.name ?? "Main", buildIndex = 0 };
            }
            return activeHandle;
        }

        // The scene a new GameObject joins.
        internal static int CreationHandle => loadingHandle != 0 ? loadingHandle : EnsureActive();

        internal static Scene SceneFor(GameObject go)
        {
            var root = go.transform.root.gameObjectField;
            return new Scene(root.sceneHandle);
        }

        public static void LoadScene(int sceneBuildIndex) => Queue(Find(sceneBuildIndex), LoadSceneMode.Single, null);
        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex, LoadSceneMode mode) => Queue(Find(sceneBuildIndex), mode, new AsyncOperation());

        static Registration Find(int buildIndex)
        {
            var r = registered.FirstOrDefault(s => s.buildIndex == buildIndex);
            if (r == null) Debug.LogError("Scene with build index: " + buildIndex + " couldn't be loaded because it has not been added to the build settings.");
            return r;
        }

        static AsyncOperation Queue(Registration scene, LoadSceneMode mode, AsyncOperation op)
        {
            if (scene == null) return null;
            pending.Add(new PendingLoad { scene = scene, mode = mode, operation = op });
            return op;
        }

        // End of frame: completes the loads asked for (held back while allowSceneActivation is false).
        internal static void ProcessLoads()
        {
            foreach (var load in pending.ToArray())
            {
                if (load.operation != null && !load.operation.allowSceneActivation)
                {
                    load.operation.progress = 0.9f;
                    continue;
                }
                pending.Remove(load);
                Load(load);
            }
        }

        static void Load(PendingLoad load)
        {
            EnsureActive();
            if (load.mode == LoadSceneMode.Single)
            {
                foreach (var go in Engine.SceneObjects().ToArray())
                    if (ReferenceEquals(go.transform.parentField, null) && !go.dontDestroyOnLoad) Lifecycle.DestroyNow(go);
                foreach (var old in loaded.Keys.ToArray())
                {
                    sceneUnloaded?.Invoke(new Scene(old));
                    loaded.Remove(old);
                }
            }
            int handle = ++lastHandle;
            loaded[handle] = new LoadedScene { name = load.scene.name, buildIndex = load.scene.buildIndex };
            if (load.mode == LoadSceneMode.Single) activeHandle = handle;
            loadingHandle = handle;
            try
            {
                load.scene.build?.Invoke();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
            finally
            {
                loadingHandle = 0;
            }
            sceneLoaded?.Invoke(new Scene(handle), load.mode);
            load.operation?.Complete();
        }

        internal static void Reset()
        {
            sceneLoaded = null;
            sceneUnloaded = null;
            registered.Clear();
            loaded.Clear();
            pending.Clear();
            activeHandle = loadingHandle = 0;
        }
    }
}
