/*
 * Disables player movement through KitchenInput and unlocks the cursor, then runs the callback and
 * completes at once. PlayerMoveUnlockStrategy turns movement back on.
 */
using System;
using UnityEngine;

public class PlayerMoveLockStrategy : BaseContextStrategy
{
    public PlayerMoveLockStrategy()
    {
    }
    #region Context fields
    #endregion
    #region IContext implementations

    public override BaseContextStrategy ExecuteContext(ContextObjectData srcData, ContextObjectData destData, ContextStrategies strategy, Action callback = null)
    {
        base.ExecuteContext(srcData, destData, strategy, callback);

        LanleTix.Singleton<KitchenInput>.Me.PlayerMovementEnabled = false;

        Cursor.lockState = CursorLockMode.None;

        Debug.Log("Lock");
        
        callback?.Invoke();

        IsInitialized = true;

        strategy.Complete();

        return this;
    }

    #endregion
}
