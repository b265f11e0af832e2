/*
 * Rolls the source tool around its Z axis from horizontal mouse or stick input. ExecuteContext
 * caches the physics component and the starting Z angle, and finds a circle/square control
 * strategy and a Y-rotation strategy among those the controller is executing. Update turns the
 * accumulated input into a damped target angle and applies it with MoveRotation, keeping the
 * rigidbody's current X and Y. Releasing the exit input returns control to the default strategy.
 */
using UnityEngine;


public class RotateZStrategy : BaseContextStrategy {

    MovableTool _tool;

    Vector2 _mousePosRotate = new Vector2();
    Vector2 _mouseDelta = new Vector2();

    MovablePhysics _movablePhysics;

    Quaternion _rotation;

    float _rotZTarget = new float();
    float _rotZ = new float();
    float _rotVelZ = new float();
    float _startPosZ = new float();

    StrategyData _strategy;
    StrategyData _strategyRotateY;

    public RotateZStrategy() { }

    public override BaseContextStrategy ExecuteContext(
        ContextObjectData srcData,
        ContextObjectData destData,
        ContextStrategies strategy,
        System.Action callback = null) {

        base.ExecuteContext(srcData, destData, strategy, callback);

        this._tool = this.SrcData.GetComponent<MovableTool>();
        this._movablePhysics = this.SrcData.GetComponent<MovablePhysics>();
        // Used as an offset because _rotZ starts at zero, so the first frame keeps the object's
        // existing roll instead of snapping it to 0.
        this._startPosZ = this.SrcData.transform.rotation.eulerAngles.z;       
        this._strategy = ContextStrategyController.Me.StrategiesToExecute.Find(x => x.Context is ControlCircleStrategy || x.Context is ControlSquareStrategy);
        this._strategyRotateY = ContextStrategyController.Me.StrategiesToExecute.Find(x => x.Context is RotateYStrategy);
        this.Initialize();

        return this;
    }


    protected override void Update() {
        if (!this.CanExecuteContext()) {
            return;
        }

        Vector2 mouseDelta = new Vector2(JoyfulInput.GetAxis("Mouse X", InputLibraryType.BOTH), 0f) * 0.005f;
        if(!JoyfulInput.IsJoystickControl) {
            bool flag = JoyfulInput.GetButton("LeftClick", InputLibraryType.KEYBOARD);
            if(flag) {
                this.SetStrategiesActive(true);
            }
            else {
                this.SetStrategiesActive(false);
            }
            // With mouse and keyboard, input counts only while the left button is held, and the
            // other two strategies are blocked for that time. Without the button the delta is
            // zeroed and the angle holds. Under joystick control the axis always applies and
            // blocking is never toggled.
            mouseDelta *= flag ? 1 : 0;
        }
        this._mousePosRotate += mouseDelta;

        // Each axis unit adds 0.005, and one accumulated unit is a full negated turn. For example,
        // an axis reading of 10 adds 0.05, which moves the target by -18 degrees.
        this._rotZTarget = this._mousePosRotate.x * -360f;
        this._rotZ = Mathf.SmoothDampAngle(this._rotZ, this._rotZTarget, ref this._rotVelZ, 0.01f);
        this._rotation = Quaternion.Euler(
            this._movablePhysics.MoveRigidbody.rotation.eulerAngles.x,
            this._movablePhysics.MoveRigidbody.rotation.eulerAngles.y,
            this._rotZ + _startPosZ);

        if(_movablePhysics != null) {
            _movablePhysics.MoveRigidbody.MoveRotation(this._rotation);
        }

        if(JoyfulInput.GetButtonUp(((InputType)Strategy.ExitInput).ToString(), InputLibraryType.BOTH) ) {
          ContextStrategyController.Me.ReturnToDefaultStrategy();
        }
    }

    /// <summary>
    /// Either strategy may be absent from the executing list, so each is checked for null before
    /// its IsBlocked flag is set.
    /// </summary>
    private void SetStrategiesActive(bool value) {
        if(_strategy != null) {
          _strategy.Context.IsBlocked = value;
        }
        if(_strategyRotateY != null) {
          _strategyRotateY.Context.IsBlocked = value;
        }
    }

}
