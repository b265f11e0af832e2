using System.Linq;
using UnityEngine;

namespace CS.DailyQuests
{
    /// <summary>
    /// Represents quest of giving out dish with defined stars
    /// </summary>
    public class GiveOutDishWithScoreQuest : BaseDailyQuestWithOnOrderFinishedCheck
    {

        /// <summary>
        /// Score with which you need to give out n recipes
        /// </summary>
        public int ScoreToGain;

        /// <summary>
        /// Number of recipes with such score that need to be gained to complete the quest
        /// </summary>
        public int NoOfDishesToServe = 1;


        public override bool CheckIfCompleted()
        {
            var dishesGivenOut = from recipeHistory in PlayerStats.Me.recipesHistory
                                 where recipeHistory.dayNum == PlayerStats.Me.DayNum
                                 select recipeHistory;

            if (dishesGivenOut != null)
            {
                // With a target of one, Any stops at the first match instead of counting all
                // dishes.
                if (NoOfDishesToServe == 1)
                {
                    Completed |= dishesGivenOut.Any(d => d.stars >= ScoreToGain);
                }
                else
                {
                    Completed |= dishesGivenOut.Count(d => d.stars >= ScoreToGain) >= NoOfDishesToServe;
                }
            }

            return base.CheckIfCompleted();
        }

        /// <summary>
        /// Get description returning formatted quest desrciption
        /// </summary>
        /// <returns>Formatted quest desciption string</returns>
        public override string GetDescription()
        {
            // Stars are stored as half-steps, so the description shows half the value. Example:
            // ScoreToGain 7 is shown as 3.5.
            return string.Format(base.GetDescription(), ScoreToGain * 0.5f);
        }

        /// <summary>
        /// Method initializing class fields with data from the DailyQuest - needs to be called after construction of BaseDailyQuest object
        /// </summary>
        /// <param name="dailyQuestData">Quest data object</param>
        public override void Initialize(DailyQuest dailyQuestData)
        {
            base.Initialize(dailyQuestData);

            ScoreToGain = dailyQuestData.IntParams[0];
            // Needs two int params; a missing one throws here instead of keeping the default of 1.
            NoOfDishesToServe = dailyQuestData.IntParams[1];
        }

    }
}
