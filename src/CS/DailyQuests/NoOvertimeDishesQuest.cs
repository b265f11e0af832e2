using System.Linq;
using CS.DailyQuests;

namespace CS.DailyQuests
{

    /// <summary>
    /// Represents quest of giving out all the days dishes without overtime
    /// </summary>
    public class NoOvertimeDishesQuest : BaseDailyQuest
    {
        public override bool CheckIfCompleted()
        {
            // This checks the whole recipe history, not only today's dishes.
            bool hasOvertimedDish = PlayerStats.Me.recipesHistory.Any(d => d.time > LanleTix.Singleton<RecipesManager>.Me.GetRecipeEstimatedTime(d.ID));

            Completed |= !hasOvertimedDish;

            return base.CheckIfCompleted();
        }
    }

}
