// Stand-in for UnityEngine.Resources (Unity engine): loads assets from JSON and text files under Resources.Root.
// Resources.Root defaults to Resources beside the program (the build copies src/Resources there).
//   <path>.json: a prefab description (see PrefabJson) for GameObject/component types, a ScriptableObject's fields (the asked
//   type, or "$type":"ClassName" in the JSON, which a non-generic Load(path) needs), else a TextAsset.
//   .png: Texture2Ds with the image's pixels; .txt/.bytes/other files: TextAssets.
//   Art (Texture, Sprite, AudioClip, Material, Mesh...) is a blank placeholder named after the path when no asset is found;
//   an engine component's prefab (a particle effect...) with no file is a blank prefab holding that component.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
    public sealed class Resources
    {
        static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>(StringComparer.OrdinalIgnoreCase);
        static readonly Dictionary<string, string> files = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

        /// <summary>The folder Resources.Load reads; AppContext.BaseDirectory/Resources by default.</summary>
        public static string Root { get; set; } = Path.Combine(AppContext.BaseDirectory, "Resources");

        public static Object Load(string path) => Load(path, typeof(Object));

        public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;

        public static Object Load(string path, Type systemTypeInstance)
        {
            path = Clean(path);
            var file = FindFile(path);
            Object asset = file == null ? null : LoadFile(file, path, systemTypeInstance);
            if (asset == null && IsArt(systemTypeInstance)) asset = Placeholder(path, systemTypeInstance);
            if (asset == null && file == null && IsEffect(systemTypeInstance)) asset = EffectPlaceholder(path, systemTypeInstance);
            return As(asset, systemTypeInstance);
        }

        public static T[] LoadAll<T>(string path) where T : Object => LoadAll(path, typeof(T)).Cast<T>().ToArray();

        // Every asset in the folder (and its subfolders) that is of the type.
        public static Object[] LoadAll(string path, Type systemTypeInstance)
        {
            path = Clean(path);
            var dir = Path.Combine(Root, path);
            var found = new List<Object>();
            var files = new List<string>();
            if (Directory.Exists(dir)) files.AddRange(Directory.GetFiles(dir, "*", SearchOption.AllDirectories).OrderBy(f => f, StringComparer.Ordinal));
            var single = FindFile(path);
            if (single != null) files.Add(single);
            foreach (var file in files.Where(f => !f.EndsWith(".meta")))
            {
                var rel = Path.GetRelativePath(Root, file).Replace('\\', '/');
                var asset = As(LoadFile(file, rel.Substring(0, rel.Length - Path.GetExtension(rel).Length), systemTypeInstance), systemTypeInstance);
                if (asset != null) found.Add(asset);
            }
            return found.ToArray();
        }

        public static Object[] FindObjectsOfTypeAll(Type type) => Engine.TypedArray(Engine.FindObjects(type, true, true), type);

        public static T[] FindObjectsOfTypeAll<T>() where T : Object => FindObjectsOfTypeAll(typeof(T)).Cast<T>().ToArray();

        public static AsyncOperation UnloadUnusedAssets()
        {
            var op = new AsyncOperation();
            op.Complete();
            return op;
        }

        internal static void Reset()
        {
            cache.Clear();
            files.Clear();
        }

        // Other assets named by prefabs ({"$asset":name}): whatever Resources holds under that path, else placeholder art.
        internal static Object LoadAny(string name, Type type)
        {
            var wanted = typeof(Component).IsAssignableFrom(type) ? typeof(GameObject) : type;
            var asset = Load(name, wanted);
            return asset is GameObject go && typeof(Component).IsAssignableFrom(type) ? go.GetComponent(type) : asset;
        }

        static string Clean(string path)
        {
            path = (path ?? "").Replace('\\', '/').Trim('/');
            var ext = Path.GetExtension(path);
            return ext == ".json" || ext == ".txt" || ext == ".bytes" ? path.Substring(0, path.Length - ext.Length) : path;
        }

        // The file for an asset path (any extension; .json first), matching names without regard to case.
        static string FindFile(string path)
        {
            var key = Root + "|" + path;
            if (files.TryGetValue(key, out var found)) return found;
            var dir = Path.GetDirectoryName(Path.Combine(Root, path));
            var name = Path.GetFileName(path);
            if (dir != null && Directory.Exists(dir))
                found = Directory.GetFiles(dir)
                    .Where(f => !f.EndsWith(".meta") && string.Equals(Path.GetFileNameWithoutExtension(f), name, StringComparison.OrdinalIgnoreCase))
                    .OrderBy(f => Path.GetExtension(f) == ".json" ? 0 : 1)
                    .FirstOrDefault();
            files[key] = found;
            return found;
        }

        static bool IsText(Type type) => type.IsAssignableFrom(typeof(TextAsset));

        // Art and other engine assets the game names but no file holds: blank stand-ins.
        static bool IsArt(Type type)
            => !(type == typeof(Object) || typeof(GameObject).IsAssignableFrom(type) || typeof(Component).IsAssignableFrom(type)
                 || typeof(ScriptableObject).IsAssignableFrom(type) || type == typeof(TextAsset));

        // Engine components asked for by a prefab path no file holds (particle effects...): a blank prefab holding one.
        static bool IsEffect(Type type)
            => typeof(Component).IsAssignableFrom(type) && SerializedFields.IsStandIn(type) && !type.IsAbstract && !typeof(Transform).IsAssignableFrom(type);

        static Object EffectPlaceholder(string path, Type type)
        {
            return Cached(path + "|" + type.Name, () =>
            {
                Engine.buildingAssets++;
                try
                {
                    return new GameObject(Path.GetFileName(path), type);
                }
                finally
                {
                    Engine.buildingAssets--;
                }
            });
        }

        static Object As(Object asset, Type type)
        {
            if (asset == null) return null;
            if (type.IsInstanceOfType(asset)) return asset;
            if (asset is GameObject go && typeof(Component).IsAssignableFrom(type)) return go.GetComponent(type);
            return null;
        }

        static Object LoadFile(string file, string path, Type type)
        {
            // An image the project imports as a texture.
            if (file.EndsWith(".png", StringComparison.OrdinalIgnoreCase) && type.IsAssignableFrom(typeof(Texture2D)))
                return Cached(path + "|png", () =>
                {
                    var texture = new Texture2D(2, 2) { name = Path.GetFileName(path) };
                    texture.LoadImage(File.ReadAllBytes(file));
                    return texture;
                });
            bool json = file.EndsWith(".json", StringComparison.OrdinalIgnoreCase);
            if (!json || type == typeof(TextAsset))
                return IsText(type) ? Cached(path + "|text", () => new TextAsset(File.ReadAllBytes(file)) { name = Path.GetFileName(path) }) : null;
            return Cached(path, () =>
            {
                JObject d;
                try
                {
                    d = JObject.Parse(File.ReadAllText(file));
                }
                catch (Newtonsoft.Json.JsonException)
                {
                    return new TextAsset(File.ReadAllBytes(file)) { name = Path.GetFileName(path) };
                }
                return FromJson(d, Path.GetFileName(path), type, null);
            }) ?? (IsText(type) ? Cached(path + "|text", () => new TextAsset(File.ReadAllBytes(file)) { name = Path.GetFileName(path) }) : null);
        }

        static Object Cached(string key, Func<Object> load)
        {
            if (cache.TryGetValue(key, out var asset) && asset) return asset;
            asset = load();
            if (asset != null) cache[key] = asset;
            return asset;
        }

        // A JSON asset: a ScriptableObject ("$type" or the asked type), a prefab, or null (read it as text).
        internal static Object FromJson(JObject d, string name, Type type, Func<string, Type, Object> loadAsset)
        {
            var soType = d["$type"] != null ? TypeFinder.Find((string)d["$type"]) : null;
            if (soType == null && typeof(ScriptableObject).IsAssignableFrom(type) && !type.IsAbstract) soType = type;
            if (soType != null && typeof(ScriptableObject).IsAssignableFrom(soType))
            {
                var so = ScriptableObject.Create(soType);
                so.name = name;
                SerializedFields.Normalize(so);
                JsonValues.ReadInto(d, so, new JsonValues.References { loadAsset = loadAsset, where = "asset " + name });
                so.Awaken();
                return so;
            }
            bool prefab = d["components"] != null || d["children"] != null;
            if (prefab || typeof(GameObject).IsAssignableFrom(type) || typeof(Component).IsAssignableFrom(type))
                return PrefabJson.Load(d, name, loadAsset);
            return null;
        }

        internal static Object Placeholder(string path, Type type)
        {
            return Cached(path + "|" + type.Name, () =>
            {
                var concrete = type;
                if (type.IsAbstract)
                    concrete = type.Assembly.GetTypes()
                        .Where(t => type.IsAssignableFrom(t) && !t.IsAbstract)
                        .OrderBy(t => t.Name.StartsWith(type.Name) ? 0 : 1).ThenBy(t => t.Name.Length)
                        .FirstOrDefault();
                if (concrete == null) return null;
                var asset = (Object)SerializedFields.NewInstance(concrete);
                asset.NewInstanceId();
                asset.name = Path.GetFileName(path);
                return asset;
            });
        }
    }
}
