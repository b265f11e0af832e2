/*
 * Passes productsToShow to ShowSomeProducts on every ProductsStorageBase in the scene.
 */
using UnityEngine;

public class CSTSShowSomeProducts : MonoBehaviour, ICookSchoolTaskSetupElement
{
    public int[] productsToShow;
    
    public void Apply()
    {
        foreach (var boxOfStuff in FindObjectsOfType<ProductsStorageBase>())
        {
            boxOfStuff.ShowSomeProducts(productsToShow);
        }
    }
}
