/*
 * Undoes the cutting setup. Each collected part's rigidbodies, and its SliceContainer owner's move
 * rigidbody, become non-kinematic again. The strategy then initializes.
 */
using System;
using LanleTix;

public class ExitCuttingStrategy : BaseContextStrategy
{
    public override BaseContextStrategy ExecuteContext(ContextObjectData srcData, ContextObjectData destData,
        ContextStrategies strategy, Action callback = null)
    {
        base.ExecuteContext(srcData, destData, strategy, callback);
        var knife = SrcData.GetComponent<KnifeBetter>();
        if (knife != null)
        {
            // A container that owns several parts is simply set again for each one. The list
            // itself is left as it is.
            knife.cuttedParts.ForEach(p =>
            {
                p.SetRigidbodiesKinematic(false);

                if (p.Owner != null && p.Owner as SliceContainer != null)
                {
                    var container = p.Owner as SliceContainer;
                    container.PhysicsController.MoveRigidbody.isKinematic = false;
                }
            });
        }

        Initialize(true);

        return this;
    }
}
