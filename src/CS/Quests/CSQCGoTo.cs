/*
 * Guides the player to this object. Apply either reports a go-to quest or, when createQuest is
 * off, waits for another quest to finish, and it points a highlighted path from here to the
 * player. OnFinish then hides the path.
 */
using CS.Quests;
using System;
using UnityEngine;

namespace CS.Quests {
    public class CSQCGoTo : CSQuestCondition {
        public event Action OnFinish;

        [SerializeField]
        private bool createQuest = true;

        /// <summary>
        /// Static, so every go-to condition shares one path object; each later Apply shows it again
        /// and retargets it.
        /// </summary>
        private static HighlightedPath hp;

        private bool otherQuestFinished;

        public override void Apply() {
            base.Apply();

            if (createQuest) {
                createdQuests.Add(QuestsPanel.Me.ReportQuestGoTo(TargetStep, this));
            } else {
                OnAnyQuestFinished = FinishWithOtherQuest;
            }

            if (hp == null) {
                hp = LanleTix.Singleton<PathController>.Me.Create<HighlightedPathLine>();
            } else {
                hp.Show();
            }

            hp.transform.position = transform.position;
            hp.Target = Player.Me.transform;

            OnFinish += hp.Hide;
        }

        public override bool Check() {
            return base.Check() || otherQuestFinished;
        }

        private void OnTriggerEnter(Collider other) {
            // Fires only when this condition created its own quest and something has subscribed to
            // OnFinish.
            if (createQuest && other.GetComponentInParent<Player>() != null && OnFinish != null) {
                OnFinish();
            }
        }

        private void FinishWithOtherQuest() {
            otherQuestFinished = true;
            if (OnFinish != null) {
                OnFinish();
            }
        }
    }
}
