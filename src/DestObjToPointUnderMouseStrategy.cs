/*
 * Simpler variant that is initialized at once. Each frame it casts a ray from the mouse against a
 * single-layer mask, up to 2.5 units. On a hit, it snaps the destination 0.02 units off the
 * surface with no smoothing. On a miss, the object stays where it was. There is no joystick
 * cursor.
 */
using System;
using UnityEngine;
using LanleTix;

public class DestObjToPointUnderMouseStrategy : BaseContextStrategy
{
    private RaycastHit _hit;
    private GameObject _dest;
    private Rigidbody _destRB;

    const int layers = 1 << 30;

    public float Context_NormalVectorMultipler { get; set; }

    public override BaseContextStrategy ExecuteContext(ContextObjectData srcData,
        ContextObjectData destData, ContextStrategies strategy, Action callback = null)
    {
        base.ExecuteContext(srcData, destData, strategy, callback);

        Context_NormalVectorMultipler = GetPropertyValue(strategy, "Context_NormalVectorMultipler");

        callback?.Invoke();
        IsInitialized = true;

        _dest = destData.gameObject;
        _destRB = destData.GetComponent<Rigidbody>();

        return this;
    }

    protected override void Update()
    {
        base.Update();
        KitchenInput.Me.PlayerMovementEnabled = false;
        Cursor.lockState = CursorLockMode.None;

        if (Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out _hit, 2.5f,
            layers))
        {
            // This is the inward normal, so the object's forward axis points into the surface.
            var normal = -(_hit.normal.normalized);

            _dest.transform.position = _hit.point + _hit.normal.normalized * 0.02f;
            _dest.transform.rotation = Quaternion.LookRotation(normal);
        }
    }
}
