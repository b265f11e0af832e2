/*
 * Passes when the player's fame compares with targetFame in the way the condition flags set, and
 * then finishes the quests.
 */
using CS.Quests;
using UnityEngine;

namespace CS.Quests {
    public class CSQCHasFame : CSQuestCondition {

        public int targetFame;

        [EnumFlag]
        public EqualityCondition condition = EqualityCondition.GreaterThan;

        public override void Apply() {
            base.Apply();
        }

        public override bool Check() {
            bool test = false;
            // The flags combine with OR: EqualsTo plus GreaterThan gives fame >= targetFame, so
            // fame 10 against a target of 10 passes, while GreaterThan alone fails.
            if ((condition & EqualityCondition.EqualsTo) > 0) {
                test = test || PlayerStats.Me.fame == targetFame;
            }
            if ((condition & EqualityCondition.GreaterThan) > 0) {
                test = test || PlayerStats.Me.fame > targetFame;
            }
            if ((condition & EqualityCondition.LessThan) > 0) {
                test = test || PlayerStats.Me.fame < targetFame;
            }

            if (test) {
                FinishQuests();
            }

            return test;
        }
    }
}
