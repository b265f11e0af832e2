/*
 * Shifts the destination's start-position transform by a configured offset when the strategy runs,
 * and puts it back when the component is destroyed. A Context_IsFlexible of 0 adds the offset
 * along world axes. Any other value turns the offset by the camera's flattened facing first, so X
 * points sideways and Z points ahead of the view.
 */
using System;
using DG.Tweening;
using UnityEngine;
using LanleTix;

public class ChangeStartPosition : BaseContextStrategy
{
    #region params
    public float Context_IsFlexible { get; set; }
    public float Context_AddStartYPos { get; set; }
    public float Context_AddStartXPos { get; set; }
    public float Context_AddStartZPos { get; set; }
    #endregion
    Vector3 _originalStartPostion;

   

    public override BaseContextStrategy ExecuteContext(ContextObjectData srcData, ContextObjectData destData, ContextStrategies strategy,Action callback=null)
    {
        base.ExecuteContext(srcData, destData, strategy, callback);
        Context_IsFlexible = GetPropertyValue(strategy, "Context_IsFlexible");
        Context_AddStartYPos = GetPropertyValue(strategy, "Context_AddStartYPos");
        Context_AddStartXPos = GetPropertyValue(strategy, "Context_AddStartXPos");
        Context_AddStartZPos = GetPropertyValue(strategy, "Context_AddStartZPos");
        // This is saved before either branch moves the transform, so OnDestroy restores the
        // position from before the offset and not the shifted one.
        _originalStartPostion = DestData.StartObjectPosition.position;
        if (Context_IsFlexible == 0)
        {
            Vector3 _newStartPosition = DestData.StartObjectPosition.position;
            _newStartPosition.y += Context_AddStartYPos;
            _newStartPosition.x += Context_AddStartXPos;
            _newStartPosition.z += Context_AddStartZPos;
            DestData.StartObjectPosition.position = _newStartPosition;
        }
        else
        {
            Vector3 _newStartPosition = DestData.StartObjectPosition.position;
            // The Y component is dropped, so camera pitch is ignored and LookRotation gives a
            // rotation about the vertical axis only. Example: with the camera facing +X, an offset
            // of (0,0,1) lands one unit along world +X.
            Vector3 _forward = new Vector3(Camera.main.transform.forward.x, 0, Camera.main.transform.forward.z);
            Vector3 _offset = _newStartPosition+Quaternion.LookRotation(_forward,Vector3.up) * new Vector3(Context_AddStartXPos, Context_AddStartYPos, Context_AddStartZPos);
            DestData.StartObjectPosition.position = _offset;
        }
        Initialize(true);
        return this;
    }
    protected override void OnDestroy()
    {
        base.OnDestroy();
        // This undoes the shift made in ExecuteContext, using the position captured before the
        // offset.
        DestData.StartObjectPosition.position = _originalStartPostion;
    }
}
