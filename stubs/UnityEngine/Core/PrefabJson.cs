// Stand-in for Unity's prefab assets (Unity engine): builds a prefab (an asset GameObject hierarchy, outside the scene) from a JSON
// description. Resources.Load<GameObject> and AssetBundle.LoadAsset use it; Instantiate puts copies into the scene.
//
// Format:
//   {"name":"Tomato", "tag":"Untagged", "layer":"Default" (or a number), "active":true,
//    "position":[x,y,z], "rotation":[ex,ey,ez] (Euler degrees; 4 numbers = quaternion), "scale":[x,y,z],   (all local)
//    "components":[{"type":"BoxCollider", "fields":{"size":[1,1,1], "isTrigger":true}},
//                  {"type":"Product", "fields":{"price":2.5, "template":{"$ref":"Child/Sub"},
//                                               "col":{"$ref":"", "component":"BoxCollider"}}}],
//    "children":[{...same...}]}
// "type" is a class name (the game's classes first, then UnityEngine's) or a full name. The Transform is always there;
// a "RectTransform" entry makes it one. A component that RequireComponent already added is reused, not added twice.
// "fields" follow Unity serialization: public or [SerializeField] fields (also former names); stand-in components also
// take their properties. Nested [Serializable] classes are objects; arrays/lists are arrays; Vector2/3/4, Quaternion,
// Color, Rect as arrays of numbers (or objects with their field names); enums by name or number; LayerMask as number
// or layer name(s). Fields left out keep their initial value; serialized strings, arrays, lists and [Serializable]
// values are never null, as in Unity.
// References: {"$ref":"path"} is the object at that path of child names from the prefab root ("" = root): the
// GameObject, or its Transform/component when the field's type asks for one ("component" names which one).
// {"$asset":"name"} (or just "name") is another asset: a prefab or placeholder art of that name from the same bundle or
// from Resources.
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
    internal static class PrefabJson
    {
        internal static GameObject Load(JObject description, string assetName, Func<string, Type, Object> loadAsset)
        {
            var pending = new List<(Component component, JObject fields)>();
            GameObject root;
            Engine.buildingAssets++;
            try
            {
                root = Build(description, pending, assetName);
            }
            finally
            {
                Engine.buildingAssets--;
            }
            var refs = new JsonValues.References { root = root, loadAsset = loadAsset, where = "prefab " + assetName };
            foreach (var (component, fields) in pending)
            {
                if (!SerializedFields.IsStandIn(component.GetType())) SerializedFields.Normalize(component);
                if (fields != null) JsonValues.ReadInto(fields, component, refs);
                else if (component is ISerializationCallbackReceiver r) r.OnAfterDeserialize();
            }
            return root;
        }

        static Vector3 Vector(JToken token, Vector3 fallback)
            => token is JArray a && a.Count >= 3 ? new Vector3((float)a[0], (float)a[1], (float)a[2]) : fallback;

        static GameObject Build(JObject d, List<(Component, JObject)> pending, string assetName)
        {
            var go = new GameObject((string)d["name"] ?? assetName);
            if (d["tag"] != null) go.tag = (string)d["tag"];
            var layer = d["layer"];
            if (layer != null) go.layer = layer.Type == JTokenType.String ? Math.Max(0, LayerMask.NameToLayer((string)layer)) : (int)layer;
            if (d["active"] != null) go.activeSelfField = (bool)d["active"];
            var claimed = new HashSet<Component>();
            foreach (JObject entry in (d["components"] as JArray ?? new JArray()).OfType<JObject>())
            {
                var typeName = (string)entry["type"];
                var type = TypeFinder.Find(typeName);
                if (type == null || !typeof(Component).IsAssignableFrom(type))
                {
                    Debug.LogError("prefab " + assetName + ": unknown component type '" + typeName + "'");
                    continue;
                }
                Component c;
                if (typeof(Transform).IsAssignableFrom(type)) c = go.AddComponent(type);
                else c = go.components.FirstOrDefault(x => x.GetType() == type && !(x is Transform) && !claimed.Contains(x)) ?? go.AddComponent(type);
                if (c == null) continue;
                claimed.Add(c);
                pending.Add((c, entry["fields"] as JObject));
            }
            foreach (var c in go.components)
                if (!claimed.Contains(c) && !(c is Transform)) pending.Add((c, null));
            var t = go.transform;
            t.localPositionField = Vector(d["position"], Vector3.zero);
            if (d["rotation"] is JArray r)
                t.localRotationField = r.Count == 4 ? new Quaternion((float)r[0], (float)r[1], (float)r[2], (float)r[3]) : Quaternion.Euler(Vector(r, Vector3.zero));
            t.localScaleField = Vector(d["scale"], Vector3.one);
            foreach (JObject child in (d["children"] as JArray ?? new JArray()).OfType<JObject>())
            {
                var ct = Build(child, pending, assetName).transform;
                ct.parentField = t;
                t.children.Add(ct);
            }
            return go;
        }
    }
}
