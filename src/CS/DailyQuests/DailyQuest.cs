/*
 * Quest asset that gives an ID, a localization key for the description, the base rewards, the
 * quest class to instantiate, and parameter arrays for that class. The parameter arrays are hidden
 * from the inspector.
 */
using UnityEngine;
using SolmeLia;
using System;

namespace CS.DailyQuests {
   [CreateAssetMenu(fileName = "DailyQuest", menuName = "DailyQuest")]
   public class DailyQuest : ScriptableObject {
      public string ID;
      public string DescriptionID;
      public DailyQuestReward Rewards;
      [HideInInspector]
      public SerializableSystemType QuestType;
      [HideInInspector]
      public float[] FloatParams;
      [HideInInspector]
      public int[] IntParams;
      [HideInInspector]
      public string[] StringParams;
   }

   [Serializable]
   public class DailyQuestReward {
      public int Experience;
      public int Money;
   }
}
