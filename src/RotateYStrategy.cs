/*
 * Rotates the source object about Y using the keyboard horizontal axis or the joystick scroll
 * buttons. While that input is active, it blocks any RotateZStrategy in the controller's queue.
 * ExecuteContext records the starting Y angle and looks up the Z strategy. Update adds input to a
 * target angle and smooths toward it with SmoothDampAngle. It then sets the rigidbody's rotation
 * to the start angle plus the smoothed offset, keeping the current X and Z.
 */
using System;
using UnityEngine;

public class RotateYStrategy : BaseContextStrategy
{
    private Vector2 _delta;
    private MovablePhysics _movablePhysics;
    private float _rotY;
    private float _rotVelY;
    private float _startPosY;
    private StrategyData _strategyRotateZ;
    /// <summary>
    /// Accumulated Y offset in degrees from _startPosY; _rotY is smoothed toward it.
    /// </summary>
    private float _rotYTarget;

    public RotateYStrategy() { }

    #region Context fields
    public float Context_KeyRotationSpeed { get; set; }
    #endregion
    #region IContext implementations
    public override BaseContextStrategy ExecuteContext(ContextObjectData srcData, ContextObjectData destData, ContextStrategies strategy, Action callback = null)
    {
        base.ExecuteContext(srcData, destData, strategy, callback);

        Context_KeyRotationSpeed = GetPropertyValue(strategy, "Context_KeyRotationSpeed");
        _movablePhysics = srcData.GetComponent<MovablePhysics>();
        _startPosY = SrcData.transform.rotation.eulerAngles.y;
        _strategyRotateZ = LanleTix.Singleton<ContextStrategyController>.Me.StrategiesToExecute.Find(x => x.Context is RotateZStrategy);

        Initialize();

        return this;
    }

    protected override void Update()
    {
        if (!CanExecuteContext() || _movablePhysics == null) return;

        // Made kinematic on every frame, so the body is driven only by MoveRotation.
        _movablePhysics.MoveRigidbody.isKinematic = true;

        float delta = 0;

        if (JoyfulInput.IsJoystickControl)
        {
            bool scrollUp = JoyfulInput.GetButton("ScrollUp", InputLibraryType.JOYSTICK);
            bool scrollDown = JoyfulInput.GetButton("ScrollDown", InputLibraryType.JOYSTICK);

            // ScrollUp gives -1 and ScrollDown gives +1, so the two buttons turn in opposite
            // directions.
            delta = scrollUp ? -1 : scrollDown ? 1 : 0;
        }
        else
        {
            delta = JoyfulInput.GetAxis("Horizontal", InputLibraryType.KEYBOARD);
        }

        if (delta != 0)
        {
            SetStrategiesActive(true);
        }
        else
        {
            SetStrategiesActive(false);
        }

        _delta = new Vector2(delta, 0);

        if (_delta.x != 0)
        {
            if (JoyfulInput.IsJoystickControl)
            {
                // A joystick step is 0.012 of a full turn per frame. For example, 0.012 × 360 =
                // 4.32 degrees.
                _delta *= 0.012f;
            }
            else
            {
                _delta *= Context_KeyRotationSpeed;
            }

            // Subtracting a negative amount means a positive delta raises the target angle.
            _rotYTarget -= _delta.x * -360f;

            // A smoothing time of 0.01 seconds makes _rotY catch up almost immediately.
            _rotY = Mathf.SmoothDampAngle(_rotY, _rotYTarget, ref _rotVelY, 0.01f);

            Quaternion newRotation = Quaternion.Euler(
                _movablePhysics.MoveRigidbody.rotation.eulerAngles.x,
                (_rotY) + _startPosY,
                _movablePhysics.MoveRigidbody.rotation.eulerAngles.z
            );
            _movablePhysics.MoveRigidbody.MoveRotation(newRotation);
        }
    }

    /// <summary>
    /// True blocks the Z rotation strategy and false unblocks it. When no RotateZStrategy was
    /// queued, nothing happens.
    /// </summary>
    private void SetStrategiesActive(bool value)
    {
        if (_strategyRotateZ != null)
        {
            _strategyRotateZ.Context.IsBlocked = value;
        }
    }
    #endregion
}
