/*
 * Moves the source object to the point the player is looking at. A ray is cast from the center of
 * the screen through the main camera, limited by a range and a layer mask taken from the strategy
 * settings. On a hit, the object's move rigidbody tweens to the hit point raised by
 * Context_Ypivot, and the callback and completion run when the tween ends. With no hit they run at
 * once and nothing moves.
 */
using System;
using DG.Tweening;
using UnityEngine;

public class MoveToPointOfLookStrategy : BaseContextStrategy
{
    IMovable _movable;
    private RaycastHit _hit;
    public MoveToPointOfLookStrategy()
    {
    }
    #region Context fields
    public float Context_LayerMaskID { get; set; }
    public float Context_MoveTime { get; set; }
    public float Context_Ypivot { get; set; }
    public float Context_Range { get; set; }
    #endregion
    #region IContext implementations
    public override BaseContextStrategy ExecuteContext(ContextObjectData srcData, ContextObjectData destData, ContextStrategies strategy, Action callback = null)
    {
        base.ExecuteContext(srcData, destData, strategy, callback);

        Context_LayerMaskID = GetPropertyValue(strategy, "Context_LayerMaskID");
        Context_MoveTime = GetPropertyValue(strategy, "Context_MoveTime");
        Context_Ypivot = GetPropertyValue(strategy, "Context_Ypivot");
        Context_Range = GetPropertyValue(strategy, "Context_Range");
        IsInitialized = true;

        bool hitSomething = false;

        _movable = srcData.GetComponent<IMovable>();
        // A Sponge replaces the configured range with its own SpongeContextRange.
        if (_movable != null && _movable is Sponge)
        {
            Context_Range = (_movable as Sponge).SpongeContextRange;
        }

        // The mask is stored as a float and cast to int, so it holds raw layer bits. For example,
        // 256 selects only layer 8.
        if (Physics.Raycast(Camera.main.ScreenPointToRay(new Vector2(Screen.width / 2, Screen.height / 2)), out _hit, Context_Range, (int)Context_LayerMaskID))
        {
            hitSomething = true;
        }

        if (hitSomething)
        {
            _movable.PhysicsController.MoveRigidbody.DOMove(_hit.point + new Vector3(0, Context_Ypivot, 0), Context_MoveTime).OnComplete(() =>
            {
                _movable.IsMoving = false;

                callback?.Invoke();

                IsInitialized = true;
                strategy.Complete();
            });
        }
        else
        {
            callback?.Invoke();

            IsInitialized = true;
            strategy.Complete();
        }

        return this;
    }
    #endregion
}
