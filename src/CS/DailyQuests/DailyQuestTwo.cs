/*
 * Completes once DailyFame exceeds 20, and then stays completed.
 */
using UnityEngine;

namespace CS.DailyQuests {
   public class DailyQuestTwo : BaseDailyQuest {
      public override bool CheckIfCompleted() {
         Completed |= PlayerStats.Me.DailyFame > 20;
         return Completed;
      }
   }
}
