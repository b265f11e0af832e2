/*
 * Turns on the outline of every product in the scene whose ID is listed in ids; it never turns
 * outlines off.
 */
using System.Linq;
using UnityEngine;

public class CSTSHighlightProducts : MonoBehaviour, ICookSchoolTaskSetupElement
{
    public int[] ids;
    
    public void Apply()
    {
        var products = FindObjectsOfType<Product>().Where(x => ids.Contains(x.ID));
        foreach (var product in products)
        {
            product.ShowOutline(true);
        }
    }
}
