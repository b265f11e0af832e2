/*
 * ScriptableObject describing a cooking contest. Its isPossible property decides whether the
 * player may enter the contest now. GetInstance makes a runtime copy with the prize reset and a
 * new global id taken from the save manager.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using LanleTix;


[CreateAssetMenu]
public class Contest : ScriptableObjectExtended<Contest>
{
    public int LastEncounter { get; set; }
    public int minFameLevel;
    public int neededRecipes;
    public int ID;
    public List<Recipe> contestRecipes = new List<Recipe>();
    [HideInInspector]
    public int globalId;
    public int rewardID;
    /// <summary>
    /// Four checks must all pass: the fame level, enough known recipes from contestRecipes, a
    /// minimum day gap if this contest was the last one held, and no Gold prize won yet. Reading
    /// the property also refreshes recipesAvailableToUse. Example: last held on day 10, today is
    /// day 13 and minSameInterval is 5; 3 is less than 5, so the result is false.
    /// </summary>
    public bool isPossible {
        get {
            bool levelTest = minFameLevel <= PlayerStats.Me.fameLevel;
            recipesAvailableToUse = LanleTix.Singleton<RecipesManager>.Me.knownRecipes.Where(p => contestRecipes.Contains(p) == true).ToList();
            bool recipesTest = recipesAvailableToUse.Count >= neededRecipes;

            bool timeTest = true;
            if (LanleTix.Singleton<EventsManager>.Me.LastContestDay != -1 && LanleTix.Singleton<EventsManager>.Me.LastContestID != -1 && LanleTix.Singleton<EventsManager>.Me.LastContestID == ID)
            {
                timeTest = (PlayerStats.Me.DayNum - LanleTix.Singleton<EventsManager>.Me.LastContestDay) >= Constants.Me.contestInfos.minSameInterval;
            }
            bool prizeTest = acquiredPrize != PrizeType.Gold;

            return levelTest && recipesTest && timeTest && prizeTest;
        }
    }
    List<Recipe> recipesAvailableToUse = new List<Recipe>();
    [HideInInspector]
    public PrizeType acquiredPrize = PrizeType.None;

    public Contest GetInstance()
    {
        Contest instance = ScriptableObjectExtended<Contest>.GetInstance(this);
        instance.acquiredPrize = PrizeType.None;
        instance.globalId = LanleTix.Singleton<SaveLoadManager>.Me.GetGlobalId();
        return instance;
    }
}
