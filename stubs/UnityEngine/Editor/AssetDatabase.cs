// Stand-in for UnityEditor.AssetDatabase (Unity editor): there is no asset database here; saving has nothing to write.
namespace UnityEditor
{
    public sealed class AssetDatabase
    {
        public static void SaveAssets() { }
    }
}
