/*
 * Collects the product parts the knife will cut. If the clicked object is a ProductPart, the list
 * holds that part plus every ProductPart among the movables within KitchenInput's max hover range.
 * If that part's owner is a SliceContainer, the owner's move rigidbody is made kinematic. If the
 * clicked object is a SliceContainer, the list holds all its parts. If the clickable or the knife
 * is missing, the strategy completes without initializing.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using LanleTix;

public class EnterCuttingStrategy : BaseContextStrategy
{
    public override BaseContextStrategy ExecuteContext(ContextObjectData srcData, ContextObjectData destData,
        ContextStrategies strategy, Action callback = null)
    {
        base.ExecuteContext(srcData, destData, strategy, callback);

        var clickable = DestData.GetComponent<IClickable>();
        var knife = SrcData.GetComponent<KnifeBetter>();
        if (clickable == null || knife == null)
        {
            Strategy.Complete();
            return this;
        }

        // A new list on each entry, so parts from an earlier cut are not kept. The list stays
        // empty if the clickable is neither a part nor a SliceContainer.
        knife.cuttedParts = new List<ProductPart>();

        var productPart = clickable as ProductPart;

        if (productPart != null)
        {
            knife.cuttedParts.Add(productPart);
            var movablesInRange = productPart.GetMovablesInRange(productPart,
                KitchenInput.Me.maxHoverRange, true, false);
            foreach (var movableInRange in movablesInRange)
            {
                if (movableInRange is ProductPart)
                {
                    var movablePart = movableInRange as ProductPart;
                    knife.cuttedParts.Add(movablePart);
                }
            }

            if (productPart.Owner != null && productPart.Owner as SliceContainer != null)
            {
                var container = productPart.Owner as SliceContainer;
                // Holds the owning container's rigidbody still while cutting. ExitCuttingStrategy
                // makes it non-kinematic again.
                container.PhysicsController.MoveRigidbody.isKinematic = true;
            }
        }
        else
        {
            var container = clickable as SliceContainer;
            if (container != null)
            {
                container.Parts.ForEach(p => { knife.cuttedParts.Add(p); });
            }
        }

        Initialize(true);
        return this;
    }
}
