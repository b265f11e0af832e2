using System.Collections.Generic;
using CS.Quests;
using UnityEngine;
using UnityEngine.UI;

namespace CS.DailyQuests
{

    /// <summary>
    /// Panel containing list of all daily quests
    /// </summary>
    public class DailyQuestsPanel : MonoBehaviour
    {
        /// <summary>
        /// Me object of the daily quests panel
        /// </summary>
        static private DailyQuestsPanel me;

        /// <summary>
        /// TMPPack header containing daily quests header
        /// </summary>
        [SerializeField] TMPPack tmpHeader;

        /// <summary>
        /// Prefab for the quest item
        /// </summary>
        [SerializeField] QuestItem questPrefab;

        /// <summary>
        /// Transform parent for the quests
        /// </summary>
        [SerializeField] RectTransform content;

        /// <summary>
        /// List of the quest items 
        /// </summary>
        List<QuestItem> questItems = new List<QuestItem>();

        /// <summary>
        /// List of the separator gameobjects
        /// </summary>
        List<GameObject> separators = new List<GameObject>();



        /// <summary>
        /// Standard Constructor setting the me object of this daily queset panel
        /// </summary>
        public DailyQuestsPanel()
        {
            // Unity creates MonoBehaviours through their constructor, so the most recently
            // constructed panel becomes the static instance before Awake runs.
            me = this;
        }

        public static DailyQuestsPanel Me
        {
            get
            {
                // Falls back to a scene search when no instance was constructed yet or the stored
                // one was destroyed, since Unity's overloaded null check treats destroyed objects
                // as null.
                if (me == null)
                {
                    me = FindObjectOfType<DailyQuestsPanel>();
                }
                return me;
            }

            set => me = value;
        }

        /// <summary>
        /// Toggling Off/On for visibility of the panel
        /// </summary>
        /// <param name="visible">What should happen to the visibility of panel</param>
        public void Toggle(bool visible)
        {
            // Calls SetActive only on a real change, so OnEnable/OnDisable are not fired again for
            // the state the panel is already in.
            if (gameObject.activeSelf != visible)
                gameObject.SetActive(visible);
        }

        /// <summary>
        /// Adds daily querst to the daily queset panel
        /// </summary>
        /// <param name="quest">Quest to display</param>
        public void DisplayQuest(BaseDailyQuest quest)
        {
            if (!gameObject.activeSelf)
                Toggle(true);

            // The prefab is typed as QuestItem but must be a DQStandardQuestItem; with any other
            // QuestItem the cast yields null and Init throws.
            DQStandardQuestItem item = Instantiate(questPrefab, content) as DQStandardQuestItem;

            item.Init(quest);
            // The quest keeps a link back to its UI item so completion logic can finish the item
            // later.
            quest.UIRepresentation = item;
            questItems.Add(item);
        }

        /// <summary>
        /// Cleares all quests from daily queset panel
        /// </summary>
        public void ClearPanel()
        {
            for (int i = 0; i < questItems.Count; i++)
            {
                // Destroy is deferred to the end of the frame, so the destroyed items still exist
                // in the hierarchy until then.
                Destroy(questItems[i].gameObject);
            }
            questItems.Clear();
        }

        /// <summary>
        /// Reloads the daily quests title.
        /// </summary>
        /// <param name="lang">Language to use during reloading</param>
        public void ReloadTitle(string lang)
        {
            // The lang argument is not used; the header text comes from the localization ID alone.
            tmpHeader.SetTextID("daily_quests");
        }

    }
}
