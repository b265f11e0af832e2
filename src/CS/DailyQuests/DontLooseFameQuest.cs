using UnityEngine;

namespace CS.DailyQuests
{

    /// <summary>
    /// Loose some fame quest
    /// Quest is completed when player does not loose any FAME points during the whole day
    /// </summary>
    public class DontLooseFameQuest : InverseCompletionDailyQuest
    {

        /// <summary>
        /// Subscribe OnFameChange in PlayerStats.me to CheckCompletionOnFameChange
        /// </summary>
        public override void StartQuest()
        {
            // Subscribes before base.StartQuest so no fame change is missed. Fame is passed as a
            // change, and only a negative change sets the flag.
            PlayerStats.Me.OnFameChange += CheckCompletionOnFameChange;

            //Quest is complited on start - player did not looser any fame yet 
            base.StartQuest();
        }

        /// <summary>
        /// Method checking completion on OnFameChange action and unsubscribing from this action
        /// </summary>
        /// <param name="fame">Fame points</param>
        private void CheckCompletionOnFameChange(float fame)
        {
            if(fame < 0)
            {
                // On inverse quests a true Completed means failed; the handler then unsubscribes
                // because failure cannot be undone.
                Completed = true;
                PlayerStats.Me.OnFameChange -= CheckCompletionOnFameChange;
            }
        }
    }
}
