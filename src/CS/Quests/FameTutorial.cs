/*
 * Runs a chain of quest nodes after the first-play tutorial. StartTutorial hides every node,
 * resets the quests panel for this phase and begins the chosen node. Each node reports success or
 * failure, which starts its linked follow-up node or ends the tutorial. Update polls the current
 * node's conditions through a hand-driven iterator, and FameTutorialSave stores the started and
 * finished flags and the current node id, so loading resumes at that node.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using System;

namespace CS.Quests {
    public class FameTutorial : MonoBehaviour {

        [SerializeField]
        private List<QuestNode> questNodes;

        private QuestNode currentNode;

        /// <summary>
        /// Kept in step with currentNode, so saving and ResumeTutorialAfterLoad can restart at that
        /// node.
        /// </summary>
        private int currentNodeID;

        public string PhaseDescriptionID;
        public string QuestNodesDescriptionID;

        private float nextCheckTime;
        private IEnumerator timelyCheck;

        private bool started;
        private bool finished;

        private void Awake() {
            timelyCheck = NodeEndCheck();
        }

        /// <summary>
        /// Steps the iterator by hand on unscaled time, so checks keep running while Time.timeScale
        /// is 0. A yielded float sets the delay: 0.1 means one check every tenth of a second.
        /// </summary>
        void Update() {
            if (Time.unscaledTime > nextCheckTime && timelyCheck.MoveNext()) {
                if (timelyCheck.Current is float) {
                    nextCheckTime = Time.unscaledTime + (float)timelyCheck.Current;
                }
            }
        }

        public void StartTutorial(int startNodeID = 0) {
            started = true;

            gameObject.SetActive(true);
            foreach (QuestNode node in questNodes) {
                node.gameObject.SetActive(false);
            }

            // Nodes begin only after the panel has been reset, which may happen at the end of a
            // hide-and-show routine.
            ShowPanelForTutorial( () => {
                BeginNode(startNodeID);
            });
        }

        public void ShowPanelForTutorial(Action onEnd) {
            // A visible panel is hidden and shown again before the reset; a hidden one is shown
            // and reset at once.
            if (QuestsPanel.Visible) {
                LanleTix.Singleton<CoroutineManager>.Me.StartCoroutine(QuestsPanel.Me.HideRoutine(QuestsPanel.Me.ShowRoutine(), () => {
                    QuestsPanel.Me.ResetPanel(PhaseDescriptionID);
                    QuestsPanel.Me.StartNewQuestStep(QuestNodesDescriptionID);
                    onEnd();
                }));
            } else {
                QuestsPanel.Me.Show();
                QuestsPanel.Me.ResetPanel(PhaseDescriptionID);
                QuestsPanel.Me.StartNewQuestStep(QuestNodesDescriptionID);
                onEnd();
            }
        }

        public void ResumeTutorialAfterLoad() {
            StartTutorial(currentNodeID);
        }

        private void BeginNode(int ID) {
            // An id with no matching node yields null, and the overload below then does nothing.
            BeginNode(questNodes.FirstOrDefault((x) => {
                return x.ID == ID;
            }));
        }

        private void BeginNode(QuestNode node) {
            if (node != null) {
                currentNodeID = node.ID;
                currentNode = node;
                Debug.Log("Quest node started: " + node.ID);
                node.gameObject.SetActive(true);
                // The callbacks are assigned, not added, so a node used again in the chain reports
                // only once.
                node.OnFail = FailQuest;
                node.OnSuccess = SuccessQuest;
                node.Begin();
            }
        }

        private void FailQuest(QuestNode node) {
            Debug.Log("Quest node failed: " + node.ID);
            node.gameObject.SetActive(false);
            if (node.QuestOnFail != null) {
                BeginNode(node.QuestOnFail);
            } else {
                Finish();
            }
        }

        private void SuccessQuest(QuestNode node) {
            Debug.Log("Quest node succeded: " + node.ID);
            node.gameObject.SetActive(false);
            if (node.QuestOnSuccess != null) {
                BeginNode(node.QuestOnSuccess);
            } else {
                Finish();
            }
        }

        private void Finish() {
            // Deactivating the object stops Update, so the node checks stop with it.
            gameObject.SetActive(false);
            finished = true;
            QuestsPanel.Me.Hide();
        }

        private IEnumerator NodeEndCheck() {
            while (true) {
                if (currentNode != null) {
                    currentNode.CheckNodeConditions();
                }
                yield return .1f;
            }
        }

        public ISaveable SaveYourself() {
            return new FameTutorialSave();
        }

        public class FameTutorialSave : ISaveable {

            public bool TutorialStarted;
            public bool TutorialFinished;

            public int LastTaskID;

            #region ISAVEABLE

            public void AfterLoad() {
                // Writes straight into the live tutorial reached through FirstPlayTutorial.Me, and
                // resumes only a tutorial that was started and not finished.
                FirstPlayTutorial.Me.fameTutorial.started = TutorialStarted;
                FirstPlayTutorial.Me.fameTutorial.finished = TutorialFinished;
                FirstPlayTutorial.Me.fameTutorial.currentNodeID = LastTaskID;

                if (TutorialStarted && !TutorialFinished) {
                    FirstPlayTutorial.Me.fameTutorial.ResumeTutorialAfterLoad();
                }
            }

            public void BeforeSave() {
                TutorialStarted = FirstPlayTutorial.Me.fameTutorial.started;
                TutorialFinished = FirstPlayTutorial.Me.fameTutorial.finished;
                LastTaskID = FirstPlayTutorial.Me.fameTutorial.currentNodeID;
            }

            /// <summary>
            /// Reports no binary data; all state travels in the public fields.
            /// </summary>
            public bool BinaryData(out int id, out byte[] data) {
                id = int.MinValue;
                data = null;
                return false;
            }

            public void DeserializeBinary(Dictionary<int, byte[]> data) {

            }

            #endregion // ISAVEABLE
        }
    }
}
