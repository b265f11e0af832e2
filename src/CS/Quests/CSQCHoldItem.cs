/*
 * Reports a pick-item quest for the current step that accepts any listed id of the given object
 * type; this class does not override Check.
 */
using CS.Quests;
using System.Collections.Generic;
using UnityEngine;

namespace CS.Quests {
    public class CSQCHoldItem : CSQuestCondition {
        [SerializeField]
        private ObjectType objectType;
        [SerializeField]
        private List<int> acceptedObjectIds;

        public override void Apply() {
            base.Apply();
            createdQuests.Add(QuestsPanel.Me.ReportQuestPickItem(TargetStep, objectType, acceptedObjectIds));
        }
    }
}
