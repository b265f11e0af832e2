/*
 * Tells every ProductsStorageBase in the scene to hide all of its products.
 */
using UnityEngine;

public class CSTSHideAllProducts : MonoBehaviour, ICookSchoolTaskSetupElement
{
    public void Apply()
    {
        foreach (var boxOfStuff in FindObjectsOfType<ProductsStorageBase>())
        {
            boxOfStuff.HideAllProducts();
        }
    }
}
