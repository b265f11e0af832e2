/*
 * Quest condition that reports a product-in-container quest entry and passes once a container with
 * the configured id holds enough of a spice. Apply gathers the matching containers and listens for
 * bought boxes, so containers bought later join the list; OnDestroy removes that listener. Check
 * looks for the spice among a mixture's flavours first, and otherwise as a product entry of its
 * own.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace CS.Quests
{
    public class CSQCSpiceInContainer : CSQuestCondition
    {
        [SerializeField]
        private int mainContainerId;
        [SerializeField]
        private int spiceId;
        [SerializeField]
        private float spiceQuantity;
        
        private List<Container> containers = new List<Container>();
        
        public override void Apply()
        {
            base.Apply();
            containers = FindObjectsOfType<Container>().Where(x => x.id == mainContainerId).ToList();
            createdQuests.Add(QuestsPanel.Me.ReportQuestProductInContainer(TargetStep, mainContainerId, spiceId, spiceQuantity));
            // Only box-of-stuff purchases are watched here, not stack purchases.
            GUIBoxOfStuff.OnBuy += UpdateContainers;
        }

        public override bool Check()
        {
            foreach (Container container in containers)
            {
                // When a container holds a mixture with a positive quantity, only that mixture's
                // flavours are checked, not any separate spice entry.
                var flavours = container.virtualProductPartStats.FirstOrDefault(x=>x.productID == Constants.Me.fluidInfos.MixtureID && x.quantity > 0);
                if (flavours != null)
                {
                    // Both branches scale the threshold by 100, so a spiceQuantity of 0.5 needs at
                    // least 50.
                    if (flavours.takenFlavours.TryGetValue(spiceId, out float quantity) && quantity >= spiceQuantity  * 100)
                    {
                        FinishQuests();
                        return true;
                    }
                
                }
                else
                {
                    var products = container.virtualProductPartStats.FirstOrDefault(x=>x.productID == spiceId);
                    if (products != null && products.quantity >= spiceQuantity * 100)
                    {
                        FinishQuests();
                        return true;
                    }
                }
            }

            return false;
        }
        
        private void UpdateContainers(Clickable c)
        {
            // A bought container is added only when its id matches, like the filter used in Apply.
            if (c is Container && (c as Container).id == mainContainerId)
                containers.Add(c as Container);
        }
        
        private void OnDestroy()
        {
            GUIBoxOfStuff.OnBuy -= UpdateContainers;
        }
    }
}
