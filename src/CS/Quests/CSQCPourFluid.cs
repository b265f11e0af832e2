/*
 * Quest condition that reports a pour-fluid quest entry and passes once a tracked container holds
 * enough of the required fluid. Apply gathers the containers in the scene with the configured id
 * and subscribes to both buy events, so containers bought later join the same list. Check then
 * scans that list each time it is polled. The subscriptions are removed when the flavour branch
 * succeeds, and again on destroy.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace CS.Quests
{
    public class CSQCPourFluid : CSQuestCondition
    {
        [SerializeField]
        private int mainContainerId;
        [SerializeField]
        private int fluidId;
        [SerializeField]
        private float fluidQuantity;

        private List<Container> containers = new List<Container>();
        
        public override void Apply()
        {
            base.Apply();
            containers = FindObjectsOfType<Container>().Where(x => x.id == mainContainerId).ToList();
            createdQuests.Add(QuestsPanel.Me.ReportQuestPourFluid(TargetStep, "container_" + mainContainerId, "product_" + fluidId, fluidQuantity));
            GUIBoxOfStuff.OnBuy += UpdateContainers;
            Stack.OnBuy += UpdateContainers; 
        }

        public override bool Check()
        {
            foreach (Container container in containers)
            {
                // Only the first mixture entry with a positive quantity is inspected; a container
                // without one is skipped.
                var flavours = container.virtualProductPartStats.FirstOrDefault(x=>x.productID == Constants.Me.fluidInfos.MixtureID && x.quantity > 0);
                if (flavours != null)
                {
                    if (fluidId == Constants.Me.fluidInfos.MixtureID)
                    {
                        // When the wanted fluid is the mixture itself, its quantity is compared
                        // unscaled and strictly, so a fluidQuantity of 2 needs more than 2.
                        if (flavours.quantity > fluidQuantity)
                        {
                            FinishQuests();
                            return true;
                        }
                    }
                    else
                    {
                        foreach (var flavour in flavours.takenFlavours)
                        {
                            if (flavour.Key == fluidId)
                            {
                                // Flavour amounts are compared against fluidQuantity scaled by
                                // 100, so a fluidQuantity of 1.5 needs a stored value of at least
                                // 150.
                                if (flavour.Value >= fluidQuantity * 100)
                                {
                                    FinishQuests();
                                    Unregister();
                                    return true;
                                }
                            }
                        }
                    }
                }

            }

            return false;
        }
        
        private void UpdateContainers(Clickable c)
        {
            if (c is Container && (c as Container).id == mainContainerId)
                containers.Add(c as Container);
        }
        
        private void Unregister()
        {
            GUIBoxOfStuff.OnBuy -= UpdateContainers;
            Stack.OnBuy -= UpdateContainers;
        }
        
        private void OnDestroy()
        {
            Unregister();
        }
    }
}
