// Stand-in for UnityEngine.PlayerPrefs (Unity engine): typed key/value preferences kept in <persistentDataPath>/PlayerPrefs.json, written through.
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;

namespace UnityEngine
{
    public class PlayerPrefs
    {
        sealed class Store
        {
            public Dictionary<string, int> ints = new Dictionary<string, int>();
            public Dictionary<string, float> floats = new Dictionary<string, float>();
            public Dictionary<string, string> strings = new Dictionary<string, string>();
        }

        static Store store;
        static string storePath;

        /// <summary>
        /// Unity keeps preferences in a platform store, such as the registry on Windows or a plist
        /// on macOS, not in a JSON file under persistentDataPath.
        /// </summary>
        static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");

        // Loaded on first use, and again when persistentDataPath points elsewhere.
        static Store Data
        {
            get
            {
                var path = FilePath;
                if (store == null || path != storePath)
                {
                    storePath = path;
                    store = File.Exists(path) ? JsonConvert.DeserializeObject<Store>(File.ReadAllText(path)) ?? new Store() : new Store();
                }
                return store;
            }
        }

        static void Remove(string key)
        {
            Data.ints.Remove(key);
            store.floats.Remove(key);
            store.strings.Remove(key);
        }

        /// <summary>
        /// Each Set here rewrites the whole file at once, whereas Unity keeps changes in memory
        /// until Save is called or the application quits.
        /// </summary>
        public static void SetInt(string key, int value) { Remove(key); store.ints[key] = value; Save(); }
        public static void SetFloat(string key, float value) { Remove(key); store.floats[key] = value; Save(); }
        public static void SetString(string key, string value) { Remove(key); store.strings[key] = value ?? ""; Save(); }

        public static int GetInt(string key) => GetInt(key, 0);
        public static int GetInt(string key, int defaultValue) => Data.ints.TryGetValue(key, out var v) ? v : defaultValue;
        public static float GetFloat(string key) => GetFloat(key, 0f);
        public static float GetFloat(string key, float defaultValue) => Data.floats.TryGetValue(key, out var v) ? v : defaultValue;
        public static string GetString(string key) => GetString(key, "");
        public static string GetString(string key, string defaultValue) => Data.strings.TryGetValue(key, out var v) ? v : defaultValue;

        public static bool HasKey(string key) => Data.ints.ContainsKey(key) || store.floats.ContainsKey(key) || store.strings.ContainsKey(key);

        public static void Save()
        {
            var data = Data;
            File.WriteAllText(storePath, JsonConvert.SerializeObject(data, Formatting.Indented));
        }

        // Forgets the cache (the file stays); the next access reads the file again.
        internal static void Reset()
        {
            store = null;
            storePath = null;
        }
    }
}
