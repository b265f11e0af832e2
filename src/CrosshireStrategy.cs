/*
 * Gives a tool that has a SpatulaController two modes. While its trigger holds no products, a
 * virtual cursor is shown and raycast against the Ingredient layer. The hovered product part is
 * outlined, and a left click picks it onto the tool's spawn point. Once the tool carries products,
 * or right after a pick, input rotates the tool about its Z axis. Releasing the button, or leaving
 * the stick idle with an empty tool, tweens it back to its starting Z angle. The strategy also
 * rewrites the primary tutorial text of the circle or square control strategy queued with it, and
 * toggles that strategy's IsBlocked flag.
 */
using System;
using System.Collections;
using System.Linq;
using DG.Tweening;
using UnityEngine;
using LanleTix;


public class CrosshireStrategy : BaseContextStrategy
{

    ProductPart _productPart;
    ProductPart _lastProductPart;
    SpatulaController _tool;

    Vector2 _mousePosRotate;
    Vector2 _mouseDelta;
    MovablePhysics _movablePhysics;

    Quaternion _rotation;
    float _rotZTarget;
    float _rotZ;
    float _rotVelZ;
    float _startPosZ;
    StrategyData _strategy;

    /// <summary>
    /// True puts Update into rotate mode even when the tool is empty. It is set after a pick and
    /// cleared when the return tween finishes.
    /// </summary>
    public bool _holdLeftClickToRotate;
    private Tween _tweeer;
    private bool _lockCursor;
    int _index;
    /// <summary>
    /// This is false while the return tween or the post-pick wait runs, and Update does nothing in
    /// that time.
    /// </summary>
    bool _canContinue = true;


    public override BaseContextStrategy ExecuteContext(ContextObjectData srcData, ContextObjectData destData, ContextStrategies strategy, Action callback = null)
    {
        base.ExecuteContext(srcData, destData, strategy, callback);

        strategy.OnComplete += OnComplete;
        // KitchenInput stays locked for the strategy's lifetime, and OnComplete unlocks it.
        KitchenInput.Me.IsLocked = true;
        KitchenInput.Me.SetCursor(true);

        GUIKitchen.Me.worldSpaceVirtualCursor.Init(null, () =>
        new Vector2(Screen.currentResolution.width, Screen.currentResolution.height));

        GUIKitchen.Me.worldSpaceVirtualCursor.ResetToCenter();
        _tool = SrcData.GetComponent<SpatulaController>();
        _movablePhysics = SrcData.GetComponent<MovablePhysics>();
        _startPosZ = SrcData.transform.rotation.eulerAngles.z;
        // This is the control strategy whose tutorial text and IsBlocked flag are changed in
        // Update.
        _strategy = ContextStrategyController.Me.StrategiesToExecute.Find(x => x.Context is ControlCircleStrategy || x.Context is ControlSquareStrategy);
        // The index is -1 when there is no primary tutorial. ElementAtOrDefault returns null for
        // -1, so the tutorial updates in Update are then skipped.
        _index = _strategy.Strategy.Tutorials.FindIndex(value => value.TutorialType == (int)ContextTutorial.Tutorials.Primary);

        // Without a SpatulaController, Initialize is not called here.
        if (_tool == null)
        {
            return this;
        }

        // If the tool already carries products, the strategy starts in rotate mode.
        _holdLeftClickToRotate = IsToolWithProducts();
        Initialize();
        return this;
    }


    protected override void Update()
    {
        if (!CanExecuteContext() || !_canContinue)
        {
            return;
        }
        if (IsToolWithProducts() || _holdLeftClickToRotate)
        {
            if (_strategy.Strategy.Tutorials.ElementAtOrDefault(_index) != null)
            {
                _strategy.Strategy.Tutorials[_index].TutorialValue = "context_10";
            }

            if (_tweeer == null)
            {
                // Raw axis values are scaled by 0.005 before being added up.
                _mouseDelta = new Vector2(JoyfulInput.GetAxis("Mouse X", InputLibraryType.BOTH),
                                          JoyfulInput.GetAxis("Mouse Y", InputLibraryType.BOTH))
                                         * .005f;

                if (!JoyfulInput.IsJoystickControl)
                {
                    var _isLeftClick = JoyfulInput.GetButton("LeftClick", InputLibraryType.KEYBOARD);
                    // With a mouse, rotation only moves while the left button is held. The same
                    // state is copied into the control strategy's IsBlocked.
                    _strategy.Context.IsBlocked = _isLeftClick;
                    _mouseDelta *= _isLeftClick ? 1f : 0;
                }

                _mousePosRotate += _mouseDelta;

                // One full turn comes from each unit of accumulated X. Example: 0.25 gives -90
                // degrees. With a smooth time of 0.01, SmoothDampAngle follows almost at once.
                _rotZTarget = _mousePosRotate.x * -360;
                _rotZ = Mathf.SmoothDampAngle(_rotZ, _rotZTarget, ref _rotVelZ, .01f);

                // The rigidbody's current X and Y angles are kept, and only Z is set, relative to
                // the Z angle captured at start.
                _rotation = Quaternion.Euler(_movablePhysics.MoveRigidbody.rotation.eulerAngles.x, _movablePhysics.MoveRigidbody.rotation.eulerAngles.y, _rotZ + _startPosZ);

                if (_movablePhysics != null)
                {
                    _movablePhysics.MoveRigidbody.MoveRotation(_rotation);
                }
            }

            // A stick stops only when the tool is empty and gives no input. A mouse stops when the
            // left button is released.
            var _stopRotation = JoyfulInput.IsJoystickControl
                ? !IsToolWithProducts() && _mouseDelta.magnitude == 0f
                : JoyfulInput.GetButtonUp("LeftClick", InputLibraryType.KEYBOARD);

            if (_stopRotation)
            {
                var _startRotation = new Vector3(_movablePhysics.MoveRigidbody.rotation.eulerAngles.x, _movablePhysics.MoveRigidbody.rotation.eulerAngles.y, _startPosZ);
                // Update is halted until the tween ends. Its completion then clears the
                // accumulated rotation and leaves rotate mode, so the next frame re-checks the
                // tool's products.
                _canContinue = false;
                _tweeer = _movablePhysics.transform.DORotate(_startRotation, .4f).OnComplete(() =>
                {
                    _canContinue = true;
                    _holdLeftClickToRotate = false;
                    _tweeer = null;
                    _mousePosRotate = Vector2.zero;

                });
            }
        }
        else if (!IsToolWithProducts() && !_holdLeftClickToRotate)
        {
            if (_strategy.Strategy.Tutorials.ElementAtOrDefault(_index) != null)
            {
                _strategy.Strategy.Tutorials[_index].TutorialValue = "context_9";
            }
            // In pick mode the control strategy is blocked and the virtual cursor is shown.
            _strategy.Context.IsBlocked = true;
            LockCursor(true);
            var mousePosition = GUIKitchen.Me.worldSpaceVirtualCursor.transform.position;
            // The virtual cursor's transform position is passed as the screen point for the ray.
            Ray ray = Camera.main.ScreenPointToRay(mousePosition);

            RaycastHit hit;
            if (Physics.Raycast(ray, out hit, 100f, LayerMask.GetMask("Ingredient")))
            {
                GameObject objectHit = hit.collider.gameObject;
                var _transform = objectHit.transform.root;
                // The hit collider's root may not hold the ProductPart. In that case the parent
                // recorded in a MovableBackup on the root is tried.
                _productPart = _transform.GetComponent<ProductPart>() ??
                               GetProductPartFromBackup(_transform);

                if (_productPart != null)
                {
                    // This moves the outline off the previously hovered part when the cursor moves
                    // to a different one.
                    if (_lastProductPart != null && _lastProductPart != _productPart)
                    {
                        _lastProductPart.ShowOutline(false);
                    }

                    _productPart.ShowOutline();

                    if (JoyfulInput.GetButtonDown("LeftClick", InputLibraryType.BOTH))
                    {
                        // After the pick finishes, the callback switches Update into rotate mode.
                        Move(_productPart, ()=> 
                        {
                            _holdLeftClickToRotate = true;
                        });
                    }

                }

                _lastProductPart = _productPart;
            }
            else
            {
                ClearOutline();
            }
        }
    }
    void Move(ProductPart product,Action callback=null)
    {
        var _rigidbody = product.PhysicsController.MoveRigidbody;
        ClearOutline();
        _canContinue = false;
        // The speed mod is forced to 1 for the pick and restored in the pick's callback.
        float prevSpeedMode = ActionsManager.Me.defaultSpeedMod;
        ActionsManager.Me.defaultSpeedMod = 1;
        ActionsManager.Me.Pick(product, () => 
        {
            ActionsManager.Me.defaultSpeedMod = prevSpeedMode;
            // After a 0.4 second wait, the context returns to the default strategy, the cursor is
            // hidden, the control strategy is unblocked and Update resumes.
            StartCoroutine(Wait(.4f,()=> 
            {
                ContextStrategyController.Me.ReturnToDefaultStrategy();
                LockCursor(false);
                _strategy.Context.IsBlocked = false;
                _canContinue = true;
                if (callback != null)
                {
                    callback();
                }
            }));
            
        }, _tool.MainSpawnPoint);
    }
    IEnumerator Wait(float time,Action callback)
    {
        yield return new WaitForSeconds(time);
        callback();
    }
    private ProductPart GetProductPartFromBackup(Transform root)
    {
        var _backup = root.GetComponent<MovableBackup>();
        if (_backup == null || _backup.parent == null)
        {
            return null;
        }

        return _backup.parent.GetComponent<ProductPart>();
    }

    private bool IsToolWithProducts()
    {
        // Products counts as present when the tool has a trigger and that trigger lists at least
        // one product.
        return _tool != null && _tool.TTrigger != null && _tool.TTrigger.Products.Any();
    }

    private void ClearOutline()
    {
        if (_productPart != null)
        {
            _productPart.ShowOutline(false);
        }

        if (_lastProductPart != null)
        {
            _lastProductPart.ShowOutline(false);
        }
    }

    private void LockCursor(bool value)
    {
        GUIKitchen.Me.worldSpaceVirtualCursor.gameObject.SetActive(value);
    }

    protected override void OnComplete()
    {
        base.OnComplete();
        // This undoes the cursor and input locks set up in ExecuteContext.
        LockCursor(false);
        KitchenInput.Me.IsLocked = false;
        KitchenInput.Me.SetCursor(true);
    }

    
}
