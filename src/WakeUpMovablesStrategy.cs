/*
 * Keeps every movable inside a source container awake. Execute copies the container's recursive
 * movables into a list and initializes. Each physics step then wakes any rigidbody in that list
 * that has gone to sleep.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using LanleTix;

public class WakeUpMovablesStrategy : BaseContextStrategy {

    private Container container;
    private List<IMovable> movables;

    public WakeUpMovablesStrategy() { }

    public override BaseContextStrategy ExecuteContext(ContextObjectData srcData, ContextObjectData destData, ContextStrategies strategy, System.Action callback) {
        base.ExecuteContext(srcData, destData, strategy, callback);

        IMovable movable = srcData.GetComponent<IMovable>();
        this.container = movable as Container;
        // A non-container source returns before Initialize, leaving the list null.
        if(this.container == null) {
            return this;
        }
        this.movables = new List<IMovable>();
        // The list is a copy made now, so movables added to the container later are not woken.
        this.movables.AddRange(this.container.MovablesRecursive);

        this.Initialize();

        return this;
    }

    protected override void FixedUpdate() {
        if(!this.CanExecuteContext()) {
            return;
        }
        foreach(var movable in this.movables) {
            Rigidbody rb = movable.PhysicsController.MoveRigidbody;
            if(rb.IsSleeping()) {
                rb.WakeUp();
            }
        }
    }
}
