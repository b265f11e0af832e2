/*
 * Maps fame level to quest assets, rebuilt from the serialized DailyQuestsPerFameLevel list
 * because Unity does not serialize dictionaries. OnBeforeSerialize clears the dictionary and
 * refills it from the list, keeping the first pack when a fame level repeats. OnAfterDeserialize
 * rebuilds only when the list is null or its count differs from the dictionary's.
 */
using UnityEngine;
using System.Collections.Generic;
using CS.DailyQuests;

namespace CS.DailyQuests {
   [System.Serializable]
   public class DailyQuestsPackDictionary : Dictionary<int, List<DailyQuest>>, ISerializationCallbackReceiver {
      public List<DailyQuestsPack> DailyQuestsPerFameLevel;

      public void OnAfterDeserialize() {
         // after the game has been loaded
         if (DailyQuestsPerFameLevel == null || DailyQuestsPerFameLevel.Count != this.Count) {
            OnBeforeSerialize();
         }
      }

      public void OnBeforeSerialize() {
         this.Clear();
         if (DailyQuestsPerFameLevel == null) {
            DailyQuestsPerFameLevel = new List<DailyQuestsPack>();
         }
         for (var i = 0; i < DailyQuestsPerFameLevel.Count; i++) {
            if (!this.ContainsKey(DailyQuestsPerFameLevel[i].FameLevel)) {
               this.Add(DailyQuestsPerFameLevel[i].FameLevel, DailyQuestsPerFameLevel[i].DailyQuests);
            }
         }
      }
   }
}
