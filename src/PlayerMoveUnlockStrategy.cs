/*
 * Re-enables player movement through KitchenInput, then runs the callback and completes at once.
 * Unlike the lock strategy, it leaves the cursor lock state as it is.
 */
using System;
using UnityEngine;

public class PlayerMoveUnlockStrategy : BaseContextStrategy
{
    public PlayerMoveUnlockStrategy()
    {
    }
    #region Context fields
    #endregion
    #region IContext implementations
    public override BaseContextStrategy ExecuteContext(ContextObjectData srcData, ContextObjectData destData, ContextStrategies strategy, Action callback = null)
    {
        base.ExecuteContext(srcData, destData, strategy, callback);

        LanleTix.Singleton<KitchenInput>.Me.PlayerMovementEnabled = true;

        Debug.Log("UnLock");

        callback?.Invoke();

        IsInitialized = true;

        strategy.Complete();

        return this;
    }

    #endregion
}
