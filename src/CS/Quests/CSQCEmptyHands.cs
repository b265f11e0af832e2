/*
 * Reports an empty-hands quest for the current step, using questId, which defaults to
 * quest_empty_hands.
 */
using UnityEngine;

namespace CS.Quests {
    public class CSQCEmptyHands : CSQuestCondition {

        [SerializeField]
        private string questId = "quest_empty_hands";

        public override void Apply() {
            base.Apply();

            createdQuests.Add(QuestsPanel.Me.ReportQuestEmptyHands(TargetStep, questId));
        }
    }
}
