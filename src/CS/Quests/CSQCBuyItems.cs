/*
 * Makes a quest step require buying items. Apply reports one buy quest per entry and adds that
 * entry's acceptable ids to the box of stuff's tutorial list for its target type. Check removes
 * those ids again once the base check passes.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

namespace CS.Quests {
    public class CSQCBuyItems : CSQuestCondition {
        [SerializeField]
        private List<ShopItemDescription> itemsToBuy;

        public override void Apply() {
            base.Apply();

            foreach (var shopItem in itemsToBuy) {
                createdQuests.Add(QuestsPanel.Me.ReportQuestBuyItems(TargetStep, shopItem.Type, shopItem.AcceptableIds, shopItem.Quantity));
            }
            // Runs after the quests are reported, so the listed items show in the box of stuff's
            // tutorial lists while the step is active.
            SetAvailableItems(true);
        }

        public override bool Check() {
            bool buyFinished = base.Check();
            if (buyFinished) {
                SetAvailableItems(false);
                return true;
            }

            return false;
        }

        /// <summary>
        /// Adds the acceptable ids (when active is true) to, or removes them from, the list that
        /// matches each item's type; other types are skipped. RemoveAll drops every occurrence of
        /// an id, including copies added by another entry.
        /// </summary>
        private void SetAvailableItems(bool active) {
            foreach (var item in itemsToBuy) {
                switch (item.Type) {
                    case QIBuyTarget.Product:
                        if (active) GUIKitchen.Me.boxOfStuff.productsToShowInTutorial.AddRange(item.AcceptableIds);
                        else GUIKitchen.Me.boxOfStuff.productsToShowInTutorial.RemoveAll(x => item.AcceptableIds.Contains(x));

                        break;
                    case QIBuyTarget.Container:
                        if (active) GUIKitchen.Me.boxOfStuff.containersToShowInTutorial.AddRange(item.AcceptableIds);
                        else GUIKitchen.Me.boxOfStuff.containersToShowInTutorial.RemoveAll(x => item.AcceptableIds.Contains(x));

                        break;
                    case QIBuyTarget.Tool:
                        if (active) GUIKitchen.Me.boxOfStuff.toolsToShowInTutorial.AddRange(item.AcceptableIds);
                        else GUIKitchen.Me.boxOfStuff.toolsToShowInTutorial.RemoveAll(x => item.AcceptableIds.Contains(x));

                        break;
                }
            }
        }
    }
}
