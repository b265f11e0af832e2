/*
 * A recipe asset whose GetInstance produces a working copy with its own components and default
 * modifiers. The copy tracks currentTime against estimatedTime and scores the finished dish. Score
 * feeds RealizationScore (time overrun) and QualityScore (weighted component scores minus a
 * quantity penalty for extra products) into GetScore. Stars maps Score to a star count unless a
 * value has been set. Reading QualityScore also sets quantityPenalty, which QuantityPenalty
 * returns, and records the worst components into mistakes on its first read. SaveYourself and
 * RecipeSave persist a running recipe and restart it on load.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using UnityEngine;
using LanleTix;

[CreateAssetMenu]
public class Recipe : ScriptableObjectExtended<Recipe>
{
    [HideInInspector] public int globalId;
    public int ID;

    public int expAddQualityThreshold;
    public int expAdd;

    private Sprite MyImage;

    /// <summary>
    /// Loads the sprite from the asset bundle by ID on first access and caches it. If the load
    /// returns null, it is tried again on the next access.
    /// </summary>
    [HideInInspector] public Sprite image
    {
        get
        {
            if (MyImage != null)
            {
                return MyImage;
            }
            else
            {
                MyImage = Singleton<AssetBundleManager>.Me.LoadAsset<Sprite>(AssetBundleType.DISHRENDERS, ID.ToString());
                return MyImage;
            }
        }
    }

    [HideInInspector] public float currentTime;
    [HideInInspector] public float currentProfit;
    [HideInInspector] public RecipeModifiers recipeModifiers;
    /// <summary>
    /// Set only by SetFailure. Once set, Score, QualityScore and RealizationScore all return 0.
    /// </summary>
    private bool failured = false;

    [HideInInspector] public int finalContainerID;
    [HideInInspector] public Container finalContainer;
    [HideInInspector] public int containerCost;

    public int UnlockCost;
    public int UnlockFame;
    public bool IsJurorRecipe;

    public float estimatedTime;
    public float profit;
    public float baseFameGain;
    public int UpgradeID = -1;
    public int UpgradeTier = 1;

    public float WorkloadIntensity = 4f;

    [HideInInspector] public RecipeTimeStage timeStage;
    [HideInInspector] public bool duringCheckout;

    [HideInInspector] public List<int> extraProducts = new List<int>();
    List<Container> checkoutContainers = new List<Container>();

    public RecipeDescriptions.RecipeDescription Description;
    public bool alwaysKnown;
    public RecipeLevel level;

    public List<DishComponent> dishComponents = new List<DishComponent>();

    public bool IsInOvertime
    {
        get
        {
            return timeStage == RecipeTimeStage.OVERTIME;
        }
    }

    [HideInInspector] public bool overtimeAllowed
    {
        get
        {
            // With no modifiers object, overtime counts as allowed.
            return recipeModifiers != null ? recipeModifiers.overtime : true;
        }
    }

    public float RemainingTime
    {
        get
        {
            // Goes negative once currentTime passes estimatedTime.
            return estimatedTime - currentTime;
        }
    }

    public int CompletedComponentsCount
    {
        get
        {
            return dishComponents.Where(dc => dc.Completed).Count();
        }
    }

    public int GetIndexOfComponent(int componentID)
    {
        for (int i = 0; i < dishComponents.Count; i++)
        {
            if (dishComponents[i].ID == componentID)
                return i;
        }
        // Returns -1 when no component has that ID.
        return -1;
    }

    public int ComponentsToCompleteCount
    {
        get
        {
            return dishComponents.Count;
        }
    }

    public bool Failured
    {
        get
        {
            return failured;
        }
    }

    /// <summary>
    /// Sums the quantities of checkout-container parts whose ID matches no quality-requirement
    /// product of any component, then maps that sum to a multiplier. No containers or no unwanted
    /// amount gives 1. An amount up to the small threshold gives the small multiplier, up to the
    /// large threshold gives the large multiplier, and anything beyond gives 0. With thresholds 10
    /// and 30, an amount of 15 returns the large multiplier.
    /// </summary>
    public float GetUnwantedPRoductsTechnicalScoreMultilpier() {
        if (checkoutContainers.Count == 0) return 1;
        float amount = 0;
        foreach (var cont in checkoutContainers)
        {
            foreach (var p in cont.parts)
            {
                bool found = false;
                foreach (var dComp in dishComponents)
                {
                    foreach (var reqs in dComp.qualityRequirements)
                    {
                        if (p.ID == reqs.productID)
                        {
                            found = true;
                            break;
                        }
                    }
                    // Stops scanning components as soon as any requirement matches the part.
                    if (found) break;
                }
                if (!found) amount += p.Quantity;
            }
        }
        if (amount == 0) return 1;

        if (amount <= Constants.Me.dishCompInfos.unwantedProductsQuantitySmall)
            return Constants.Me.dishCompInfos.unwantedProductsQuantitySmallMultiplier;
        else if (amount <= Constants.Me.dishCompInfos.unwantedProductsQuantityLarge)
            return Constants.Me.dishCompInfos.unwantedProductsQuantityLargeMultiplier;
        return 0;
    }
    
    List<QuantityScoreInfo> quantityScoreInfos;
    /// <summary>
    /// Rewritten on every read of QualityScore and reset to 0 first, so a failed recipe reports 0.
    /// </summary>
    private float quantityPenalty;

    /// <summary>
    /// Computes the weighted average of component scores, each first passed through
    /// AffectComponentScoreByRecipeModifiers. It then subtracts quantityPenalty and floors the
    /// result at 0. It returns 1 when the total component weight is 0, for example when there are
    /// no components. Reading it has side effects on quantityPenalty, mistakes and extraProducts.
    /// </summary>
    public float QualityScore
    {
        get
        {
            quantityPenalty = 0;
            
            if (failured)
            {
                return 0;
            }

            float qualitySum = 0;
            float questionedDishCompCount = 0;
            float calledForQuantitySumm = 0;
            float calledForThermalQuantitySumm = 0;
            float orderedProductQuantity = 0;
            float orderedThermalProductQuantity = 0;
            ComponentDetailedScore[] components = new ComponentDetailedScore[dishComponents.Count];
            int index = 0;
            foreach (DishComponent component in dishComponents)
            {
                components[index] = new ComponentDetailedScore();
                // Adds every target quantity to the called-for total. Targets whose product's
                // first matching requirement is thermal are also added to the thermal total.
                foreach (QuantityScoreInfo qsi in component.quantityScoreInfos)
                {
                    calledForQuantitySumm += qsi.targetQuantity;
                    if (component.qualityRequirements.Any(p => p.productID == qsi.productId) && component.qualityRequirements.First(p => p.productID == qsi.productId).thermal) {
                        calledForThermalQuantitySumm += qsi.targetQuantity;
                    }
                }

                // The out argument fills this component's slot in components, and index then moves
                // to the next slot.
                bool modifyComponentsQualities = recipeModifiers != null ? recipeModifiers.modifyComponentsQualities : false;
                float componentScore = component.GetQualityScore(out components[index++], modifyComponentsQualities);

                AffectComponentScoreByRecipeModifiers(ref componentScore);

                // Example: scores 0.8 and 0.5 with weights 2 and 1 give (1.6 + 0.5) / 3 = 0.7
                // after the division below.
                qualitySum += componentScore * component.componentQualityWeight;

                questionedDishCompCount += component.componentQualityWeight;
            }
            // Every product in the final container that no component asks for counts once.
            if (finalContainer != null)
            {
                foreach (var item in finalContainer.parts)
                {
                    if (!dishComponents.Any(p => p.quantityScoreInfos.Any(d => d.productId == item.stats.productID)))
                    {
                        orderedProductQuantity += item.Quantity;

                        // Extra products with positive average thermal goodness also count toward
                        // the ordered thermal total.
                        if(item.stats.thermalGoodness.AverageThermalGoodness >0)
                            orderedThermalProductQuantity += item.Quantity;
                    }
                }
            }
            // Runs once per instance. The worst component per category is the first one with the
            // minimum score, and the unhealthy product ID is added only on this pass.
            if (!mistakesSet)
            {
                if (UnhealthlyObjectExists)
                    extraProducts.Add(GUIMistakes.UnhealthyProductID);

                mistakes = new RecipeMistakesData { worstTasteComponent = components.ToList().Find(xx => xx.TasteScore == components.ToList().Min(x => x.TasteScore)), worstTechnicalComponent = components.ToList().Find(xx => xx.TechnicalScore == components.ToList().Min(x => x.TechnicalScore)), worstTemperatureComponent = components.ToList().Find(xx=>xx.TemperatureScore==components.ToList().Min(x=>x.TemperatureScore)), unwantedProductsIDs = extraProducts.ToArray() };
                mistakesSet = true;
            }

            var quantityPenaltyMultiplier = 1f;
            var calledForQuantityPenaltyMultiplier = 10f;
            // The thermal test treats the target as thermal-heavy when 2.5 times the thermal total
            // exceeds the called-for total, that is, above 40%. The 10 factor splits extras at 10%
            // of the called-for total.
            var thermalMultiplier = 2.5f;

            // Case: not thermal-heavy and extras under 10% of the target. Penalty = r squared,
            // where r = ordered / called-for. For example, 5 ordered against 100 gives 0.0025.
            if (calledForQuantitySumm > 0 && thermalMultiplier * calledForThermalQuantitySumm <= calledForQuantitySumm && calledForQuantityPenaltyMultiplier * orderedProductQuantity < calledForQuantitySumm)
            {
                quantityPenalty = Mathf.Clamp01(Mathf.Pow(orderedProductQuantity / calledForQuantitySumm, 2)) * quantityPenaltyMultiplier;
            }
            else if (calledForQuantitySumm > 0 && thermalMultiplier * calledForThermalQuantitySumm <= calledForQuantitySumm && calledForQuantityPenaltyMultiplier * orderedProductQuantity >= calledForQuantitySumm)
            {
                // Case: not thermal-heavy and extras at least 10%. Penalty = 1 - (1 - r) squared,
                // clamped to 0..1. For example, r = 0.2 gives 1 - 0.64 = 0.36.
                quantityPenalty = Mathf.Clamp01(1f - Mathf.Pow(1 - orderedProductQuantity / calledForQuantitySumm, 2)) * quantityPenaltyMultiplier;
            }
            else if (calledForQuantitySumm > 0 && (0 < thermalMultiplier * calledForThermalQuantitySumm) && (thermalMultiplier * calledForThermalQuantitySumm > calledForQuantitySumm) && calledForQuantityPenaltyMultiplier * orderedProductQuantity < calledForQuantitySumm)
            {
                // Case: thermal-heavy and extras under 10%. Adds r squared to the same curve
                // computed on non-thermal extras only, so the total can exceed 1.
                quantityPenalty = Mathf.Clamp01(Mathf.Pow(orderedProductQuantity / calledForQuantitySumm, 2)) + Mathf.Clamp01(1f - Mathf.Pow(1 - (orderedProductQuantity-orderedThermalProductQuantity) / calledForQuantitySumm, 2)) * quantityPenaltyMultiplier;
            }            
            else if (calledForQuantitySumm > 0 && (0 < thermalMultiplier * calledForThermalQuantitySumm) && (thermalMultiplier * calledForThermalQuantitySumm > calledForQuantitySumm) && (calledForQuantityPenaltyMultiplier * orderedProductQuantity >= calledForQuantitySumm) && ((calledForQuantitySumm != calledForThermalQuantitySumm)))
            {
                // Case: thermal-heavy, extras at least 10%, and a non-thermal target exists. Sums
                // a curve over all extras against the full target and a curve over non-thermal
                // extras against the non-thermal target. The inequality test in the condition
                // keeps that second divisor nonzero.
                quantityPenalty = (Mathf.Clamp01(1f - Mathf.Pow(1 - orderedProductQuantity / calledForQuantitySumm, 2)) + Mathf.Clamp01(1f - Mathf.Pow(1 - (orderedProductQuantity - orderedThermalProductQuantity) / (calledForQuantitySumm- calledForThermalQuantitySumm), 2))) * quantityPenaltyMultiplier;
            }
            else if (calledForQuantitySumm > 0 && (0 < thermalMultiplier * calledForThermalQuantitySumm) && (thermalMultiplier * calledForThermalQuantitySumm > calledForQuantitySumm) && (calledForQuantityPenaltyMultiplier * orderedProductQuantity >= calledForQuantitySumm))
            {
                // Case: the whole target is thermal. Penalty = 2 - (1 - r) squared, clamped to 1.
                // This gives 1 for any r between 0 and 2; for example, r = 0.5 gives 1.75, which
                // clamps to 1. When the called-for total is 0, no case applies and the penalty
                // stays 0.
                quantityPenalty = Mathf.Clamp01((2 - Mathf.Pow(1 - orderedProductQuantity / calledForQuantitySumm, 2)) * quantityPenaltyMultiplier);
            }
            if (questionedDishCompCount > 0)
            {
                qualitySum /= questionedDishCompCount;
                // A penalty larger than the average sets the score to 0; otherwise the penalty is
                // subtracted.
                qualitySum = quantityPenalty > qualitySum ? 0 : qualitySum -= quantityPenalty;
                return qualitySum;
            }

            return 1;
        }
    }

    /// <summary>
    /// Applies only when the modifiers ask for it and the score is below the fame-based minimum.
    /// Scores at or above 0.88 times the skill multiplier stay as they are. Lower scores are
    /// multiplied by (score + 0.12). For example, with multiplier 1, minimum 0.7 and score 0.5, the
    /// result is 0.5 × 0.62 = 0.31.
    /// </summary>
    private void AffectComponentScoreByRecipeModifiers(ref float componentScore) {
        float thresholdModifier = 0.88f * SkillSystem.GetSkill<LighterEventScoreJudgment>().GetMultipler();
        if (recipeModifiers != null && recipeModifiers.modifyComponentsScore && componentScore < GetMinimalRequireComponentScore()) {
            componentScore = componentScore * (componentScore >= thresholdModifier ? 1 : componentScore + 0.12f);
        }
    }

    /// <summary>
    /// Returns 0.5 plus 0.1 per fame level, except that level 5 gives 0.9. For example, level 2
    /// gives 0.7.
    /// </summary>
    private float GetMinimalRequireComponentScore() {
        return 0.5f + (PlayerStats.Me.fameLevel == 5 ? 0.4f : (float)PlayerStats.Me.fameLevel * 0.1f);
    }

    public void AddCheckOutContainer(Container cont)
    {
        checkoutContainers.Add(cont);
    }

    /// <summary>
    /// Returns 1 within the estimated time. After that, it falls linearly by
    /// realizationOverMultiplier per unit of overrun. It returns 0 once the overrun exceeds the
    /// fame level's recipeBackupTime, or at once when that backup time is not positive. For
    /// example, an overrun of 10 with multiplier 0.02 and backup 30 gives 0.8.
    /// </summary>
    public float RealizationScore
    {
        get
        {
            if (failured)
                return 0;

            if (currentTime <= estimatedTime)
                return 1;

            var realizationScore = 0f;
            var currentFameLevel = PlayerStats.Me.fameLevel;
            var fameData = Constants.Me.GetFameLevelInfo(currentFameLevel);
            if (fameData.recipeBackupTime > 0)
            {
                float timeLeft = currentTime - estimatedTime;
                if (timeLeft > fameData.recipeBackupTime)
                    return 0;
                realizationScore = Mathf.Clamp01(1 - (timeLeft * fameData.realizationOverMultiplier));
            }
            else
                return 0;
            return realizationScore;
        }
    }

    public float QuantityPenalty
    {
        get
        {
            return quantityPenalty;
        }
    }

    public bool UnhealthlyObjectExists
    {
        get
        {
            // True when any recursive movable of the final container satisfies IsNot<ProductPart>.
            // False when there is no final container.
            return finalContainer != null ? finalContainer.MovablesRecursive.Any(LanleTix.Extensions.IsNot<ProductPart>) : false;
        }
    }

    /// <summary>
    /// Reading Score evaluates QualityScore, so it also updates quantityPenalty and may set
    /// mistakes on the first read.
    /// </summary>
    public float Score
    {
        get
        {
            if (failured)
                return 0;
            bool unhealthlyObject = UnhealthlyObjectExists;
            return GetScore(RealizationScore, QualityScore, unhealthlyObject,recipeModifiers);
        }
    }

    public string videoName;
    private int customStars = -1;
    private bool mistakesSet= false;
    public RecipeMistakesData mistakes;

    /// <summary>
    /// A value set through the setter replaces the computed stars. Setting -1 returns to the
    /// computed value.
    /// </summary>
    public int Stars
    {
        get
        {
            if (customStars != -1)
            {
                return customStars;
            }
            var score = Constants.Me.GetStars(Score);
            return score;
        }
        set
        {
            customStars = value;
        }
    }

    public System.Collections.Generic.List<int> GetRecipeNeededProducts()
    {
        System.Collections.Generic.List<int> res = new System.Collections.Generic.List<int>();
        foreach (var comp in dishComponents)
        {
            res.AddRange(comp.GetReferedProducts());
        }
        // Distinct removes products referenced by more than one component.
        return res.Distinct().ToList();
    }

    public enum ESocialType
    {
        fuckup,
        boost,
        restaurant,
        dish
    }

    public enum RecipeLevel
    {
        EASY,
        MEDIUM,
        HARD
    }

    public enum RecipeTimeStage
    {
        STARTED,
        NEAR_END,
        OVERTIME,
        FAILURE,
        ENDED
    }

    public List<SocialFeed> socialFeed;

    /// <summary>
    /// Weights realization at 20% and quality at 80%, and halves the result when an unhealthy
    /// object is present. A quality of exactly 0 returns 0 regardless of realization. For example,
    /// realization 1 and quality 0.5 with no unhealthy object gives 0.2 + 0.4 = 0.6.
    /// </summary>
    public static float GetScore(float realization, float quality, bool unhealthlyObject, RecipeModifiers modifiers = null)
    {
        if (quality == 0)
        {
            return 0;
        }
        else
        {
            float result = 0;
            if (modifiers != null) {
                result = (unhealthlyObject ? 0.5f : 1f) * (realization * 0.2f + quality * 0.8f);
            } else {
                result = (unhealthlyObject ? 0.5f : 1f) * (realization * 0.2f + quality * 0.8f);
            }
            return result;
        }
    }

    public void SetFailure()
    {
        failured = true;
    }

    /// <summary>
    /// Gives the copy a fresh global ID and its own list of component clones owned by it, so later
    /// edits to components go to the clones. Modifiers are reset to their defaults.
    /// </summary>
    public Recipe GetInstance()
    {
        Recipe instance = ScriptableObjectExtended<Recipe>.GetInstance(this);
        instance.globalId = Singleton<SaveLoadManager>.Me.GetGlobalId();
        instance.dishComponents = new System.Collections.Generic.List<DishComponent>();
        foreach (var comp in dishComponents)
        {
            instance.dishComponents.Add(comp.Clone(instance));
        }
        instance.recipeModifiers = new RecipeModifiers();
        return instance;
    }

    public void ClearComponents()
    {
        extraProducts.Clear();
        foreach (var comp in dishComponents)
        {
            comp.ClearOwners();
        }
    }

    /// <summary>
    /// Formats seconds as m:ss and adds a leading minus when the value is not positive. For
    /// example, 75 gives "1:15" and -5 gives "-0:05".
    /// </summary>
    public static string TimeToMinuteString(float timeRemaining)
    {
        var t = TimeSpan.FromSeconds(Mathf.Abs(timeRemaining));
        return string.Format(timeRemaining > 0 ? "{0}:{1}" : "-{0}:{1}", t.Minutes, t.Seconds.ToString("D2"));
    }

    public bool IsPossible()
    {
        return alwaysKnown;
    }

    public bool CanAfford()
    {
        // The unlock cost is scaled by the skill multiplier and rounded before the comparison.
        return PlayerStats.Me.cookingPoints >= System.Math.Round(UnlockCost * SkillSystem.GetSkill<BetterRecipePrices>().GetMultipler());
    }

    public bool HasEnoughFame()
    {
        return PlayerStats.Me.fameLevel >= UnlockFame;
    }

    public bool IsKnownRecipe()
    {
        return Singleton<RecipesManager>.Me.knownRecipes.Contains(this) || Singleton<RecipesManager>.Me.upgradedRecipes.Contains(this);
    }

    public bool IsUpgradable()
    {        
        return UpgradeID > -1 && Singleton<RecipesManager>.Me.GetRecipeTemplate(UpgradeID) != null;
    }

    public bool CanBeUnlocked()
    {
        // Unlocking requires the recipe to be unknown, while upgrading requires it to be known and
        // to have an upgrade template.
        return CanAfford() && HasEnoughFame() && !IsKnownRecipe();
    }

    public bool CanBeUpgraded()
    {
        return CanAfford() && HasEnoughFame() && IsKnownRecipe() && IsUpgradable();
    }

    public ISaveable SaveYourself()
    {
        // Stores identity, timing, modifiers and the juror flag only. Component progress is not
        // part of the save.
        return new RecipeSave { id = ID, globalId = globalId, currentTime = currentTime, estimatedTime = estimatedTime, modifiers = recipeModifiers, JurorRecipe = IsJurorRecipe };
    }

    public class RecipeSave : ISaveable
    {
        public int globalId;
        public int id;
        public float estimatedTime;
        public float currentTime;
        public RecipeModifiers modifiers;
        public bool JurorRecipe;

        public RecipeSave()
        {
        }

        /// <summary>
        /// Restarts the recipe through RecipesManager and copies the saved values onto the returned
        /// instance. Logs an error when StartRecipe returns null.
        /// </summary>
        public void AfterLoad()
        {
            Recipe recipe = Singleton<RecipesManager>.Me.StartRecipe(id, estimatedTime, true);
            if (recipe != null)
            {
                recipe.globalId = globalId;
                recipe.currentTime = currentTime;
                recipe.estimatedTime = estimatedTime;
                recipe.recipeModifiers = modifiers;
                recipe.IsJurorRecipe = JurorRecipe;
            }
            else
            {
                Debug.LogError("LOAD: Missing Recipe "+id);
            }
        }

        public void BeforeSave()
        {
        }

        /// <summary>
        /// Reports that there is no binary payload.
        /// </summary>
        public bool BinaryData(out int id, out byte[] data)
        {
            data = null;
            id = int.MinValue;
            return false;
        }

        public void DeserializeBinary(Dictionary<int, byte[]> data)
        {
        }
    }
}
