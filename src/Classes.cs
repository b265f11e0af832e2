/*
 * Serializable tuning records for fame levels, recipe rating ranges, contests, fluids, breakable
 * objects, dish components and daily dishes; Constants keeps lists or single instances of them.
 * Most classes are plain inspector fields, and only FameInfo computes anything. It splits a day
 * into preparation, serve and cleaning phases from the serve length and two skill-scaled
 * percentages. On first read it also works out how long rush hours last and where they start,
 * using the serve period length from TimeManager.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class FameInfo
{
    public enum NextRecipeMode
    {
        SECONDS_AFTER = 0,
        PERCENTAGE_OF_PREVIOUS = 1
    }

    public int level;
    public int minFame;
    public List<float> fameAdd;
    public List<int> tipAdd;
    public List<ESocialGroup> socialGroup;
    public float recipeProfitMultiplier;
    public float recipeBackupTime;
    public float realizationOverMultiplier;
    public float serveTimeInRealMinutes;
    public float preparationTimePercentage = 0.1f;
    public float cleaningTimePercentage = 0.1f;
    public float eventBaseAssignChance = 0.65f;
    public float eventAssignIncrease = 0.15f;

    public bool eventsActive;
    public int maxEventsNo;

    public float minDishIntensity = 4;
    public float maxDishIntensity = 7;

    public Recipe.RecipeLevel yelperMinLevel;

    public float firstRecipeMin;
    public float firstRecipeMax;

    public float rushHoursPeriod;
    public float rushHoursMinIntensity;
    public float rushHoursMaxIntensity;

    /// <summary>
    /// -1 marks the offset as not yet computed; RushHoursOffset fills it on first read and keeps
    /// that value afterwards.
    /// </summary>
    private float rushHoursOffset = -1;
    // _________Properties
    public float DayTimeInRealMinutes
    {
        // Serve time is the share left after preparation and cleaning, so the whole day is serve
        // time divided by that share: with 9 serve minutes and both percentages at 0.1 (skill
        // multiplier 1), the day is 9 / 0.8 = 11.25 minutes. The two percentages must sum below 1
        // for a positive day length.
        get { return serveTimeInRealMinutes / (1 - (PreparationTimePercentage + CleaningTimePercentage)); }
    }

    public float PreparationPhaseInRealMinutes
    {
        // Continuing the example, 11.25 × 0.1 = 1.125 real minutes of preparation; cleaning is
        // derived the same way from its own percentage.
        get { return DayTimeInRealMinutes * PreparationTimePercentage; }
    }

    public float CleaningPhaseInRealMinutes
    {
        get { return DayTimeInRealMinutes * CleaningTimePercentage; }
    }

    public float PreparationTimePercentage
    {
        // The skill multiplier is read on every access, so a skill change applies on the next
        // read; a multiplier above 1 lengthens preparation and, through DayTimeInRealMinutes, the
        // whole day, while serve time stays fixed.
        get { return preparationTimePercentage * SkillSystem.GetSkill<LongerPreparationPhaseTime>().GetMultipler(); }
    }

    public float CleaningTimePercentage
    {
        get { return cleaningTimePercentage * SkillSystem.GetSkill<LongerCleaningPhaseTime>().GetMultipler(); }
    }

    public float RushHoursOffset
    {
        get
        {
            // Centres the rush window in the serve period: a 600-second period with
            // rushHoursPeriod 0.3 gives RushHoursTime 180 and an offset of (600 - 180) / 2 = 210,
            // so rush hours run from 210 to 390 seconds. No rush time gives offset 0.
            if (rushHoursOffset == -1)
            {
                if (RushHoursTime == 0)
                    rushHoursOffset = 0;
                else
                    rushHoursOffset = (TimeManager.Me.GetServePeriodTimeInSeconds() - RushHoursTime) / 2;
            }

            return rushHoursOffset;
        }
    }

    private float rushHoursTime = -1f;
    public float RushHoursTime
    {
        get
        {
            // Computed once on first read; rushHoursPeriod is a fraction of the serve period, and
            // 0 turns rush hours off.
            if (rushHoursTime == -1)
            {
                rushHoursTime = (rushHoursPeriod == 0) ? 0 : TimeManager.Me.GetServePeriodTimeInSeconds() * rushHoursPeriod;
            }

            return rushHoursTime;
        }
    }
}

[Serializable]
public class RecipeInfos
{
    public int overtimeFeedCount;
    public int dishOverFeedCount;
    public int dishDangerousFeedCount;
       
    public Vector2 semiRaw;
    public Vector2 perfect;
    public Vector2 tooMuch;
    public Vector2 semiBland;
    public Vector2 perfectSpice;
    public Vector2 tooSpicy;
}

[Serializable]
public class ContestExperienceRewards
{
    public int place;
    public int experienceGained;
}

[Serializable]
public class DayHoursInfo
{
    public DayTimeType dayType;
    public float Hour;
}

[Serializable]
public class FluidInfos
{
    public int MixtureID;
    public int CreamID;
    public int DressingID;
    public int SoupID;
    public float CreamRatio;
    public float DressingRatio;
    public float SoupRatio;
    public float sinkWarmWaterTemperature;
    public float tasteContentValue;
    public float StartingFluidsTemperature;
}

[Serializable]
public class ContestsInfos
{
    public int minDifferentInterval;
    public int minSameInterval;
    public int minGoldStatueLeftInterval;
    public int allGoldsAchievedInterval;
    public float contestsChance;
    public int ratRewardID;

    public float firstPlace;
    public float firstPlaceRange;
    public float secondPlace;
    public float secondPlaceRange;
    public float thirdPlace;
    public float thirdPlaceRange;

    public float jurorWeight;
}

[Serializable]
public class DestructibleActionDefaults
{
    public DestructibleBase.States state;
    public float destroyChance;
}

[Serializable]
public class DestructibleStatesInfo
{
    public DestructibleBase.States state;
    public float Max;
    public float Min;
}

[Serializable]
public class DishComponentInfos
{
    public List<int> toxicTastesIds;

    public float perfectRangeMultiplier;
    public float goodRangeMultiplier;
    public float eatableRangeMultiplier;

    public float unwantedInsignificantRatio;
    public float unwantedNoticableRatio;
    public float unwantedUnacceptableRatio;

    public float unwantedInsignificantMultiplier;
    public float unwantedNoticableMultiplier;
    public float unwantedUnacceptableMultiplier;

    public float unwantedProductsQuantitySmall;
    public float unwantedProductsQuantityLarge;

    public float unwantedProductsQuantitySmallMultiplier;
    public float unwantedProductsQuantityLargeMultiplier;
}

[Serializable]
public class DishesOfDayInfo
{
    public int recipesMin;
    public int dishesOfDaySpawns;
}
