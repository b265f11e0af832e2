/*
 * Base MonoBehaviour for a context action between a source object and a destination object.
 * ExecuteContext stores both objects, the strategy asset and an optional callback, and caches the
 * strategy's enter and exit input names. A subclass later calls Initialize, which marks the
 * strategy ready, fires the callback and completes the strategy. CanExecuteContext then gates work
 * on each frame: the strategy must not be blocked, must be initialized, and the controller must be
 * in context-control mode. Unless the input is DOWN, the controller's current strategy must also
 * point at this instance.
 */
using System;
using UnityEngine;
using LanleTix;


public abstract class BaseContextStrategy : MonoBehaviour
{
    protected BaseContextStrategy() {}

    #region Properties
    public bool IsBlocked { get; set; }

    public bool IsInitialized { get; set; }

    /// <summary>
    /// Объект МОГУЩИЙ или КОТОРЫЙ НАЧАЛ выполнять действие
    /// </summary>
    public ContextObjectData SrcData { get; private set; }

    /// <summary>
    /// Объект НА который выполняется действие
    /// </summary>
    public ContextObjectData DestData { get; private set; }

    public ContextStrategies Strategy { get; private set; }

    public Action Callback { get; private set; }

    public string EnterInput { get; private set; }

    public string ExitInput { get; private set; }

    public bool IsDestData { get { return DestData != null; } }

    public bool IsSrcData { get { return SrcData != null; } }
    #endregion

    /// <summary>
    /// Returns this so calls can be chained. Input names are refreshed only when strategy is
    /// non-null, so a null strategy keeps the names cached by an earlier call.
    /// </summary>
    public virtual BaseContextStrategy ExecuteContext(
            ContextObjectData srcData, 
            ContextObjectData destData, 
            ContextStrategies strategy,
            Action callback = null)
    {
        SrcData = srcData;
        DestData = destData;
        Strategy = strategy;
        Callback = callback;

        if (strategy != null)
        {
            EnterInput = ((InputType)strategy.Input).ToString();
            ExitInput = ((InputType)strategy.ExitInput).ToString();
        }

        return this;
    }

    /// <summary>
    /// IsInitialized is set before the callback runs, so the callback already sees the strategy as
    /// ready. Pass false to leave the strategy uncompleted after initializing.
    /// </summary>
    protected void Initialize(bool setComplete = true)
    {
        IsInitialized = true;

        if (Callback != null)
        {
            Callback();
        }

        if (setComplete && Strategy != null)
        {
            Strategy.Complete();
        }
    }

    protected virtual void OnComplete() { }

    #region UnityMEthods
    protected virtual void Update() { }

    protected virtual void FixedUpdate() { }

    protected virtual void OnDestroy() { }
    #endregion

    public virtual bool CanTryExecuteContext()
    {
        return true;
    }

    protected bool CanExecuteContext()
    {
        if (IsBlocked) {
            return false;
        }
        if (!LanleTix.Singleton<ContextStrategyController>.Me.IsUseContextControll
            || !IsInitialized) {
            return false;
        }

        // DOWN input skips the current-strategy check, so a press can pass even while another
        // strategy is current.
        if (Strategy.Input == (int)InputType.DOWN) {
            return true;
        }
        StrategyData currentStrategy = LanleTix.Singleton<ContextStrategyController>.Me.CurrentStrategy;

        if (currentStrategy == null || currentStrategy.Context != this) {
            return false;
        }
        
        return true;
    }

    /// <summary>
    /// Searches the parallel name and value arrays in order. If a name appears twice, the last
    /// match wins. An unknown name or a null strategy yields 0. Example: names {speed, time} and
    /// values {2, 5}; looking up time finds index 1 and returns 5.
    /// </summary>
    protected float GetPropertyValue(ContextStrategies strategy, string propertyName)
    {
        var propertyId = -1;

        if (strategy != null)
            for (int i = 0; i < strategy.PropertiesNames.Length; i++)
            {
                if (strategy.PropertiesNames[i] == propertyName)
                {
                    propertyId = i;
                }
            }

        return (propertyId < 0) ? 0 : strategy.PropertiesValues[propertyId];
    }

    /// <summary>
    /// Relies on UnityEngine.Object's implicit bool, so a destroyed SrcData also counts as absent
    /// and yields Blank with false.
    /// </summary>
    public bool GetSrcDataType(out ContextObjectsTypes type)
    {
        if (SrcData)
        {
            type = SrcData.Type;
            return true;
        }

        type = ContextObjectsTypes.Blank;
        return false;
    }

    public bool GetDestDataType(out ContextObjectsTypes type)
    {
        if (DestData)
        {
            type = DestData.Type;
            return true;
        }

        type = ContextObjectsTypes.Blank;
        return false;
    }
}
