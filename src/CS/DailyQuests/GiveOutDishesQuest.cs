using System.Linq;

namespace CS.DailyQuests
{
    /// <summary>
    /// Counts today's dishes with at least one star.
    /// </summary>
    public class GiveOutDishesQuest : BaseDailyQuestWithOnOrderFinishedCheck
    {
        /// <summary>
        /// Defines the minimum amount of dishes that need to be given out to complete the quest
        /// </summary>
        public int DishesToGiveOut;


        public override bool CheckIfCompleted()
        {
            var dishesGivenOut = from recipeHistory in PlayerStats.Me.recipesHistory
                                 where recipeHistory.dayNum == PlayerStats.Me.DayNum
                                 select recipeHistory;

            // A LINQ query expression is never null, so this branch always runs.
            if (dishesGivenOut != null)
            {
                // Dishes served with zero stars are not counted toward the target.
                Completed |= dishesGivenOut.Count(d => d.stars > 0) >= DishesToGiveOut;
            }

            return base.CheckIfCompleted();
        }

        /// <summary>
        /// Get description returning formatted quest desrciption
        /// </summary>
        /// <returns>Formatted quest desciption string</returns>
        public override string GetDescription()
        {
            return string.Format(base.GetDescription(), DishesToGiveOut);
        }

        /// <summary>
        /// Method initializing class fields with data from the DailyQuest - needs to be called after construction of BaseDailyQuest object
        /// </summary>
        /// <param name="dailyQuestData">Quest data object</param>
        public override void Initialize(DailyQuest dailyQuestData)
        {
            base.Initialize(dailyQuestData);
            // Reads IntParams[0]; the quest data must hold at least one int parameter.
            DishesToGiveOut = dailyQuestData.IntParams[0];
        }

    }
}
