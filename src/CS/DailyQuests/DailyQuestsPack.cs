using System;
using System.Collections.Generic;

namespace CS.DailyQuests {
   /// <summary>
   /// The daily quests that can be drawn at one fame level.
   /// </summary>
   [Serializable]
   public class DailyQuestsPack {
      public int FameLevel;
      public List<DailyQuest> DailyQuests = new List<DailyQuest>();
   }
}
