namespace CS.DailyQuests
{

    /// <summary>
    /// No repairs during whole day quest, repairs means in-day repairs
    /// </summary>
    public class NoRepairsQuest : InverseCompletionDailyQuest
    {
        public NoRepairsQuest() { }

        /// <summary>
        /// Subscribe to on repair to complete the quest
        /// </summary>
        public override void StartQuest()
        {
            //param on OnRepair is a repair cost in Red Gold
            RepairMode.OnRepair += CheckCompletion;
            base.StartQuest();
        }

        /// <summary>
        /// Check if the completion is there
        /// </summary>
        /// <param name="a">Cost of repair</param>
        private void CheckCompletion(int a)
        {
            // Marks failure and unsubscribes after the first repair.
            Completed = true;
            RepairMode.OnRepair -= CheckCompletion;
        }
    }
}
