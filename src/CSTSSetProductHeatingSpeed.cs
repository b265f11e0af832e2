/*
 * Changes how fast product parts become undercooked or overcooked for one heating method. Apply
 * builds the target list from either the parts assigned in the inspector or all scene parts whose
 * ID is in productIDs. ApplyNewThermals then writes overcookedSpeed and undercookedSpeed into the
 * matching pair of multipliers on each part.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class CSTSSetProductHeatingSpeed : MonoBehaviour, ICookSchoolTaskSetupElement
{
    public enum SearchType
    {
        selected,
        allWithID,
    }
    
    public SearchType productsToAffect;
    public List<ProductPart> products;
    public int[] productIDs;

    public GoodnesType valuesToChange;
    public float undercookedSpeed;
    public float overcookedSpeed;
    
    public void Apply()
    {
        // In allWithID mode the list is rebuilt on every call, so repeated Applies do not pile up
        // parts; in selected mode a null list becomes empty and nothing changes.
        if (products == null || productsToAffect == SearchType.allWithID)
        {
            products = new List<ProductPart>();
        }
        switch (productsToAffect)
        {
            case SearchType.selected:
                break;
            case SearchType.allWithID:
            {
                foreach (var id in productIDs)
                {
                    // Runs one scene search per id, so an id listed twice adds its parts twice.
                    products.AddRange(FindObjectsOfType<ProductPart>().Where(x => x.ID == id).ToList());
                }
                break;
            }
        }

        foreach (var product in products)
        {
            ApplyNewThermals(product);
        }
    }

    /// <summary>
    /// For example, ThermalFrying with overcookedSpeed 2 and undercookedSpeed 0.5 sets
    /// overMultiplierFry to 2 and underMultiplierFry to 0.5. A GoodnesType without a case here
    /// leaves the part untouched.
    /// </summary>
    private void ApplyNewThermals(ProductPart pp)
    {
        switch (valuesToChange)
        {
            case GoodnesType.ThermalBaking:
                pp.stats.thermalGoodness.overMultiplierBake = overcookedSpeed;
                pp.stats.thermalGoodness.underMultiplierBake = undercookedSpeed;
                break;
            case GoodnesType.ThermalBoiling:
                pp.stats.thermalGoodness.overMultiplierBoil = overcookedSpeed;
                pp.stats.thermalGoodness.underMultiplierBoil = undercookedSpeed;
                break;
            case GoodnesType.ThermalDeepFrying:
                pp.stats.thermalGoodness.overMultiplierDeepFry = overcookedSpeed;
                pp.stats.thermalGoodness.underMultiplierDeepFry = undercookedSpeed;
                break;
            case GoodnesType.ThermalFrying:
                pp.stats.thermalGoodness.overMultiplierFry = overcookedSpeed;
                pp.stats.thermalGoodness.underMultiplierFry = undercookedSpeed;
                break;
            case GoodnesType.ThermalGrilled:
                pp.stats.thermalGoodness.overMultiplierGrilled = overcookedSpeed;
                pp.stats.thermalGoodness.underMultiplierGrilled = undercookedSpeed;
                break;
            case GoodnesType.ThermalMicrowave:
                pp.stats.thermalGoodness.overMultiplierMicrovawe = overcookedSpeed;
                pp.stats.thermalGoodness.underMultiplierMicrovawe = undercookedSpeed;
                break;
        }
    }
}
