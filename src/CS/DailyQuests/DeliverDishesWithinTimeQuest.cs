using System.Collections.Generic;
using System.Linq;

namespace CS.DailyQuests
{

    /// <summary>
    /// Quest representation of the defined number of dishes that needs to be given out in the defined time
    /// </summary>
    public class DeliverDishesWithinTimeQuest : BaseDailyQuest
    {
        public int numberOfDishesToGiveOut;
        public float timeInSeconds;


        /// <summary>
        /// Start quest - subscribe to action for on recipe end
        /// </summary>
        public override void StartQuest()
        {
            base.StartQuest();

            // Completion is only evaluated when a recipe ends, not on a timer.
            LanleTix.Singleton<RecipesManager>.Me.OnRecipeEnd += CheckDishes;
        }

        /// <summary>
        /// Methods which check dishes, if numberOfDishes are given out withing the time in epent between the last and n-th recipe
        /// If so then completed set to true
        /// </summary>
        /// <param name="rh">RecipeHistory started quest</param>
        void CheckDishes(Recipe rh)
        {
            bool newComplete = true;
            List<RecipeHistory> history = PlayerStats.Me.recipesHistory;

            // With fewer served dishes than required there is no window to measure yet.
            if (history.Count < numberOfDishesToGiveOut)
                return;

            RecipeHistory lastElement = history.Last();
            // The window spans the last N dishes. Example: N = 3 with 10 dishes checks entries 7
            // through 9, so 3 consecutive serves.
            RecipeHistory nthElement = history[history.Count - numberOfDishesToGiveOut];

            // Dishes from different days never count as one window.
            if (lastElement.dayNum == nthElement.dayNum)
            {
                if (lastElement.serveTime - nthElement.serveTime <= timeInSeconds)
                {
                    // Unsubscribes as soon as the window is met, so later recipes cannot
                    // re-trigger this check.
                    LanleTix.Singleton<RecipesManager>.Me.OnRecipeEnd -= CheckDishes;
                    Completed |= newComplete;
                }
            }

        }

        /// <summary>
        /// Method initializing class fields with data from the DailyQuest - needs to be called after construction of BaseDailyQuest object
        /// </summary>
        /// <param name="dailyQuestData">Quest data object</param>
        public override void Initialize(DailyQuest dailyQuestData)
        {
            base.Initialize(dailyQuestData);

            numberOfDishesToGiveOut = dailyQuestData.IntParams[0];
            timeInSeconds = dailyQuestData.FloatParams[0];
        }
    }
}
