/*
 * Completes when a check finds zero broken plates today, and then stays complete.
 */
using UnityEngine;

namespace CS.DailyQuests {
   public class BreakablePlatesQuest : BaseDailyQuest {

      public override bool CheckIfCompleted() {
         this.Completed |= PlayerStats.Me.dailyBrokenPlates == 0;
         return base.CheckIfCompleted();
      }
   }
}
