/*
 * Counts cuts of one product and finishes the quest step once targetCount is reached. Apply
 * subscribes to knife cuts and seeds the count with parts of the product that are already lighter
 * than their group's full quantity, so pieces cut before the step started also count.
 */
using System.Linq;
using UnityEngine;

namespace CS.Quests {
    public class CSQCCutProduct : CSQuestCondition {
        [SerializeField]
        private int productID;
        [SerializeField]
        private int targetCount;

        private int currentCount;


        public override void Apply() {
            base.Apply();

            KnifeBetter.OnCut += OnCut;

            currentCount = FindObjectsOfType<ProductPart>().Where(x => x.ID == productID).Where(x => x.GetMass() < LanleTix.Singleton<ProductsManager>.Me.GetProductGroup(productID).stats.quantity).Count();

            createdQuests.Add(QuestsPanel.Me.ReportStandardQuest(TargetStep, new string[] { "quest_cut" }, new string[] { "product_" + productID, targetCount.ToString() }));
        }

        public override bool Check() {
            if (currentCount >= targetCount) {
                // Unsubscribing here stops further cuts from being counted once the step is done.
                KnifeBetter.OnCut -= OnCut;
                FinishQuests();
                return true;
            }
            return false;
        }

        private void OnCut(ProductPart part) {
            if (part != null && part.ID == productID) {
                currentCount++;
            }
        }

        private void OnDestroy() {
            KnifeBetter.OnCut -= OnCut;
        }
    }
}
