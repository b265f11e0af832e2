/// <summary>
/// Asset bundles of the game; AssetBundleManager.AssetTypeToName gives their file names.
/// </summary>
public enum AssetBundleType
{
    CONTAINERS,
    DUMMY,
    FRACTURED,
    PARTS,
    PRODUCTS,
    TOOLS,
    CHECKOUT,
    DISHRENDERS,
    DECORATIONS,
    REWARDS
}
