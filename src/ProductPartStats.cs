/*
 * Holds one product portion's measured stats and scores them against a dish component's
 * requirements. Cooking steps feed TakeFlavours, which adds flavour amounts absorbed from other
 * ingredients into takenFlavours. TasteGoodness later compares those amounts with per-gram targets
 * scaled by quantity, and writes a readable trace to TasteLog. GetTechnicalScore rates quantity
 * against cut-size limits and writes to TechnicalLog. Clone and Clone(proportion) copy a portion
 * for splitting, giving the copy its own takenFlavours dictionary and cloned flavour and thermal
 * state.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using WanzyeeStudio.Json;

/// <summary>
/// Main class of parameters, that are packed into one product
/// </summary>
[Serializable]
public class ProductPartStats
{
    #region Fields

    /// <summary>
    /// Id of this product; TakeFlavours skips flavours under this key, so a product never absorbs
    /// its own taste.
    /// </summary>
    [HideInInspector]
    public int productID;

    [HideInInspector]
    public bool fluid;

    public ThermalGoodness thermalGoodness;

    public ProductFlavour flavour;
    /// <summary>
    /// Amount of this portion; TasteGoodness multiplies every per-gram target and range width by
    /// it, and Clone(proportion) scales it.
    /// </summary>
    public float quantity;
    public float density;
    public float displayedDensity;
    public float maxMinCutQ = 5f;
    public float gramsToMililitersMultiplier = 1;
    /// <summary>
    /// Serialized through a custom converter when written with Newtonsoft JSON.
    /// </summary>
    [Newtonsoft.Json.JsonConverter(typeof(ColorConverter))]
    public Color color;
    public GoodnesType fluidGoodnesType;
    [HideInInspector]
    public Dictionary<int, float> takenFlavours = new Dictionary<int, float>();
    /// <summary>
    /// Rewritten on each TasteGoodness call with a human-readable breakdown of the score.
    /// </summary>
    public string TasteLog;
    /// <summary>
    /// Overwritten by each GetTechnicalScore call.
    /// </summary>
    public string TechnicalLog;
    public float addColorWeight = 1;

    /// <summary>
    /// Sums values per key into a new dictionary. Since takenFlavours already holds each key once,
    /// the result has the same pairs but can be changed without touching this portion's data.
    /// </summary>
    public Dictionary<int, float> CondenseTastes()
    {
        Dictionary<int, float> condensed = new Dictionary<int, float>();
        foreach (KeyValuePair<int, float> kvp in takenFlavours)
        {
            if (!condensed.ContainsKey(kvp.Key))
            {
                condensed[kvp.Key] = kvp.Value;
            }
            else
            {
                condensed[kvp.Key] += kvp.Value;
            }
        }
        return condensed;
    }

    #endregion Fields

    /// <summary>
    /// Maps a deviation inside one band to a score that falls linearly from RangeMaxValue at zero
    /// deviation to RangeMinValue at the band edge, clamped to that range. Example: deviation 1 in
    /// a band of width 2 with range 0.7 to 1 gives 1 - 0.5 * 0.3 = 0.85.
    /// </summary>
    private float GetTasteValueInRange(float tasteDifference, float RangeTasteMaxDiff, float RangeMinValue, float RangeMaxValue)
    {
        float val = tasteDifference / RangeTasteMaxDiff;//0-1
        float rr = RangeMaxValue - RangeMinValue;
        float result = RangeMaxValue - (val * rr);
        return Mathf.Clamp(result, RangeMinValue, RangeMaxValue);
    }

    /// <summary>
    /// Taken flavours calculated from ingredients after cooking
    /// </summary>
    /// <returns></returns>
    public float TasteGoodness(DishComponentQualityRequirements rqr, out List<ComponentDetailedScore.WorstTaste> WT)
    {
        // Outputs are reset first, so early returns leave an empty list and log. The null guard
        // returns -1 to tell a missing requirement apart from a real 0 score.
        WT = new List<ComponentDetailedScore.WorstTaste>();
        TasteLog = String.Empty;
        if (rqr == null || takenFlavours == null)
        {
            return -1f;
        }
        // Any toxic taste present, even with value 0, zeroes the score before requirements are
        // looked at.
        for (int i = 0; i < Constants.Me.dishCompInfos.toxicTastesIds.Count; i++)
        {
            if (takenFlavours.ContainsKey(Constants.Me.dishCompInfos.toxicTastesIds[i]))
            {
                return 0;
            }
        }
        // With no requirements, every non-toxic product scores the maximum.
        if (rqr.tasteRequirements.Count == 0)
        {
            TasteLog += "Without taste requirements: Total product score: MAX \n";
            return 1f;
        }

        // Adds a zero entry for each required taste that was not absorbed, so it is scored below
        // as too low instead of being skipped. This change stays in takenFlavours after the call.
        foreach (DishComponentTasteDescription dtd in rqr.tasteRequirements)
        {
            if (!takenFlavours.ContainsKey(dtd.productID))
            {
                takenFlavours.Add(dtd.productID, 0f);
            }
        }
        TasteLog += "Product weight: " + quantity + " Taken flavours: \n\n";
        float result = 0f;
        int count = 0;
        // Total over all entries, used as the denominator of the unwanted-taste share; the zero
        // entries just added do not change it.
        float takenFlavoursSum = takenFlavours.Values.Sum();
        float wantedTasteRatio = 0f;
        // Required tastes with a known product group are scored and counted. Other tastes are
        // checked against possibleWantedTastes and, if not listed, only add to the unwanted
        // amount.
        foreach (KeyValuePair<int, float> taste in takenFlavours)
        {
            float localResult = 0f;
            int tasteIndex = rqr.tasteRequirements.FindIndex(r => r.productID == taste.Key);
            if (tasteIndex != -1)
            {
                ProductGroup pg = LanleTix.Singleton<ProductsManager>.Me.GetProductGroup(taste.Key);
                if (pg != null)
                {
                    float takenVal = taste.Value;
                    // Targets are per gram; for example, 0.1 per gram at quantity 50 gives a
                    // target of 5.
                    float targetVal = rqr.tasteRequirements[tasteIndex].targetTasteValuePerGram * quantity;
                    TasteLog += "ID: " + taste.Key + " Value: " + takenVal + " Target Value: " + targetVal;
                    //delta = taken - wanted
                    float tasteDelta = takenVal - targetVal;
                    ComponentDetailedScore.TasteFaultReason tfr = ComponentDetailedScore.TasteFaultReason.None;
                    // The skill multiplier scales the deviation before banding, so a multiplier
                    // below 1 can move a deviation into a better-scoring band.
                    tasteDelta *= SkillSystem.GetSkill<LighterTasteJudgment>().GetMultipler();
                    // Only an exact match scores 1 and is left out of the WorstTaste list.
                    if (tasteDelta == 0)
                    {
                        localResult += 1f;
                        tfr = ComponentDetailedScore.TasteFaultReason.Perfect;
                    }
                    //+ гашенка, - кислятина
                    else
                    {
                        // Each band's limit is its own per-gram width times quantity, checked
                        // tightest first. The deviation is scaled against the full width of the
                        // band it lands in. Example with bands 2 and 4 and multipliers 0.7 and
                        // 0.5: deviation 2.1 falls in the good band and scores 0.7 - (2.1 / 4) *
                        // 0.2 = 0.595. Beyond the eatable band the score stays 0 and the reason
                        // stays CompletelyTooMuch.
                        if (tasteDelta > 0)
                        {
                            tfr = ComponentDetailedScore.TasteFaultReason.CompletelyTooMuch;
                            if (tasteDelta <= rqr.tasteRequirements[tasteIndex].targetTastePerfectRangeOverPerGram * quantity)
                            {
                                tfr = ComponentDetailedScore.TasteFaultReason.LittleTooMuch;
                                localResult += GetTasteValueInRange(tasteDelta, rqr.tasteRequirements[tasteIndex].targetTastePerfectRangeOverPerGram * quantity,
                                    Constants.Me.dishCompInfos.perfectRangeMultiplier, 1f);// 0.7-1f
                            }
                            else if (tasteDelta <= rqr.tasteRequirements[tasteIndex].targetTasteGoodRangeOverPerGram * quantity)
                            {
                                tfr = ComponentDetailedScore.TasteFaultReason.AverageTooMuch;
                                localResult += GetTasteValueInRange(tasteDelta, rqr.tasteRequirements[tasteIndex].targetTasteGoodRangeOverPerGram * quantity,
                                    Constants.Me.dishCompInfos.goodRangeMultiplier, Constants.Me.dishCompInfos.perfectRangeMultiplier);// 0.5-0.7f
                            }
                            else if (tasteDelta <= rqr.tasteRequirements[tasteIndex].targetTasteEatableRangeOverPerGram * quantity)
                            {
                                tfr = ComponentDetailedScore.TasteFaultReason.HighlyTooMuch;
                                localResult += GetTasteValueInRange(tasteDelta, rqr.tasteRequirements[tasteIndex].targetTasteEatableRangeOverPerGram * quantity,
                                    Constants.Me.dishCompInfos.eatableRangeMultiplier, Constants.Me.dishCompInfos.goodRangeMultiplier);// 0.3-0.5f
                            }
                        }
                        else
                        {
                            // Shortfalls use the same banding on the absolute deviation, but with
                            // the separate under-target widths, so too little and too much can be
                            // judged differently.
                            tasteDelta = Mathf.Abs(tasteDelta);
                            tfr = ComponentDetailedScore.TasteFaultReason.CompletelyTooLow;
                            if (tasteDelta <= rqr.tasteRequirements[tasteIndex].targetTastePerfectRangeUnderPerGram * quantity)
                            {
                                tfr = ComponentDetailedScore.TasteFaultReason.LittleTooLow;
                                localResult += GetTasteValueInRange(tasteDelta, rqr.tasteRequirements[tasteIndex].targetTastePerfectRangeUnderPerGram * quantity,
                                    Constants.Me.dishCompInfos.perfectRangeMultiplier, 1f);// 0.7-1f
                            }
                            else if (tasteDelta <= rqr.tasteRequirements[tasteIndex].targetTasteGoodRangeUnderPerGram * quantity)
                            {
                                tfr = ComponentDetailedScore.TasteFaultReason.AverageTooLow;
                                localResult += GetTasteValueInRange(tasteDelta, rqr.tasteRequirements[tasteIndex].targetTasteGoodRangeUnderPerGram * quantity,
                                    Constants.Me.dishCompInfos.goodRangeMultiplier, Constants.Me.dishCompInfos.perfectRangeMultiplier);// 0.5-0.7f
                            }
                            else if (tasteDelta <= rqr.tasteRequirements[tasteIndex].targetTasteEatableRangeUnderPerGram * quantity)
                            {
                                tfr = ComponentDetailedScore.TasteFaultReason.HiglyTooLow;
                                localResult += GetTasteValueInRange(tasteDelta, rqr.tasteRequirements[tasteIndex].targetTasteEatableRangeUnderPerGram * quantity,
                                    Constants.Me.dishCompInfos.eatableRangeMultiplier, Constants.Me.dishCompInfos.goodRangeMultiplier);// 0.3-0.5f
                            }
                        }
                    }

                    TasteLog += " Score: " + localResult + " \n\n";
                    // Any imperfect taste, including one scoring 0, is reported with its reason
                    // and score.
                    if (localResult != 1)
                    {
                        ComponentDetailedScore.WorstTaste wt = new ComponentDetailedScore.WorstTaste()
                        {
                            Id = taste.Key,
                            Reason = tfr,
                            Score = localResult,
                            TasteWeight = 1f
                        };
                        WT.Add(wt);
                    }
                    result += localResult;
                    count++;
                }
            }
            else
            {
                ProductGroup pg = LanleTix.Singleton<ProductsManager>.Me.GetProductGroup(taste.Key);
                if (pg != null)
                {
                    // Tastes with no product group, or whose group is allowed, are ignored
                    // entirely and do not change count.
                    if (!rqr.possibleWantedTastes.Contains(pg.id))
                    {
                        ComponentDetailedScore.WorstTaste wt = new ComponentDetailedScore.WorstTaste()
                        {
                            Id = taste.Key, Reason = ComponentDetailedScore.TasteFaultReason.Unwanted, Score = -0.01f, TasteWeight = 1f
                        };
                        WT.Add(wt);
                        // This accumulates the amount of unwanted tastes; for example, unwanted 1
                        // out of a total of 10 gives a share of 0.1 below.
                        wantedTasteRatio += taste.Value;
                        TasteLog += "\nUnwanted tastes found in component.\nUsing ratio: " + wantedTasteRatio / takenFlavoursSum;
                        TasteLog += "\nid: " + taste.Key + " value: " + taste.Value;
                        TasteLog += "\n";
                    }
                }
            }
        }
        foreach (DishComponentTasteDescription dtd in rqr.tasteRequirements)
        {
            if (!takenFlavours.ContainsKey(dtd.productID))
            {
                count++;
            }
        }

        // The summed taste score is scaled by a single multiplier chosen from the unwanted share:
        // below the insignificant ratio, below the noticeable ratio, or otherwise the unacceptable
        // one.
        if (wantedTasteRatio > 0f)
        {
            float wtWeight = wantedTasteRatio / takenFlavoursSum;
            if (wtWeight < Constants.Me.dishCompInfos.unwantedInsignificantRatio)
            {
                TasteLog += Constants.Me.dishCompInfos.unwantedInsignificantRatio.ToString();
                result *= Constants.Me.dishCompInfos.unwantedInsignificantMultiplier;
            }
            else if (wtWeight < Constants.Me.dishCompInfos.unwantedNoticableRatio)
            {
                TasteLog += Constants.Me.dishCompInfos.unwantedNoticableRatio.ToString();
                result *= Constants.Me.dishCompInfos.unwantedNoticableMultiplier;
            }
            else
            {
                TasteLog += Constants.Me.dishCompInfos.unwantedUnacceptableRatio.ToString();
                result *= Constants.Me.dishCompInfos.unwantedUnacceptableMultiplier;
            }
            TasteLog += "\n\n";
        }
        // The result is the mean over scored required tastes, so unwanted tastes act only through
        // the multiplier; for example, scores 0.85 and 1 with no unwanted tastes give 0.925.
        if (count != 0)
        {
            TasteLog += "Total Taste Product Score: " + result / count + " \n";
            return result / count;
        }
        else
        {
            TasteLog += " Product flavor is empty, Total product score: " + 0 + " \n";
            return 0;
        }
    }

    /// <summary>
    /// Calculate taken flavours from ingredients after cooking (microwave, pot, sandwich, ect)
    /// </summary>
    /// <param name="toTakeCap"></param>
    /// <param name="toTakeDelta"></param>
    /// <param name="portionOfTasteToTake"></param>
    public void TakeFlavours(Dictionary<int, float> toTakeCap, Dictionary<int, float> toTakeDelta, Dictionary<int, float> portionOfTasteToTake,
        float ownQuantity, float totalMass)
    {
        // toTakeCap decides which flavours are considered. A key also needs an entry in
        // toTakeDelta, and the portion's own id and the mixture id are skipped.
        foreach (KeyValuePair<int, float> kvp in toTakeCap)
        {
            //if ownID or toTakeId is mixture
            if (kvp.Key == productID || kvp.Key == Constants.Me.fluidInfos.MixtureID || !toTakeDelta.ContainsKey(kvp.Key))
                continue;
            if (!takenFlavours.ContainsKey(kvp.Key))
                takenFlavours.Add(kvp.Key, 0f);
            if (portionOfTasteToTake.ContainsKey(kvp.Key))
            {
                // The delta is shared by mass: this portion gets ownQuantity over the total, and
                // when portionOfTasteToTake has the key, that amount is taken out of the total
                // first. Example: delta 4, own 50 and total 200 give 1; with 40 excluded they give
                // 4 * 50 / 160 = 1.25.
                takenFlavours[kvp.Key] += toTakeDelta[kvp.Key] * (ownQuantity / (totalMass - portionOfTasteToTake[kvp.Key]));
            }
            else
            {
                takenFlavours[kvp.Key] += toTakeDelta[kvp.Key] * (ownQuantity / totalMass);
            }
            // The running amount never exceeds the cap for that flavour. An entry that ends at
            // exactly 0 is dropped, so ContainsKey checks such as the toxic test do not see it.
            takenFlavours[kvp.Key] = Mathf.Min(takenFlavours[kvp.Key], toTakeCap[kvp.Key]);
            if (takenFlavours[kvp.Key] == 0)
            {
                takenFlavours.Remove(kvp.Key);
            }
        }
    }

    /// <summary>
    /// Scores quantity against two inclusive ranges, each stored as x minimum and y maximum; all
    /// four limits at zero means no cutting is needed. The small range is tested first, so a
    /// quantity in both ranges scores 1. Example: small 0-10 and big 10-30 give 1 for 10, 0.5 for
    /// 20 and 0 for 31.
    /// </summary>
    public float GetTechnicalScore(DishComponentQualityRequirements qr)
    {
        if (qr.smallTechnicalLimit.y == 0 && qr.smallTechnicalLimit.x == 0 &&
            qr.bigTechnicalLimit.y == 0 && qr.bigTechnicalLimit.x == 0)
        {
            // Each branch replaces TechnicalLog, using the localized product name from the key
            // product_ followed by the requirement's id.
            TechnicalLog = " " + Localization.Get("product_" + qr.productID) + ":  Score: 1 - DontNeedCutting \n";
            return 1f;
        }
        if (quantity >= qr.smallTechnicalLimit.x && quantity <= qr.smallTechnicalLimit.y)
        {
            TechnicalLog = " " + Localization.Get("product_" + qr.productID) + ":  Score: 1 - SmallTechnicalLimit \n";
            return 1f;
        }
        if (quantity >= qr.bigTechnicalLimit.x && quantity <= qr.bigTechnicalLimit.y)
        {
            TechnicalLog = " " + Localization.Get("product_" + qr.productID) + ":  Score: 0.5 - BigTechnicalLimit \n";
            return 0.5f;
        }
        TechnicalLog = " " + Localization.Get("product_" + qr.productID) + ": " + qr.productID + " Score: 0 - Out of technical range \n";
        return 0f;
    }

    #region Cloneable

    /// <summary>
    /// MemberwiseClone copies value fields and shares reference fields. flavour, thermalGoodness
    /// and takenFlavours are therefore replaced afterwards, so later changes to the copy do not
    /// reach this portion.
    /// </summary>
    public ProductPartStats Clone()
    {
        ProductPartStats newPPS = (ProductPartStats)MemberwiseClone();
        newPPS.flavour = flavour.Clone();
        newPPS.thermalGoodness = thermalGoodness.Clone();
        newPPS.takenFlavours = new Dictionary<int, float>();
        foreach (KeyValuePair<int, float> kvp in takenFlavours)
        {
            newPPS.takenFlavours.Add(kvp.Key, kvp.Value);
        }
        return newPPS;
    }

    /// <summary>
    /// Works like Clone but scales quantity and each taken flavour by proportion; for example,
    /// proportion 0.5 turns quantity 100 and a flavour amount of 4 into 50 and 2. flavour and
    /// thermalGoodness go through their parameterless Clone.
    /// </summary>
    public ProductPartStats Clone(float proportion)
    {
        ProductPartStats newPPS = (ProductPartStats)MemberwiseClone();
        newPPS.quantity *= proportion;
        newPPS.flavour = flavour.Clone();
        newPPS.thermalGoodness = thermalGoodness.Clone();
        newPPS.takenFlavours = new Dictionary<int, float>();
        foreach (KeyValuePair<int, float> kvp in takenFlavours)
        {
            newPPS.takenFlavours.Add(kvp.Key, kvp.Value * proportion);
        }
        return newPPS;
    }

    #endregion Cloneable
}
