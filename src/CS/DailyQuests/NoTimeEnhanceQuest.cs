using CS.DailyQuests;

namespace CS.DailyQuests
{
    /// <summary>
    /// Represents quest ofno prep time enhancement pwrk usage during whole day
    /// </summary>
    public class NoTimeEnhanceQuest : InverseCompletionDailyQuest
    {

        public NoTimeEnhanceQuest() { }

        /// <summary>
        /// Registering method on OnPerkUsed event of TimeEnhancerPerk
        /// </summary>
        public override void StartQuest()
        {
            // If the player does not own the perk, nothing subscribes and the quest cannot fail.
            TimeEnhancerPerk rp = SkillSystem.GetPerk<TimeEnhancerPerk>();

            if (rp != null)
            {
                rp.OnPerkUsed += FailQuest;
            }

            base.StartQuest();
        }

        /// <summary>
        /// Mehtod failing quest on perk TimeEnhancerPerk usage
        /// </summary>
        private void FailQuest()
        {
            Completed = true;

            // The perk is looked up again to unsubscribe, so a single use is enough to fail the
            // quest.
            TimeEnhancerPerk rp = SkillSystem.GetPerk<TimeEnhancerPerk>();

            if (rp != null)
            {
                rp.OnPerkUsed -= FailQuest;
            }
        }

    }
}
