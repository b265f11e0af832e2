/*
 * Once initialized, each frame forces the source object's world rotation to the fixed Euler angles
 * Context_X, Context_Y and Context_Z read from the strategy. The callback runs immediately.
 */
using System;
using UnityEngine;
using LanleTix;

public class HoldRotationStrategy : BaseContextStrategy
{
    public float Context_X { get; set; }

    public float Context_Y { get; set; }

    public float Context_Z { get; set; }

    private GameObject gb;

    public override BaseContextStrategy ExecuteContext(ContextObjectData srcData, ContextObjectData destData,
        ContextStrategies strategy, Action callback = null)
    {
        base.ExecuteContext(srcData, destData, strategy, callback);
        Context_X = GetPropertyValue(strategy, "Context_X");
        Context_Y = GetPropertyValue(strategy, "Context_Y");
        Context_Z = GetPropertyValue(strategy, "Context_Z");

        callback?.Invoke();
        gb = srcData.gameObject;

        IsInitialized = true;

        return this;
    }

    protected override void Update()
    {
        if (!CanExecuteContext())
        {
            return;
        }

        // Sets the absolute world rotation, so any rotation applied earlier in the same frame is
        // overwritten.
        gb.transform.rotation = Quaternion.Euler(Context_X, Context_Y, Context_Z);
    }
}
