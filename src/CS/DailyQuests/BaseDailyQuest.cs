/*
 * Holds the state and behaviour shared by every daily quest: the quest asset it was built from, a
 * completion flag and an optional UI item. Setting Completed to true also tells that UI item to
 * finish. Both the paid reward and the description text scale the base money and experience by the
 * BetterDailyQuestRewards skill multiplier and truncate the result to int.
 */
using UnityEngine;
using DG;
using System.Text;

namespace CS.DailyQuests {
   public abstract class BaseDailyQuest : IDailyQuest {
      public DailyQuest DailyQuestData;
      protected bool completed;
      public DQStandardQuestItem UIRepresentation;

      public virtual bool Completed {
         get {
            return completed;
         }
         set {
            completed = value;
            // Only an assignment of true notifies the UI, and it does so on every true assignment,
            // repeats included. Setting false never reverts the UI item.
            if (UIRepresentation != null && completed) {
               UIRepresentation.FinishQuest();
            }
         }
      }

      public virtual void Initialize(DailyQuest dailyQuestData) {
         DailyQuestData = dailyQuestData;
      }

      public virtual void StartQuest() {
      }

      public virtual void GetReward() {
         // Example: Money 10 with a multiplier of 1.25 gives 12.5, and the int cast truncates it
         // to 12 paid.
         PlayerStats.Me.ChangeCash((int)(DailyQuestData.Rewards.Money * SkillSystem.GetSkill<BetterDailyQuestRewards>().GetMultipler()), PlayerStats.CashType.PROFIT);
         PlayerStats.Me.AddExperience((int)(DailyQuestData.Rewards.Experience * SkillSystem.GetSkill<BetterDailyQuestRewards>().GetMultipler()), PlayerStats.ExperienceType.Quest);
      }

      /// <summary>
      /// The base check only reports the stored flag; subclasses update the flag before they call
      /// this.
      /// </summary>
      public virtual bool CheckIfCompleted() {
         return this.Completed;
      }

      public virtual string GetDescription() {
         StringBuilder sb = new StringBuilder();
         sb.Append(Localization.Get(DailyQuestData.DescriptionID));
         sb.Append(" [");
         // The shown amounts use the same multiplier and truncation as GetReward, so the text
         // matches what is paid.
         sb.Append(((int)(DailyQuestData.Rewards.Experience * SkillSystem.GetSkill<BetterDailyQuestRewards>().GetMultipler())).ToString());
         sb.Append(" ");
         sb.Append(Localization.Get("ui_xp"));
         // The money part is left out when the base money is zero or negative.
         if (DailyQuestData.Rewards.Money > 0) {
            sb.Append(", ");
            sb.Append(((int)(DailyQuestData.Rewards.Money * SkillSystem.GetSkill<BetterDailyQuestRewards>().GetMultipler())).ToString());
            sb.Append(TMPCreator.Me.textIconMoneyWhite);
         }
         sb.Append("]");
         return sb.ToString();
      }
   }
}
