using System.Collections.Generic;
using System.Linq;

namespace CS.DailyQuests
{
    /// <summary>
    /// Completes when enough of today's dishes were served with at least TimeToSave minutes to
    /// spare.
    /// </summary>
    public class GiveOutDishWithTimeLeft : BaseDailyQuestWithOnOrderFinishedCheck
    {
        /// <summary>
        /// Number of the dishes to give out
        /// </summary>
        public int DishesToGiveOut;

        /// <summary>
        /// Defines how much minimum time in seconds left on the dish is required to complete the quest
        /// </summary>
        public float TimeToSave;


        public override bool CheckIfCompleted()
        {
            List<RecipeHistory> todaysDishesGivenOut = (from recipeHistory in PlayerStats.Me.recipesHistory
                                                        where recipeHistory.dayNum == PlayerStats.Me.DayNum
                                                        select recipeHistory).ToList();

            //No enough dishes given out
            if (todaysDishesGivenOut.Count() < DishesToGiveOut)
                return false;

            //Dishes that have saved enough time
            int dishesCompleted = 0;

            foreach (RecipeHistory recipeHistory in todaysDishesGivenOut)
            {
                float maxTime = LanleTix.Singleton<RecipesManager>.Me.GetRecipeEstimatedTime(recipeHistory.ID);

                // TimeToSave is in minutes and the recipe times are in seconds. Example: 1.5
                // minutes needs 90 seconds saved.
                if (maxTime - recipeHistory.time >= TimeToSave * 60)
                {
                    dishesCompleted++;
                }
            }

            Completed |= dishesCompleted >= DishesToGiveOut;

            return base.CheckIfCompleted();
        }

        /// <summary>
        /// Get description returning formatted quest desrciption
        /// </summary>
        /// <returns>Formatted quest desciption string</returns>
        public override string GetDescription()
        {
            // The description shows the minute value unchanged.
            return string.Format(base.GetDescription(), TimeToSave);
        }

        /// <summary>
        /// Method initializing class fields with data from the DailyQuest - needs to be called after construction of BaseDailyQuest object
        /// </summary>
        /// <param name="dailyQuestData">Quest data object</param>
        public override void Initialize(DailyQuest dailyQuestData)
        {
            base.Initialize(dailyQuestData);
            DishesToGiveOut = dailyQuestData.IntParams[0];
            TimeToSave = dailyQuestData.FloatParams[0];
        }
    }
}
