/*
 * Singleton that picks, starts, checks, rewards and saves the current quests. PrepareQuests draws
 * random quest assets for the player's fame level while skipping the previous set, creates an
 * object of each asset's QuestType, and starts each one with an entry on the panel. ClearQuests
 * empties the panel and moves the current quests into lastQuests. The nested save class stores an
 * ID and a done flag for each quest, and after loading it rebuilds the quests through LoadQuests.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Linq;

namespace CS.DailyQuests {
	public class DailyQuestsManager : LanleTix.Singleton<DailyQuestsManager> {
      [SerializeField]
      private DailyQuestsPackDictionary dailyQuestsDictionary;

      [SerializeField]
      private List<BaseDailyQuest> currentQuests = new List<BaseDailyQuest>();
      [SerializeField]
      private List<BaseDailyQuest> lastQuests = new List<BaseDailyQuest>();

      public bool HasQuests {
         get { return currentQuests.Count > 0; }
      }

      void SaveLastQuests() {
         lastQuests.Clear();
         lastQuests.AddRange(currentQuests);
         currentQuests.Clear();
      }

      public void PrepareQuests(int questCount = 1) {
         var allQuestsForFame = QuestsForFameLevel(PlayerStats.Me.fameLevel);
         // Drops assets from the previous set, compared by asset reference, so the same asset is
         // not drawn twice in a row.
         allQuestsForFame.RemoveAll((x) => lastQuests.Select(y => y.DailyQuestData).Contains(x));
         var selectedQuests = new List<DailyQuest>();
         for (int i = 0; i < questCount; i++) {
            // The int overload of Range excludes its maximum, so the index stays valid while the
            // pool is not empty. questCount must not exceed the remaining pool size.
            var randomIdx = UnityEngine.Random.Range(0, allQuestsForFame.Count);
            selectedQuests.Add(allQuestsForFame[randomIdx]);
            // Removing the drawn asset keeps every pick within one call distinct.
            allQuestsForFame.RemoveAt(randomIdx);
         }

         for (int i = 0; i < selectedQuests.Count; i++) {
            // QuestType must name a BaseDailyQuest subclass with a parameterless constructor; for
            // any other type the as-cast gives null.
            var newQuest = Activator.CreateInstance(selectedQuests[i].QuestType) as BaseDailyQuest;
            newQuest.Initialize(selectedQuests[i]);
            currentQuests.Add(newQuest);
         }

         StartQuests();
      }

      public void LoadQuests(List<DailyQuestsManagerSave.QuestSave> savedQuests) {
         // Searches every fame level up to 5 so saved quests from any of those levels can be
         // found. The result follows the asset list order, not the save order.
         var allQuestsForFame = DailyQuestsManager.Me.QuestsForFameLevelCumulative(5);
         // IDs in the save that match no asset are dropped.
         var selectedQuests = allQuestsForFame.Where(x => savedQuests.Select(y => y.ID).Contains(x.ID)).ToList();
         for (int i = 0; i < selectedQuests.Count; i++) {
            var newQuest = Activator.CreateInstance(selectedQuests[i].QuestType) as BaseDailyQuest;
            newQuest.Initialize(selectedQuests[i]);
            newQuest.StartQuest();
            DailyQuestsPanel.Me.DisplayQuest(newQuest);
            // The saved flag is applied after StartQuest and DisplayQuest. For order-finished
            // quests, a true value removes the handler that StartQuest just added.
            newQuest.Completed = savedQuests.First(x => x.ID == newQuest.DailyQuestData.ID).done;
            currentQuests.Add(newQuest);
         }

      }

      void StartQuest(BaseDailyQuest q) {
         q.StartQuest();
         DailyQuestsPanel.Me.DisplayQuest(q);
      }

      public void StartQuests() {
         foreach (var q in currentQuests) {
            q.StartQuest();
            DailyQuestsPanel.Me.DisplayQuest(q);
         }
      }

      /// <summary>
      /// Only refreshes the completion flags; no rewards are paid here.
      /// </summary>
      public void CheckQuests() {
         foreach (var q in currentQuests) {
            q.CheckIfCompleted();
         }
      }

      /// <summary>
      /// Pays completed quests from their stored flag without re-checking them, and records a
      /// FailedQuest milestone for each quest that is not complete.
      /// </summary>
      public void FinishQuests() {
         foreach (var q in currentQuests) {
            if (q.Completed) {
               q.GetReward();
            } else {
               PlayerStats.Me.AchieveMilestone(PlayerStats.Milestones.FailedQuest);
            }
         }
      }

      /// <summary>
      /// Unlike FinishQuests, this re-evaluates each quest first and also raises a Quest
      /// achievement event with the quest ID. Incomplete quests are skipped with no milestone.
      /// </summary>
      public void GetQuestsRewards() {
         foreach (var q in currentQuests) {
            if (q.CheckIfCompleted()) {
               q.GetReward();
               LanleTix.Singleton<AchievementsManager>.Me.ExecuteEvent(AchievementsManager.Action.Quest, q.DailyQuestData.ID);
            }
         }
      }

      /// <summary>
      /// When saveLast is false, currentQuests is left untouched; AfterLoad clears both lists
      /// itself before it passes false.
      /// </summary>
      public void ClearQuests(bool saveLast = true) {
         DailyQuestsPanel.Me.ClearPanel();
         // The panel is hidden only while the fame level is below 1.
         if (PlayerStats.Me.fameLevel < 1) {
            DailyQuestsPanel.Me.Toggle(false);
         }
         if (saveLast) {
            SaveLastQuests();
         }
      }

      public List<DailyQuest> QuestsForFameLevel(int level) {
         // Returns a copy so that PrepareQuests can remove entries without changing the
         // dictionary. A level missing from the dictionary throws KeyNotFoundException.
         return new List<DailyQuest>(dailyQuestsDictionary[level]);
      }

      public List<DailyQuest> QuestsForFameLevelCumulative(int level) {
         List<DailyQuest> total = new List<DailyQuest>();
         foreach (var item in dailyQuestsDictionary) {
            if (item.Key <= level) {
               total.AddRange(item.Value);
            }
         }
         // Distinct keeps a single entry for an asset listed under several levels.
         return total.Distinct().ToList();
      }

      #region ISaveable

      /// <summary>
      /// Returns an empty save object; BeforeSave fills its list.
      /// </summary>
      public ISaveable SaveYourself() {
         return new DailyQuestsManagerSave();
      }

      public class DailyQuestsManagerSave : ISaveable {
         public List<QuestSave> CurrentQuestsIDs = new List<QuestSave>();

         [Serializable]
         public struct QuestSave {
            public string ID;
            public bool done;
         }

         public void AfterLoad() {
            // Both lists are cleared directly, then ClearQuests(false) clears the panel without
            // copying into lastQuests. The loaded set therefore has no previous quests to exclude.
            LanleTix.Singleton<DailyQuestsManager>.Me.lastQuests.Clear();
            LanleTix.Singleton<DailyQuestsManager>.Me.currentQuests.Clear();
            LanleTix.Singleton<DailyQuestsManager>.Me.ClearQuests(false);
            LanleTix.Singleton<DailyQuestsManager>.Me.LoadQuests(CurrentQuestsIDs);
         }

         public void BeforeSave() {
            // Stores only the ID and the completion flag. Parameters and rewards come from the
            // asset again on load.
            CurrentQuestsIDs = LanleTix.Singleton<DailyQuestsManager>.Me.currentQuests.Select(x => new QuestSave() { ID = x.DailyQuestData.ID, done = x.Completed }).ToList();
         }

         public bool BinaryData(out int id, out byte[] data) {
            data = null;
            id = int.MinValue;
            return false;
         }

         public void DeserializeBinary(Dictionary<int, byte[]> data) {
         }

      }
      #endregion
   }
}
