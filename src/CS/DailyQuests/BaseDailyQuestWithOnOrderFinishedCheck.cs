/*
 * Re-runs this quest's completion check every time RecipesManager raises OnRecipeEnd. StartQuest
 * subscribes the handler, and setting Completed to true unsubscribes it, so a finished quest no
 * longer reacts to recipe events.
 */
using UnityEngine;

namespace CS.DailyQuests {
	public class BaseDailyQuestWithOnOrderFinishedCheck : BaseDailyQuest {
      public override bool Completed {
         get {
            return base.Completed;
         }
         set {
            if (value == true) {
               LanleTix.Singleton<RecipesManager>.Me.OnRecipeEnd -= CheckQuestOnOrderFinished;
            }
            base.Completed = value;
         }
      }

      public override void StartQuest() {
         base.StartQuest();
         LanleTix.Singleton<RecipesManager>.Me.OnRecipeEnd += CheckQuestOnOrderFinished;
      }

      protected virtual void CheckQuestOnOrderFinished(Recipe rh) {
         CheckIfCompleted();
      }
	}
}
