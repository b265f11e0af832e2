// Stand-in for Unity's serializer rules (Unity engine): which fields are serialized and how Instantiate copies them.
//   Game types: public or [SerializeField] fields, not static/const/readonly/[NonSerialized], of a serializable type: primitives,
//   string, enums, UnityEngine.Object references, engine structs, [Serializable] classes/structs (copied by value, never null),
//   arrays and List<T> of those (never null). Dictionaries, interfaces, delegates and System.Object are not serialized.
//   Stand-in types (this assembly): every instance field except delegates and [NonSerialized] ones; collections are copied.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine.Serialization;

namespace UnityEngine
{
    internal static class SerializedFields
    {
        const BindingFlags Declared = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        const int MaxDepth = 10;

        static readonly Dictionary<Type, FieldInfo[]> fieldCache = new Dictionary<Type, FieldInfo[]>();

        internal static bool IsStandIn(Type t) => t.Assembly == typeof(Object).Assembly;

        internal static bool IsSystem(Type t)
        {
            var name = t.Assembly.GetName().Name;
            return t.Assembly == typeof(object).Assembly || name.StartsWith("System") || name.StartsWith("Microsoft") || name == "netstandard" || name == "Newtonsoft.Json";
        }

        // The engine's own base classes: their state is not serialized field by field.
        static bool IsFramework(Type t)
            => t == typeof(object) || t == typeof(ValueType) || t == typeof(Object) || t == typeof(Component) || t == typeof(Behaviour)
               || t == typeof(MonoBehaviour) || t == typeof(ScriptableObject) || t == typeof(Transform) || IsSystem(t);

        internal static bool IsList(Type t) => t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>);

        internal static Type ElementType(Type t) => t.IsArray ? t.GetElementType() : IsList(t) ? t.GetGenericArguments()[0] : null;

        // Unity's rule for the type of a serialized field (game types).
        internal static bool IsSerializableType(Type t)
        {
            if (t.IsPrimitive || t == typeof(string) || t.IsEnum || typeof(Object).IsAssignableFrom(t)) return true;
            var element = ElementType(t);
            if (element != null)
                return (!t.IsArray || t.GetArrayRank() == 1) && ElementType(element) == null && IsSerializableType(element);
            if (t.IsAbstract || t.IsInterface || typeof(Delegate).IsAssignableFrom(t) || t.IsGenericTypeDefinition || t.IsPointer) return false;
            if (IsStandIn(t)) return true;
            if (IsSystem(t)) return false;
            return t.IsDefined(typeof(SerializableAttribute), false);
        }

        static bool IsSerialized(FieldInfo f)
        {
            if (f.IsStatic || f.IsLiteral || f.IsDefined(typeof(NonSerializedAttribute), false)) return false;
            if (typeof(Delegate).IsAssignableFrom(f.FieldType)) return false;
            if (IsStandIn(f.DeclaringType)) return true;
            if (f.IsInitOnly) return false;
            if (!f.IsPublic && !f.IsDefined(typeof(SerializeField), false) && !f.IsDefined(typeof(SerializeReference), false)) return false;
            return IsSerializableType(f.FieldType);
        }

        // Serialized fields of a type, base class fields first.
        internal static FieldInfo[] Fields(Type type)
        {
            lock (fieldCache)
            {
                if (fieldCache.TryGetValue(type, out var cached)) return cached;
                var chain = new List<Type>();
                for (var t = type; t != null && !IsFramework(t); t = t.BaseType) chain.Insert(0, t);
                var list = new List<FieldInfo>();
                foreach (var t in chain)
                    foreach (var f in t.GetFields(Declared))
                        if (IsSerialized(f)) list.Add(f);
                cached = list.ToArray();
                fieldCache[type] = cached;
                return cached;
            }
        }

        // A serialized field by name (or a former name), for readers.
        internal static FieldInfo Field(Type type, string name)
        {
            foreach (var f in Fields(type))
                if (f.Name == name) return f;
            foreach (var f in Fields(type))
                foreach (FormerlySerializedAsAttribute a in f.GetCustomAttributes(typeof(FormerlySerializedAsAttribute), false))
                    if (a.oldName == name) return f;
            return null;
        }

        internal static object NewInstance(Type t)
        {
            if (t.IsValueType) return Activator.CreateInstance(t);
            if (t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
                return Activator.CreateInstance(t, true);
            return RuntimeHelpers.GetUninitializedObject(t);
        }

        // Unity never leaves a serialized string, array, list or [Serializable] value null (game types).
        internal static object Whole(Type t, int depth)
        {
            if (t == typeof(string)) return "";
            if (t.IsArray) return Array.CreateInstance(t.GetElementType(), 0);
            if (IsList(t)) return Activator.CreateInstance(t);
            if (typeof(Object).IsAssignableFrom(t) || t.IsPrimitive || t.IsEnum || depth >= MaxDepth || IsStandIn(t) && !t.IsValueType) return null;
            var value = NewInstance(t);
            Normalize(value, depth + 1);
            return value;
        }

        // Fills null serialized strings/collections/[Serializable] values of a freshly made object.
        internal static void Normalize(object obj, int depth = 0)
        {
            foreach (var f in Fields(obj.GetType()))
            {
                if (IsStandIn(f.DeclaringType) || f.FieldType.IsValueType) continue;
                if (f.GetValue(obj) == null) f.SetValue(obj, Whole(f.FieldType, depth));
            }
        }

        // Copies the serialized fields of `source` into `target` (same type); Object references go through `remap`.
        internal static void CopyFields(object source, object target, Func<Object, Object> remap, int depth = 0)
        {
            if (source is ISerializationCallbackReceiver before) before.OnBeforeSerialize();
            foreach (var f in Fields(source.GetType()))
            {
                bool whole = !IsStandIn(f.DeclaringType);
                f.SetValue(target, Copy(f.GetValue(source), f.FieldType, remap, whole, depth));
            }
            if (target is ISerializationCallbackReceiver after) after.OnAfterDeserialize();
        }

        internal static object Copy(object value, Type type, Func<Object, Object> remap, bool whole, int depth)
        {
            if (value == null) return whole ? Whole(type, depth) : null;
            if (value is Object o) return remap(o);
            var t = value.GetType();
            if (t.IsPrimitive || t.IsEnum || value is string) return value;
            if (value is Array array)
            {
                var elementType = t.GetElementType();
                var copy = Array.CreateInstance(elementType, array.Length);
                for (int i = 0; i < array.Length; i++) copy.SetValue(Copy(array.GetValue(i), elementType, remap, whole, depth), i);
                return copy;
            }
            if (IsList(t))
            {
                var elementType = t.GetGenericArguments()[0];
                var copy = (IList)Activator.CreateInstance(t);
                foreach (var item in (IList)value) copy.Add(Copy(item, elementType, remap, whole, depth));
                return copy;
            }
            if (IsStandIn(t) && (t.IsValueType || !t.IsDefined(typeof(SerializableAttribute), false))) return value;
            else if (IsSystem(t))
            {
                // Stand-in internals only: other collections are copied, anything else is shared.
                if (value is IDictionary dict && t.GetConstructor(Type.EmptyTypes) != null)
                {
                    var copy = (IDictionary)Activator.CreateInstance(t);
                    foreach (DictionaryEntry e in dict) copy[e.Key] = e.Value;
                    return copy;
                }
                return value;
            }
            if (depth >= MaxDepth) return whole ? null : value;
            var clone = NewInstance(t);
            CopyFields(value, clone, remap, depth + 1);
            return clone;
        }
    }
}
