/*
 * Passes once a new day reaches its preparation phase.
 */
using UnityEngine;

namespace CS.Quests {
    public class CSQCNewDayStarted : CSQuestCondition {

        public override bool Check() {
            return TimeManager.Me.currentDayTime == DayTimeType.Preparation;
        }
    }
}
