using CS.Quests;

namespace CS.DailyQuests
{
    /// <summary>
    /// Quest item to display on standard daily quests
    /// </summary>
    public class DQStandardQuestItem : QuestItem
    {
        /// <summary>
        /// Quest data displayed by the item
        /// </summary>
        public BaseDailyQuest QuestData { get; private set; }

        /// <summary>
        /// Standard Constructor
        /// </summary>
        public DQStandardQuestItem() { }
        
        /// <summary>
        /// Initializes quest with quest objectives for the player
        /// </summary>
        /// <param name="quest">Quest data to use</param>
        public void Init(BaseDailyQuest quest)
        {
            QuestData = quest;

            // The description is built one frame later, after the quest's own setup has run. The
            // "English" argument is ignored by the override.
            LanleTix.Singleton<CoroutineManager>.Me.StartWaitForEndOfFrame(() => ReloadDescription("English"));
        }

        /// <summary>
        /// Register item for event completion
        /// </summary>
        protected override void RegisterObject()
        {
            base.RegisterObject();
        }

        /// <summary>
        /// Unregister item from event completion
        /// </summary>
        protected override void UnregisterObject()
        {
            base.UnregisterObject();
        }

        /// <summary>
        /// Reloads description accordig to the actual state in game
        /// </summary>
        /// <param name="lang">Langugae to use for reloading description</param>
        protected override void ReloadDescription(string lang = "English")
        {
            // The text comes from the quest itself, so quest subclasses can insert their
            // parameters.
            string message = QuestData.GetDescription();

            base.ReloadDescription(message);
        }

    }
}
