/*
 * Rotates the source's move rigidbody to a target rotation and finishes initialization when the
 * tween ends. The base target is chosen in one of three ways. A SliceContainer keeps its Y and
 * gets Z 0 or 180, depending on whether its top is above its bottom. With
 * Context_ShouldResetRotation set, the source keeps only its Y. Otherwise the Y of the
 * destination's start point is used. The configured X, Y and Z additions are then added on top.
 */
using System;
using UnityEngine;
using DG.Tweening;

public class RotateToStartStrategy : BaseContextStrategy
{
    Vector3 _startRotation;
    MovablePhysics _movablePhysics;
    public RotateToStartStrategy()
    {
    }
    #region Context fields
    public float Context_RotateTime { get; set; }
    public float Context_AddRotationX { get; set; }
    public float Context_AddRotationY { get; set; }
    public float Context_AddRotationZ { get; set; }
    public float Context_ShouldResetRotation { get; set; }
    #endregion
    #region IContext implementations

    public override BaseContextStrategy ExecuteContext(ContextObjectData srcData, ContextObjectData destData, ContextStrategies strategy, Action callback = null)
    {
        base.ExecuteContext(srcData, destData, strategy, callback);

        _movablePhysics = SrcData.GetComponent<MovablePhysics>();

        Context_RotateTime = GetPropertyValue(strategy, "Context_RotateTime") * LanleTix.Singleton<ContextStrategyController>.Me.ContextsSpeedMutlipier;
        Context_AddRotationX = GetPropertyValue(strategy, "Context_AddRotationX");
        Context_AddRotationY = GetPropertyValue(strategy, "Context_AddRotationY");
        Context_AddRotationZ = GetPropertyValue(strategy, "Context_AddRotationZ");
        Context_ShouldResetRotation = GetPropertyValue(strategy, "Context_ShouldResetRotation");

        if (_movablePhysics.Movable is SliceContainer)
        {
            SliceContainer sliceContainer = _movablePhysics.Movable as SliceContainer;
            // For example, a top at y 0.1 and a bottom at y 0.3 selects Z 180.
            if (sliceContainer.top.transform.position.y > sliceContainer.bottom.transform.position.y)
            {
                RotateBySrc(0);
            }
            else
            {
                RotateBySrc(180);
            }
        }
        else if (Context_ShouldResetRotation > 0)
        {
            RotateBySrc(0);
        }
        else
        {
            Vector3 startRotation = destData.StartObjectPosition.rotation.eulerAngles;
            _startRotation = new Vector3(0, startRotation.y, 0);
        }

        // For example, a start Y of 90 with an AddRotationY of 45 tweens to Y 135.
        _startRotation.x += Context_AddRotationX;
        _startRotation.y += Context_AddRotationY;
        _startRotation.z += Context_AddRotationZ;

        _movablePhysics.MoveRigidbody.DORotate(_startRotation, Context_RotateTime).OnComplete(() =>
        {
            Initialize(true);
        });

        return this;
    }

    /// <summary>
    /// Builds the target from the source's current Y, with X set to zero and Z set to zValue.
    /// </summary>
    private void RotateBySrc(float zValue)
    {
        Vector3 srcRotation = SrcData.transform.rotation.eulerAngles;
        _startRotation = new Vector3(0, srcRotation.y, zValue);
    }
    #endregion
}
