// Stand-in for Unity's Instantiate (Unity engine): clones a hierarchy with its serialized fields, references re-pointed.
// References to objects inside the cloned hierarchy point at the clones; then the clone joins the scene (Awake/OnEnable).
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class Cloner
    {
        internal static Object Instantiate(Object original, Transform parent, bool worldPositionStays, Vector3? position, Quaternion? rotation)
        {
            if (ReferenceEquals(original, null) || original.isDestroyed)
                throw new ArgumentException("The Object you want to instantiate is null.");
            switch (original)
            {
                case GameObject go:
                    return CloneIntoScene(go, parent, worldPositionStays, position, rotation, out var map);
                case Component c:
                    CloneIntoScene(c.gameObjectField, parent, worldPositionStays, position, rotation, out var cmap);
                    return cmap[c];
                case ScriptableObject so:
                    var copy = ScriptableObject.Create(so.GetType());
                    SerializedFields.CopyFields(so, copy, o => o, 0);
                    copy.name = so.name + "(Clone)";
                    copy.Awaken();
                    return copy;
                default:
                    // The clone is a shallow memberwise copy that shares array and object fields
                    // with the original, where Unity gives the clone its own copy of the object's
                    // data.
                    var clone = (Object)typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(original, null);
                    clone.NewInstanceId();
                    clone.name = original.name + "(Clone)";
                    return clone;
            }
        }

        static GameObject CloneIntoScene(GameObject source, Transform parent, bool worldPositionStays, Vector3? position, Quaternion? rotation,
            out Dictionary<Object, Object> map)
        {
            map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            var root = CloneAsset(source, map);
            root.name = source.name + "(Clone)";
            var st = source.transform;
            var rt = root.transform;
            if (parent != null)
            {
                rt.parentField = parent;
                parent.children.Add(rt);
            }
            if (position.HasValue)
            {
                rt.position = position.Value;
                rt.rotation = rotation.Value;
            }
            else if (parent == null ? st.parentField != null : worldPositionStays)
            {
                rt.position = st.position;
                rt.rotation = st.rotation;
                if (parent != null) rt.localScale = Vector3.Scale(st.lossyScale, new Vector3(1f / parent.lossyScale.x, 1f / parent.lossyScale.y, 1f / parent.lossyScale.z));
            }
            JoinScene(root);
            return root;
        }

        // Puts an asset hierarchy (prefab clone, loaded scene object) into the scene: hooks, then Awake/OnEnable.
        internal static void JoinScene(GameObject root)
        {
            int handle = root.transform.parentField != null
                ? root.transform.root.gameObjectField.sceneHandle
                : SceneManagement.SceneManager.CreationHandle;
            var all = new List<GameObject>();
            foreach (var t in root.transform.SelfAndDescendants())
            {
                t.gameObjectField.isAsset = false;
                t.gameObjectField.sceneHandle = handle;
                all.Add(t.gameObjectField);
            }
            foreach (var go in all)
                foreach (var c in go.components.ToArray())
                    c.OnComponentAdded();
            Lifecycle.RefreshTree(root);
        }

        // Clones the hierarchy as an asset (no player loop yet); `map` gets every source object -> clone.
        internal static GameObject CloneAsset(GameObject source, Dictionary<Object, Object> map)
        {
            var pairs = new List<(Component from, Component to)>();
            Engine.buildingAssets++;
            GameObject root;
            try
            {
                root = CloneObject(source, map, pairs);
            }
            finally
            {
                Engine.buildingAssets--;
            }
            Object Remap(Object o) => o != null && map.TryGetValue(o, out var clone) ? clone : o;
            foreach (var (from, to) in pairs)
            {
                if (from is Behaviour b) ((Behaviour)to).enabledField = b.enabledField;
                SerializedFields.CopyFields(from, to, Remap);
            }
            return root;
        }

        static GameObject CloneObject(GameObject source, Dictionary<Object, Object> map, List<(Component, Component)> pairs)
        {
            var go = new GameObject(source.name)
            {
                activeSelfField = source.activeSelfField,
                layer = source.layer,
                tag = source.tag,
                hideFlags = source.hideFlags
            };
            map[source] = go;
            var st = source.transform;
            var t = st is RectTransform ? Transform.ReplaceWithRect(go.transform) : go.transform;
            t.localPositionField = st.localPositionField;
            t.localRotationField = st.localRotationField;
            t.localScaleField = st.localScaleField;
            map[st] = t;
            if (st is RectTransform) pairs.Add((st, t));
            foreach (var c in source.components)
            {
                if (c is Transform) continue;
                var copy = (Component)Activator.CreateInstance(c.GetType(), true);
                copy.gameObjectField = go;
                go.components.Add(copy);
                map[c] = copy;
                pairs.Add((c, copy));
            }
            foreach (var child in st.children)
            {
                var childClone = CloneObject(child.gameObjectField, map, pairs).transform;
                childClone.parentField = t;
                t.children.Add(childClone);
            }
            return go;
        }
    }
}
