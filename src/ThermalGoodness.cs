/*
 * Tracks how far each area of a product has been cooked by each heat type, and turns those levels
 * into visual and score values. Each ThermalGoodnessArea keeps a level per GoodnesType that reads
 * as at most 100 until it once passes 120, then can run up to 200. ChangeValues feeds heat to
 * every area using the under or over rate from the owning ThermalGoodness, and drops areas flagged
 * for removal along with their scene object. Areas point back to their owner through tg, which
 * CreateArea and LoadArea set; LoadArea can also bind an area to its ThermalAreaChecker. Averages,
 * the dominating type and scores all read the capped levels.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Handles product goodness values
/// </summary>
[Serializable]
public class ThermalGoodness
{
    #region Serialized fields

    /// <summary>
    /// Rates per heat type: the under rate applies while an area's level for that type has not
    /// passed its threshold, and the over rate, times a skill multiplier, applies afterwards.
    /// </summary>
    public float underMultiplierBoil = 0.005f;
    public float overMultiplierBoil = 0.005f;

    public float underMultiplierFry = 0.005f;
    public float overMultiplierFry = 0.005f;

    public float underMultiplierBake = 0.005f;
    public float overMultiplierBake = 0.005f;

    public float underMultiplierDeepFry = 0.005f;
    public float overMultiplierDeepFry = 0.005f;

    public float underMultiplierGrilled = 0.005f;
    public float overMultiplierGrilled = 0.005f;
    public float underMultiplierMicrovawe = 0.005f;
    public float overMultiplierMicrovawe = 0.005f;

    /// <summary>
    /// Level boundaries; each consecutive pair forms one visual step for the area step lookup.
    /// </summary>
    [SerializeField]
    public List<float> visualSteps;

    /// <summary>
    /// Serialized to JSON under this private field; the Areas property exposes the same list and is
    /// ignored by JSON.
    /// </summary>
    [SerializeField, Newtonsoft.Json.JsonProperty]
    private List<ThermalGoodnessArea> areas = new List<ThermalGoodnessArea>();

    #endregion Serialized fields

    #region Private fields

    #endregion Private fields

    #region Getters/Setters

    //No Save/Load
    [Newtonsoft.Json.JsonIgnore]
    public List<ThermalGoodnessArea> Areas { get { return areas; } }

    /// <summary>
    /// Halves the sum before averaging, so capped visual values of 0 to 200 map to 0 to 100; for
    /// example, areas at 200 and 100 give 300 / 2 / 2 = 75. With no areas the result is 0.
    /// </summary>
    [Newtonsoft.Json.JsonIgnore]
    public float AverageVisualValue
    {
        get
        {
            float summary = 0.0f;
            if (areas.Count > 0)
            {
                for (int i = 0; i < areas.Count; i++)
                {
                    summary += areas[i].VisualValue;
                }
                summary /= 2.0f;
                summary /= areas.Count;
            }
            return summary;
        }
    }

    public string ScoreValueLog;

    /// <summary>
    /// Returns the rate ChangeValues uses for that type before or after the threshold, without the
    /// skill multiplier. Types outside the six thermal ones give 0.
    /// </summary>
    public float GetThermalMultiplier(GoodnesType gt, bool over)
    {
        switch (gt)
        {
            case GoodnesType.ThermalBaking:
                return over ? overMultiplierBake : underMultiplierBake;

            case GoodnesType.ThermalBoiling:
                return over ? overMultiplierBoil : underMultiplierBoil;

            case GoodnesType.ThermalDeepFrying:
                return over ? overMultiplierDeepFry : underMultiplierDeepFry;

            case GoodnesType.ThermalFrying:
                return over ? overMultiplierFry : underMultiplierFry;

            case GoodnesType.ThermalGrilled:
                return over ? overMultiplierGrilled : underMultiplierGrilled;

            case GoodnesType.ThermalMicrowave:
                return over ? overMultiplierMicrovawe : underMultiplierMicrovawe;
        }
        return 0f;
    }

    /// <summary>
    /// Averages GetAverageValue over every GoodnesType value, so types that never received heat
    /// count as 0 and lower the result.
    /// </summary>
    [Newtonsoft.Json.JsonIgnore]
    public float AverageThermalGoodness
    {
        get
        {
            float result = 0f;
            foreach (GoodnesType gt in Enum.GetValues(typeof(GoodnesType)))
            {
                result += GetAverageValue(gt);
            }
            return result / Enum.GetValues(typeof(GoodnesType)).Length;
        }
    }

    /// <summary>
    /// Picks the type with the largest sum of positive levels across areas, and returns its mean
    /// over the areas where it is positive; for example, frying levels 80, 0 and 40 give 120 / 2 =
    /// 60. On equal sums, the later entry in the dictionary's enumeration wins. With no areas, or a
    /// largest sum of 0, the default pair is returned.
    /// </summary>
    [Newtonsoft.Json.JsonIgnore]
    public KeyValuePair<GoodnesType, float> DominatingThermalGoodness
    {
        get
        {
            Dictionary<GoodnesType, float> myDictionary = new Dictionary<GoodnesType, float>();
            Dictionary<GoodnesType, float> myDictionary2 = new Dictionary<GoodnesType, float>();
            foreach (GoodnesType gt in Enum.GetValues(typeof(GoodnesType)))
            {
                myDictionary[gt] = 0f;
                myDictionary2[gt] = 0f;
            }
            for (int i = 0; i < areas.Count; i++)
            {
                foreach (GoodnesType gt in Enum.GetValues(typeof(GoodnesType)))
                {
                    float val = areas[i].GetPointValue(gt);
                    if (val > 0f)
                    {
                        myDictionary[gt] += val;
                        myDictionary2[gt]++;
                    }
                }
            }
            if (areas.Count == 0)
            {
                return new KeyValuePair<GoodnesType, float>();
            }
            GoodnesType maxGT = myDictionary.Aggregate((l, r) => l.Value > r.Value ? l : r).Key;
            if (myDictionary2[maxGT] > 0)
            {
                return new KeyValuePair<GoodnesType, float>(maxGT, myDictionary[maxGT] / myDictionary2[maxGT]);
            }
            return new KeyValuePair<GoodnesType, float>();
        }
    }

    #endregion Getters/Setters

    #region Methods

    #region Areas loading/saving utilities

    /// <summary>
    /// Finds the stored area matching the checker's id and links it both ways, to this owner and to
    /// the checker, so later ChangeValues calls can reach the checker's heat trigger. Returns null
    /// and links nothing when no area matches.
    /// </summary>
    public ThermalGoodnessArea LoadArea(ThermalAreaChecker areaChecker)
    {
        ThermalGoodnessArea result = areas.Find(a => a.areaCheckerId == areaChecker.id);
        if (result != null)
        {
            result.tg = this;
            result.areaChecker = areaChecker;
            result.areaChecker.id = areaChecker.id;
            areaChecker.thermalArea = result;
        }
        return result;
    }

    /// <summary>
    /// Id-only lookup that restores the owner link but leaves areaChecker unset, so the area's heat
    /// delta comes from the caller.
    /// </summary>
    public ThermalGoodnessArea LoadArea(int id)
    {
        ThermalGoodnessArea result = areas.Find(a => a.areaCheckerId == id);
        if (result != null)
        {
            result.tg = this;
        }
        return result;
    }

    /// <summary>
    /// Every existing default area is removed before the new one is added, whatever defaultArea is,
    /// so at most one default area remains and a regular area replaces it. Only a default area
    /// starts active; other new areas ignore ChangeValues until active is set.
    /// </summary>
    public ThermalGoodnessArea CreateArea(bool defaultArea)
    {
        ThermalGoodnessArea newTA = new ThermalGoodnessArea();
        newTA.tg = this;
        areas.RemoveAll(t => t.defaultArea);
        areas.Add(newTA);
        if (defaultArea)
        {
            newTA.SetVisualValue(0f);
            newTA.defaultArea = true;
            newTA.active = true;
        }
        return newTA;
    }

    #endregion Areas loading/saving utilities

    /// <summary>
    /// Averages only the areas whose level is positive, unlike GetAverageValue; for example, levels
    /// 60, 0 and 0 give 60 here and 20 there.
    /// </summary>
    public float GetAverageVisualValue(GoodnesType type)
    {
        float result = 0f;
        int avCounter = 0;
        foreach (ThermalGoodnessArea a in areas)
        {
            float pv = a.GetPointValue(type);
            if (pv > 0)
            {
                result += pv;
                avCounter++;
            }
        }
        if (avCounter > 0)
        {
            return result / avCounter;
        }
        return 0f;
    }

    //include count of empty areas - this is medium value overall
    public float GetAverageValue(GoodnesType type)
    {
        float result = 0f;
        int avCounter = 0;
        foreach (ThermalGoodnessArea a in areas)
        {
            float pv = a.GetPointValue(type);
            result += pv;
            avCounter++;
        }
        if (avCounter > 0)
        {
            return result / avCounter;
        }
        return 0f;
    }

    /// <summary>
    /// Writes the same level to the first areasCount areas only, and resets their threshold state
    /// through SetPointValue.
    /// </summary>
    public void SetAverageValue(GoodnesType type, float value, int areasCount)
    {
        for (int i = 0; i < areasCount && i < areas.Count; i++)
        {
            areas[i].SetPointValue(type, value);
        }
    }

    /// <summary>
    /// In the visual path, the score is the average level of all types measured against 100, with
    /// no penalty. Otherwise each listed type is scored against its own required level and weighted
    /// by that level's share of all required levels. Every unlisted type is scored against 100 and
    /// subtracted as a penalty, and the total is clamped to 0 to 1.
    /// </summary>
    public float GetScoreValue(List<GoodnessTypeValue> properTypes, bool fromVisual = false)
    {
        ScoreValueLog = string.Empty;
        float properScore = 0f;
        float considernessScore = 0f;
        //не учитывается визуальное значение обжарки, которое высчитывается по всему продукту. Завязка идет на натуральности вкуса, т.е в случае детей - чем выше тепловое значение тем лучше
        if (fromVisual)
        {
            float averageVisual = AverageThermalGoodness;
            //Score from 0 to 1.0f
            properScore = GetScoreFromValue(averageVisual);
            ScoreValueLog += GoodnesType.ThermalBoiling.ToString() + ": Score = " + properScore + " \n";
        }
        //в случае взрослых - чем выше и в пределах нормы тем лучше
        else
        {
            float weight = properTypes.Sum(p => p.reqValue);
            foreach (GoodnessTypeValue gt in properTypes)
            {
                float score = GetThermalScoreFromValue(gt.goodnesType, gt.reqValue);
                ScoreValueLog += gt.goodnesType.ToString() + ": Score = " + score + " \n";
                properScore += score * (gt.reqValue / weight);
            }
            foreach (GoodnesType gt in Enum.GetValues(typeof(GoodnesType)))
            {
                if (!properTypes.Any(p => p.goodnesType == gt))
                {
                    // Example: frying required at 80 with areas at 60 and 100 scores (0.75 + 0.8)
                    // / 2 = 0.775. Unlisted boiling at 10 and 30 costs 0.2, leaving 0.575;
                    // unlisted types at 0 cost nothing.
                    float score = GetThermalScoreFromValue(gt, 100);
                    ScoreValueLog += gt.ToString() + ": Averange = " + score;
                    considernessScore += score;
                }
            }
        }

        ScoreValueLog += "ProperScore is " + properScore + " (formula: a = Avarange/100 if(a > 1){ a = 2-a } \n";
        //несоответствие вареному типу == снижение
        ScoreValueLog += "\n Score Penalties = " + considernessScore + "\n";
        properScore -= considernessScore;
        ScoreValueLog += "Final Thermal Product Score: " + Mathf.Clamp01(properScore) + "\n";
        return Mathf.Clamp01(properScore);
    }

    /// <summary>
    /// Averages the per-area score for one type; with no areas it returns 0.
    /// </summary>
    private float GetThermalScoreFromValue(GoodnesType gt, float preferredValue = 100)
    {
        float result = 0f;
        int counter = 0;
        foreach (ThermalGoodnessArea a in areas)
        {
            float score = GetScoreFromValue(a.GetPointValue(gt), preferredValue);
            result += score;
            counter++;
        }
        if (counter > 0)
        {
            return result / counter;
        }
        return 0f;
    }

    /// <summary>
    /// Below the preferred level the score rises linearly, and above it the score drops by 0.01 per
    /// point. With 100 preferred, 50 gives 0.5, 150 gives 0.5 and 200 gives 0.
    /// </summary>
    private float GetScoreFromValue(float value, float preferredValue = 100)
    {
        if (value > preferredValue)
        {
            return Mathf.Clamp01(1f - (value - preferredValue) * 0.01f);
        }
        else
        {
            return value / preferredValue;
        }
    }

    /// <summary>
    /// Flagged areas are collected during the loop and removed afterwards, because removing from a
    /// List while enumerating it with foreach throws. A removed area's scene object is prepared for
    /// burning and then destroyed at once.
    /// </summary>
    public void ChangeValues(float delta, GoodnesType thermalGoodnessType)
    {
        List<ThermalGoodnessArea> toDelete = null;
        foreach (ThermalGoodnessArea tga in areas)
        {
            tga.ChangeValues(delta, thermalGoodnessType);
            if (tga.remove)
            {
                if (toDelete == null)
                {
                    toDelete = new List<ThermalGoodnessArea>();
                }
                toDelete.Add(tga);
            }
        }
        if (toDelete != null)
        {
            foreach (ThermalGoodnessArea tga in toDelete)
            {
                areas.Remove(tga);
                if (tga.areaChecker != null)
                {
                    tga.areaChecker.PrepareBurnpartToDestroyByFire();
                    GameObject.DestroyImmediate(tga.areaChecker.gameObject);
                }
            }
        }
    }

    /// <summary>
    /// The new list holds the same area objects, so both instances share area state, and those
    /// areas' tg still refers to this instance; visualSteps is shared as well.
    /// </summary>
    public ThermalGoodness Clone()
    {
        ThermalGoodness newTG = (ThermalGoodness)MemberwiseClone();
        newTG.areas = new List<ThermalGoodnessArea>(areas);
        return newTG;
    }

    #endregion Methods

    #region Other classes

    public class ThermalGoodnessArea
    {
        #region Shared fields

        /// <summary>
        /// Owner link used for rate lookups and visual steps. It is not serialized, so it has to be
        /// set through CreateArea or LoadArea before ChangeValues or the step methods run.
        /// </summary>
        [NonSerialized, Newtonsoft.Json.JsonIgnore]
        public ThermalGoodness tg;

        [NonSerialized]
        public ThermalAreaChecker areaChecker;

        /// <summary>
        /// Key that LoadArea matches against a ThermalAreaChecker's id.
        /// </summary>
        public int areaCheckerId;

        #endregion Shared fields

        #region Private fields

        /// <summary>
        /// The visual level and its threshold flag follow the same 100/120/200 rule as the per-type
        /// levels.
        /// </summary>
        private bool visualThresholdMet;
        private float visualValue;
        private float visualValueRaw;

        #endregion Private fields

        #region unserialized

        public bool active;
        public bool defaultArea;
        /// <summary>
        /// When set, reaching a visual level of 200 flags the area through remove, which the
        /// owner's ChangeValues acts on.
        /// </summary>
        public bool removeWhen200;
        public bool remove;

        #endregion unserialized

        /// <summary>
        /// Level per heat type; the constructor gives every GoodnesType an entry, so indexing by
        /// any type finds a value.
        /// </summary>
        [SerializeField, Newtonsoft.Json.JsonRequired]
        private Dictionary<GoodnesType, float> pointValues;

        /// <summary>
        /// Per type, whether the level has once passed 120, which lifts the 100 read cap and
        /// switches to the over rate.
        /// </summary>
        [SerializeField, Newtonsoft.Json.JsonRequired]
        private Dictionary<GoodnesType, bool> thresholdMet;

        #region Constructors

        public ThermalGoodnessArea()
        {
            if (pointValues == null)
            {
                pointValues = new Dictionary<GoodnesType, float>();
                thresholdMet = new Dictionary<GoodnesType, bool>();
                foreach (GoodnesType gt in Enum.GetValues(typeof(GoodnesType)))
                {
                    pointValues.Add(gt, 0f);
                    thresholdMet.Add(gt, false);
                }
            }
        }

        #endregion Constructors

        #region Getters/Setters

        /// <summary>
        /// Reads at most 100 until the visual threshold is met; the setter stores the raw value
        /// without touching the threshold or the 200 cap.
        /// </summary>
        public float VisualValue
        {
            get
            {
                if (!visualThresholdMet && visualValue > 100f)
                {
                    return 100f;
                }
                return visualValue;
            }
            set
            {
                visualValue = value;
            }
        }

        /// <summary>
        /// Recomputes the threshold from the new value: 150 sets it and reads as 150, while 110
        /// clears it and reads as 100. Anything above 200 is cut to 200.
        /// </summary>
        public void SetVisualValue(float value)
        {
            visualThresholdMet = false;
            visualValue = value;
            if (visualValue > 120f)
            {
                visualThresholdMet = true;
            }
            if (visualValue > 200f)
            {
                visualValue = 200f;
            }
        }

        /// <summary>
        /// Applies the SetVisualValue rule to one type's level, so it can also clear a threshold
        /// that was met.
        /// </summary>
        public void SetPointValue(GoodnesType type, float value)
        {
            thresholdMet[type] = false;
            pointValues[type] = value;
            if (pointValues[type] > 120f && !thresholdMet[type])
            {
                thresholdMet[type] = true;
            }
            if (pointValues[type] > 200f)
            {
                pointValues[type] = 200f;
            }
        }

        /// <summary>
        /// Capped read used by all averages and scores; GetGoodnesPointValue returns the raw level
        /// instead.
        /// </summary>
        public float GetPointValue(GoodnesType type)
        {
            if (!thresholdMet[type] && pointValues[type] > 100f)
            {
                return 100f;
            }
            return pointValues[type];
        }

        #endregion Getters/Setters

        #region public methods

        /// <summary>
        /// Inactive areas ignore heat. When the checker is inside a heat trigger, the passed delta
        /// is replaced by the trigger's heat times the simulation tick time.
        /// </summary>
        public void ChangeValues(float delta, GoodnesType thermalGoodnessType)
        {
            if (active)
            {
                if (areaChecker != null && areaChecker.currentHeatTrigger != null)
                {
                    delta = areaChecker.currentHeatTrigger.Heat * LanleTix.Singleton<StandsManager>.Me.SimTickTime;
                }
                float slowBurning = SkillSystem.GetSkill<SlowerGettingBurnt>().GetMultipler();

                // Example: a delta of 10 at rate 0.005 adds 0.05 before the threshold; after it,
                // the over rate is further scaled by the slow-burning skill multiplier.
                float multipliedDelta;
                switch (thermalGoodnessType)
                {
                    case GoodnesType.ThermalBoiling:
                        multipliedDelta = delta * (thresholdMet[thermalGoodnessType]
                            ? tg.overMultiplierBoil * slowBurning : tg.underMultiplierBoil);
                        break;

                    case GoodnesType.ThermalFrying:
                        multipliedDelta = delta * (thresholdMet[thermalGoodnessType]
                            ? tg.overMultiplierFry * slowBurning : tg.underMultiplierFry);
                        break;

                    case GoodnesType.ThermalBaking:
                        multipliedDelta = delta * (thresholdMet[thermalGoodnessType]
                            ? tg.overMultiplierBake * slowBurning : tg.underMultiplierBake);
                        break;

                    case GoodnesType.ThermalDeepFrying:
                        multipliedDelta = delta * (thresholdMet[thermalGoodnessType]
                            ? tg.overMultiplierDeepFry * slowBurning : tg.underMultiplierDeepFry);
                        break;

                    case GoodnesType.ThermalGrilled:
                        multipliedDelta = delta * (thresholdMet[thermalGoodnessType]
                            ? tg.overMultiplierGrilled * slowBurning : tg.underMultiplierGrilled);
                        break;

                    case GoodnesType.ThermalMicrowave:
                        multipliedDelta = delta * (thresholdMet[thermalGoodnessType]
                            ? tg.overMultiplierMicrovawe * slowBurning : tg.underMultiplierMicrovawe);
                        break;

                    // Any other type uses the boiling rates here, not its own fields.
                    default:
                        multipliedDelta = delta * (thresholdMet[thermalGoodnessType]
                            ? tg.overMultiplierBoil * slowBurning : tg.underMultiplierBoil);
                        break;
                }

                // With a negative step, the level drops to 0 as soon as one more step would go
                // below zero. From 5 with step -2, the level becomes 3, and on the next call it
                // goes straight to 0 because 1 - 2 < 0.
                pointValues[thermalGoodnessType] += multipliedDelta;
                if (pointValues[thermalGoodnessType] + multipliedDelta < 0)
                    pointValues[thermalGoodnessType] = 0;
                // The first time the level passes 120 it snaps back to 100 and the threshold is
                // set, so reads stay continuous at 100 and later heat uses the over rate; for
                // example, 119 plus 3 becomes 100.
                if (pointValues[thermalGoodnessType] > 120f && !thresholdMet[thermalGoodnessType])
                {
                    pointValues[thermalGoodnessType] = 100f;
                    thresholdMet[thermalGoodnessType] = true;
                }
                if (pointValues[thermalGoodnessType] > 200f)
                {
                    pointValues[thermalGoodnessType] = 200f;
                }

                //no boiling acount in visuals if water is boiling
                if ((thermalGoodnessType == GoodnesType.ThermalBoiling && visualValue <= 50) || thermalGoodnessType != GoodnesType.ThermalBoiling)
                    visualValue += multipliedDelta;

                // Boiling adds to the visual level above only while that level is at most 50. The
                // visual level then follows the same snap to 100 at 120 as the per-type levels.
                if (visualValue > 120f && !visualThresholdMet)
                {
                    visualValue = 100f;
                    visualThresholdMet = true;
                }
                // The visual level is capped at 200, and areas marked removeWhen200 are flagged
                // for the owner to remove.
                if (visualValue > 200f)
                {
                    visualValue = 200f;
                    if (removeWhen200)
                    {
                        remove = true;
                    }
                }
            }
        }

        /// <summary>
        /// Raw stored level; for example, 110 with the threshold unmet reads 110 here but 100
        /// through GetPointValue.
        /// </summary>
        public float GetGoodnesPointValue(GoodnesType gt)
        {
            return pointValues[gt];
        }

        #endregion public methods

        #region private methods

        /// <summary>
        /// Returns the first step whose inclusive bounds hold the capped visual value, so a value
        /// on a boundary goes to the lower step. With steps 0, 50, 120 and 200, a value of 50 gives
        /// step 0 and 60 gives step 1. Values outside every step, or fewer than two boundaries,
        /// give step 0.
        /// </summary>
        private int GetVisualStep(out float visualValue)
        {
            visualValue = VisualValue;
            for (int i = 0; i < tg.visualSteps.Count - 1; i++)
            {
                if (visualValue >= tg.visualSteps[i] && visualValue <= tg.visualSteps[i + 1])
                {
                    return i;
                }
            }
            return 0;
        }

        /// <summary>
        /// Fraction of the way through the step; for example, 60 in the step from 50 to 120 gives
        /// 10 / 70, about 0.14. With fewer than two boundaries it returns 0. A value that fell back
        /// to step 0 from outside the steps can give a fraction outside 0 to 1.
        /// </summary>
        public float GetVisualStepPercent(out int step)
        {
            step = GetVisualStep(out float visualValue);
            if (tg.visualSteps.Count > step + 1)
            {
                return (visualValue - tg.visualSteps[step]) / (tg.visualSteps[step + 1] - tg.visualSteps[step]);
            }
            return 0f;
        }

        #endregion private methods

        /// <summary>
        /// MemberwiseClone already copies every field; the pointValues and thresholdMet
        /// dictionaries and the tg and areaChecker links are shared with the original.
        /// </summary>
        public ThermalGoodnessArea Clone()
        {
            ThermalGoodnessArea newTA = (ThermalGoodnessArea)MemberwiseClone();
            newTA.visualValue = visualValue;
            newTA.active = active;
            return newTA;
        }
    }

    #endregion Other classes
}
