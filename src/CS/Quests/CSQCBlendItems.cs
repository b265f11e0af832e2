/*
 * Counts blends of each listed product that happen inside containers whose id equals
 * mainContainerId, and finishes the quests once every target quantity is reached. Apply gathers
 * the matching containers already in the scene, reports the quest, subscribes to buy and blend
 * events and seeds a zero count for each product id. A matching container bought later joins the
 * watched list, each blend inside a watched container raises a count, and Check compares the
 * counts with the quantities.
 */
using CS.Quests;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace CS.Quests {
    public class CSQCBlendItems : CSQuestCondition {

        [SerializeField]
        private int mainContainerId;
        [SerializeField]
        private List<int> blendedProductIds;
        [SerializeField]
        private List<int> blendedProductQuantities;

        private Dictionary<int, int> actuallyBlendedCount = new Dictionary<int, int>();

        private List<Container> containers = new List<Container>();

        public override void Apply() {
            base.Apply();
            
            containers = FindObjectsOfType<Container>().Where(x => x.id == mainContainerId).ToList();

            createdQuests.Add(QuestsPanel.Me.ReportStandardQuest(TargetStep, new string[] { "quest_blend" }, new string[0]));

            GUIBoxOfStuff.OnBuy += UpdateContainers;
            ProductPart.OnBlend += OnBlend;

            // Each id must appear only once in blendedProductIds, because Dictionary.Add throws on
            // a repeated key.
            foreach (int id in blendedProductIds) {
                actuallyBlendedCount.Add(id, 0);
            }
        }

        public override bool Check() {
            bool result = true;
            for (int i = 0; i < blendedProductIds.Count; i++) {
                if (actuallyBlendedCount[blendedProductIds[i]] < blendedProductQuantities[i]) {
                    result = false;
                    return false;
                }
            }

            if (result) {
                FinishQuests();
            }

            return result;
        }

        private void OnBlend(ProductPart part) {
            Container container;
            // Only parts held by one of the watched containers count; a blend anywhere else is
            // ignored.
            if (containers.Any(c => c.movables.Contains(part) && (container = c))) {
                if (!actuallyBlendedCount.ContainsKey(part.ID)) {
                    actuallyBlendedCount.Add(part.ID, 0);
                } else {
                    actuallyBlendedCount[part.ID]++;
                }
            }
        }

        private void UpdateContainers(Clickable c) {
            if (c is Container && (c as Container).id == mainContainerId) {
                containers.Add(c as Container);
            }
        }

        private void OnDestroy() {
            GUIBoxOfStuff.OnBuy -= UpdateContainers;
            ProductPart.OnBlend -= OnBlend;
        }
    }
}
