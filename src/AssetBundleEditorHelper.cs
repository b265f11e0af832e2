/*
 * Holds assets in Inspector lists grouped by bundle type and answers typed lookups from
 * contentDict, keyed first by bundle type and then by asset name. AssetBundleManager sends its
 * lookups here instead of to loaded bundles while active is set, and treats ready as the signal
 * that lookups may start. A context-menu command tidies the Inspector lists.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// This class exist only for testing both in editor and on standalone build.
/// </summary>
public class AssetBundleEditorHelper : MonoBehaviour
{
    public bool active = false;
    public bool ready = false;
    public List<BundlePack> content;
    private Dictionary<AssetBundleType, Dictionary<string, UnityEngine.Object>> contentDict;

    /// <summary>
    /// Returns null when the type or name is not found, or when the stored object is neither a T
    /// nor a Texture2D requested as a Sprite.
    /// </summary>
    public T GetContent<T>(AssetBundleType type, string asset) where T : UnityEngine.Object
    {
        T obj = default(T);
        if (contentDict.ContainsKey(type))
        {
            if (asset != null) asset.Replace('_', ' ');
            if (contentDict[type].ContainsKey(asset))
            {
                try
                {
                    if (contentDict[type][asset] == null)
                    {
                        Debug.LogError(asset + " is null");
                    }
                    obj = (T)contentDict[type][asset];
                }
                catch (InvalidCastException)
                {
                    // A Texture2D asked for as a Sprite is wrapped in a new Sprite covering the
                    // whole texture with a centred pivot, so a 256x128 texture gives the rect (0,
                    // 0, 256, 128).
                    if (typeof(T) == typeof(Sprite) && contentDict[type][asset] is Texture2D)
                    {
                        Texture2D t = (Texture2D)contentDict[type][asset];
                        obj = Sprite.Create(t, new Rect(0f, 0f, t.width, t.height), new Vector2(0.5f, 0.5f)) as T;
                    }
                }
            }
        }

        return obj;
    }

    /// <summary>
    /// Throws KeyNotFoundException when contentDict has no entry for the type.
    /// </summary>
    public List<string> GetAllAssetsNames(AssetBundleType type)
    {
        return contentDict[type].Keys.ToList();
    }

    [ContextMenu("Sort bundles")]
    private void SortBundles()
    {
        foreach (var bundle in content)
        {
            // Drops duplicate references and orders each list by object name.
            bundle.objects = bundle.objects.Distinct().OrderBy(x => x.name).Select(x => x).ToList();
        }
    }

    [Serializable]
    public class BundlePack
    {
        public AssetBundleType type;
        public List<UnityEngine.Object> objects;
    }
}
