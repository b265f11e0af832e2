// Stand-in for UnityEngine.JsonUtility (Unity engine): JSON of an object's serialized fields, by Unity's serializer rules.
using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
    public static class JsonUtility
    {
        public static string ToJson(object obj) => ToJson(obj, false);

        public static string ToJson(object obj, bool prettyPrint)
        {
            if (obj == null) return "";
            // A MonoBehaviour or ScriptableObject comes out here as just {"instanceID":…}, because
            // Write treats every Object as a reference, while Unity's JsonUtility writes its
            // serialized fields.
            return JsonValues.Write(obj, obj.GetType()).ToString(prettyPrint ? Formatting.Indented : Formatting.None);
        }

        public static T FromJson<T>(string json) => (T)FromJson(json, typeof(T));

        public static object FromJson(string json, Type type)
        {
            if (string.IsNullOrEmpty(json)) return null;
            if (typeof(Object).IsAssignableFrom(type))
                throw new ArgumentException("Cannot deserialize JSON to new instances of type '" + type.Name + ".'");
            var obj = SerializedFields.NewInstance(type);
            FromJsonOverwrite(json, obj);
            return obj;
        }

        public static void FromJsonOverwrite(string json, object objectToOverwrite)
        {
            if (string.IsNullOrEmpty(json)) return;
            if (objectToOverwrite == null) throw new ArgumentNullException(nameof(objectToOverwrite));
            JsonValues.ReadInto(JObject.Parse(json), objectToOverwrite, null);
        }
    }
}
