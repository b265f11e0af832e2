using CS.DailyQuests;
using UnityEngine;

namespace CS.DailyQuests
{
    /// <summary>
    /// Represents quest of no prep dish reset during whole day
    /// </summary>
    public class NoResetQuest : InverseCompletionDailyQuest
    {

        public NoResetQuest() { }

        /// <summary>
        /// Registering method on OnPerkUsed event of ResetDishTimePerk
        /// </summary>
        public override void StartQuest()
        {
            // If the player does not own the perk, nothing subscribes and the quest cannot fail.
            ResetDishTimePerk rp = SkillSystem.GetPerk<ResetDishTimePerk>();

            if (rp != null)
            {
                rp.OnPerkUsed += FailQuest;
            }

            base.StartQuest();
        }

        /// <summary>
        /// Mehtod failing quest on perk ResetDishTimePerk usage
        /// </summary>
        private void FailQuest()
        {
            Completed = true;

            // The perk is looked up again to unsubscribe, so every later use of the perk is
            // ignored after the first failure.
            ResetDishTimePerk rp = SkillSystem.GetPerk<ResetDishTimePerk>();

            if (rp != null)
            {
                rp.OnPerkUsed -= FailQuest;
            }
        }
    }
}
