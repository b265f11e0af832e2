/*
 * Keeps a tool's held product part only while the tool stays fairly level. Execute subscribes to
 * the strategy's completion, reads an angle threshold, and caches the tool's handler and
 * rigidbody. Each frame, the rigidbody's Z angle is checked and a held part is released when the
 * tilt exceeds the threshold. Completion releases it as well.
 */
using System;
using UnityEngine;
using LanleTix;

public class ToolProductHandlerStrategy : BaseContextStrategy {

    MovableTool _movableObject;
    ToolProductHandler _hand;
    Rigidbody _rigibody;

    public float Context_AngleTreshold { get; set; }

    public ToolProductHandlerStrategy() { }

    public override BaseContextStrategy ExecuteContext(
        ContextObjectData srcData,
        ContextObjectData destData,
        ContextStrategies strategy,
        System.Action callback = null) {

        base.ExecuteContext(srcData, destData, strategy, callback);
        strategy.OnComplete += this.OnComplete;

        this.Context_AngleTreshold = base.GetPropertyValue(strategy, "Context_AngleTreshold");
        this._movableObject = srcData.GetComponent<MovableTool>();
        this._hand = srcData.GetComponent<ToolProductHandler>();
        this._rigibody = this._movableObject.PhysicsController.MoveRigidbody;

        if(callback != null) {
            callback();
        }
        this.IsInitialized = true;

        return this;
    }

    protected override void Update() {
        if(!this.CanExecuteContext()) {
            return;
        }

        float zAngle = this._rigibody.rotation.eulerAngles.z;
        // Euler Z lies in [0,360), so both tilt directions are checked. With a threshold of 30, an
        // angle of 45 or 320 releases the part, 340 does not, and exactly 180 never does.
        if((zAngle > this.Context_AngleTreshold && zAngle < 180) || (zAngle < 360 - this.Context_AngleTreshold && zAngle > 180)) {
            if(this._hand.CurrentProductPart != null) {
                this.ResetHandTool();
            }
        }
    }

    protected override void OnComplete() {
        this.ResetHandTool();
    }

    private void ResetHandTool() {
        // Collision entry is disabled even when no part is held. A held part's listed objects are
        // unparented, its bones are made non-kinematic and the handler is cleared.
        this._hand.CanCollisionEnter = false;
        if(this._hand.CurrentProductPart != null) {
            this._hand.CurrentProductPart.NullParentWhenInHand.ForEach(value => {
                value.transform.SetParent(null);
            });
            this._hand.SetKinematicInAllProductBones(false);
            this._hand.Clear();
        }
    }
}
