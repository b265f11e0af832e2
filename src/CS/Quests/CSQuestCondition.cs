/*
 * Base quest condition: Apply points it at the target step of the nearest QuestStep, subclasses
 * fill createdQuests with quest panel entries, and Check passes only when there is at least one
 * entry and all of them are done.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace CS.Quests
{
    public class CSQuestCondition : MonoBehaviour, ICookSchoolTaskSetupElement, ICookSchoolTaskFinishCondition
    {
        public QuestStep TargetStep { get; set; }
        [HideInInspector]
        public List<QuestStep> NextSteps;
        protected List<QuestItem> createdQuests = new List<QuestItem>();
        
        /// <summary>
        /// Shared by every condition; both Check and FinishQuests invoke it and then clear it, so a
        /// subscriber runs at most once per subscription.
        /// </summary>
        public static Action OnAnyQuestFinished;
        
        public virtual void Apply()
        {
            QuestStep myStep = GetComponentInParent<QuestStep>();
            // Without a QuestStep on this object or above it, TargetStep keeps its current value.
            if (myStep != null)
            {
                TargetStep = myStep.TargetStep;
            }
        }

        public virtual bool Check()
        {
            if (createdQuests.Count == 0)
            {
                return false;
            }
            foreach (QuestItem item in createdQuests)
            {
                if (!item.Done)
                {
                    return false;
                }
            }
            OnAnyQuestFinished?.Invoke();
            OnAnyQuestFinished = null;
            return true;
        }

        protected void FinishQuests()
        {
            foreach (QuestItem item in createdQuests)
            {
                item.FinishQuest();
            }
            
            OnAnyQuestFinished?.Invoke();
            OnAnyQuestFinished = null;
            
        }
    }
}
