/*
 * Tweens the source object's move rigidbody to the destination's start point, either raised by a
 * fixed offset or stacked on top of the destination's bounds. IsMoving stays set for the length of
 * the tween, and on completion the callback runs and the strategy completes. In offset mode the
 * destination's StartObjectPosition itself is shifted, and OnDestroy puts it back from the saved
 * value.
 */
using System;
using DG.Tweening;
using UnityEngine;

public class MoveToStartStrategy : BaseContextStrategy
{
    Vector3 originalStartPosition;
    public MoveToStartStrategy()
    {
    }
    #region Context fields
    public float Context_MoveTime { get; set; }
    public float Context_AddStartYPos { get; set; }
    public float Context_UseRenderBounds { get; set; }
    #endregion
    #region IContext implementations
    public override BaseContextStrategy ExecuteContext(ContextObjectData srcData, ContextObjectData destData, ContextStrategies strategy, Action callback = null)
    {
        base.ExecuteContext(srcData, destData, strategy, callback);

        Context_MoveTime = GetPropertyValue(strategy, "Context_MoveTime") * LanleTix.Singleton<ContextStrategyController>.Me.ContextsSpeedMutlipier;
        Context_AddStartYPos = GetPropertyValue(strategy, "Context_AddStartYPos");
        Context_UseRenderBounds = GetPropertyValue(strategy, "Context_UseRenderBounds");

        IMovable srcMovable = SrcData.GetComponent<IMovable>();
        Vector3 offset = new Vector3(0, Context_AddStartYPos, 0);
        Vector3 targetPos = DestData.StartObjectPosition.position;

        Vector3 newTargetPosition = new Vector3();

        // In bounds mode the target sits on the top face of the destination's bounds: a
        // Container's overall bounds, otherwise a ProductPart's current mesh bounds.
        if (Context_UseRenderBounds > 0)
        {
            IMovable destMovable = DestData.GetComponent<IMovable>();
            var productRenderer = destMovable as Container;
            Bounds bounds = new Bounds();

            if (productRenderer)
            {
                bounds = productRenderer.OverallBounds;
            }
            else
            {
                var productPart = destMovable as ProductPart;
                if (productPart)
                {
                    bounds = productPart.PhysicsController.CurrentMesh.bounds;
                }
            }

            Vector3 center = new Vector3(bounds.center.x, bounds.max.y, bounds.center.z);

            // If the start point lies more than 0.05 away from the bounds center on X or Z, the
            // start point's X and Z are used instead. For example, a center x of 1.0 with a start
            // x of 1.2 gives a target x of 1.2.
            bool centerOffset = Mathf.Abs(center.x - targetPos.x) > 0.05f || Mathf.Abs(center.z - targetPos.z) > 0.05f;

            Bounds srcBounds = srcMovable.PhysicsController.CurrentMesh.bounds;

            newTargetPosition = center + offset + (centerOffset ? new Vector3(targetPos.x - center.x, 0, targetPos.z - center.z) : Vector3.zero);

            if (productRenderer)
            {
                srcBounds = srcMovable.Bounds;
            }

            // The target height is raised by the source bounds' X size, using the movable's Bounds
            // when the destination is a Container.
            newTargetPosition.y += srcBounds.size.x;
        }
        else
        {
            // Saved so that OnDestroy can restore the start point after the offset moves it.
            originalStartPosition = targetPos;
            newTargetPosition = originalStartPosition + offset;

            DestData.StartObjectPosition.position = newTargetPosition;
        }

        srcMovable.IsMoving = true;
        srcMovable.PhysicsController.MoveRigidbody.DOMove(newTargetPosition, Context_MoveTime).OnComplete(() =>
        {
            srcMovable.IsMoving = false;

            callback?.Invoke();

            IsInitialized = true;
            strategy.Complete();
        });

        return this;
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        if (IsDestData && Context_UseRenderBounds == 0)
        {
            DestData.StartObjectPosition.position = originalStartPosition;
        }
    }
    #endregion
}
