using System.Linq;

namespace CS.DailyQuests
{

    /// <summary>
    /// Quest representing prefec technical during entire day
    /// </summary>
    public class PerfectTechnicalQuest : BaseDailyQuestWithOnOrderFinishedCheck
    {

        public override void StartQuest()
        {
            base.StartQuest();
        }

        /// <summary>
        /// Method checking on order finished if technical for all dishes is perfect
        /// if this is not the case than quest fails
        /// </summary>
        /// <param name="rh">Recipe finished</param>
        protected override void CheckQuestOnOrderFinished(Recipe rh)
        {
            // Components with zero technical weight are skipped, so they cannot fail the quest.
            bool otherThanPerfect = rh.dishComponents
                                                .Any(d => d.technicalScoreWeight > 0 
                                                            ? d.FinalTechnicalScore != 1 
                                                            : false);

            if (otherThanPerfect)
            {
                // On this quest, setting Completed to true counts as failing it, according to the
                // class description.
                Completed = true;
            }

            base.CheckQuestOnOrderFinished(rh);
        }
    }

}
