/*
 * Loads the game's asset bundles from the streaming assets folder and serves assets from them, or
 * hands every lookup to an AssetBundleEditorHelper while that helper is active. With autoInit set,
 * Init starts a coroutine that waits three seconds, loads each type in bundlesToLoad in turn into
 * a dictionary, and then raises allLoaded. Callers should wait on WaitUntilAllBundlesLoaded or
 * check BundlesLoaded before LoadAsset or GetAllAssetNames, because those index the dictionary
 * directly and throw KeyNotFoundException for a type not yet loaded.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using LanleTix;
using UnityEngine.UI;

public class AssetBundleManager : Singleton<AssetBundleManager>
{
    public bool autoInit = false;
    public List<AssetBundleType> bundlesToLoad;

    [SerializeField]
    private AssetBundleEditorHelper _assetBundleHelper = null;

    private Dictionary<AssetBundleType, AssetBundle> bundles = new Dictionary<AssetBundleType, AssetBundle>();

    private bool allLoaded = false;
    public bool BundlesLoaded
    {
        get
        {
            // True once every bundle has loaded, or in helper mode once the helper reports ready.
            return allLoaded || (_assetBundleHelper != null && _assetBundleHelper.active && _assetBundleHelper.ready);
        }
    }

    protected override void Init()
    {
        base.Init();
        if (autoInit)
        {
            // With an active helper no bundle is read from disk.
            if (_assetBundleHelper == null || !_assetBundleHelper.active) StartCoroutine(LoadBundles());
        }
    }

    private IEnumerator LoadBundles()
    {
        yield return new WaitForSeconds(3);

        allLoaded = false;
        foreach (var bundle in bundlesToLoad)
        {
            // Each load finishes before the next starts, because the outer coroutine yields on the
            // inner one.
            yield return StartCoroutine(LoadBundle(bundle));
        }
        allLoaded = true;
    }

    public IEnumerator WaitUntilAllBundlesLoaded()
    {
        // Waits on whichever source lookups will use, chosen by the same test as in LoadAsset.
        if (_assetBundleHelper != null && _assetBundleHelper.active)
        {
            while (!_assetBundleHelper.ready)
                yield return null;
            yield break;
        }
        while (!allLoaded)
            yield return null;
    }

    public List<string> GetAllAssetNames(AssetBundleType bundleType)
    {
        if (_assetBundleHelper != null && _assetBundleHelper.active)
        {
            return _assetBundleHelper.GetAllAssetsNames(bundleType);
        }

        return bundles[bundleType].GetAllAssetNames().ToList();
    }

    private IEnumerator LoadBundle(AssetBundleType bundleType)
    {
        // The file name comes from AssetTypeToName, so DISHRENDERS is read from
        // AssetBundles/dishrender under the streaming assets path.
        var bundleName = Application.streamingAssetsPath + "/AssetBundles/" + AssetTypeToName(bundleType);
        AssetBundleCreateRequest r = AssetBundle.LoadFromFileAsync(bundleName);

        while (!r.isDone)
        {
            yield return null;
        }

        // Add throws on a duplicate key, so each type should appear only once in bundlesToLoad.
        bundles.Add(bundleType, r.assetBundle);
    }
    public T LoadAsset<T>(AssetBundleType type, string name) where T : UnityEngine.Object
    {
        if (_assetBundleHelper != null && _assetBundleHelper.active)
        {
            return _assetBundleHelper.GetContent<T>(type, name);
        }

        return bundles[type].LoadAsset<T>(name);
    }

    /// <summary>
    /// Names are lower case and not always the enum name: DECORATIONS maps to "decoration" and
    /// REWARDS to "reward", while unlisted types give an empty string.
    /// </summary>
    public static string AssetTypeToName(AssetBundleType at)
    {
        switch (at)
        {
            case AssetBundleType.CONTAINERS:
                return "containers";
            case AssetBundleType.DUMMY:
                return "dummy";
            case AssetBundleType.FRACTURED:
                return "fractured";
            case AssetBundleType.PARTS:
                return "parts";
            case AssetBundleType.PRODUCTS:
                return "products";
            case AssetBundleType.TOOLS:
                return "tools";
            case AssetBundleType.CHECKOUT:
                return "checkout";
            case AssetBundleType.DISHRENDERS:
                return "dishrender";
            case AssetBundleType.DECORATIONS:
                return "decoration";
            case AssetBundleType.REWARDS:
                return "reward";
            default:
                return string.Empty;
        }
    }
}
