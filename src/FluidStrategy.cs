/*
 * Handles pouring from an infinite fluid product. ExecuteContext tweens the source's local
 * rotation by the configured Y and Z angles. When that tween ends, it turns on aiming, marks
 * itself initialized and calls the callback. While the left button is held or a joystick is in
 * use, Update builds a tilt from vertical input, smooths it and applies it through the rigidbody.
 * Active input blocks the ControlCircleStrategy entry. Right click tweens back to the start
 * rotation, turns aiming off and returns to the default strategy.
 */
using System;
using DG.Tweening;
using UnityEngine;
using LanleTix;

public class FluidStrategy : BaseContextStrategy
{
    private InfiniteFluidProduct _fluidProduct;
    private Tweener _rotateTween;

    private Vector2 _mouseDelta;
    private Vector2 _mouseDeltaMultiplied;
    /// <summary>
    /// Accumulated tilt input. It is held near ±0.125, which maps to ±45°.
    /// </summary>
    private Vector2 _mouseRotTranslate;

    private Vector3 _startRotation;
    private Quaternion _rotation;

    private float _rotationZ;
    private float _rotationTarget;
    private float _rotationZVelocity;

    /// <summary>
    /// True only between the end of the entry tween and ResetTweens. Together with _rotateTween it
    /// gates tilt handling and the right-click exit.
    /// </summary>
    private bool _isRotated;

    private StrategyData _strategy;

    public float Context_AngleY { get; set; }

    public float Context_AngleZ { get; set; }

    public float Context_RotateTime { get; set; }

    public override BaseContextStrategy ExecuteContext(ContextObjectData srcData, ContextObjectData destData,
        ContextStrategies strategy, Action callback)
    {
        base.ExecuteContext(srcData, destData, strategy, callback);

        Context_AngleY = GetPropertyValue(strategy, "Context_AngleY");
        Context_AngleZ = GetPropertyValue(strategy, "Context_AngleZ");
        Context_RotateTime = GetPropertyValue(strategy, "Context_RotateTime");

        _fluidProduct = SrcData.GetComponent<InfiniteFluidProduct>();

        _startRotation = SrcData.transform.localEulerAngles;
        // First queued strategy whose context is a ControlCircleStrategy. Update blocks and
        // unblocks that context, and OnComplete resets its input.
        _strategy = ContextStrategyController.Me.StrategiesToExecute.Find(x => x.Context is ControlCircleStrategy);

        Strategy.OnComplete += OnComplete;

        // Stops a repeated ExecuteContext from restarting the entry tween while the product is
        // tilting or already tilted.
        if (_rotateTween == null && !_isRotated)
        {
            // The end value is in Euler angles. For example, a start of (0,90,0) with AngleY 0 and
            // AngleZ 60 gives (0,90,60).
            var endPos = new Vector3(_startRotation.x, _startRotation.y + Context_AngleY,
                _startRotation.z + Context_AngleZ);

            _rotateTween = DOTween.To(() => SrcData.transform.localRotation,
                value => SrcData.transform.localRotation = value, endPos, Context_RotateTime).SetOptions(false).
                OnComplete(() =>
                {
                    _isRotated = true;
                    Aim(true);
                    
                    IsInitialized = true;
                    callback?.Invoke();
                });
 
            _mouseRotTranslate = Vector2.zero;

            _rotationZ = 0f;
            _rotation = Quaternion.identity;
        }

        return this;
    }

    protected override void Update()
    {
        if (!CanExecuteContext())
        {
            return;
        }

        var mouse0Pressed = JoyfulInput.GetButton("LeftClick", InputLibraryType.KEYBOARD);
        if (mouse0Pressed || JoyfulInput.IsJoystickControl)
        {
            if (_rotateTween != null && _isRotated)
            {
                // Raw axes are scaled by 0.005 and then by 0.25, an overall factor of 0.00125. An
                // axis value of 10 adds 0.0125.
                _mouseDelta = new Vector2(JoyfulInput.GetAxis("Mouse X", InputLibraryType.BOTH),
                    JoyfulInput.GetAxis("Mouse Y", InputLibraryType.BOTH)) *
                              .005f;
                
                _mouseDeltaMultiplied = _mouseDelta * 0.25f;

                // A value past the bound is pulled back to it, and no input is added that frame.
                // From 0.12, one step of 0.0125 reaches 0.1325. The next frame resets it to 0.125,
                // after which input is added again.
                if (_mouseRotTranslate.y > .125f)
                {
                    _mouseRotTranslate.y = .125f;
                }
                else if (_mouseRotTranslate.y < -.125f)
                {
                    _mouseRotTranslate.y = -.125f;
                }
                else
                {
                    _mouseRotTranslate += _mouseDeltaMultiplied;
                }

                // The bound of 0.125 × 360 gives 45°.
                _rotationTarget = _mouseRotTranslate.y * 360;
 
                // A 0.01 s smooth time makes the angle follow its target almost at once.
                _rotationZ = Mathf.SmoothDampAngle(_rotationZ, _rotationTarget, ref _rotationZVelocity, .01f); 
                
                // The Z angle is kept between 45° and 135°. With AngleZ 90, a _rotationZ of 0
                // gives 90, 45 gives 45, and -45 gives 135. X and Y keep their current world
                // values.
                _rotation = Quaternion.Euler(
                    SrcData.transform.eulerAngles.x,
                    SrcData.transform.eulerAngles.y,
                    -Mathf.Clamp((_rotationZ - Context_AngleZ),-135f, -45f));
                _fluidProduct.PhysicsController.MoveRigidbody.MoveRotation(_rotation);

                // && binds tighter than ||. So the circle is blocked whenever the mouse button is
                // held, or when a joystick gives non-zero input.
                if (mouse0Pressed || JoyfulInput.IsJoystickControl && _mouseDelta.magnitude != 0f)
                {
                    _strategy.Context.IsBlocked = true;
                }
            }
        }

        // Runs on every frame that passes the guard, even before the entry tween ends, and
        // unblocks the circle when there is no active input.
        if (!mouse0Pressed && !(JoyfulInput.IsJoystickControl && _mouseDelta.magnitude != 0f))
        {
            _strategy.Context.IsBlocked = false;
        }

        if (JoyfulInput.GetButtonDown("RightClick", InputLibraryType.BOTH))
        {
            if (_rotateTween != null && _isRotated)
            {
                _strategy.Context.IsInitialized = true;
                // Returns to the local Euler angles captured at ExecuteContext.
                _rotateTween = DOTween.To(() => SrcData.transform.localRotation,
                    value => SrcData.transform.localRotation = value, _startRotation, Context_RotateTime).SetOptions(false).
                    OnComplete(() =>
                    {
                        ResetTweens();
                        Aim(false);
                        ContextStrategyController.Me.ReturnToDefaultStrategy();
                    });
            }
        }
    }

    protected override void OnComplete() 
    {
        base.OnComplete();
        _strategy.Strategy.Input = (int)InputType.LBM;
    }
    //Если контекст закончился, нужно сбросить твины и обновить состояние
    private void ResetTweens()
    {
        // Lets the guard in ExecuteContext start a fresh entry tween next time.
        _rotateTween = null;
        _isRotated = false;
    }

    private void Aim(bool isEnable)
    {
        if (_fluidProduct != null)
        {
            if (isEnable)
            {
                _fluidProduct.ActivateAimBot();
            }
            else
            {
                _fluidProduct.DeactivateAimBot();
            }   
        }
    }
}
