/*
 * Completes when a check finds zero broken bottles today, and then stays complete.
 */
using UnityEngine;

namespace CS.DailyQuests {
   public class BreakableBottlesQuest : BaseDailyQuest {
      public override bool CheckIfCompleted() {
         this.Completed |= PlayerStats.Me.dailyBrokenBottles == 0;
         return base.CheckIfCompleted();
      }
   }
}
