/*
 * Quest step that, when begun, opens a quest panel step if it has a description, collects its
 * child setup, finale and finish-condition elements once, and applies the setup ones.
 * CheckForStepEnd is polled to evaluate the finish conditions; on the first pass where all of them
 * hold, the step is marked Done and its finale elements run. Reminders under it tick on unscaled
 * time while the game is not paused.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace CS.Quests
{
    public class QuestStep : MonoBehaviour
    {
        [SerializeField]
        private string descriptionID;
        [SerializeField]
        private QuestStep targetStep;
        public QuestStep TargetStep => targetStep;
        [SerializeField]
        private List<QuestStep> nextSteps;
        [Tooltip("How many quest paths must reach this quest to start it - in most cases leave it at 1.")]
        public int pathsToStart = 1;
        public List<QuestStep> NextSteps => nextSteps;
        
        protected List<ICookSchoolTaskSetupElement> setup = new List<ICookSchoolTaskSetupElement>();
        protected List<ICookSchoolTaskSetupElement> finale = new List<ICookSchoolTaskSetupElement>();
        private List<ICookSchoolTaskFinishCondition> conditions = new List<ICookSchoolTaskFinishCondition>();
        /// <summary>
        /// Counts how many paths have tried to start this step; the count is only ever incremented.
        /// </summary>
        private int counterToStart;
        private CookSchoolTaskReminder[] reminders;

        public bool Initialized
        {
            get => initialized;
            private set => initialized = value;
        }

        public bool Done { get; private set; }

        private bool initialized;
        

        public void Init()
        {
            if (initialized)
            {
                return;
            }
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

            // Finish conditions are gathered from children including inactive ones, so
            // CSQuestCondition components count alongside the other finish conditions.
            conditions = GetComponentsInChildren<ICookSchoolTaskFinishCondition>(true).ToList();
            reminders =GetComponentsInChildren<CookSchoolTaskReminder>(true);
            initialized = true;
        }
        
        
        private void SetupAtStart()
        {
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

        public bool CanBeStarted()
        {
            // Only the call that makes the counter equal pathsToStart returns true: with
            // pathsToStart 2, the first call is false, the second true and a third false.
            counterToStart++;
            return counterToStart == pathsToStart;
        }

        public void Begin()
        {
            if (descriptionID.Length > 0)
            {
                QuestsPanel.Me.StartNewQuestStep(descriptionID, this);
            }
            Init();
            SetupAtStart();
        }

        public bool CheckForStepEnd()
        {
            // Once the step is Done, later calls return true at once, so the finale runs only one
            // time.
            if (Done)
            {
                return true;
            }
            Done = true;

            foreach (ICookSchoolTaskFinishCondition condition in conditions)
            {
                // Every condition is evaluated even after one fails, and a step with no conditions
                // is done on its first check.
                Done &=  condition.Check();
            }

            if (Done)
            {
                SetupAtFinish();
            }
            
            return Done;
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
