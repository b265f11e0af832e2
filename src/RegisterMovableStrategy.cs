/*
 * Hands the source movable to ActionsManager.Pick. Once the pick reports back, it applies the
 * configured gravity and kinematic flags to the source and destination rigidbodies. Each flag is a
 * float setting converted with Convert.ToBoolean, so any nonzero value means true. With no source
 * object the strategy finishes at once.
 */
using System;
using UnityEngine;
using DG.Tweening;

public class RegisterMovableStrategy : BaseContextStrategy
{
    IMovable _movableObject;
    Rigidbody _srcRigidbody;
    Rigidbody _destRigidbody;

    public RegisterMovableStrategy()
    {

    }
    #region Context fields
    public float Context_SrcUseGravity { get; set; }
    public float Context_SrcIsKinematic { get; set; }
    public float Context_DestUseGravity { get; set; }
    public float Context_DestIsKinematic { get; set; }
    #endregion
    #region IContext implementations
    public override BaseContextStrategy ExecuteContext(ContextObjectData srcData, ContextObjectData destData, ContextStrategies strategy = null, Action callback = null)
    {
        base.ExecuteContext(srcData, destData, strategy, callback);

        Context_SrcUseGravity = GetPropertyValue(strategy, "Context_SrcUseGravity");
        Context_SrcIsKinematic = GetPropertyValue(strategy, "Context_SrcIsKinematic");
        Context_DestUseGravity = GetPropertyValue(strategy, "Context_DestUseGravity");
        Context_DestIsKinematic = GetPropertyValue(strategy, "Context_DestIsKinematic");

        if (SrcData == null)
        { 
            Initialize(true);
            return this;
        }

        _movableObject = SrcData.GetComponent<IMovable>();
        _srcRigidbody = SrcData.GetComponent<Rigidbody>();
        // The destination rigidbody is looked up only when destination data exists, and IsDestData
        // is checked again inside the callback.
        if (IsDestData)
        {
            _destRigidbody = DestData.GetComponent<Rigidbody>();
        }

        if (_movableObject != null)
        {
            Container container = _movableObject as Container;
            if (container != null)
            {
                // A Container's triggers parent is reset to unit scale before the container is
                // picked.
                container.TriggersParent.transform.localScale = Vector3.one;
            }
        }

        LanleTix.Singleton<ActionsManager>.Me.PickIsLocked = false;
        LanleTix.Singleton<ActionsManager>.Me.Pick(_movableObject, () =>
        {
            if (_srcRigidbody != null)
            {
                _srcRigidbody.useGravity = Convert.ToBoolean(Context_SrcUseGravity);
                _srcRigidbody.isKinematic = Convert.ToBoolean(Context_SrcIsKinematic);
            }

            // A destination rigidbody tagged Repairable keeps its current gravity and kinematic
            // settings.
            if (IsDestData && _destRigidbody != null && _destRigidbody.tag != "Repairable")
            {
                _destRigidbody.useGravity = Convert.ToBoolean(Context_DestUseGravity);
                _destRigidbody.isKinematic = Convert.ToBoolean(Context_DestIsKinematic);
            }

            // Initialization finishes only inside the pick callback, so the strategy stays pending
            // until the pick completes.
            Initialize(true);
        }, null, true, false);

        return this;
    }
    #endregion
}
