// Stand-in for UnityEditor.AssetDatabase (Unity editor): there is no asset database here; saving has nothing to write.
namespace UnityEditor
{
    public sealed class AssetDatabase
    {
        public static void SaveAssets() { }
        public static void Refresh() { }
        public static void CreateAsset(UnityEngine.Object asset, string path) { }
        public static string GetAssetPath(UnityEngine.Object assetObject) { return string.Empty; }
        public static T LoadAssetAtPath<T>(string assetPath) where T : UnityEngine.Object { return null; }
    }
}
