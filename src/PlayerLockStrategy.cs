/*
 * Locks the player for a duration scaled by the controller's speed multiplier, and lerps depth of
 * field toward 0 over the same time. The callback runs right away, while strategy completion waits
 * for the lock's own callback.
 */
using System;
using UnityEngine;

public class PlayerLockStrategy : BaseContextStrategy
{
    public PlayerLockStrategy()
    {
    }
    #region Context fields
    public float Context_LockTime { get; set; }
    #endregion
    #region IContext implementations
    public override BaseContextStrategy ExecuteContext(ContextObjectData srcData, ContextObjectData destData, ContextStrategies strategy, Action callback = null)
    {
        base.ExecuteContext(srcData, destData, strategy, callback);

        Context_LockTime = GetPropertyValue(strategy, "Context_LockTime") * LanleTix.Singleton<ContextStrategyController>.Me.ContextsSpeedMutlipier;

        Player.Me.LerpDof(null, 0, Context_LockTime);
        IsInitialized = true;

        callback?.Invoke();

        Player.Me.Lock(() => strategy.Complete(), Context_LockTime);

        return this;
    }
    #endregion
}
