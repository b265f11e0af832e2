/*
 * Passes once the day reaches its end phase; Check finishes no quests itself.
 */
using UnityEngine;

namespace CS.Quests {
    public class CSQCDayEnded : CSQuestCondition {

        public override void Apply() {
            base.Apply();
        }

        public override bool Check() {
            return TimeManager.Me.currentDayTime == DayTimeType.EndDay;
        }
    }
}
