/*
 * Reports one repair-stands quest entry per listed stand when applied; completion is left to the
 * base Check, which needs every entry done.
 */
using System.Collections.Generic;
using UnityEngine;

namespace CS.Quests
{
    public class CSQCRepairStands : CSQuestCondition
    {
        [SerializeField]
        private List<int> standsToRepair;

        
        public override void Apply()
        {
            base.Apply();
            foreach (var stand in standsToRepair)
            {
                createdQuests.Add(QuestsPanel.Me.ReportQuestRepairStands(TargetStep, stand));
            }
        }
    }
}
