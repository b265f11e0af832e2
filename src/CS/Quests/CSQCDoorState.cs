/*
 * Reports a standard quest from the given text ids and passes when any door whose id is listed is
 * in the wanted state.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace CS.Quests {
    public class CSQCDoorState : CSQuestCondition {
                
        [SerializeField]
        private List<int> doorIds;
        [SerializeField]
        private bool open;

        [SerializeField]
        private string[] textIds;
        [SerializeField]
        private string targetId;

        private bool done;

        public override void Apply() {
            base.Apply();
            createdQuests.Add(QuestsPanel.Me.ReportStandardQuest(TargetStep, textIds, targetId));
        }

        public override bool Check() {
            // One matching door is enough: with ids 3 and 5 and open set to true, an open door 3
            // passes even if door 5 is shut.
            if (Door.allDoors.Any((Door x) => { return doorIds.Contains(x.id) && x.doorOpened == open; })) {
                FinishQuests();
                return true;
            }
            return false;
        }
    }
}
