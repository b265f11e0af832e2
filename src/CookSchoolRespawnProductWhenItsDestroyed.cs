/*
 * Keeps one product of assetId at this transform. Whenever the last one is gone or destroyed, the
 * next Update creates another and calls its OnCreate.
 */
using UnityEngine;
public class CookSchoolRespawnProductWhenItsDestroyed : MonoBehaviour
{
    public int assetId;


    private Product createdProduct;

    void Update()
    {
        if(!createdProduct)
        {
            createdProduct = ProductsManager.Me.CreateProduct(assetId, transform.position, transform.rotation, false);
            createdProduct.OnCreate(null);
        }
    }
}
