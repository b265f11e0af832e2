/*
 * Runs one knife cut. ExecuteContext finds the knife on the source, works out a target height from
 * the destination's renderer bounds and turns on the knife crosshair. If the source has no knife,
 * it calls the callback and goes back to the default strategy at once. Once CanExecuteContext
 * passes, Update builds a DOTween sequence. The sequence lowers the knife, plays the cut sound and
 * raises it back. It then ends the cut, restores the knife's physics layer and returns to the
 * default strategy. _canCut lets only one sequence exist at a time.
 */
using System;
using DG.Tweening;
using DarkTonic.MasterAudio;
using UnityEngine;
using LanleTix;

public class CutStrategy : BaseContextStrategy
{
    private Sequence _cutSequence;
    private KnifeBetter _knife;
    private float _cutLength;

    /// <summary>
    /// Cleared when a sequence starts and set again only in its final callback. Without it, every
    /// Update frame would start another overlapping cut.
    /// </summary>
    private bool _canCut = true;

    /// <summary>
    /// Duration of each half of the cut, in seconds: one for the move down and one for the move up.
    /// For example, 0.2 makes the whole stroke take 0.4 s.
    /// </summary>
    public float Context_MoveY { get; set; }

    public override BaseContextStrategy ExecuteContext(ContextObjectData srcData,
        ContextObjectData destData, ContextStrategies strategy, Action callback)
    {
        base.ExecuteContext(srcData, destData, strategy, callback);
        // Subscribed before the knife check, so the crosshair cleanup in OnComplete is registered
        // on both the normal path and the early-exit path.
        strategy.OnComplete += OnComplete;
        Context_MoveY = GetPropertyValue(strategy, "Context_MoveY");
        _knife = SrcData.GetComponent<KnifeBetter>(); 
        // With no knife the caller still gets its callback, but IsInitialized stays false and no
        // cut height is computed.
        if (_knife == null)
        {
            callback?.Invoke();
            ContextStrategyController.Me.ReturnToDefaultStrategy();
            return this;
        }

        CalculateCutLength();

        if (_knife.Crosshire != null)
        {
            _knife.Crosshire.enabled = true;
        }

        IsInitialized = true;
        callback?.Invoke();

        return this;
    }

    protected override void Update()
    {
        if (!CanExecuteContext())
        {
            return;
        }

        if (_canCut)
        {
            _canCut = false;
            _knife.StartCut();

            //Меняет слой, чтобы нож не падал на продукт
            //и не совершал прочие физические взаимодействия.
            _knife.PhysicsController.MovableBackup.SetLayer(17);

            _cutSequence = DOTween.Sequence();
            
            // The height for the return tween is read here, when the sequence is built, so the
            // knife returns to where it stood before the cut. The sound plays as the downward
            // tween ends.
            _cutSequence.Append(SrcData.transform.DOMoveY(_cutLength, Context_MoveY).OnComplete(
                    () => { MasterAudio.PlaySound3DAtTransform("Knife_Cut", _knife.transform); }))
                .Append(SrcData.transform.DOMoveY(SrcData.transform.position.y, Context_MoveY)).AppendCallback(() =>
                {
                    _knife.EndCut();

                    _canCut = true;

                    _cutSequence.Kill();

                    //Возвращает на прежний
                    _knife.PhysicsController.MovableBackup.RevertLayer();

                    ContextStrategyController.Me.ReturnToDefaultStrategy();  
                });   
        }
    }

    protected override void OnComplete()
    {
        base.OnComplete();
        if (_knife != null && _knife.Crosshire != null)
        {
            _knife.Crosshire.enabled = false;
        }
    }

    private void CalculateCutLength()
    {
        // A Container destination stops the knife at the top of its current renderer (max.y). Any
        // other destination lets it go down to the bottom (min.y) of its first child renderer.
        // Both add the knife's half height: max.y 1.10 plus extents.y 0.05 gives 1.15.
        var container = DestData != null ? DestData.GetComponent<Container>() : null;
        var containerRenderer = container == null
            ? DestData.GetComponentInChildren<Renderer>()
            : container.PhysicsController.CurrentRenderer;

        var containerBounds = containerRenderer.bounds;
        var knifeRenderer = SrcData.GetComponentInChildren<Renderer>();

        if (container == null)
        {
            _cutLength = containerBounds.min.y + knifeRenderer.bounds.extents.y;
        }
        else
        {
            _cutLength = containerBounds.max.y + knifeRenderer.bounds.extents.y;
        }
    }
}
