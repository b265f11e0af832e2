/*
 * Sets the thermal goodness average on every ProductPart in the scene whose ID equals productId,
 * passing type, goodness and areas to SetAverageValue on each one.
 */
using System.Linq;
using UnityEngine;

public class CSTSChangeProductPartThermalGoodness: MonoBehaviour, ICookSchoolTaskSetupElement
{
    public int productId;
    
    public GoodnesType type;
    
    public float goodness;
    
    public int areas;
    
    public void Apply()
    {
        var products = FindObjectsOfType<ProductPart>().Where(x => x.ID == productId).ToArray();
        foreach (var product in products)
        {
            product.stats.thermalGoodness.SetAverageValue(type, goodness, areas);
        }
    }
}
