/*
 * Turns the source object to face the main camera, rotating about the Y axis only, over a time
 * scaled by the controller's speed multiplier. The callback runs and the strategy completes once
 * the tween finishes.
 */
using System;
using DG.Tweening;
using UnityEngine;

public class LookAtStrategy : BaseContextStrategy
{
    public LookAtStrategy()
    {
    }
    #region Context fields
    public float Context_Time { get; set; }
    #endregion
    #region IContext implementations
    public override BaseContextStrategy ExecuteContext(ContextObjectData srcData, ContextObjectData destData, ContextStrategies strategy, Action callback = null)
    {
        base.ExecuteContext(srcData, destData, strategy, callback);

        // For example, a setting of 0.5 with a multiplier of 2 gives a 1 second turn.
        Context_Time = GetPropertyValue(strategy, "Context_Time") * LanleTix.Singleton<ContextStrategyController>.Me.ContextsSpeedMutlipier;

        IsInitialized = true;

        srcData.transform.DOLookAt(Camera.main.transform.position, Context_Time, AxisConstraint.Y).OnComplete(() => 
        {
            callback?.Invoke();
            strategy.Complete();
        });

        return this;
    }
    #endregion
}
