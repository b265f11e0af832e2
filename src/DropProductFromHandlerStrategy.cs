/*
 * Lets a tool drop the product it holds. Execution is allowed only while the handler holds a
 * product part. A Fork releases the product and opens its jaws. One second later a coroutine
 * re-enables handler collisions and returns to the default strategy. Any other tool returns to the
 * default strategy at once. OnComplete also re-enables collisions whenever the handler is empty.
 */
using System;
using System.Collections;
using UnityEngine;
using LanleTix;

public class DropProductFromHandlerStrategy : BaseContextStrategy
{
    private Tool _tool;
    private ToolProductHandler _productHandler;

    public override BaseContextStrategy ExecuteContext(ContextObjectData srcData,
        ContextObjectData destData, ContextStrategies strategy, Action callback = null)
    {
        base.ExecuteContext(srcData, destData, strategy, callback);
        _tool = srcData.GetComponent<Tool>();
        _productHandler = srcData.GetComponent<ToolProductHandler>();
        Strategy.OnComplete += OnComplete;
        IsInitialized = true;
        callback?.Invoke();

        return this;
    }

    /// <summary>
    /// Gate checked before execution. An empty handler means nothing can be dropped.
    /// </summary>
    public override bool CanTryExecuteContext()
    {
        if (_productHandler.CurrentProductPart == null)
        {
            return false;
        }

        return true;
    }

    protected override void Update()
    {
        if (!CanExecuteContext())
        {
            return;
        }

        if (_tool is Fork)
        {
            ((Fork) _tool).ReleaseProduct();
            ((Fork) _tool).OpenJawsWithoutRotation();
            StartCoroutine(EnableHandlerCollision());
        }
        else
        {
            ContextStrategyController.Me.ReturnToDefaultStrategy();
        }
    }

    /// <summary>
    /// Collisions are switched back on only after the one-second wait, and the return to the
    /// default strategy waits until then too.
    /// </summary>
    private IEnumerator EnableHandlerCollision()
    {
        yield return new WaitForSeconds(1f);

        _productHandler.CanCollisionEnter = true;
        ContextStrategyController.Me.ReturnToDefaultStrategy();
    }

    protected override void OnComplete()
    {
        base.OnComplete();
        // Collisions are restored here only when the handler no longer holds a part.
        if (_productHandler.CurrentProductPart == null)
        {
            _productHandler.CanCollisionEnter = true;
        }
    }
}
