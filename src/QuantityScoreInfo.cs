/*
 * Target quantity of one product. Recipe.QualityScore adds these into its called-for total.
 */
using System;

[Serializable]
public class QuantityScoreInfo
{
    public int productId;
    public float targetQuantity;
}
