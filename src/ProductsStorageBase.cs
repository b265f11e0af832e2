/*
 * Shows, hides and looks up Product components in this object's hierarchy, selecting them by
 * product ID. The id-based methods skip products with no group, while the two all-products methods
 * touch every Product found.
 */
using System.Linq;
using UnityEngine;

// ReSharper disable once CheckNamespace
public class ProductsStorageBase : MonoBehaviour
{
    public void HideAllProducts()
    {
        // Only active products are found, and they are the only ones that need hiding.
        var childProducts = GetComponentsInChildren<Product>();
        foreach (var product in childProducts)
        {
            product.gameObject.SetActive(false);
        }
    }
    
    public Product[] GetProductsOfId(int id, bool includeInactive = false)
    {
        // Inactive children are left out unless includeInactive is true.
        return GetComponentsInChildren<Product>(includeInactive).Where(x => x.group != null && x.ID == id).ToArray();
    }
    
    public Product[] GetProductsOfIds(int[] ids, bool includeInactive = false)
    {
        return GetComponentsInChildren<Product>(includeInactive).Where(x => x.group != null && ids.Contains(x.ID)).ToArray();
    }
    
    public void ShowSomeProducts(int[] productsToShow)
    {
        // Inactive children are included, since those are the ones to show.
        var childProducts = GetComponentsInChildren<Product>(true).Where(x => x.group != null && productsToShow.Contains(x.ID)).ToArray();
        foreach (var product in childProducts)
        {
            product.gameObject.SetActive(true);
        }
    }
    public void HideSomeProducts(int[] productsToHide)
    {
        // Inactive children are searched too, so an already hidden product is just set inactive
        // again.
        var childProducts = GetComponentsInChildren<Product>(true).Where(x => x.group != null && productsToHide.Contains(x.ID)).ToArray();
        foreach (var product in childProducts)
        {
            product.gameObject.SetActive(false);
        }
    }
    
    public void ShowAllProducts()
    {
        var childProducts = GetComponentsInChildren<Product>(true);
        foreach (var product in childProducts)
        {
            product.gameObject.SetActive(true);
        }
    }
    
}
