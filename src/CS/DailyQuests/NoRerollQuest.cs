namespace CS.DailyQuests
{
    /// <summary>
    /// Represents quest of no rerolling order tasks during whole day
    /// </summary>
    public class NoRerollQuest : InverseCompletionDailyQuest
    {
        public NoRerollQuest() { }

        /// <summary>
        /// Registering method on OnPerkUsed event of reroll perk
        /// </summary>
        public override void StartQuest()
        {
            // If the player does not own the perk, nothing subscribes and the quest cannot fail.
            RerollPerk rp = SkillSystem.GetPerk<RerollPerk>();

            if (rp != null)
            {
                rp.OnPerkUsed += FailQuest;
            }

            base.StartQuest();
        }

        /// <summary>
        /// Mehtod failing quest on perk reroll usage
        /// </summary>
        private void FailQuest()
        {
            Completed = true;

            // The perk is looked up again for the unsubscribe; this assumes GetPerk returns the
            // same instance each time.
            RerollPerk rp = SkillSystem.GetPerk<RerollPerk>();

            if (rp != null)
            {
                rp.OnPerkUsed -= FailQuest;
            }
        }
    }


}
