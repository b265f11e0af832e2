/*
 * Phase that runs a graph of child QuestSteps. Begin hides every step and starts the first one. A
 * polling loop driven from Update checks the running steps about every tenth of a second. Each
 * step that ends is hidden and its next steps are offered a start, and OnPhaseEnd fires once every
 * step is done.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using LanleTix;

namespace CS.Quests
{
    public class QuestPhase : MonoBehaviour
    {
        public int ID;

        private QuestStep[] steps;
        public Action<int> OnPhaseStart;
        public Action<QuestPhase> OnPhaseEnd;
        private float nextCheckTime;
        private IEnumerator timelyCheck;
        public string PhaseDescriptionID;
        
        public List<QuestStep> CurrentSteps { get; private set; }
        public bool Finished => steps.All(x => x.Done);

        private void Awake()
        {
            steps = GetComponentsInChildren<QuestStep>(true);
            timelyCheck = StepEndCheck();
        }

        private void Update()
        {
            // The enumerator is advanced by hand rather than run as a coroutine; each yielded
            // float sets the delay, in unscaled time, until the next advance.
            if (Time.unscaledTime > nextCheckTime)
            {
                if (timelyCheck.MoveNext())
                {
                    if (timelyCheck.Current is float delay)
                    {
                        nextCheckTime = Time.unscaledTime + delay;
                    }
                }
            }
        }

        public void Begin()
        {
            CurrentSteps = new List<QuestStep>();
            gameObject.SetActive(true);
            foreach (var step in steps)
            {
                step.gameObject.SetActive(false);
            }

            // The phase needs at least one child step; the first step found in hierarchy order is
            // the entry point.
            BeginStep(steps[0]);
            OnPhaseStart?.Invoke(ID);
        }

        private void BeginStep(QuestStep step)
        {
            // A step reached by several paths starts only on the call that makes its counter equal
            // pathsToStart.
            if (step != null && step.CanBeStarted())
            {
                Debug.Log("Quest step started: " + step.name);
                CurrentSteps.Add(step);
                step.gameObject.SetActive(true);
                step.Begin();
            }
        }

        private void EndStep(QuestStep step)
        {
            Debug.Log("Quest step ended: " + step.name);
            step.gameObject.SetActive(false);
            foreach (var nextStep in step.NextSteps)
            {
                BeginStep(nextStep);
            }
            CurrentSteps.Remove(step);
            CheckPhaseEnd();
        }

        private void CheckPhaseEnd()
        {
            if (Finished)
            {
                OnPhaseEnd?.Invoke(this);
            }
        }

        private IEnumerator StepEndCheck()
        {
            while (true)
            {
                if (CurrentSteps.Count > 0)
                {
                    foreach (QuestStep step in CurrentSteps)
                    {
                        if (!step.Done && step.CheckForStepEnd())
                        {
                            // Ending is deferred through CoroutineManager because EndStep adds to
                            // and removes from CurrentSteps while this foreach is enumerating it;
                            // the Done test stops a finished step from being queued again.
                            CoroutineManager.Me.StartWaitForEndOfFrame(() => EndStep(step));
                        }
                    }
                }
                yield return .1f;
            }
        }
        
        
    }
}
