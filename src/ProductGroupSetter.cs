/*
 * Only in play mode, sets its Product's group on Awake to ProductsManager's group with the same
 * id. It activates the object only when that product is unlocked and starts infinite fluid
 * products straight away. The setter then destroys itself, or the whole object if no Product is
 * found.
 */
using UnityEngine;

[ExecuteInEditMode]
[RequireComponent(typeof(Product))]
public class ProductGroupSetter : MonoBehaviour
{
    public ProductGroup groupToSet;

    void Awake()
    {
        var product = GetComponent<Product>();
        if(Application.isPlaying)
        {
            // A group already assigned is kept, and nothing happens without groupToSet.
            if (product.group == null && groupToSet != null)
            {
                product.group = LanleTix.Singleton<ProductsManager>.Me.GetProductGroup(groupToSet.id);
               
                //deactivate product (non engine) prefabs! 
                //this product spawn their product engine parts
                product.gameObject.SetActive(LanleTix.Singleton<ProductsManager>.Me.IsProductUnlocked(this.groupToSet.id));

                if (product is InfiniteFluidProduct)
                {
                    var infiniteFluidProduct = product as InfiniteFluidProduct;
                    infiniteFluidProduct.OnCreate(null);
                }
            }

        }

        if (Application.isPlaying)
        {
            var p = GetComponent<Product>();

            // RequireComponent normally guarantees a Product, so usually only this component is
            // removed.
            if(!p)
            {
                Destroy(gameObject);
            }
            else
            {
                Destroy(this);
            }
        }
    }
}
