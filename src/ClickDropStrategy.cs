/*
 * Drops the source object as soon as it is allowed. ExecuteContext finds the source's IMovable and
 * runs the callback at once. In the first Update where CanExecuteContext passes, that movable is
 * thrown through ActionsManager and the current context is closed.
 */
using System;
using DG.Tweening;
using UnityEngine;
using LanleTix;

public class ClickDropStrategy : BaseContextStrategy
{
    private IMovable _movableObject;

    public override BaseContextStrategy ExecuteContext(ContextObjectData srcData, ContextObjectData destData, ContextStrategies strategy = null, Action callback = null)
    {
        base.ExecuteContext(srcData, destData, strategy, callback);
        _movableObject = srcData.GetComponent<IMovable>();
        if (callback != null)
        {
            callback();
        }
        IsInitialized = true;
        return this;
    }

    protected override void Update()
    {
        if (!CanExecuteContext())
        {
            return;
        }
        ActionsManager.Me.Throw(_movableObject, false);
        ContextStrategyController.Me.CloseCurrentContext(null);
    }

}
