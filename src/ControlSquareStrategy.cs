/*
 * Moves the source object's rigidbody over the horizontal plane inside a rectangle around the
 * destination's start position. Each physics step, joystick and mouse deltas add to an offset, and
 * X and Z are clamped separately. The offset is rotated by the camera's yaw and written to the
 * rigidbody at the object's current height. Throw tweens the object back to its start-time
 * position, and a completion handler clears the controller's current movable.
 */
using System;
using System.Linq;
using DG.Tweening;
using UnityEngine;
using LanleTix;

public class ControlSquareStrategy : BaseContextStrategy
{
    #region params
    public float Context_ClampValueZ { get; set; }
    public float Context_ClampValueX { get; set; }
    public float Context_IsMovePositionOrNot { get; set; }
    #endregion

    private MovablePhysics _movablePhysics;
    private Sequence _resetPositionTween;

    private Vector2 _mouseDelta;
    private Vector2 _mouseDeltaMultiplied;
    private Vector3 _mousePosTranslate;
    private Vector3 _position;
    private Vector3 _startPosition;
    private Vector3 defaultResetPosition;


    public override BaseContextStrategy ExecuteContext(ContextObjectData srcData, ContextObjectData destData, ContextStrategies strategy, Action callback)
    {
        base.ExecuteContext(srcData, destData, strategy, callback);
        strategy.OnComplete += OnComplete;
        Context_ClampValueZ = GetPropertyValue(strategy, "Context_ClampValueZ");
        Context_ClampValueX = GetPropertyValue(strategy, "Context_ClampValueX");
        Context_IsMovePositionOrNot = GetPropertyValue(strategy, "Context_IsMovePositionOrNot");

        _movablePhysics = srcData.GetComponent<MovablePhysics>();
        _startPosition = destData.StartObjectPosition.position;
        defaultResetPosition = SrcData.transform.position;
        _mousePosTranslate = Vector3.zero;

        // The movable is taken from the MovablePhysics component rather than looked up directly,
        // so it is published to the controller for the length of this strategy.
        ContextStrategyController.Me.CurrentMovable = _movablePhysics.Movable;

        IsInitialized = true;
        if(callback!=null)
        callback();
        return this;
    }

    protected override void FixedUpdate()
    {
        if (!CanExecuteContext())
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

        // Example: a delta of 2 becomes 0.015, and half, 0.0075, is added per step.
        _mouseDelta *= 0.0075f;
        _mouseDeltaMultiplied = _mouseDelta * 0.5f;

        _mousePosTranslate.z += _mouseDeltaMultiplied.y;
        _mousePosTranslate.x += _mouseDeltaMultiplied.x;

        // Each axis is clamped on its own, so the reachable area is a rectangle. Example: limits
        // Z=0.1 and X=0.2 turn (0.25,0,-0.3) into (0.2,0,-0.1).
        _mousePosTranslate.z = Mathf.Clamp(_mousePosTranslate.z, -Context_ClampValueZ, Context_ClampValueZ);
        _mousePosTranslate.x = Mathf.Clamp(_mousePosTranslate.x, -Context_ClampValueX, Context_ClampValueX);

        //Reset
        if (JoyfulInput.GetButtonDown("Throw", InputLibraryType.BOTH))
        {
            ResetTransform();
        }

        Vector3 _forward = new Vector3(Camera.main.transform.forward.x, 0, Camera.main.transform.forward.z);
        // Camera pitch is removed, so input directions follow only the camera's horizontal facing.
        _position = _startPosition + Quaternion.LookRotation(_forward, Vector3.up) * new Vector3(_mousePosTranslate.x, _mousePosTranslate.y, _mousePosTranslate.z);

        // While the reset tween runs, the rigidbody is not written, so the tween alone moves the
        // transform.
        if (_movablePhysics != null && _resetPositionTween == null)
        {
            // A value of 0 teleports the body. Any other value uses MovePosition for an
            // interpolated kinematic move.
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
        // An active reset tween is not restarted by repeated presses.
        if(_resetPositionTween != null)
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
                    _moveYStrategy.CurrentLevel = -1;
                }
                // Zeroing the offset after the tween means control resumes from the start position
                // instead of jumping back to the old offset.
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
