namespace CS.DailyQuests {
   /// <summary>
   /// A daily quest: set up from its data, started, checked and rewarded.
   /// </summary>
   public interface IDailyQuest {
      bool Completed { get; set; }

      void Initialize(DailyQuest dailyQuestData);

      void StartQuest();

      bool CheckIfCompleted();

      void GetReward();

      string GetDescription();
   }
}
