/*
 * Applies configured gravity and kinematic flags to the source and destination rigidbodies,
 * skipping any that are missing. If the source movable is in the player's hand, a container's
 * trigger parent is reset to unit scale. The movable is then unregistered from the player's main
 * spawn point on the next frame, and Initialize runs at that point. Initialize is called only on
 * this in-hand path.
 */
using System;
using UnityEngine;
using LanleTix;

public class UnregisterMovableStrategy : BaseContextStrategy {

    public float Context_SrcUseGravity { get; set; }
    public float Context_SrcIsKinematic { get; set; }

    public float Context_DestUseGravity { get; set; }
    public float Context_DestIsKinematic { get; set; }

    IMovable movableObject;
    Rigidbody srcRigidbody;
    Rigidbody destRigidbody;


    public UnregisterMovableStrategy() { }


    public override BaseContextStrategy ExecuteContext(
        ContextObjectData srcData,
        ContextObjectData destData,
        ContextStrategies strategy,
        System.Action callback = null) {

        base.ExecuteContext(srcData, destData, strategy, callback);

        this.Context_SrcUseGravity = base.GetPropertyValue(strategy, "Context_SrcUseGravity");
        this.Context_SrcIsKinematic = base.GetPropertyValue(strategy, "Context_SrcIsKinematic");
        this.Context_DestUseGravity = base.GetPropertyValue(strategy, "Context_DestUseGravity");
        this.Context_DestIsKinematic = base.GetPropertyValue(strategy, "Context_DestIsKinematic");

        this.movableObject = srcData.GetComponent<IMovable>();
        this.srcRigidbody = srcData.GetComponent<Rigidbody>();
        this.destRigidbody = destData.GetComponent<Rigidbody>();

        if(this.srcRigidbody != null) {
            // Convert.ToBoolean on a float is true for any nonzero value, including -1 and 0.5.
            this.srcRigidbody.useGravity = Convert.ToBoolean(this.Context_SrcUseGravity);
            this.srcRigidbody.isKinematic = Convert.ToBoolean(this.Context_SrcIsKinematic);
        }
        if(this.destRigidbody != null) {
            this.destRigidbody.useGravity = Convert.ToBoolean(this.Context_DestUseGravity);
            this.destRigidbody.isKinematic = Convert.ToBoolean(this.Context_DestIsKinematic);
        }
        
        if(this.movableObject != null && KitchenInput.IsInPlayerHand(this.movableObject)) {
          Container container = movableObject as Container;
          if(container != null) {
            container.TriggersParent.transform.localScale = Vector3.one;
          }

          // Unregistering and Initialize happen one frame after the rigidbody settings and scale
          // change, not in this call.
          CoroutineManager.Me.StartWaitForNextFrame(() => {
            Player.Me.MainSpawnPoint.UnregisterMovable();
            this.Initialize(true);
          });
        }
        

        return this;
    }
}
