/*
 * Slides the source object's rigidbody over the horizontal plane, inside a circle around the
 * destination's start position. Each physics step, joystick axes and mouse movement add to a
 * camera-relative offset, and the offset's length is clamped to a radius. The height stays at the
 * object's current Y. The Throw button tweens the object back to where it was when the strategy
 * began, and the per-step move is skipped while that tween runs. The movable is registered as
 * ContextStrategyController's current one, and that registration is cleared on completion.
 */
using System;
using System.Linq;
using DG.Tweening;
using UnityEngine;
using LanleTix;

public class ControlCircleStrategy : BaseContextStrategy
{
    #region params
    public float Context_ClampRadius { get; set; }
    public float Context_IsMovePositionOrNot { get; set; }
    public float Context_BlockScroll { get; set; }
    #endregion

    private MovablePhysics _movablePhysics;
    private IMovable _movable;
    private Sequence _resetPositionTween;

    private Vector2 _mouseDelta;
    private Vector2 _mouseDeltaMultiplied;
    private Vector3 _mousePosTranslate;
    private Vector3 _position;
    private Vector3 _startPosition;
    private Vector3 defaultResetPosition;
    public Vector2 _mousePosRotate;

    public override BaseContextStrategy ExecuteContext(ContextObjectData srcData, ContextObjectData destData, ContextStrategies strategy, Action callback)
    {
        base.ExecuteContext(srcData, destData, strategy, callback);

        Context_ClampRadius = GetPropertyValue(strategy, "Context_ClampRadius");
        Context_IsMovePositionOrNot = GetPropertyValue(strategy, "Context_IsMovePositionOrNot");
        Context_BlockScroll = GetPropertyValue(strategy, "Context_BlockScroll");
        // OnComplete is hooked here so that CurrentMovable is set back to null when the strategy
        // ends.
        strategy.OnComplete += OnComplete;

        // Context_ClampRadius = -1 => do it automatically according to required sizes
        if (Context_ClampRadius == -1)
        {
            var container = DestData.GetComponent<Container>();
            if (container != null)
            {
                // Example: a renderer half-width of 0.4 gives 0.4 / 2 * 0.85 = 0.17.
                Context_ClampRadius = container.PhysicsController.CurrentRenderer.bounds.extents.x / 2 * 0.85f;
            }
            else
            {
                // A radius of 0 clamps every offset to zero, so the object stays pinned at the
                // start position.
                Context_ClampRadius = 0;
            }
        }

        _movable = srcData.GetComponent<IMovable>();
        _movablePhysics = srcData.GetComponent<MovablePhysics>();
        _startPosition = destData.StartObjectPosition.position;
        // This is captured once at start as the target that ResetTransform tweens back to.
        defaultResetPosition =SrcData.transform.position;
        _mousePosTranslate = Vector3.zero;

        ContextStrategyController.Me.CurrentMovable = _movable;

        IsInitialized = true;
        if (callback != null)
        {
            callback();
        }
        return this;
    }

    protected override void FixedUpdate()
    {
        if (!CanExecuteContext() || _movablePhysics == null)
        {
            return;
        }

        _movablePhysics.MoveRigidbody.isKinematic = true;

        _mouseDelta = new Vector2(
                JoyfulInput.GetAxis("Horizontal", InputLibraryType.JOYSTICK),
                JoyfulInput.GetAxis("Vertical", InputLibraryType.JOYSTICK))
            + new Vector2(
                JoyfulInput.GetAxis("Mouse X", InputLibraryType.KEYBOARD),
                JoyfulInput.GetAxis("Mouse Y", InputLibraryType.KEYBOARD));

        // Example: a raw delta of 2 becomes 0.015, and half of that, 0.0075, is added to the
        // offset this step.
        _mouseDelta *= .0075f;
        _mouseDeltaMultiplied = _mouseDelta * 0.5f;

        _mousePosTranslate.z += _mouseDeltaMultiplied.y;
        _mousePosTranslate.x += _mouseDeltaMultiplied.x;

        // ClampMagnitude limits the combined X/Z length, since Y is never changed. Example: with
        // radius 0.17, an offset of (0.2,0,0.1), length about 0.224, is scaled to about
        // (0.152,0,0.076).
        var _clamped = Vector3.ClampMagnitude(_mousePosTranslate, Context_ClampRadius);
        _mousePosTranslate.z = _clamped.z;
        _mousePosTranslate.x = _clamped.x;

        //Reset
        if (Context_BlockScroll <= 0 && JoyfulInput.GetButtonDown("Throw", InputLibraryType.BOTH))
        {
            ResetTransform();
        }
        
        Vector3 _forward = new Vector3(Camera.main.transform.forward.x, 0, Camera.main.transform.forward.z);
        // Only yaw is applied to the offset, so the stick and mouse directions follow the camera's
        // horizontal facing.
        _position = _startPosition + Quaternion.LookRotation(_forward, Vector3.up) * new Vector3(_mousePosTranslate.x, _mousePosTranslate.y, _mousePosTranslate.z);


        // Skipping the write while the reset tween runs stops it from fighting DOTween. The offset
        // keeps accumulating meanwhile, but the tween's completion sets it back to zero.
        if (_movablePhysics != null && _resetPositionTween == null)
        {
            // A value of 0 sets the position directly each step. Any other value uses
            // MovePosition, which moves a kinematic body with interpolation.
            if (Context_IsMovePositionOrNot == 0)
            {
                _movablePhysics.MoveRigidbody.position = new Vector3(_position.x, SrcData.transform.position.y, _position.z);
            }
            else
            {
                _movablePhysics.MoveRigidbody.MovePosition(new Vector3(_position.x, SrcData.transform.position.y, _position.z));
            }
        }
    }

    public void ResetTransform()
    {
        // This guard stops a second Throw press from restarting a reset that is already running.
        if (_resetPositionTween != null)
        {
            return;
        }
        _resetPositionTween = DOTween.Sequence().Append(
                _movablePhysics.transform.DOLocalMove(defaultResetPosition, .25f))
            .OnComplete(() =>
            {
                var _moveYStrategy = GetComponent<MoveYStrategy>();
                if (_moveYStrategy != null)
                {
                    // CurrentLevel on a MoveYStrategy on the same GameObject is set to -1 once the
                    // reset has finished.
                    _moveYStrategy.CurrentLevel = -1;
                }
                _mousePosTranslate = Vector3.zero;
                _resetPositionTween = null;
            });
    }

    protected override void OnComplete()
    {
        base.OnComplete();
        ContextStrategyController.Me.CurrentMovable = null;
    }

}
