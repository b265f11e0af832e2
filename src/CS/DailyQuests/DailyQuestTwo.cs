using UnityEngine;

namespace CS.DailyQuests {
   public class DailyQuestTwo : BaseDailyQuest {
      public override bool CheckIfCompleted() {
         // This is recomputed on every call and never writes Completed.
         return PlayerStats.Me.DailyFame > 20;
      }
   }
}
