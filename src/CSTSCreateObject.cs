/*
 * Asks ToolsManager to create asset assetId of the given bundle type at this object's position and
 * rotation.
 */
using UnityEngine;

public class CSTSCreateObject : MonoBehaviour, ICookSchoolTaskSetupElement
{
    public AssetBundleType type;
    
    public int assetId;

    public void Apply()
    {
        LanleTix.Singleton<ToolsManager>.Me.CreateAsset(assetId, transform.position, transform.rotation, type);
    }
}
