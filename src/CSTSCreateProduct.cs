/*
 * Creates product assetId at this object's position and rotation through ProductsManager, then
 * runs its OnCreate with null.
 */
using UnityEngine;

public class CSTSCreateProduct : MonoBehaviour, ICookSchoolTaskSetupElement
{
    public int assetId;
    
    public void Apply()
    {
        var product = LanleTix.Singleton<ProductsManager>.Me.CreateProduct(assetId, transform.position, transform.rotation, false);
        product.OnCreate(null);
    }
}
