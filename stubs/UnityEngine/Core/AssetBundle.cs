// Stand-in for UnityEngine.AssetBundle (Unity engine): a bundle holds JSON descriptions of its assets.
// A bundle is a folder with one file per asset, "<assetName>.json" holding a prefab description (see PrefabJson) or
// asset JSON as for Resources; or a file {"assets":{"assetName":<description>, ...}}. Assets are built on first load.
// Art the bundle lacks is a blank placeholder.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
    public class AssetBundle : Object
    {
        static readonly List<AssetBundle> open = new List<AssetBundle>();

        JObject assets;
        readonly Dictionary<string, Object> built = new Dictionary<string, Object>(StringComparer.OrdinalIgnoreCase);

        AssetBundle() { }

        public static AssetBundle LoadFromFile(string path)
        {
            var full = Path.GetFullPath(path);
            if (open.Any(b => b.path == full))
            {
                Debug.LogError("The AssetBundle '" + path + "' can't be loaded because another AssetBundle with the same files is already loaded.");
                return null;
            }
            if (!File.Exists(full) && !Directory.Exists(full))
            {
                Debug.LogError("Unable to open archive file: " + path);
                return null;
            }
            var bundle = new AssetBundle { path = full, name = Path.GetFileName(full) };
            if (Directory.Exists(full))
            {
                bundle.assets = new JObject();
                foreach (var file in Directory.GetFiles(full, "*.json").OrderBy(f => f, StringComparer.Ordinal))
                    bundle.assets[Path.GetFileNameWithoutExtension(file)] = JToken.Parse(File.ReadAllText(file));
            }
            else
                bundle.assets = JObject.Parse(File.ReadAllText(full))["assets"] as JObject ?? new JObject();
            open.Add(bundle);
            return bundle;
        }

        // Loads at once: the request is done when returned.
        public static AssetBundleCreateRequest LoadFromFileAsync(string path)
        {
            var request = new AssetBundleCreateRequest { assetBundle = LoadFromFile(path) };
            request.Complete();
            return request;
        }

        internal static void Reset() => open.Clear();

        string path;

        // Asset names as written in the bundle, lower case as Unity gives them.
        public string[] GetAllAssetNames() => assets.Properties().Select(p => p.Name.ToLowerInvariant()).ToArray();

        // A key by full name or by file name without extension, ignoring case.
        string Key(string name)
        {
            foreach (var p in assets.Properties())
                if (string.Equals(p.Name, name, StringComparison.OrdinalIgnoreCase)) return p.Name;
            foreach (var p in assets.Properties())
                if (string.Equals(Path.GetFileNameWithoutExtension(p.Name), name, StringComparison.OrdinalIgnoreCase)) return p.Name;
            return null;
        }

        public T LoadAsset<T>(string name) where T : Object => LoadAsset(name, typeof(T)) as T;

        public Object LoadAsset(string name, Type type)
        {
            var key = Key(name);
            Object asset = null;
            if (key != null)
            {
                if (!built.TryGetValue(key, out asset) || !asset)
                {
                    var d = assets[key] as JObject;
                    var assetName = Path.GetFileNameWithoutExtension(key);
                    asset = d == null ? null : Resources.FromJson(d, assetName, type, LoadForReference) ?? new TextAsset(d.ToString()) { name = assetName };
                    if (asset != null) built[key] = asset;
                }
            }
            else if (type != typeof(Object) && !typeof(GameObject).IsAssignableFrom(type) && !typeof(Component).IsAssignableFrom(type) && !typeof(ScriptableObject).IsAssignableFrom(type))
            {
                asset = Resources.Placeholder(name, type);
            }
            if (asset == null) return null;
            if (type.IsInstanceOfType(asset)) return asset;
            return asset is GameObject go && typeof(Component).IsAssignableFrom(type) ? go.GetComponent(type) : null;
        }

        // {"$asset":name} in this bundle's prefabs: this bundle first, then Resources.
        Object LoadForReference(string name, Type type)
        {
            if (Key(name) == null) return null;
            return LoadAsset(name, typeof(Component).IsAssignableFrom(type) ? typeof(GameObject) : type);
        }
    }
}
