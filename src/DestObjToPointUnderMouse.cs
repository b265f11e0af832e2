/*
 * Each frame, moves the destination object to the point a screen ray hits and turns it towards
 * that surface's normal. The ray comes from the mouse, or from a joystick-driven virtual cursor
 * that starts at screen centre. ExecuteContext registers the source's IMovable as the controller's
 * CurrentMovable, and OnComplete clears it. While the strategy runs, player movement is disabled
 * and the cursor is unlocked every frame. On a miss, the object floats along the ray at the last
 * known distance.
 */
using System;
using UnityEngine;
using LanleTix;

public class DestObjToPointUnderMouse : BaseContextStrategy
{
    /// <summary>
    /// A mask with a single layer bit, so the raycast only hits colliders on that one layer.
    /// </summary>
    private const int Layers = 1 << 30;
    private RaycastHit _hit;
    private GameObject _destGameObject;
    private Vector3 _rayPosition;
    /// <summary>
    /// Distance used when the ray misses. It is 1 until the first hit.
    /// </summary>
    private float _lastKnownDistance = 1f;

    public float Context_NormalVectorMultipler { get; set; }

    public override BaseContextStrategy ExecuteContext(ContextObjectData srcData,
        ContextObjectData destData, ContextStrategies strategy, Action callback = null)
    {
        base.ExecuteContext(srcData, destData, strategy, callback);
        Context_NormalVectorMultipler = GetPropertyValue(strategy, "Context_NormalVectorMultipler");
        strategy.OnComplete += OnComplete;
        Initialize(false);
        _destGameObject = DestData.gameObject;

        var currentMovable = srcData.GetComponent<IMovable>();
        if (currentMovable != null)
        {
            ContextStrategyController.Me.CurrentMovable = currentMovable;
        }

        // Virtual cursor starting point, used only in joystick mode.
        _rayPosition = new Vector3(Camera.main.pixelWidth / 2, Camera.main.pixelHeight / 2);

        return this;
    }

    protected override void Update()
    {
        base.Update();
        KitchenInput.Me.PlayerMovementEnabled = false;
        Cursor.lockState = CursorLockMode.None;

        if (JoyfulInput.IsJoystickControl)
        {
            // Joystick axes set the cursor's speed: 1000 pixels per second at full tilt, scaled by
            // deltaTime. The result is clamped to the screen.
            _rayPosition += new Vector3(
                JoyfulInput.GetAxis("Mouse X", InputLibraryType.JOYSTICK) * Time.deltaTime * 1000,
                JoyfulInput.GetAxis("Mouse Y", InputLibraryType.JOYSTICK) * Time.deltaTime * 1000);
            _rayPosition.x = Mathf.Clamp(_rayPosition.x, 0, Camera.main.pixelWidth);
            _rayPosition.y = Mathf.Clamp(_rayPosition.y, 0, Camera.main.pixelHeight);
        }
        else
        {
            _rayPosition = Input.mousePosition;
        }

        if (Physics.Raycast(Camera.main.ScreenPointToRay(_rayPosition), out _hit, 2.5f,
            Layers))
        {
            var productPart = _hit.transform.GetComponentInParent<ProductPart>();

            // For a ProductPart hit, the object is lifted by half that part's renderer height, on
            // top of the push along the normal.
            var offset = Vector3.zero;

            if (productPart != null && productPart.PhysicsController != null &&
                productPart.PhysicsController.CurrentRenderer != null)
            {
                offset.y = productPart.PhysicsController.CurrentRenderer.bounds.extents.y;
            }

            // Negated here and negated again in LookRotation, so the forward axis follows the
            // outward normal. The 90° X turn is applied on top, and Lerp at 8 × deltaTime smooths
            // the turn over several frames.
            var normal = -(_hit.normal.normalized);

            _destGameObject.transform.position = _hit.point +
                                                 _hit.normal.normalized * Context_NormalVectorMultipler + offset;
            var lookRotation = Quaternion.LookRotation(-normal);
            _destGameObject.transform.rotation = Quaternion.Lerp(_destGameObject.transform.rotation,
                lookRotation * Quaternion.Euler(90f, 0f, 0f), Time.deltaTime * 8f);
 
            // Half the distance from the camera to the hit object's origin (not the hit point).
            // For example, an object 2 m away gives 1 m.
            _lastKnownDistance = Vector3.Distance(_hit.transform.position, Camera.main.transform.position) / 2f;
                    }
        else
        {
            var castRay = Camera.main.ScreenPointToRay(_rayPosition);
            _destGameObject.transform.position = Camera.main.transform.position +
                                                 castRay.direction.normalized * _lastKnownDistance;
        }
    }

    protected override void OnComplete()
    {
        base.OnComplete();

        ContextStrategyController.Me.CurrentMovable = null;
    }
}
