/*
 * Scores how well the product parts and fluids attached to a dish component meet that component's
 * per-product quality requirements. Owners are attached through AssignProductOwner and
 * AssignFluidOwner. GetQualityScore then runs TasteAndThermalGoodness, TechnicalGoodness and
 * TemperatureGoodness; each one builds the requirement lookup on first use and rewrites its own
 * log string. GetQualityScore blends the four sub-scores by their weight fields into one number
 * and builds a ComponentDetailedScore that lists the worst mistakes. The sub-score methods can set
 * their category weight to zero when no requirement asks for that category, and that change
 * persists for every later call. GetThermalAverege and GetSpicyAverege map averages onto status
 * enums using thresholds from Constants.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using UnityEngine;

/// <summary>
/// Serializable lets Unity store the public lists and weights, while the fields marked
/// NonSerialized are left out of serialization.
/// </summary>
[Serializable]
public class DishComponent
{
    /// <summary>
    /// Recipe that owns this component; TemperatureGoodness reads its finalContainer for fluid
    /// temperatures, so it must be set before fluids are scored (Clone sets it).
    /// </summary>
    [NonSerialized] public Recipe recipe;
    public int ID;
    /// <summary>
    /// One entry per product ID is expected; when IDs repeat, the lookup built by
    /// InitQualityRequirementsDictionaryIfNeeded keeps only the first.
    /// </summary>
    public List<DishComponentQualityRequirements> qualityRequirements = new List<DishComponentQualityRequirements>();
    [NonSerialized]
    public List<ProductPart> currentOwners = new List<ProductPart>();
    [NonSerialized]
    public List<ProductPartStats> ownerFluids = new List<ProductPartStats>();
    [HideInInspector] public DishThermalStatus eThermalStatus;
    [HideInInspector] public DishSpiceStatus eSpiceStatus;

    public List<int> thermalGoodnessFuckups = new List<int>();
    public List<int> spiceFuckups = new List<int>();
    public List<int> combo = new List<int>();
    public bool spicy = false;
    /// <summary>
    /// The four category weights below are divisors in GetQualityScore's weighted average; a
    /// sub-score method may set its weight to 0, and nothing in this class sets it back.
    /// </summary>
    public float thermalScoreWeight = 1.0f;
    public float tasteScoreWeight = 1.0f;
    public float technicalScoreWeight = 1.0f;
    public float temperatureScoreWeight = 1.0f;
    public float componentQualityWeight = 1.0f;
    /// <summary>
    /// Averaging factor: a value is added to another and then multiplied by 0.5, giving the mean of
    /// two merged mistake scores or of the technical and thermal scores.
    /// </summary>
    private float SumRatio = 0.5f;
    public List<DishComponentAction> actions = new List<DishComponentAction>();

    /// <summary>
    /// Written by GetQualityScore and read back through the FinalXxxScore properties.
    /// </summary>
    private float finalThermalScore;
    private float finalTasteScore;
    private float finalTechnicalScore;
    private float finalTemperatureScore;

    /// <summary>
    /// Lookup built lazily from qualityRequirements; once built it is never refreshed, so later
    /// edits to the list are not seen.
    /// </summary>
    private Dictionary<int, DishComponentQualityRequirements> qualityRequirementsDict;

    /// <summary>
    /// Target quantities per product; TechnicalGoodness reads it whenever a technical part with
    /// nonzero quantity is present, so it must be assigned by then.
    /// </summary>
    public List<QuantityScoreInfo> quantityScoreInfos;

    /// <summary>
    /// Quantity ratios below this 0.9 threshold scale down the technical score.
    /// </summary>
    private float acceptableAmoutRatio = 0.9f;

    /// <summary>
    /// True exactly when InUse is true, meaning at least one product part is attached.
    /// </summary>
    public bool Completed
    {
        get
        {
            bool valid = true;
            valid = valid && InUse;
            return valid;
        }
    }

    /// <summary>
    /// Rich-text logs rebuilt on each scoring pass; they use Unity color tags for display.
    /// </summary>
    [HideInInspector] public string TasteLog;
    [HideInInspector] public string ThermalLog;
    [HideInInspector] public string TechnicalLog;
    [HideInInspector] public string TemperatureLog;

    public float FinalThermalScore
    {
        get
        {
            return finalThermalScore;
        }
    }
    public float FinalTasteScore
    {
        get
        {
            return finalTasteScore;
        }
    }
    public float FinalTechnicalScore
    {
        get
        {
            return finalTechnicalScore;
        }
    }
    public float FinalTemperatureScore
    {
        get
        {
            return finalTemperatureScore;
        }
    }

    public DishComponent() { }
    /// <summary>
    /// Lists a completion mistake with MissingProductValue -0.01 for each required product that has
    /// neither a part nor a fluid attached. It reads qualityRequirementsDict without building it,
    /// so it relies on a goodness method having run first, as GetQualityScore arranges.
    /// </summary>
    private List<ComponentDetailedScore.WorstTechnic> GetListOfMissingProducts()
    {
        var result = new List<ComponentDetailedScore.WorstTechnic>();
        foreach (var req in qualityRequirementsDict)
        {
            if (currentOwners.Any(x => x.ID == req.Value.productID) || ownerFluids.Any(x => x.productID == req.Value.productID))
            {
                continue;
            }
            result.Add(

            new ComponentDetailedScore.WorstTechnic
            {
                BadTech = new ComponentDetailedScore.BadTechnickDetails
                {
                    MissingProductValue = -0.01f,
                },
                Id = req.Value.productID,
                Score = 0,
                TechnicWeight = 1
            });
        }
        return result;
    }
    /// <summary>
    /// Computes the component's overall score and returns it, also building componentScore for
    /// display. Setting modifyScores to true applies the fame-based curve before the scores are
    /// blended.
    /// </summary>
    public float GetQualityScore(out ComponentDetailedScore componentScore, bool modifyScores = false)
    {
        // Removes the first null part it finds and stops, so each call removes at most one null
        // from each list; the sub-score methods also skip null entries.
        for (int i = 0; i < currentOwners.Count; i++)
        {
            var owner = currentOwners[i];
            if (owner == null)
            {
                currentOwners.RemoveAt(i);
                --i;
                break;
            }
        }
        for (int i = 0; i < ownerFluids.Count; i++)
        {
            if (ownerFluids[i] == null)
            {
                ownerFluids.RemoveAt(i);
                --i;
                break;
            }
        }

        var worstTasteList = new List<ComponentDetailedScore.WorstTaste>();
        var worstThermalList = new List<ComponentDetailedScore.WorstTechnic>();
        var worstTechnicalList = new List<ComponentDetailedScore.WorstTechnic>();
        var worstTemperatureList = new List<ComponentDetailedScore.WorstTemperature>();

        // These calls must come before GetListOfMissingProducts, because they build the
        // requirement lookup. They may also zero weight fields that the average below reads.
        finalTasteScore = TasteAndThermalGoodness(out finalThermalScore, out worstTasteList, out worstThermalList);
        bool shouldCapToThermal;
        finalTechnicalScore = TechnicalGoodness(out worstTechnicalList, out shouldCapToThermal);
        finalTemperatureScore = TemperatureGoodness(out worstTemperatureList);
        if (modifyScores)
        {
            // The threshold is 0.5 + fame*0.1, or 0.9 at fame 5. A score under it is multiplied by
            // itself plus 0.12. Example: at fame 2 the threshold is 0.7, so 0.6 becomes 0.6*0.72 =
            // 0.432. The 0.88 branch only matters when the threshold exceeds 0.88 (fame 4 or 5),
            // and it leaves scores in [0.88, 0.9) unchanged.
            if (finalTasteScore < 0.5f + (PlayerStats.Me.fameLevel == 5 ? 0.4f : PlayerStats.Me.fameLevel * 0.1f))
            {
                finalTasteScore = finalTasteScore * (finalTasteScore >= 0.88f ? 1.0f : finalTasteScore + 0.12f);
            }
            if (finalThermalScore < 0.5f + (PlayerStats.Me.fameLevel == 5 ? 0.4f : PlayerStats.Me.fameLevel * 0.1f))
            {
                finalThermalScore = finalThermalScore * (finalThermalScore >= 0.88f ? 1.0f : finalThermalScore + 0.12f);
            }
            if (finalTechnicalScore < 0.5f + (PlayerStats.Me.fameLevel == 5 ? 0.4f : PlayerStats.Me.fameLevel * 0.1f))
            {
                finalTechnicalScore = finalTechnicalScore * (finalTechnicalScore >= 0.88f ? 1.0f : finalTechnicalScore + 0.12f);
            }
            if (finalTemperatureScore < 0.5f + (PlayerStats.Me.fameLevel == 5 ? 0.4f : PlayerStats.Me.fameLevel * 0.1f))
            {
                finalTemperatureScore = finalTemperatureScore * (finalTemperatureScore >= 0.88f ? 1.0f : finalTemperatureScore + 0.12f);
            }
        }
        // When every weight is zero, the score stays at 1 rather than dividing by zero.
        float finalScore = 1;
        if ((thermalScoreWeight + tasteScoreWeight + technicalScoreWeight + temperatureScoreWeight) != 0)
            finalScore = (finalTasteScore * tasteScoreWeight + finalThermalScore * thermalScoreWeight + finalTechnicalScore * technicalScoreWeight + finalTemperatureScore * temperatureScoreWeight) / (thermalScoreWeight + tasteScoreWeight + technicalScoreWeight + temperatureScoreWeight);

        // TechnicalGoodness requests this cap when too little product was used. The score is
        // clamped to the lower of the technical and thermal scores, and a category whose weight is
        // 0 counts as 1. Example: technical 0.4, thermal 0.7 and blended 0.65 gives 0.4.
        if (shouldCapToThermal)
        {
            float techWeight = technicalScoreWeight > 0f ? finalTechnicalScore : 1f;
            float tmpWeight = thermalScoreWeight > 0f ? finalThermalScore : 1f;
            finalScore = Mathf.Clamp(finalScore, 0f, techWeight < tmpWeight ? techWeight : tmpWeight);
        }

        var worstQualityList = new List<ComponentDetailedScore.WorstTechnic>();
        var worstCompletionList = GetListOfMissingProducts();
        // Thermal mistakes are copied with new BadTech objects, so the merges below do not change
        // the entries returned by TasteAndThermalGoodness.
        foreach (var k in worstThermalList)
        {
            worstQualityList.Add(new ComponentDetailedScore.WorstTechnic
            {
                Id = k.Id,
                TechnicWeight = k.TechnicWeight,
                Score = k.Score,
                BadTech = new ComponentDetailedScore.BadTechnickDetails
                {
                    BadKitchenApplianceValue = k.BadTech.BadKitchenApplianceValue,
                    BadlyChoopedPortionsValue = k.BadTech.BadlyChoopedPortionsValue,
                    UsedBadAmoutOfProductValue = k.BadTech.UsedBadAmoutOfProductValue
                }
            });
        }
        // Technical mistakes for a product that already has a thermal entry are averaged into that
        // entry. Example: scores 0.6 and 0.8 give (0.6+0.8)*0.5 = 0.7. Their bad-tech values are
        // added after Clamp01.
        foreach (var k in worstTechnicalList)
        {
            var tmp = worstQualityList.Find(x => x.Id == k.Id);
            if (tmp != null)
            {
                tmp.TechnicWeight += k.TechnicWeight;
                tmp.TechnicWeight *= SumRatio;
                tmp.Score += k.Score;
                tmp.Score *= SumRatio;
                tmp.BadTech.BadKitchenApplianceValue += Mathf.Clamp01(k.BadTech.BadKitchenApplianceValue);
                tmp.BadTech.BadlyChoopedPortionsValue += Mathf.Clamp01(k.BadTech.BadlyChoopedPortionsValue);
                tmp.BadTech.UsedBadAmoutOfProductValue += Mathf.Clamp01(k.BadTech.UsedBadAmoutOfProductValue);
            }
            else
            {
                worstQualityList.Add(new ComponentDetailedScore.WorstTechnic
                {
                    Id = k.Id,
                    TechnicWeight = k.TechnicWeight,
                    Score = k.Score,
                    BadTech = new ComponentDetailedScore.BadTechnickDetails
                    {
                        BadKitchenApplianceValue = k.BadTech.BadKitchenApplianceValue,
                        BadlyChoopedPortionsValue = k.BadTech.BadlyChoopedPortionsValue,
                        UsedBadAmoutOfProductValue = k.BadTech.UsedBadAmoutOfProductValue,
                    }
                });
            }
        }
        // Missing-product entries are merged the same way, with MissingProductValue added to the
        // entry.
        foreach (var k in worstCompletionList)
        {
            var tmp = worstQualityList.Find(x => x.Id == k.Id);
            if (tmp != null)
            {
                tmp.TechnicWeight += k.TechnicWeight;
                tmp.TechnicWeight *= SumRatio;
                tmp.Score += k.Score;
                tmp.Score *= SumRatio;
                tmp.BadTech.MissingProductValue += k.BadTech.MissingProductValue;

            }
            else
            {
                worstQualityList.Add(
                new ComponentDetailedScore.WorstTechnic
                {
                    Id = k.Id,
                    TechnicWeight = k.TechnicWeight,
                    Score = k.Score,
                    BadTech = new ComponentDetailedScore.BadTechnickDetails
                    {
                        MissingProductValue = k.BadTech.MissingProductValue,
                    }
                });
            }
        }

        // The taste score is shown only when there is at least one taste entry whose first Id is
        // not -1; otherwise 100 is reported.
        bool tasteIsGood = worstTasteList.Count > 0 && !(worstTasteList.First()).Id.Equals(-1);
        // Each flag checks whether any merged mistake has that field below 1; the second test adds
        // nothing once the value is below 1.
        bool isBadKitchenAppliance = worstQualityList.Find(x => (x.BadTech.BadKitchenApplianceValue < 1) && (x.BadTech.BadKitchenApplianceValue != 1)) != null;
        bool isBadlyChoopedPortions = worstQualityList.Find(x => (x.BadTech.BadlyChoopedPortionsValue < 1) && (x.BadTech.BadlyChoopedPortionsValue != 1)) != null;
        bool isBadUsedBadAmoutOfProduct = worstQualityList.Find(x => (x.BadTech.UsedBadAmoutOfProductValue < 1) && (x.BadTech.UsedBadAmoutOfProductValue != 1)) != null;
        bool isBadUnwantedProduct = worstQualityList.Find(x => (x.BadTech.UnwantedProductValue < 1) && (x.BadTech.UnwantedProductValue != 1)) != null;
        bool isBadMissingProduct = worstQualityList.Find(x => (x.BadTech.MissingProductValue < 1) && (x.BadTech.MissingProductValue != 1)) != null;
        bool isTemperatureGood = worstTemperatureList.Count > 0 && !(worstTemperatureList.First()).Id.Equals(-1);
        // The entry types themselves are passed as equality comparers to remove duplicate
        // mistakes.
        worstTasteList = worstTasteList.Distinct(new ComponentDetailedScore.WorstTaste()).ToList();
        worstQualityList = worstQualityList.Distinct(new ComponentDetailedScore.WorstTechnic()).ToList();
        worstTemperatureList = worstTemperatureList.Distinct(new ComponentDetailedScore.WorstTemperature()).ToList();

        if (tasteIsGood)
        {
            // Sorts by ascending score so the lowest-scoring entries come first when the top three
            // are taken.
            worstTasteList.Sort((WT1, WT2) =>
            {
                if (WT1.Score < WT2.Score)
                {
                    return -1;
                }
                return 1;
            });
        }
        if (isBadKitchenAppliance || isBadlyChoopedPortions || isBadUsedBadAmoutOfProduct || isBadUnwantedProduct || isBadMissingProduct)
        {
            worstQualityList.Sort((WT1, WT2) =>
            {
                if (WT1.Score < WT2.Score)
                {
                    return -1;
                }
                return 1;
            });
        }
        if (isTemperatureGood)
        {
            worstTemperatureList.Sort((WT1, WT2) =>
            {
                if (WT1.Score < WT2.Score)
                {
                    return -1;
                }
                return 1;
            });
        }
        // TechnicalScore blends technical and thermal: (0.8+0.6)*0.5*100 = 70 when both weights
        // are positive. If either weight is 0, the sum is not halved.
        componentScore = new ComponentDetailedScore()
        {
            ComponentID = ID,
            ComponentName = Localization.Get("product_" + ID),
            TasteScore = tasteIsGood ? (int)((finalTasteScore * 100)) : 100,
            TasteWeight = tasteScoreWeight,
            Worst3Tastes = GUIMistakes.ListToNElementTab(worstTasteList, 3),
            TechnicalScore = isBadKitchenAppliance || isBadlyChoopedPortions || isBadMissingProduct || isBadUnwantedProduct || isBadUsedBadAmoutOfProduct ? (int)((finalTechnicalScore + finalThermalScore) * (technicalScoreWeight > 0f && thermalScoreWeight > 0f ? SumRatio : 1f) * 100) : 100,
            TechnicalWeight = technicalScoreWeight,
            Worst3Technics = GUIMistakes.ListToNElementTab(worstQualityList, 3),
            TemperatureScore = isTemperatureGood ? (int)((finalTemperatureScore * 100)) : 100,
            TemperatureWeight = temperatureScoreWeight,
            Worst3Temperatures = GUIMistakes.ListToNElementTab(worstTemperatureList, 3)
        };

        return finalScore;
    }


    /// <summary>
    /// Only product parts count toward use; attached fluids alone leave this false.
    /// </summary>
    public bool InUse { get { return currentOwners.Count > 0; } }

    /// <summary>
    /// Thermal-only score: the mean of each required part's thermal score, weighted by Quantity
    /// times thermalWeight. Fluids are ignored, and the result is 0 when nothing qualifies.
    /// </summary>
    public float ThermalGoodness()
    {
        InitQualityRequirementsDictionaryIfNeeded();
        float totalScore = 0;
        float sumWeight = 0;
        foreach (var it in currentOwners)
        {
            DishComponentQualityRequirements req = null;
            if (it != null && qualityRequirementsDict.TryGetValue(it.ID, out req))
            {
                if (req.thermal)
                {
                    float score = it.stats.thermalGoodness.GetScoreValue(req.cookingType);
                    var weight = it.Quantity * req.thermalWeight;
                    sumWeight += weight;
                    totalScore += score * weight;
                }
            }
        }
        if (sumWeight > 0)
            return totalScore / sumWeight;
        return 0;
    }


    /// <summary>
    /// Returns the weighted taste score and outputs the weighted thermal score, both over parts and
    /// then fluids, each weighted by quantity times the category weight. It also collects taste
    /// mistakes in WT and thermal mistakes in TP.
    /// </summary>
    public float TasteAndThermalGoodness(out float thermal, out List<ComponentDetailedScore.WorstTaste> WT, out List<ComponentDetailedScore.WorstTechnic> TP)
    {
        InitQualityRequirementsDictionaryIfNeeded();
        WT = new List<ComponentDetailedScore.WorstTaste>();
        TP = new List<ComponentDetailedScore.WorstTechnic>();
        float totalScore = 0;
        float totalThermal = 0;
        float sumWeight = 0;
        float sumThermalWeight = 0;
        // These checks look at the requirement list itself, so a category that is required but has
        // no matching owner keeps its weight and scores 0.
        bool containThermal = qualityRequirements.Any(d => d.thermal == true);
        bool containTaste = qualityRequirements.Any(d => d.taste == true);
        TasteLog = string.Empty;
        ThermalLog = string.Empty;
        foreach (var it in currentOwners)
        {
            DishComponentQualityRequirements req = null;
            if (it != null && qualityRequirementsDict.TryGetValue(it.ID, out req))
            {
                float thermalValue = 0f;
                if (req.thermal)
                {
                    ThermalLog += "\n<color=teal>" + Localization.Get("product_" + it.ID) + "</color>\n\n";
                    thermalValue = it.stats.thermalGoodness.GetScoreValue(req.cookingType);
                    // Any thermal result below perfect 1 is recorded as a kitchen-appliance
                    // mistake.
                    if (thermalValue != 1f)
                    {
                        var bad = new ComponentDetailedScore.WorstTechnic
                        {
                            Id = it.ID,
                            BadTech = new ComponentDetailedScore.BadTechnickDetails
                            {
                                BadKitchenApplianceValue = thermalValue,
                            },
                            Score = thermalValue,
                            TechnicWeight = req.technicalWeight
                        };
                        TP.Add(bad);
                    }
                    ThermalLog += it.stats.thermalGoodness.ScoreValueLog;
                    var weight = it.Quantity * req.thermalWeight;
                    sumThermalWeight += weight;
                    totalThermal += thermalValue * weight;
                }
                else
                {
                    // Without a thermal requirement, thermalValue is 1, so the clamp below cannot
                    // lower taste.
                    thermalValue = 1f;
                }
                if (req.taste)
                {
                    var worstTastesList = new List<ComponentDetailedScore.WorstTaste>();
                    TasteLog += "\n<color=green>" + Localization.Get("product_" + it.ID) + "</color>\n\n";
                    // With a thermal requirement, taste cannot exceed the thermal score. Example:
                    // taste 0.9 with thermal 0.5 counts as 0.5, and thermal 0 forces taste to 0.
                    float score = req.thermal ? Mathf.Clamp(it.stats.TasteGoodness(req, out worstTastesList), 0f, thermalValue) : it.stats.TasteGoodness(req, out worstTastesList);

                    if (thermalValue == 0 && req.thermal)
                        TasteLog += "\n<color=red>Product didn't have proper thermal handling score will be 0</color>\n\n";
                    TasteLog += it.stats.TasteLog;
                    var weight = it.Quantity * req.tasteWeight;
                    sumWeight += weight;
                    totalScore += score * weight;

                    foreach (var t in worstTastesList)
                    {
                        WT.Add(t);
                    }
                }
            }
        }
        // Fluids go through the same steps but use quantity in lower case and the fluid-specific
        // GetScoreValue overload.
        foreach (var tmp in ownerFluids)
        {
            DishComponentQualityRequirements req = null;
            if (tmp != null && qualityRequirementsDict.TryGetValue(tmp.productID, out req))
            {
                float thermalValue = 0;
                if (req.thermal)
                {
                    ThermalLog += "\n<color=teal>" + Localization.Get("product_" + tmp.productID) + "</color>\n\n";
                    thermalValue = tmp.thermalGoodness.GetScoreValue(req.cookingType, true);
                    if (thermalValue != 1)
                    {
                        var bad = new ComponentDetailedScore.WorstTechnic
                        {
                            Id = tmp.productID,
                            BadTech = new ComponentDetailedScore.BadTechnickDetails
                            {
                                BadKitchenApplianceValue = thermalValue,
                            },
                            Score = thermalValue,
                            TechnicWeight = req.technicalWeight
                        };
                        TP.Add(bad);
                    }
                    ThermalLog += tmp.thermalGoodness.ScoreValueLog;
                    var weight = tmp.quantity * req.thermalWeight;
                    sumThermalWeight += weight;
                    totalThermal += thermalValue * weight;
                }
                else
                {
                    thermalValue = 1f;
                }
                if (req.taste)
                {
                    var worstTastesList = new List<ComponentDetailedScore.WorstTaste>();
                    TasteLog += "\n<color=green>" + Localization.Get("product_" + tmp.productID) + "</color>\n\n";
                    float score = req.thermal ? Mathf.Clamp(tmp.TasteGoodness(req, out worstTastesList), 0f, thermalValue) : tmp.TasteGoodness(req, out worstTastesList);
                    if (thermalValue == 0 && req.thermal)
                        TasteLog += "\n<color=red>Product didn't have proper thermal handling score will be 0</color>\n\n";
                    TasteLog += tmp.TasteLog;
                    var weight = tmp.quantity * req.tasteWeight;
                    sumWeight += weight;
                    totalScore += score * weight;

                    foreach (var t in worstTastesList)
                    {
                        WT.Add(t);
                    }
                }

            }

        }
        // With no thermal weight, thermal is 0; if no requirement asks for thermal at all,
        // thermalScoreWeight is also set to 0 so GetQualityScore ignores the category.
        if (sumThermalWeight > 0)
            thermal = totalThermal / sumThermalWeight;
        else
        {
            if (!containThermal)
                thermalScoreWeight = 0;
            thermal = 0;
        }
        if (sumWeight > 0)
        {
            return totalScore / sumWeight;
        }
        // Same rule for taste: the weight is zeroed only when no requirement has taste set.
        if (!containTaste)
            tasteScoreWeight = 0;
        return 0;
    }


    /// <summary>
    /// Returns the plain mean of per-part technical scores over the number of matching parts and
    /// fluids. A quantity check can scale that mean down or request the thermal cap. The per-part
    /// weights are only written to TechnicalLog.
    /// </summary>
    public float TechnicalGoodness(out List<ComponentDetailedScore.WorstTechnic> TP, out bool shouldCapToThermal)
    {
        var result = 0f;
        TP = new List<ComponentDetailedScore.WorstTechnic>();
        var worstComponents = new List<ComponentDetailedScore.WorstTechnic>();
        InitQualityRequirementsDictionaryIfNeeded();
        TechnicalLog = "\n";
        float totalScore = 0;
        float sumWeight = 0;

        List<int> idWithTechnical = new List<int>();

        if (currentOwners == null)
            Debug.Log("Current Owners is null");

        float tmpScoreSum = 0f;
        // Keeps the ID of the last matching product, which labels the quantity mistake below.
        int id = -1;
        float numOfParts = 0f;

        bool containTechnical = qualityRequirements.Any(d => d.technical == true);
        foreach (var it in currentOwners)
        {
            DishComponentQualityRequirements QualityRequirements = null;
            if (it != null && qualityRequirementsDict.TryGetValue(it.ID, out QualityRequirements) && QualityRequirements.technical)
            {
                idWithTechnical.Add(it.ID);
                id = it.ID;
                // Quantity for parts is read from stats.quantity, while weights use Quantity.
                tmpScoreSum += it.stats.quantity;
                var score = it.stats.GetTechnicalScore(QualityRequirements);
                TechnicalLog += it.stats.TechnicalLog;
                var weight = it.Quantity * QualityRequirements.technicalWeight;
                TechnicalLog += " Weight: " + weight + "\n";
                sumWeight += weight;
                totalScore += score;
                if (score != 1)
                {
                    var bad = new ComponentDetailedScore.WorstTechnic
                    {
                        Id = it.ID,
                        BadTech = new ComponentDetailedScore.BadTechnickDetails
                        {
                            BadlyChoopedPortionsValue = score,
                        },
                        Score = score,
                        TechnicWeight = QualityRequirements.technicalWeight
                    };
                    worstComponents.Add(bad);
                }
                ++numOfParts;
            }
        }
        foreach (var tmp in ownerFluids)
        {
            DishComponentQualityRequirements QualityRequirements = null;
            if (tmp != null && qualityRequirementsDict.TryGetValue(tmp.productID, out QualityRequirements) && QualityRequirements.technical)
            {
                idWithTechnical.Add(tmp.productID);
                id = tmp.productID;
                tmpScoreSum += tmp.quantity;
                var score = tmp.GetTechnicalScore(QualityRequirements);
                TechnicalLog += tmp.TechnicalLog;
                var weight = tmp.quantity * QualityRequirements.technicalWeight;
                TechnicalLog += " Weight: " + weight + "\n";
                sumWeight += weight;
                totalScore += score;
                if (score != 1)
                {
                    var bad = new ComponentDetailedScore.WorstTechnic
                    {
                        Id = tmp.productID,
                        BadTech = new ComponentDetailedScore.BadTechnickDetails
                        {
                            BadlyChoopedPortionsValue = score,
                        },
                        Score = score,
                        TechnicWeight = QualityRequirements.technicalWeight
                    };
                    worstComponents.Add(bad);
                }
                ++numOfParts;
            }
        }

        shouldCapToThermal = false;

        if (tmpScoreSum != 0)
        {
            // Each QuantityScoreInfo is counted once if its productId appears among the technical
            // IDs, even if that ID was added more than once.
            float anticipatedSum = quantityScoreInfos.Where(p => idWithTechnical.Contains(p.productId)).Sum(d => d.targetQuantity);
            float res = anticipatedSum - tmpScoreSum;

            if (res != 0f)
            {
                float ratio;
                // Too much product gives target/found and too little gives found/target, so ratio
                // is at most 1 whenever anticipatedSum is positive. Example: target 10 with 8
                // found gives 0.8, and with 12 found gives about 0.833; both are under 0.9, so
                // totalScore is scaled. If no info matches, anticipatedSum is 0 and the ratio, and
                // so the score, becomes 0.
                if (res < 0f)
                {
                    ratio = Mathf.Abs(anticipatedSum / tmpScoreSum);
                }
                else
                {
                    ratio = Mathf.Abs(tmpScoreSum / anticipatedSum);
                    // Only a shortage can trigger the thermal cap in GetQualityScore.
                    if (ratio < Constants.Me.SatisfyingProductsQuantityRatio)
                        shouldCapToThermal = true;
                }

                if (ratio < acceptableAmoutRatio)
                {
                    TechnicalLog += "\nInappropriate quantity of components:. Desired: " + anticipatedSum + " found: " + tmpScoreSum;
                    TechnicalLog += "\nUsing score ratio: " + ratio;
                    // The scaling is applied to the summed scores before they are divided by
                    // numOfParts, so it scales the mean by the same ratio.
                    totalScore = totalScore * ratio;
                    var bad = new ComponentDetailedScore.WorstTechnic
                    {
                        Id = id,
                        BadTech = new ComponentDetailedScore.BadTechnickDetails
                        {
                            UsedBadAmoutOfProductValue = ratio,
                        },
                        Score = ratio,
                        TechnicWeight = 1
                    };
                    worstComponents.Add(bad);
                }
            }
        }

        if (numOfParts > 0)
        {
            TechnicalLog += "\n\nScore Sum: " + totalScore;
            TechnicalLog += "\nNo of eligable parts: " + numOfParts;
            result = totalScore / numOfParts;
            TechnicalLog += "\nFinal score = " + result + "\n";
        }
        else
        {
            TechnicalLog += "Score = " + 0 + "\n";
            result = 0;
        }
        // The technical weight is dropped only when no requirement marks technical.
        if (!containTechnical)
            technicalScoreWeight = 0;

        foreach (var tmp in worstComponents)
        {
            TP.Add(tmp);
        }
        return result;
    }

    /// <summary>
    /// Gathers every product ID the requirements mention: the product itself, its taste-requirement
    /// products and its possible wanted tastes. Duplicates are kept.
    /// </summary>
    internal List<int> GetReferedProducts()
    {
        var ret = new List<int>();

        foreach (var it in qualityRequirements)
        {
            ret.Add(it.productID);
            ret.AddRange(it.tasteRequirements.Select(p => p.productID));
            ret.AddRange(it.possibleWantedTastes);
        }

        return ret;
    }

    /// <summary>
    /// Returns the temperature score, weighted by quantity times temperatureWeight, and outputs
    /// entries for parts or fluids that fall short.
    /// </summary>
    public float TemperatureGoodness(out List<ComponentDetailedScore.WorstTemperature> TP)
    {
        TP = new List<ComponentDetailedScore.WorstTemperature>();
        InitQualityRequirementsDictionaryIfNeeded();
        TemperatureLog = string.Empty;
        float totalScore = 0;
        float sumWeight = 0;

        var containTemperature = qualityRequirements.Any(d => d.temperature == true);

        foreach (var part in currentOwners)
        {
            DishComponentQualityRequirements QualityRequirements = null;
            if (part != null && qualityRequirementsDict.TryGetValue(part.ID, out QualityRequirements) && QualityRequirements.temperature)
            {
                var score = 0f;
                // Minimum mode: at or below goodTemperature the score falls off linearly, so
                // goodTemperature 60 with 45 degrees gives 0.75. Maximum mode: above
                // goodTemperature the score falls linearly to 0 at 100, so goodTemperature 20 with
                // 60 degrees gives 1-40/80 = 0.5; above 100 it goes negative.
                if (QualityRequirements.checkGoodOrGreater)
                {
                    score = part.Temperature > QualityRequirements.goodTemperature ? 1f : part.Temperature / QualityRequirements.goodTemperature;
                }
                else
                {
                    score = part.Temperature <= QualityRequirements.goodTemperature ? 1f : 1 - ((part.Temperature - QualityRequirements.goodTemperature) / (100f - QualityRequirements.goodTemperature));
                }
                // The reason comes only from which side of goodTemperature the value lies, so in
                // minimum mode a shortfall is always reported as TooCold.
                if (score < 1f)
                    TP.Add(new ComponentDetailedScore.WorstTemperature
                    {
                        Id = part.ID,
                        Reason = part.Temperature > QualityRequirements.goodTemperature ? ComponentDetailedScore.TemperatureFaultReason.TooHot : ComponentDetailedScore.TemperatureFaultReason.TooCold,
                        Score = score,
                        TemperatureWeight = QualityRequirements.temperatureWeight
                    });

                var weight = part.Quantity * QualityRequirements.temperatureWeight;
                TemperatureLog += Localization.Get("product_" + part.ID) + " Score: " + score + " Weight " + weight + " \n\n";
                sumWeight += weight;
                totalScore += score * weight;

            }
        }
        // Every fluid is scored against the single FluidsTemperature of the recipe's final
        // container, not its own temperature.
        foreach (var tmp in ownerFluids)
        {
            DishComponentQualityRequirements QualityRequirements = null;
            if (tmp != null && qualityRequirementsDict.TryGetValue(tmp.productID, out QualityRequirements) && QualityRequirements.temperature)
            {
                var score = 0f;
                if (QualityRequirements.checkGoodOrGreater)
                {
                    score = recipe.finalContainer.FluidsTemperature > QualityRequirements.goodTemperature ? 1f : recipe.finalContainer.FluidsTemperature / QualityRequirements.goodTemperature;
                }
                else
                {
                    score = recipe.finalContainer.FluidsTemperature <= QualityRequirements.goodTemperature ? 1f : 1 - ((recipe.finalContainer.FluidsTemperature - QualityRequirements.goodTemperature) / (100f - QualityRequirements.goodTemperature));
                }
                if (score < 1f)
                    TP.Add(new ComponentDetailedScore.WorstTemperature
                    {
                        Id = tmp.productID,
                        Reason = recipe.finalContainer.FluidsTemperature > QualityRequirements.goodTemperature ? ComponentDetailedScore.TemperatureFaultReason.TooHot : ComponentDetailedScore.TemperatureFaultReason.TooCold,
                        Score = score,
                        TemperatureWeight = QualityRequirements.temperatureWeight
                    });
                var weight = tmp.quantity * QualityRequirements.temperatureWeight;
                TemperatureLog += Localization.Get("product_" + tmp.productID) + " Score: " + score + " Weight " + weight + " \n\n";
                sumWeight += weight;
                totalScore += score * weight;

            }

        }

        TemperatureLog += " SumWeight: " + sumWeight;

        if (sumWeight > 0)
        {
            return totalScore / sumWeight;
        }

        // The temperature weight is zeroed only when no requirement asks for temperature.
        if (!containTemperature)
            temperatureScoreWeight = 0;
        return 0;
    }

    /// <summary>
    /// Builds the lookup once, keyed by productID; if IDs repeat, the first requirement is kept.
    /// </summary>
    private void InitQualityRequirementsDictionaryIfNeeded()
    {
        if (qualityRequirementsDict == null)
        {
            qualityRequirementsDict = new Dictionary<int, DishComponentQualityRequirements>();
            foreach (var it in qualityRequirements)
            {
                if (!qualityRequirementsDict.ContainsKey(it.productID))
                    qualityRequirementsDict.Add(it.productID, it);
            }
        }
    }

    public void AssignFluidOwner(ProductPartStats pps)
    {
        ownerFluids.Add(pps);
    }
    public void AssignProductOwner(ProductPart pp)
    {
        currentOwners.Add(pp);
    }
    /// <summary>
    /// Sets the owner's back-reference first, then notifies the owner through OnAssign.
    /// </summary>
    public void AssignOwner(IDishOwner owner)
    {
        owner.DishComponent = this;
        owner.OnAssign(this);
    }
    /// <summary>
    /// Only product parts have their back-reference cleared; fluids are simply dropped from the
    /// list.
    /// </summary>
    public void ClearOwners()
    {
        foreach (var owner in currentOwners)
        {
            owner.DishComponent = null;
        }
        currentOwners.Clear();
        ownerFluids.Clear();
    }
    /// <summary>
    /// MemberwiseClone is shallow, so the clone shares qualityRequirements, both owner lists and
    /// the lookup with the original. Only actions is cloned item by item, and recipe is repointed
    /// to the new owner.
    /// </summary>
    public DishComponent Clone(Recipe owner)
    {
        var tmp = (DishComponent)this.MemberwiseClone();
        tmp.actions = new List<DishComponentAction>();
        foreach (var action in this.actions)
        {
            var newAction = action.Clone();
            tmp.actions.Add(newAction);
        }
        tmp.recipe = owner;
        return tmp;
    }
    /// <summary>
    /// Returns true only for Cutting, and only when at least one action exists; the actions' own
    /// types are not checked.
    /// </summary>
    public bool HasActionOfType(DishComponentActionType type)
    {
        if (actions.Count > 0)
        {
            if (type == DishComponentActionType.Cutting)
            {
                return true;
            }
        }
        return false;
    }
    /// <summary>
    /// Averages AverageThermalGoodness over product parts only (0 when there are none), stores the
    /// band it falls in and returns it. Values in a gap between the configured ranges end up as
    /// normal.
    /// </summary>
    public DishThermalStatus GetThermalAverege()
    {
        var ret = 0f;
        if (currentOwners.Count > 0)
        {
            foreach (var owner in currentOwners)
            {
                ret += owner.stats.thermalGoodness.AverageThermalGoodness;
            }
            ret /= currentOwners.Count;
        }
        else
        {
            ret = 0;
        }

        if (ret <= Constants.Me.recipeInfos.semiRaw.x)
        {
            eThermalStatus = DishThermalStatus.raw;
        }
        else if (ret > Constants.Me.recipeInfos.semiRaw.x && ret <= Constants.Me.recipeInfos.semiRaw.y)
        {
            eThermalStatus = DishThermalStatus.semiRaw;
        }
        else if (ret > Constants.Me.recipeInfos.perfect.x && ret <= Constants.Me.recipeInfos.perfect.y)
        {
            eThermalStatus = DishThermalStatus.perfectthermal;
        }
        else if (ret > Constants.Me.recipeInfos.tooMuch.x && ret <= Constants.Me.recipeInfos.tooMuch.y)
        {
            eThermalStatus = DishThermalStatus.toomuch;
        }
        else if (ret > Constants.Me.recipeInfos.tooMuch.y)
        {
            eThermalStatus = DishThermalStatus.overmuch;
        }
        else
        {
            eThermalStatus = DishThermalStatus.normal;
        }

        return eThermalStatus;
    }
    /// <summary>
    /// Reuses the taste score from TasteAndThermalGoodness, so calling this also rewrites TasteLog
    /// and ThermalLog and may zero the weight fields. The score is then mapped onto spice bands the
    /// same way GetThermalAverege maps thermal values.
    /// </summary>
    public DishSpiceStatus GetSpicyAverege()
    {
        var ignore = 0f;
        var WT = new List<ComponentDetailedScore.WorstTaste>();
        var TP = new List<ComponentDetailedScore.WorstTechnic>();
        var ret = TasteAndThermalGoodness(out ignore, out WT, out TP);
        if (ret <= Constants.Me.recipeInfos.semiBland.x)
        {
            eSpiceStatus = DishSpiceStatus.bland;
        }
        else if (ret > Constants.Me.recipeInfos.semiBland.x && ret <= Constants.Me.recipeInfos.semiBland.y)
        {
            eSpiceStatus = DishSpiceStatus.semiBland;
        }
        else if (ret > Constants.Me.recipeInfos.perfectSpice.x && ret <= Constants.Me.recipeInfos.perfectSpice.y)
        {
            eSpiceStatus = DishSpiceStatus.perfectspicy;
        }
        else if (ret > Constants.Me.recipeInfos.tooSpicy.x && ret <= Constants.Me.recipeInfos.tooSpicy.y)
        {
            eSpiceStatus = DishSpiceStatus.toospicy;
        }
        else if (ret > Constants.Me.recipeInfos.tooSpicy.y)
        {
            eSpiceStatus = DishSpiceStatus.overspicy;
        }
        else
        {
            eSpiceStatus = DishSpiceStatus.normal;
        }
        return eSpiceStatus;
    }
}
