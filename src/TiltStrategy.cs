/*
 * Tips a held product by configured X/Y angles with a tween and then lets the player pour it. Each
 * left-button press punches the object upward by TiltPower and, for an InfiniteProduct, starts
 * adding an amount and ends the add when the punch finishes. Right click stops adding, turns off
 * aiming, and tweens back to the starting rotation before returning to the default strategy.
 * _rotateTween, _tiltTween and _isRotated gate which input is accepted at each stage.
 */
using System;
using DG.Tweening;
using UnityEngine;
using LanleTix;

public class TiltStrategy : BaseContextStrategy {

    InfiniteProduct _product;

    Tweener _rotateTween;
    Tweener _tiltTween;

    Vector3 _startRotation;

    bool _isRotated = false;

    public float Context_AngleY { get; set; }
    public float Context_AngleX { get; set; }
    public float Context_TiltPower { get; set; }
    public float Context_RotateTime { get; set; }

    public TiltStrategy() { }

    public override BaseContextStrategy ExecuteContext(ContextObjectData srcData, ContextObjectData destData, ContextStrategies strategy, Action callback) {
        base.ExecuteContext(srcData, destData, strategy, callback);

        Context_AngleY = GetPropertyValue(strategy, "Context_AngleY");
        Context_AngleX = GetPropertyValue(strategy, "Context_AngleX");
        Context_TiltPower = GetPropertyValue(strategy, "Context_TiltPower");
        Context_RotateTime = GetPropertyValue(strategy, "Context_RotateTime");

        _product = srcData.GetComponent<InfiniteProduct>();

        // This value is re-read on every execute, and the right-click return tween targets it.
        _startRotation = SrcData.transform.localEulerAngles;

        // Prevents a repeated execute from restarting the tilt while it runs or after it has
        // finished. Callback and initialization happen only when the tween completes.
        if(_rotateTween == null && !_isRotated) {
            var endValue = new Vector3(_startRotation.x + Context_AngleX, _startRotation.y + Context_AngleY, _startRotation.z);
            _rotateTween = DOTween.To(() => SrcData.transform.localRotation,
               value => SrcData.transform.localRotation = value,
               endValue,
               Context_RotateTime)
               .SetOptions(false)
               .OnComplete(() => {
                   _rotateTween = null;
                   _isRotated = true;
                   Aim(true);

                   if(callback != null) {
                       callback();
                   }

                   IsInitialized = true;
               });
        }

        return this;
    }

    protected override void Update() {
        if(!CanExecuteContext()) {
            return;
        }

        // Uses GetButton, so while the button is held a new punch starts as soon as the previous
        // one clears _tiltTween.
        if(JoyfulInput.GetButton("LeftClick", InputLibraryType.BOTH) && _rotateTween == null && _tiltTween == null && _isRotated) {

            float duration = 1f;
            if(_product != null) {
                if(!_product.AddingStart) {
                    _product.StartAddAmount(_product.quantityPerSphere);
                }
                // One pour lasts the inverse of the transmission rate: a rate of 4 gives a
                // 0.25-second punch. Without a product it lasts 1 second.
                duration = 1f / _product.transmissionRate;
            }

            _tiltTween = DOTween.Punch(() => SrcData.transform.position,
               x => SrcData.transform.position = x,
               new Vector3(0f, Context_TiltPower, 0f),
               duration,
               100,
               1f)
               .OnComplete( () => {
                   if(_product != null) {
                       _product.EndAdd();
                   }
                   _tiltTween = null;
               });
        }
        else if(JoyfulInput.GetButtonDown("RightClick", InputLibraryType.BOTH) && _rotateTween == null && _isRotated) {

            if(_product != null) {
                _product.EndAdd();
                Aim(false);
            }

            _rotateTween = DOTween.To(() => SrcData.transform.localRotation,
              value => SrcData.transform.localRotation = value,
              _startRotation,
              Context_RotateTime)
              .SetOptions(false)
              .OnComplete(() => {
                  _rotateTween = null;
                  _isRotated = false;

                  ContextStrategyController.Me.ReturnToDefaultStrategy();
              });
        }
    }

    /// <summary>
    /// Has an effect only for spice products. Other products, or none, are left untouched.
    /// </summary>
    private void Aim(bool isEnable) {
        var spice = _product as InfiniteSpiceProduct;
        if(spice != null) {
            if(isEnable) {
                spice.ActivateAimBot();
            }
            else {
                spice.DeactivateAimBot();
            }
        }
    }

}
