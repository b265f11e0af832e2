using UnityEngine;
using System.Collections.Generic;
using System.Linq;

[CreateAssetMenu]
public class Constants : ScriptableObjectExtended<Constants>
{
    [System.Serializable]
    public class PointsToStar
    {
        public int star;
        public float min;
        public float max;
    }

    [System.Serializable]
    public class LevelsInfo
    {
        public int Level;
        public int LevelMinExp;
        public bool UnlockPerk;
        public bool UnlockDecoration;
        public List<int> DecorationIDs;
    }

    [System.Serializable]
    public class DecorationCost
    {
        public KitchenSceneDecoration.DecorationType type;
        public int[] cost;
    }

    [System.Serializable]
    public class QuantityRatioToPenalty
    {
        public float penalty;
        public float min;
        public float max;
    }

    private static Constants me;

    [SerializeField]
    [HideInInspector]
    public Font font;  // Font used in UI components

    // Variables with levels info
    [SerializeField]
    public List<LevelsInfo> ExperienceLevelsThreshold;
    // Variables with levels and recipes info
    [SerializeField]
    [HideInInspector]
    public RecipeInfos recipeInfos;
    // Variables with dishes of the day info
    [SerializeField]
    public List<DishesOfDayInfo> dishesOfDay;
    // Variables with fame levels info
    [SerializeField]
    public List<FameInfo> fameInfos;
    // Variables with conversion to stars
    [SerializeField]
    public List<PointsToStar> pointsToStars;
    // Variables with percentage penalty for quantity
    [SerializeField]
    public List<QuantityRatioToPenalty> quantityRatioToPenalty;
    [SerializeField]
    public List<QuantityRatioToPenalty> quantityRatioToPenaltyAdditional;
    // Contests/Competition config
    [SerializeField]
    public ContestsInfos contestInfos;
    [SerializeField]
    private List<ContestExperienceRewards> contestExperienceRewards;

    [SerializeField]
    public float PowerNeededToMakeDamage;
    [SerializeField]
    public float MassNeededToMakeDamage;

    [SerializeField]
    [Tooltip("Value in miliseconds")]
    public float notificationActiveTime;

    // Save encryption salt for (PlayerPrefs)
    public byte[] saveSalt;

    public static string fovPrefsName = "FOVValue";
    public static float fovDefaultValue = 60;
    public static float MaxFov = 110f;
    public static float MinFov = 50f;

    [HideInInspector]
    public int maxStars;

    // Variables for decoration additional cost
    public List<DecorationCost> decorationCosts;

    [SerializeField]
    public FluidInfos fluidInfos;

    [SerializeField]
    public DishComponentInfos dishCompInfos;

    #region Competition level

    [SerializeField]
    [HideInInspector]
    public int minCutQuantity = 3;
    [SerializeField]
    public float DishRefundLevel = 5f; //All levels below this value will not destroy the dish after refund.

    // Value of fame points for one star when you are cheating - we set it as loose for the mistakes made
    [SerializeField]
    public float FameCheatingMultiplier = 2f;

    // Ratio of products that user have to take into dish to get it normal quantity ranking
    [SerializeField]
    public float SatisfyingProductsQuantityRatio = 0.75f;

    // _________Tweakables

    // How much percentage experience will user get comparing to fame lost while refund
    [SerializeField]
    public float FameRecoveryOnRefund = 0.75f;

    // Minimum stars to be able to analyze dishes
    [SerializeField]
    public int DishAnalyzerMinStars = 5;
    // Availability points to get dish of the day
    [SerializeField]
    public float DishesOfDayAvailabilityPoints = 15f;

    // Daily experience for scores
    [SerializeField]
    public int DailyExperience = 500;
    // Daily contest experience
    [SerializeField]
    public int ContestBasicExperience = 25;
    
    [SerializeField]
    public int StarEarnedExpeirence = 500;

    [SerializeField]
    public int RecipesExperiencePerStar = 30;

    // Time when juror starts and ends visiting the kitchen
    [SerializeField]
    public float JurorHourMin = 14;
    [SerializeField]
    public float JurorHourMax = 17;
    // Juror fame percentage bonus for next level
    [SerializeField]
    public float JurorPassedNextLevelFameAdd = 0.1f;
    // Juror fame percentage decrease in case level is too low
    [SerializeField]
    public float JurorFailedLevelPercentage = 0.5f;
    // Warning yellow percentage before lost profit happen
    [SerializeField]
    public float FameLooseWarningPercentage = 0.05f;
    // Fame lost profit percentage
    [SerializeField]
    public float FameLostPercentage = 0.5f;

    #endregion
    #region GetPropertyAction

    [SerializeField]
    public List<DayHoursInfo> dayHours = new List<DayHoursInfo>();
    #endregion
    public float DayLengthInHours
    {
        get
        {
            if (dayHours.Count > 1)
            {
                // Day length is the span from the first to the last configured hour, so the list
                // must be in hour order.
                return dayHours.Last().Hour - dayHours.First().Hour;
            }
            else
            {
                // Fewer than two entries falls back to an eight-hour day.
                return 8;
            }
        }
    }

    public float DayLengthInMinutes
    {
        get
        {
            return DayLengthInHours * 60f;
        }
    }

    #region BreakableProps

    [SerializeField]
    public float ThersholdToActivateDestroyChance = 25;
    [SerializeField]
    public float DestroyChance = 80;
    [SerializeField]
    public float DestroyTimeCheck = 1f;

    [SerializeField]
    public List<DestructibleActionDefaults> destructibleDefaultValues = new List<DestructibleActionDefaults>();
    [SerializeField]
    public List<DestructibleStatesInfo> destructibleStatesInfo = new List<DestructibleStatesInfo>();

    public float damagePerDoorAction
    {
        set
        {
            HingeDestructable[] doors = FindObjectsOfType<HingeDestructable>();
            foreach (var door in doors)
            {
                door.damagePerDoorAction = value;
            }
        }
    }


    // Id of regularely smoking product
    public int SmellOfBurningID = 999;
    #endregion

    public float RepairBaseValuePerTick = 10;
    public float CostPerPerpercentage = 5;
    public float PercentageConditionNeededToStopRepair = 80;

    public float ThermalsUnderAverageCut = 0.25f;
    public float ThermalsAboveAverageCut = 0.75f;
    public float ThermalsInAveragePeriodCut = 0.05f;

    public float maxMargin = 2;
    public float minMargin = 0.25f;

    [HideInInspector]
    [SerializeField]
    private float qualityWeight;

    [HideInInspector]
    [SerializeField]
    private float realizationTimeWeight;

    public List<int> CountOfRequireRecipes = new List<int>()
    {
        4,//1 daily challenge
        6,//2 CompetitionOrWaitingTime
        9,//3 Rush Hours
        12,//4 DishesOfTheDay
        16,//5 ServeTime
        25,//6 secondDayServeTime
        
    };

    /// <summary>indicates  maximum number recipes what must be completed 

    /// to unlock next item 
    /// because the player has to go through all the functionality of the daily challenge
    /// </summary>
    public float MaxRecipesCountInUnlockRecipeAtEndDayManager = 3;

    /// <summary>
    /// Indicates what star's count must have a recipe to reward for starts.
    /// </summary>
    public float MinimalStarCountForStrike = 8;

    /// <summary>
    /// How many points must have the counter to give +fame
    /// </summary>
    public float MinimalStrikeCounterForAddFame = 1;

    public static Constants Me
    {
        get
        {
            if (me == null)
            {
                me = GetInstance(Resources.Load<Constants>("consts"));

                // maxStars is derived once from the highest star in pointsToStars when the asset
                // is first loaded.
                foreach (var info in me.pointsToStars)
                {
                    if (info.star > me.maxStars)
                        me.maxStars = info.star;
                }
            }

            return me;
        }
    }

    [HideInInspector]
    public float NotificationDuration
    {
        get
        {
            // Converts the millisecond setting to seconds, e.g. 2500 gives 2.5.
            return notificationActiveTime * 0.001f;
        }
    }

    public float RealizationTimeWeight
    {
        get
        {
            return realizationTimeWeight;
        }

        set
        {
            // Values beyond ±1 are ignored; others are clamped to 0..1 and the two weights always
            // sum to 1.
            if (Mathf.Abs(value) > 1.0f)
                return;

            float val = Mathf.Clamp(value, 0, 1);
            realizationTimeWeight = val;
            qualityWeight =  1 - val;
        }
    }

    public float QualityWeight
    {
        get
        {
            return qualityWeight;
        }

        set {
            if (Mathf.Abs(value)>1.0f)
                return;

            float val = Mathf.Clamp(value, 0, 1);
            realizationTimeWeight = 1 - val;
            qualityWeight = val;
        }
    }

    //_________________________Methods

    public static float GetCameraFov()
    {
        return PlayerPrefs.GetFloat(fovPrefsName, fovDefaultValue);
    }

    public int GetFameLevelNumber(int famePoints)
    {
        // Assumes fameInfos is sorted by ascending minFame; at or above the last threshold returns
        // that entry's level.
        if (famePoints >= fameInfos[fameInfos.Count - 1].minFame)
            return fameInfos[fameInfos.Count - 1].level;
        for (int i = 0; i < fameInfos.Count; ++i)
            if (famePoints < fameInfos[i].minFame)
                return i - 1;
        return -1;
    }

    public float GetDayTypeTimeDurationInHours(DayTimeType dayType)
    {
        for (int i = 0; i < dayHours.Count; ++i)
        {
            if (dayHours[i].dayType == dayType)
            {
                // The last listed phase has no successor, so it falls through to the default one
                // hour.
                if (i < dayHours.Count - 1)
                {
                    return dayHours[i + 1].Hour - dayHours[i].Hour;
                }
            }
        }

        return 1;
    }

    public DayTimeType GetDayPhaseOfTime(float hour)
    {
        float maxHourFound = 0;
        DayTimeType foundPhase = DayTimeType.Preparation;
        foreach (DayTimeType type in System.Enum.GetValues(typeof(DayTimeType)))
        {
            float temp = GetDayTypeTimeHour(type);
            // Picks the latest phase starting at or before the hour; phases absent from dayHours
            // read as hour 0.
            if (hour >= temp && temp >= maxHourFound)
            {
                foundPhase = type;
                maxHourFound = temp;
            }
        }
        return foundPhase;
    }

    public float GetDayTypeTimeHour(DayTimeType dayType)
    {
        var index = dayHours.FirstOrDefault(d => d.dayType == dayType);
        if (index != null)
        {
            return index.Hour;
        }

        return 0;
    }

    public int GetExperinceLevel(int experience)
    {
        // Experience at or above the top threshold returns the top level; below it the next
        // higher entry decides.
        if (ExperienceLevelsThreshold.Last().LevelMinExp <= experience)
            return ExperienceLevelsThreshold.Last().Level;

        LevelsInfo level = ExperienceLevelsThreshold.FirstOrDefault(d => d.LevelMinExp > experience);
        if (level != null && level.Level > 0)
        {
            return level.Level - 1;
        }

        return 0;
    }

    public int GetExperienceForLevel(int level)
    {
        var index = ExperienceLevelsThreshold.FirstOrDefault(d => d.Level == level);

        // Throws when no entry has this level, since FirstOrDefault returns null.
        return index.LevelMinExp;
    }

    public FameInfo GetFameLevelInfo(int value)
    {
        return fameInfos.Find(ei => ei.level == value);
    }

    public int GetStars(float points)
    {
        foreach (PointsToStar item in pointsToStars)
            if (points >= item.min && points <= item.max)
                return item.star;
        return 0;
    }

    public float GetPenalty(float quantityRatio, bool additional)
    {
        List<QuantityRatioToPenalty> toGet;
        if(additional)
            toGet = quantityRatioToPenaltyAdditional;
        else
            toGet = quantityRatioToPenalty;

        foreach (QuantityRatioToPenalty item in toGet)
            if (quantityRatio >= item.min && quantityRatio < item.max)
                return item.penalty;
        return 0f;
    }

    /// <summary>
    /// Gets the experince for given position.
    /// </summary>
    /// <param name="position">Position.</param>
    public int GetContestExperince(int position)
    {
        // Takes the first entry whose place is at or beyond the position, so the list must be
        // ordered by place.
        var pos = contestExperienceRewards.FirstOrDefault(d => position <= d.place);

        if (pos != null)
            return pos.experienceGained;

        return ContestBasicExperience;

    }


    [ContextMenu("Setup levels")]
    public void SetupLevels()
    {
        for (int i = 0; i < ExperienceLevelsThreshold.Count; i++)
        {
            if (i == 0)
            {
                // Level 0 starts at 0, level 1 at 1000, then each doubles: 2000, 4000, 8000.
                ExperienceLevelsThreshold[i].LevelMinExp = 0;
            }
            else if (i == 1)
            {
                ExperienceLevelsThreshold[i].LevelMinExp = 1000;
            }
            else
            {
                ExperienceLevelsThreshold[i].LevelMinExp = ExperienceLevelsThreshold[i - 1].LevelMinExp * 2;
            }

            ExperienceLevelsThreshold[i].Level = i;
        }
    }
}
