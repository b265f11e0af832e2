using System.Linq;
using UnityEngine;

/// <summary>
/// Save record for a whole product, which is rebuilt from its template through ProductsManager.
/// </summary>
public class ProductSave : MovableSave
{
    public ProductStats stats;

    public override MovableSave Set(IMovable movable)
    {
        base.Set(movable);
        // A safe cast yields null for a movable that is not an InfiniteProduct, so the null check
        // skips stats for other kinds as well as for a null argument.
        InfiniteProduct product = movable as InfiniteProduct;

        if (product != null)
        {
            stats = product.stats;
        }
        return this;
    }

    /// <summary>
    /// Returns null if no product template has this assetId, or if creation fails or gives a
    /// product that is not an IMovable.
    /// </summary>
    public override IMovable AfterLoadMovable()
    {

        if (!IsAttachedToProductsManager(assetId))
        {
            Debug.LogWarning("LOAD: SaveLoadManager tries to load a product which is not attached to productsmanager");
            return null;
        }


        Product product = ProductsManager.Me.CreateProduct(assetId, position, rotation, false);

        if (product != null)
        {
            // Saved stats are applied only to InfiniteProduct, the only kind whose stats are
            // written in Set.
            if (product is InfiniteProduct)
            {
                ((InfiniteProduct)product).stats = stats;
            }

            product.OnCreate(null);
        }
        else
        {
            Debug.LogError("LOAD: Missing Product " + movableId + " " + assetId);
        }

        return product is IMovable ? (IMovable)product : null;
    }

    private bool IsAttachedToProductsManager(int ProductID)
    {
        ProductGroup[] productTemplates =  ProductsManager.Me.GetProductGroupsTemplates();


         return productTemplates.ToList().Exists(x => x.id == ProductID);
    }
}
