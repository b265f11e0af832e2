/*
 * Holds the serialized stats of a product and copies them. Clone returns a memberwise copy of the
 * whole object. The CloneToPartStats overloads build a ProductPartStats from the template fields
 * with a given quantity. They then stamp it with a product id and a fluid flag, taken from an
 * owner product, from explicit arguments, or from the product group that ProductsManager has
 * registered for the id.
 */
using System;
using Newtonsoft.Json;
using UnityEngine;
using WanzyeeStudio.Json;
using static LanleTix.Extensions;

// ReSharper disable CheckNamespace
// ReSharper disable RedundantDefaultMemberInitializer

[Serializable]
public class ProductStats
{
    [JsonProperty] [SerializeField] private ProductFlavour flavour;
    [JsonProperty] [SerializeField] private ThermalGoodness thermalGoodness;
    
    [JsonConverter(typeof(ColorConverter))]
    public Color color;
    [JsonConverter(typeof(ColorConverter))]
    public Color mixColor;
    [Range(0f, 2f)] public float density;
    [Range(0f, 10f)] public float displayedDensity;
    public float quantity;
    public float onProductSpiceCapPerMilliliter;
    public float onProductFluidCapPerMilliliter;
    public float addColorWeight = 1f;
    public GoodnesType fluidGoodnesType;
    public float maxMinCutQ = 5f;
    public float gramsToMililitersMultiplier = 1f;
    [JsonIgnore] public ProductFlavour Flavour => flavour;
    [JsonIgnore] public ThermalGoodness ThermalGoodness => thermalGoodness;

    public ProductStats Clone(Product newOwner)
    {
        // MemberwiseClone copies every field, including the Range-limited densities and both
        // colors, in a single step.
        var clone = (ProductStats) MemberwiseClone();
        var newThermalGoodMod = quantity / newOwner.partToSpawnCount;
        clone.flavour = flavour;
        clone.thermalGoodness = thermalGoodness;
        return clone;
    }

    /// <summary>
    /// Flavour and thermal goodness are cloned for the part, and taken flavours start empty. The
    /// part gets the quantity argument, which shadows this template's own quantity field.
    /// </summary>
    private ProductPartStats CloneToPartStats(float quantity)
    {
        return new ProductPartStats
        {
            thermalGoodness = thermalGoodness.Clone(),
            takenFlavours = new System.Collections.Generic.Dictionary<int, float>(),
            flavour = flavour.Clone(),
            quantity = quantity,
            density = density,
            displayedDensity = displayedDensity,
            addColorWeight = addColorWeight,
            color = color,
            fluidGoodnesType = fluidGoodnesType,
            maxMinCutQ = maxMinCutQ,
            gramsToMililitersMultiplier = gramsToMililitersMultiplier
        };
    }

    public ProductPartStats CloneToPartStats(Product owner, float quantity)
    {
        var newPartStats = CloneToPartStats(quantity);
        newPartStats.productID = owner.ID;
        // The part is fluid only when the owner is an InfiniteFluidProduct that also passes the
        // IsNot<InfiniteSpiceProduct> check.
        newPartStats.fluid = owner is InfiniteFluidProduct && owner.IsNot<InfiniteSpiceProduct>();
        return newPartStats;
    }
    
    public ProductPartStats CloneToPartStats(int id, bool isFluid,float quantity)
    {
        var newPartStats = CloneToPartStats(quantity);
        newPartStats.productID = id;
        newPartStats.fluid = isFluid;
        return newPartStats;
    }

    /// <summary>
    /// For a template read by product id: the part takes the template's quantity and is fluid when
    /// its product group is.
    /// </summary>
    public ProductPartStats CloneToPartStats(int id)
    {
        // The id must be registered in ProductsManager, because GetProductGroup returns null for
        // an unknown id and reading fluid on that null throws.
        return CloneToPartStats(id, ProductsManager.Me.GetProductGroup(id).fluid, quantity);
    }

}
