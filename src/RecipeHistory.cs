/*
 * Serializable record of one served dish: scores, money, fame and experience deltas, a publishing
 * countdown and refund flags. CloseToPublish counts timeToPublish down, and the entry counts as
 * published once that value is below zero. Process applies the container cost, pays profit and tip
 * unless the dish is refunded, and appends a social text key chosen by refund state or star count.
 */
using System;
using System.Collections.Generic;
using LanleTix;
using UnityEngine;

[Serializable]
public class RecipeHistory
{
    public int ID;
    public int stars;
    public int dayNum;
    public int fameDelta;
    public int expDelta;
    public int containerCost;

    public float time;
    public float tip;
    public float profit;

    public float tasteScore;
    public float technicalScore;
    public float realizationScore;
    public float finalScore;

    public System.Collections.Generic.List<DishComponent> dishComponents;

    public string screenshotFileName;
    public bool unhealthlyObject;
    public float timeToPublish;

    public bool failed;
    public bool refundConditionsFulfilled;
    public bool refundNeeded;

    public bool scoredByCritic;
    public bool scoredByJuror;

    public RecipeMistakesData mistakes;
    public float serveTime;
    public System.Collections.Generic.List<string> socialText = new List<string>();

    public RecipeHistory()
    {
    }

    public bool Published
    {
        get
        {
            return timeToPublish < 0;
        }
    }

    public void CloseToPublish(float time)
    {
        timeToPublish -= time;
    }

    /// <summary>
    /// Realize finances etc Based on recipe state (refunded or normal)
    /// </summary>
    public void Process(bool refund)
    {
        // Applied whether or not the dish is refunded.
        PlayerStats.Me.ChangeCash(containerCost, PlayerStats.CashType.CONTAINERS);

        if (!refund)
        {
            // The tip is taken out of profit before the skill multiplier and then paid separately
            // without scaling. For example, profit 100, tip 20 and multiplier 1.1 pay 88 plus 20.
            float moneyToSum = Mathf.RoundToInt(((profit - tip) * SkillSystem.GetSkill<BetterCashGrantsFromRecipes>().GetMultipler()));
            PlayerStats.Me.ChangeCash(moneyToSum, PlayerStats.CashType.PROFIT);
            PlayerStats.Me.ChangeCash(tip, PlayerStats.CashType.TIP);
        }

        if (refund)
        {
            PlayerStats.Me.AchieveMilestone(PlayerStats.Milestones.Refund);
            Singleton<AchievementsManager>.Me.ExecuteEvent(AchievementsManager.Action.Refund, null);
            socialText.Add("Refunded");
        }
        else
        {
            // Star bands are up to 4, 5 to 7, and 8 or more.
            if (stars <= 4)
            {
                socialText.Add("NotRefunded");
            }
            else if (stars <= 7)
            {
                socialText.Add("DishPrettyNeat");
            }
            else
            {
                socialText.Add("DishReallyGood");
            }
            Singleton<AchievementsManager>.Me.ExecuteEvent(AchievementsManager.Action.Money, Mathf.RoundToInt(profit));
        }
    }
}
