/*
 * Quest node that applies its child setup elements and reports a quest panel entry when it begins,
 * then decides success or failure when polled. Begin opens a panel step if a description is set,
 * runs Init once and then SetupAtStart. CheckNodeConditions is called from outside and fires
 * OnSuccess or OnFail with this node; the follow-up nodes are exposed through QuestOnSuccess and
 * QuestOnFail. Reminders found in the children tick on unscaled time while the game is not paused.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace CS.Quests
{
    public class QuestNode : MonoBehaviour
    {
        public enum SpecialQuestNode
        {
            None,
            ScoreDish
        }
        
        public SpecialQuestNode NodeType;
        public int ID;
        [SerializeField]
        private string descriptionID;
        [Header("On success")]
        [SerializeField]
        private QuestNode questOnSuccess;
        [SerializeField]
        private List<CSQuestCondition> successConditions;
        [Header("On fail")]
        [SerializeField]
        private QuestNode questOnFail;
        [SerializeField]
        private List<CSQuestCondition> failConditions;
        [Header("UI data")]
        [SerializeField]
        private string[] textIDs;
        [SerializeField]
        private string targetID;
        [SerializeField]
        private CSTSSetIntercomParams intercomController;
        
        private List<ICookSchoolTaskSetupElement> setup = new List<ICookSchoolTaskSetupElement>();
        private List<ICookSchoolTaskSetupElement> finale = new List<ICookSchoolTaskSetupElement>();
        
        private QuestItem UIMarker;
        
        private CookSchoolTaskReminder[] reminders;
        
        private bool initialized;
        public Action<QuestNode> OnFail, OnSuccess;

        public QuestNode QuestOnSuccess => questOnSuccess;
        public QuestNode QuestOnFail => questOnFail;

        public void Init()
        {
            // This guard stops repeated Begin calls from adding the same children to the lists
            // twice.
            if (initialized)
            {
                return;
            }
            // Children are searched including inactive ones and this object itself. Elements that
            // are not setup-or-finale elements, or are not flagged AtFinale, run at start; the
            // rest run at finish.
            ICookSchoolTaskSetupElement[] children = GetComponentsInChildren<ICookSchoolTaskSetupElement>(true);
            foreach (ICookSchoolTaskSetupElement child in children)
            {
                if (!(child is ICookSchoolTaskSetupOrFinaleElement setupOrFinale) || !setupOrFinale.AtFinale)
                {
                    setup.Add(child);
                }
                else if (setupOrFinale.AtFinale)
                {
                    finale.Add(child);
                }
            }
            reminders = GetComponentsInChildren<CookSchoolTaskReminder>(true);
            initialized = true;
        }
        
        
        private void SetupAtStart()
        {
            // When there are no text ids, no panel entry is reported and UIMarker stays null.
            if (textIDs.Length > 0)
            {
                switch (NodeType)
                {
                    case SpecialQuestNode.None:
                        UIMarker = QuestsPanel.Me.ReportStandardQuest(null, textIDs, new[]{targetID});
                        break;
                    case SpecialQuestNode.ScoreDish:
                        // targetID is parsed as a float, reduced by one when the Contacts perk is
                        // unlocked, and halved; for example, "7" with the perk gives 3.0. A
                        // non-numeric targetID makes float.Parse throw.
                        var minStars = (float.Parse(targetID) - (SkillSystem.GetPerk<Contacts>().IsUnlock ? 1 : 0))*0.5f;
                        UIMarker = QuestsPanel.Me.ReportStandardQuest(null, textIDs, new[]{minStars.ToString("F1")});
                        if(intercomController != null)
                            intercomController.SetTextParams(new []{minStars.ToString("F1")});
                        break;
                }
            }
            foreach (ICookSchoolTaskSetupElement element in setup)
            {
                element.Apply();
            }
        }

        public void SetupAtFinish()
        {
            foreach (ICookSchoolTaskSetupElement element in finale)
            {
                element.Apply();
            }
        }

        public void Begin()
        {
            if (descriptionID.Length > 0)
            {
                QuestsPanel.Me.StartNewQuestStep(descriptionID, null);
            }
            Init();
            SetupAtStart();
        }

        public void CheckNodeConditions()
        {
            // Fail conditions are checked only when the success conditions do not pass, so success
            // wins when both would hold.
            if (CheckConditions(successConditions, true))
            {
                if (UIMarker != null)
                {
                    UIMarker.FinishQuest();
                }
                OnSuccess?.Invoke(this);
            }
            else if (CheckConditions(failConditions, false))
            {
                OnFail?.Invoke(this);
            }
        }

        private bool CheckConditions(List<CSQuestCondition> conditions, bool defaultResult)
        {
            // An empty list yields the default, so a node with no success conditions succeeds on
            // its first check and a node with no fail conditions never fails.
            if (conditions.Count == 0)
            {
                return defaultResult;
            }
            bool result = true;
            foreach (CSQuestCondition condition in conditions)
            {
                // The &= keeps calling every condition after one fails, so side effects in later
                // Check calls, such as FinishQuests, still run.
                result &= condition.Check();
            }
            return result;
        }

        private void Update()
        {
            if (GameManager.Paused)
                return;
            foreach (CookSchoolTaskReminder reminder in reminders)
            {
                reminder.Tick(Time.unscaledDeltaTime);
            }
        }
    }
}
