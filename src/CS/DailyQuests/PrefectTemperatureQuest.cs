using System.Linq;

namespace CS.DailyQuests
{
    /// <summary>
    /// Represetns quest of serving dishes with prefect temperature during whole day
    /// </summary>
    public class PrefectTemperatureQuest : BaseDailyQuestWithOnOrderFinishedCheck
    {

        public override void StartQuest()
        {
            base.StartQuest();
        }

        /// <summary>
        /// Method checking on order finished if temperature for all dishes is best
        /// if this is not the case than quest fails
        /// </summary>
        /// <param name="rh">Recipe finished</param>
        protected override void CheckQuestOnOrderFinished(Recipe rh)
        {
            // Components with zero temperature weight are skipped; all others need a score of
            // exactly 1f to keep the quest alive.
            bool otherThanBest = rh.dishComponents
                                                .Any(d => d.temperatureScoreWeight > 0 
                                                            ? d.FinalTemperatureScore != 1f 
                                                            : false);

            if (otherThanBest)
            {
                // Setting Completed to true here marks the quest as failed for the whole day.
                Completed = true;
            }

            base.CheckQuestOnOrderFinished(rh);
        }
    }

}
