/*
 * Passes when the latest recipe result was scored by a juror and its stars meet the flagged
 * comparisons against minimumStars; it then completes its quest entries.
 */
using System.Linq;
using UnityEngine;

namespace CS.Quests
{
    public class CSQCScoreDish : CSQuestCondition
    {
        public int minimumStars;
        [EnumFlag]
        public EqualityCondition condition = EqualityCondition.GreaterThan;
        public override void Apply()
        {
            base.Apply();
        }

        public override bool Check()
        {
            var lastResult = PlayerStats.Me.recipesHistory.LastOrDefault();
            // With no recorded result yet, the condition is not met.
            if (lastResult == null)
            {
                return false;
            }
            
            if (lastResult.scoredByJuror)
            {
                bool result = false;
                // Each set flag ORs in its own comparison, and the threshold drops by one when the
                // Contacts perk is unlocked; for example, minimumStars 6 with Equal and
                // GreaterThan set and the perk unlocked passes 5 or more stars.
                if ((condition & EqualityCondition.Equal) > 0)
                {
                    result |= lastResult.stars == minimumStars - (SkillSystem.GetPerk<Contacts>().IsUnlock ? 1 : 0);
                }
                if ((condition & EqualityCondition.GreaterThan) > 0)
                {
                    result |= lastResult.stars  > minimumStars - (SkillSystem.GetPerk<Contacts>().IsUnlock ? 1 : 0);
                }
                if ((condition & EqualityCondition.LessThan) > 0)
                {
                    result |= lastResult.stars < minimumStars - (SkillSystem.GetPerk<Contacts>().IsUnlock ? 1 : 0);
                }

                if (result)
                {
                    FinishQuests();
                }

                return result;
            }

            return false;
        }
    }
}
