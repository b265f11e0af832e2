/*
 * Recreates a dummy asset at its saved position and rotation through ToolsManager, using the DUMMY
 * bundle type.
 */
using UnityEngine;

public class DummySave : MovableSave
{
    public override IMovable AfterLoadMovable()
    {
        IMovable movable = LanleTix.Singleton<ToolsManager>.Me.CreateAsset(assetId, position, rotation, AssetBundleType.DUMMY);

        return movable;
    }
}
