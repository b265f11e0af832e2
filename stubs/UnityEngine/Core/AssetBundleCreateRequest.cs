// Stand-in for UnityEngine.AssetBundleCreateRequest (Unity engine): the result of AssetBundle.LoadFromFileAsync.
namespace UnityEngine
{
    public class AssetBundleCreateRequest : AsyncOperation
    {
        public AssetBundle assetBundle { get; internal set; }
    }
}
