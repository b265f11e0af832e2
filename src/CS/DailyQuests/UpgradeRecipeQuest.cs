namespace CS.DailyQuests
{

    /// <summary>
    /// Quest representing task of upgrading one of the recipes
    /// </summary>
    public class UpgradeRecipeQuest : BaseDailyQuest
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public UpgradeRecipeQuest() { }

        /// <summary>
        /// Initializes quest to start working - subscribing for events completion
        /// </summary>
        public override void StartQuest()
        {
            // Any recipe upgrade completes the quest; it unsubscribes after the first one.
            LanleTix.Singleton<RecipesManager>.Me.OnRecipeUpgrade += CompleteQuest;

            base.StartQuest();
        }

        /// <summary>
        /// Completes puest and unsubscribes it from events completion
        /// </summary>
        private void CompleteQuest()
        {
            // Unsubscribes before setting the flag, so anything reacting to completion cannot
            // trigger the handler a second time.
            LanleTix.Singleton<RecipesManager>.Me.OnRecipeUpgrade -= CompleteQuest;
            Completed = true;
        }
    }
}
