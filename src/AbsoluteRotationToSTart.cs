/*
 * Reads four numbers from the strategy settings and tweens the source object's transform, through
 * DOTween, to that rotation over Context_RotateTime seconds. Initialize(true) runs only when the
 * tween completes.
 */
using DG.Tweening;
using UnityEngine;

public class AbsoluteRotationToSTart : BaseContextStrategy
{
    private Vector3 _startRotation;
    private MovablePhysics _movablePhysics;

    public float Context_RotateTime { get; set; }
    public float Context_AddRotationX { get; set; }
    public float Context_AddRotationY { get; set; }
    public float Context_AddRotationZ { get; set; }

    public override BaseContextStrategy ExecuteContext(ContextObjectData srcData, ContextObjectData destData, ContextStrategies strategy, System.Action callback = null)
    {
        base.ExecuteContext(srcData, destData, strategy, callback);

        Context_RotateTime = GetPropertyValue(strategy, "Context_RotateTime");
        Context_AddRotationX = GetPropertyValue(strategy, "Context_AddRotationX");
        Context_AddRotationY = GetPropertyValue(strategy, "Context_AddRotationY");
        Context_AddRotationZ = GetPropertyValue(strategy, "Context_AddRotationZ");

        // The three "Add" values are used as the absolute target Euler angles. DORotate turns the
        // object to this orientation, not by this amount. For example, (0, 90, 0) always ends
        // facing 90° on Y, whatever the start.
        _startRotation = new Vector3(Context_AddRotationX, Context_AddRotationY, Context_AddRotationZ);

        _movablePhysics = srcData.GetComponent<MovablePhysics>();

        // Without a MovablePhysics on the source, no tween starts and Initialize is never called
        // from here.
        if (_movablePhysics != null)
        {
            _movablePhysics.transform.DORotate(_startRotation, Context_RotateTime).OnComplete(() => Initialize(true));
        }

        return this;
    }
}
