// Stand-in for UnityEngine.GameObject (Unity engine): a named object holding components, active state, tag and layer.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool activeSelfField = true;
        // Assets (prefabs loaded from JSON, clones being built) live outside the scene: no player loop, not found by Find.
        internal bool isAsset;
        internal bool dontDestroyOnLoad;
        internal int sceneHandle;
        string tagField = "Untagged";

        public GameObject() : this("New Game Object") { }

        public GameObject(string name) : this(name, null) { }

        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            isAsset = Engine.buildingAssets > 0;
            if (!isAsset) sceneHandle = SceneManager.CreationHandle;
            var t = new Transform { gameObjectField = this };
            this.components.Add(t);
            Engine.Register(this);
            if (components != null)
                foreach (var type in components) AddComponent(type);
        }

        public GameObject gameObject => this;

        public Transform transform => (Transform)components[0];

        /// <summary>
        /// Any int is taken, where Unity only accepts layers 0 to 31.
        /// </summary>
        public int layer { get; set; }

        public string tag
        {
            get => tagField;
            // Any string is taken and null or empty becomes "Untagged", where Unity rejects a tag
            // that is not defined in the tag manager.
            set => tagField = string.IsNullOrEmpty(value) ? "Untagged" : value;
        }

        /// <summary>
        /// A plain string comparison, so an undefined tag just gives false, where Unity logs an
        /// error for it.
        /// </summary>
        public bool CompareTag(string tag) => tagField == tag;

        public bool activeSelf => activeSelfField;

        public bool activeInHierarchy
        {
            get
            {
                for (var t = transform; !ReferenceEquals(t, null); t = t.parentField)
                    if (!t.gameObjectField.activeSelfField) return false;
                return true;
            }
        }

        public Scene scene => isAsset ? default(Scene) : SceneManager.SceneFor(this);

        public void SetActive(bool value)
        {
            if (activeSelfField == value) return;
            activeSelfField = value;
            Lifecycle.RefreshTree(this);
        }

        // ---- components ----

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type componentType)
        {
            if (componentType == null || !typeof(Component).IsAssignableFrom(componentType) || componentType.IsAbstract)
            {
                Debug.LogError("AddComponent asking for invalid type " + componentType);
                return null;
            }
            if (componentType == typeof(Transform)) return transform;
            if (componentType == typeof(RectTransform))
                return transform as RectTransform ?? Transform.ReplaceWithRect(transform);
            foreach (RequireComponent req in componentType.GetCustomAttributes(typeof(RequireComponent), true))
                foreach (var need in new[] { req.m_Type0, req.m_Type1, req.m_Type2 })
                    if (need != null && !need.IsAbstract && !need.IsAssignableFrom(componentType) && GetComponent(need) == null) AddComponent(need);
            if (componentType.IsDefined(typeof(DisallowMultipleComponent), true) && GetComponent(componentType) != null)
            {
                Debug.LogWarning("Can't add component '" + componentType.Name + "' to " + name + " because such a component is already added to the game object!");
                return null;
            }
            var c = (Component)Activator.CreateInstance(componentType, true);
            c.gameObjectField = this;
            components.Add(c);
            if (!isAsset)
            {
                c.OnComponentAdded();
                Lifecycle.Refresh(c);
            }
            return c;
        }

        public Component GetComponent(Type type)
        {
            foreach (var c in components)
                if (type.IsInstanceOfType(c)) return c;
            return null;
        }

        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));

        public Component GetComponent(string type)
        {
            foreach (var c in components)
                if (c.GetType().Name == type || c.GetType().FullName == type) return c;
            return null;
        }

        public T[] GetComponents<T>() => components.Where(c => c is T).Cast<T>().ToArray();

        // Depth first, self first; only active objects unless includeInactive.
        IEnumerable<Component> InChildren(bool includeInactive)
        {
            if (!includeInactive && !activeInHierarchy) yield break;
            var stack = new Stack<Transform>();
            stack.Push(transform);
            while (stack.Count > 0)
            {
                var t = stack.Pop();
                if (!includeInactive && !t.gameObjectField.activeSelfField) continue;
                foreach (var c in t.gameObjectField.components.ToArray()) yield return c;
                for (int i = t.children.Count - 1; i >= 0; i--) stack.Push(t.children[i]);
            }
        }

        IEnumerable<Component> InParent(bool includeInactive)
        {
            for (var t = transform; !ReferenceEquals(t, null); t = t.parentField)
            {
                if (!includeInactive && !t.gameObjectField.activeInHierarchy) continue;
                foreach (var c in t.gameObjectField.components.ToArray()) yield return c;
            }
        }

        public Component GetComponentInChildren(Type type, bool includeInactive) => InChildren(includeInactive).FirstOrDefault(type.IsInstanceOfType);
        public T GetComponentInChildren<T>() => GetComponentInChildren<T>(false);
        public T GetComponentInChildren<T>(bool includeInactive) => (T)(object)GetComponentInChildren(typeof(T), includeInactive);
        public T[] GetComponentsInChildren<T>() => GetComponentsInChildren<T>(false);
        public T[] GetComponentsInChildren<T>(bool includeInactive) => InChildren(includeInactive).Where(c => c is T).Cast<T>().ToArray();

        public Component GetComponentInParent(Type type, bool includeInactive) => InParent(includeInactive).FirstOrDefault(type.IsInstanceOfType);
        public T GetComponentInParent<T>() => GetComponentInParent<T>(false);
        public T GetComponentInParent<T>(bool includeInactive) => (T)(object)GetComponentInParent(typeof(T), includeInactive);
        public T[] GetComponentsInParent<T>() => GetComponentsInParent<T>(false);
        public T[] GetComponentsInParent<T>(bool includeInactive) => InParent(includeInactive).Where(c => c is T).Cast<T>().ToArray();

        // ---- messages ----

        public void SendMessage(string methodName) => SendMessage(methodName, null, SendMessageOptions.RequireReceiver);

        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            if (!activeInHierarchy || isAsset) return;
            if (!Messages.Send(this, methodName, value) && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }

        // ---- finding ----

        // By name, or by path "A/B/C" from a root ("/A/B" forces A to be a root); active objects only.
        public static GameObject Find(string name)
        {
            if (name == null) return null;
            if (name.Contains('/'))
            {
                bool rootOnly = name.StartsWith("/");
                var parts = name.Trim('/');
                int slash = parts.IndexOf('/');
                string first = slash < 0 ? parts : parts.Substring(0, slash);
                foreach (var go in Engine.SceneObjects())
                {
                    if (go.name != first || !go.activeInHierarchy) continue;
                    if (rootOnly && !ReferenceEquals(go.transform.parentField, null)) continue;
                    if (slash < 0) return go;
                    var t = go.transform.Find(parts.Substring(slash + 1));
                    if (t != null && t.gameObjectField.activeInHierarchy) return t.gameObjectField;
                }
                return null;
            }
            return Engine.SceneObjects().FirstOrDefault(go => go.name == name && go.activeInHierarchy);
        }
    }
}
