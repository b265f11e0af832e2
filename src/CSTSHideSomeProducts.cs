/*
 * Passes productsToHide to HideSomeProducts on every ProductsStorageBase in the scene.
 */
using UnityEngine;

public class CSTSHideSomeProducts : MonoBehaviour, ICookSchoolTaskSetupElement
{
    public int[] productsToHide;
    
    public void Apply()
    {
        foreach (var boxOfStuff in FindObjectsOfType<ProductsStorageBase>())
        {
            boxOfStuff.HideSomeProducts(productsToHide);
        }
    }
}
