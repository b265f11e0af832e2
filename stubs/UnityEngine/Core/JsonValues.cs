// Stand-in helper for Unity's serializer (Unity engine): reads field values from JSON and writes them as JsonUtility does.
using System;
using System.Collections;
using System.Globalization;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
    internal static class JsonValues
    {
        const BindingFlags Members = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

        // How {"$ref":...} and {"$asset":...} values are resolved; null for JsonUtility.
        internal sealed class References
        {
            public GameObject root;
            public Func<string, Type, Object> loadAsset;
            public string where;
        }

        // ---- reading ----

        internal static object Read(JToken token, Type type, References refs)
        {
            if (token == null || token.Type == JTokenType.Null || token.Type == JTokenType.Undefined)
                return type.IsValueType ? Activator.CreateInstance(type) : null;
            if (typeof(Object).IsAssignableFrom(type)) return ReadReference(token, type, refs);
            if (type == typeof(string)) return token.Type == JTokenType.String ? (string)token : token.ToString(Newtonsoft.Json.Formatting.None);
            if (type.IsEnum)
                return token.Type == JTokenType.String ? Enum.Parse(type, (string)token, true) : Enum.ToObject(type, token.Value<long>());
            if (type.IsPrimitive) return token.ToObject(type);
            if (type == typeof(LayerMask))
            {
                if (token.Type == JTokenType.Integer) return (LayerMask)token.Value<int>();
                var names = token.Type == JTokenType.Array ? token.Select(t => (string)t).ToArray() : new[] { (string)token };
                return (LayerMask)LayerMask.GetMask(names);
            }
            var element = SerializedFields.ElementType(type);
            if (element != null)
            {
                var items = token.Type == JTokenType.Array ? token.ToArray() : new[] { token };
                if (type.IsArray)
                {
                    var array = Array.CreateInstance(element, items.Length);
                    for (int i = 0; i < items.Length; i++) array.SetValue(Read(items[i], element, refs), i);
                    return array;
                }
                var list = (IList)Activator.CreateInstance(type);
                foreach (var item in items) list.Add(Read(item, element, refs));
                return list;
            }
            if (token is JArray numbers && numbers.All(n => n.Type == JTokenType.Integer || n.Type == JTokenType.Float))
            {
                // Engine structs as [x,y,z], [r,g,b,a], [x,y,w,h]: the constructor taking that many numbers.
                foreach (var ctor in type.GetConstructors())
                {
                    var ps = ctor.GetParameters();
                    if (ps.Length != numbers.Count || !ps.All(p => p.ParameterType == typeof(float) || p.ParameterType == typeof(int) || p.ParameterType == typeof(byte))) continue;
                    return ctor.Invoke(ps.Select((p, i) => numbers[i].ToObject(p.ParameterType)).ToArray());
                }
            }
            if (token is JObject obj && !SerializedFields.IsSystem(type))
            {
                var value = SerializedFields.NewInstance(type);
                if (refs != null && !SerializedFields.IsStandIn(type)) SerializedFields.Normalize(value);
                ReadInto(obj, value, refs);
                return value;
            }
            return token.ToObject(type);
        }

        // Sets the members named in `obj` on `target`: serialized fields (or former names); assets may also set writable
        // properties (stand-in components: properties first, so their setters run).
        internal static void ReadInto(JObject obj, object target, References refs)
        {
            var type = target.GetType();
            bool standIn = SerializedFields.IsStandIn(type);
            foreach (var p in obj.Properties())
            {
                if (p.Name.StartsWith("$")) continue;
                var prop = refs != null ? Property(type, p.Name) : null;
                if (prop != null && standIn)
                {
                    prop.SetValue(target, Read(p.Value, prop.PropertyType, refs));
                    continue;
                }
                var field = SerializedFields.Field(type, p.Name) ?? AnyField(type, p.Name);
                if (field != null)
                {
                    field.SetValue(target, Read(p.Value, field.FieldType, refs));
                    continue;
                }
                if (prop != null)
                {
                    prop.SetValue(target, Read(p.Value, prop.PropertyType, refs));
                    continue;
                }
                if (refs != null) Debug.LogWarning(refs.where + ": " + type.Name + " has no field '" + p.Name + "'");
            }
            if (target is ISerializationCallbackReceiver receiver) receiver.OnAfterDeserialize();
        }

        // Prefabs may also set a stand-in component's private field by name.
        static FieldInfo AnyField(Type type, string name)
        {
            if (!SerializedFields.IsStandIn(type)) return null;
            for (var t = type; t != null && t != typeof(Object); t = t.BaseType)
            {
                var f = t.GetField(name, Members | BindingFlags.DeclaredOnly) ?? t.GetField("<" + name + ">k__BackingField", Members | BindingFlags.DeclaredOnly);
                if (f != null && !f.IsStatic) return f;
            }
            return null;
        }

        static PropertyInfo Property(Type type, string name)
        {
            for (var t = type; t != null && t != typeof(object); t = t.BaseType)
            {
                var prop = t.GetProperty(name, Members | BindingFlags.DeclaredOnly);
                if (prop != null && prop.GetIndexParameters().Length == 0 && prop.SetMethod != null) return prop;
            }
            return null;
        }

        static Object ReadReference(JToken token, Type type, References refs)
        {
            if (refs == null) return null;
            string asset = token.Type == JTokenType.String ? (string)token : null;
            if (token is JObject o)
            {
                if (o["$ref"] != null)
                {
                    var path = (string)o["$ref"];
                    var t = refs.root == null ? null : path == "" ? refs.root.transform : refs.root.transform.Find(path);
                    if (t == null)
                    {
                        Debug.LogWarning(refs.where + ": no object at '" + path + "'");
                        return null;
                    }
                    return Pick(t.gameObjectField, type, (string)o["component"]);
                }
                asset = (string)o["$asset"];
            }
            if (asset == null) return null;
            var loaded = refs.loadAsset?.Invoke(asset, type) ?? Resources.LoadAny(asset, type);
            return loaded is GameObject go && !(type.IsInstanceOfType(go)) ? Pick(go, type, null) : loaded;
        }

        // The GameObject itself, or the component the field's type asks for.
        internal static Object Pick(GameObject go, Type type, string component)
        {
            if (component != null) return go.GetComponent(component);
            if (type.IsInstanceOfType(go)) return go;
            return go.GetComponent(type);
        }

        // ---- writing (JsonUtility's format) ----

        internal static JToken Write(object value, Type type, int depth = 0)
        {
            if (value == null)
            {
                if (type == typeof(string)) return "";
                if (typeof(Object).IsAssignableFrom(type)) return new JObject { ["instanceID"] = 0 };
                if (SerializedFields.ElementType(type) != null) return new JArray();
                if (depth > 10) return JValue.CreateNull();
                value = SerializedFields.NewInstance(type);
            }
            switch (value)
            {
                case Object o: return new JObject { ["instanceID"] = o.GetInstanceID() };
                case string s: return s;
                case float f: return new JValue(double.Parse(f.ToString("R", CultureInfo.InvariantCulture), CultureInfo.InvariantCulture));
                case Enum e: return new JValue(Convert.ToInt64(e));
                case LayerMask m: return new JObject { ["m_Bits"] = m.value };
            }
            var t = value.GetType();
            if (t.IsPrimitive) return new JValue(value);
            if (value is IList list && SerializedFields.ElementType(t) != null)
            {
                var element = SerializedFields.ElementType(t);
                return new JArray(list.Cast<object>().Select(item => Write(item, element, depth + 1)));
            }
            if (value is ISerializationCallbackReceiver receiver) receiver.OnBeforeSerialize();
            var obj = new JObject();
            foreach (var f in SerializedFields.Fields(t)) obj[f.Name] = Write(f.GetValue(value), f.FieldType, depth + 1);
            return obj;
        }
    }
}
