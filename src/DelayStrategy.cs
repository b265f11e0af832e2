/*
 * Waits a set time without blocking, then marks itself initialized, calls the callback and
 * completes the strategy.
 */
using System;
using LanleTix;

public class DelayStrategy : BaseContextStrategy
{
    public float Context_Delay { get; set; }

    public override BaseContextStrategy ExecuteContext(ContextObjectData srcData, ContextObjectData destData,
        ContextStrategies strategy, Action callback = null)
    {
        base.ExecuteContext(srcData, destData, strategy, callback);

        // The base delay is scaled by the global speed multiplier. For example, 2 × 0.5 gives a
        // 1-second wait.
        Context_Delay =
            GetPropertyValue(strategy, "Context_Delay") * ContextStrategyController.Me.ContextsSpeedMutlipier;

        CoroutineManager.Me.StartWaitForSeconds(() =>
        {
            IsInitialized = true;
            callback?.Invoke();
            strategy.Complete();
        }, Context_Delay);


        return this;
    }
}
