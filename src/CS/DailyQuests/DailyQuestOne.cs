/*
 * Completes once DailyFame exceeds the first float parameter. Initialize needs at least two
 * FloatParams and one StringParam. The description fills any {0} and {1} placeholders in the
 * localized text with the threshold and the string.
 */
using UnityEngine;

namespace CS.DailyQuests {
   public class DailyQuestOne : BaseDailyQuest {
      public float floatParam1;
      private string stringParam1;
      public float floatParam2;

      public override bool CheckIfCompleted() {
         this.Completed |= PlayerStats.Me.DailyFame > floatParam1;
         return base.CheckIfCompleted();
      }

      public override void Initialize(DailyQuest dailyQuestData) {
         base.Initialize(dailyQuestData);
         floatParam1 = dailyQuestData.FloatParams[0];
         stringParam1 = dailyQuestData.StringParams[0];
         floatParam2 = dailyQuestData.FloatParams[1];
      }

      public override string GetDescription() {
         return string.Format(base.GetDescription(), floatParam1, stringParam1);
      }
   }
}
