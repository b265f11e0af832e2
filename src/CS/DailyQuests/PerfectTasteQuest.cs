using System.Linq;

namespace CS.DailyQuests
{

    /// <summary>
    /// Represents quest of giving out dishes with perfect taste during whole day
    /// </summary>
    public class PerfectTasteQuest : BaseDailyQuestWithOnOrderFinishedCheck
    {
        public override void StartQuest()
        {
            base.StartQuest();
        }

        /// <summary>
        /// Method checking on order finished if taste for all dizhes is perfect
        /// if this is not the case than quest fails
        /// </summary>
        /// <param name="rh">Recipe finished</param>
        protected override void CheckQuestOnOrderFinished(Recipe rh)
        {
            // A taste score must equal exactly 1 as a float; any other value fails the quest. The
            // flag is never cleared later.
            bool otherThanPerfect = rh.dishComponents.Any(d => d.FinalTasteScore != 1);

            if(otherThanPerfect)
            {
                Completed = true;
            }

            // The base check runs after the failure flag is set, so it sees the updated state.
            base.CheckQuestOnOrderFinished(rh);
        }
    }

}
