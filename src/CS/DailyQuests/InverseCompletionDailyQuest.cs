namespace CS.DailyQuests
{
    /// <summary>
    /// Inverse completion daily quest is a qeust which completion state starts as completed and can't be compklieted while day lasts
    /// E.x. already completed means: getting daily bonus, not loosing fame and etc.
    /// </summary>
    public class InverseCompletionDailyQuest : BaseDailyQuest
    {
        /// <summary>
        /// The setter assigns the field directly and bypasses any logic in the base setter; here
        /// true means the quest failed.
        /// </summary>
        public override bool Completed
        {
            get => base.Completed;
            set
            {
                //Setter writes the field directly
                completed = value;
            }
        }

        /// <summary>
        /// Quest counts as completed unless it was marked as failed during the day
        /// </summary>
        /// <returns>TRUE if the quest was not failed</returns>
        public override bool CheckIfCompleted()
        {
            // The result is inverted: the quest succeeds only if nothing marked it during the day.
            // UIRepresentation must already be set.
            if (!Completed)
            {
                UIRepresentation.FinishQuest();
                return true;
            }
            return false;
        }
    }
}
