/*
 * Holds one flavour amount, on a 0 to 100 scale, that drains toward a catalyst at a fixed rate per
 * second; only the private amount is serialized to JSON.
 */
using UnityEngine;

using Newtonsoft.Json;


[System.Serializable]
public class ProductFlavour
{
    [JsonIgnore]
    public float FlavourValue
    {
        get
        {
            return flavourValue;
        }
        set
        {
            this.flavourValue = value;
        }
    }

    /// <summary>
    /// Maps the 0 to 100 amount onto 0 to 1, e.g. 40 gives 0.4.
    /// </summary>
    [JsonIgnore]
    public float FlavourValue01
    {
        get
        {
            return flavourValue / 100f;
        }
    }

    [JsonProperty]
    float flavourValue = 100f;

    /// <summary>
    /// per second
    /// </summary>
    public float flavourToCatalystPerSecond = 1f;
    /// <summary>
    /// overwash penalty
    /// </summary>
    public float overPenalty = 1f;

    public float[] mainValues;

    /// <summary>
    /// The drain is capped by what is left, e.g. at rate 1 with deltaTime 0.5 and 0.3 remaining, it
    /// returns 0.3 and leaves 0.
    /// </summary>
    public float Transport(float deltaTime)
    {
        var amount = this.flavourToCatalystPerSecond * deltaTime;
        if (amount > this.flavourValue)
        {
            amount = this.flavourValue;
        }

        this.flavourValue -= amount;

        return amount;
    }

    public float TransportAll()
    {
        var amount = this.flavourValue;

        this.flavourValue = 0f;

        return amount;
    }

    /// <summary>
    /// Reports the per-tick rate without reducing the amount or clamping it to what remains.
    /// </summary>
    public float GetTasteTick(float deltaTime)
    {
        if (FlavourValue > 0f)
        {
            return this.flavourToCatalystPerSecond * deltaTime;
        }
        else
        {
            return 0f;
        }
    }

    /// <summary>
    /// The mainValues array is cloned separately so the copy doesn't share it; this throws if
    /// mainValues is null.
    /// </summary>
    public ProductFlavour Clone()
    {
        ProductFlavour newInstance = (ProductFlavour)this.MemberwiseClone();
        newInstance.mainValues = (float[])this.mainValues.Clone();
        return newInstance;
    }
}
