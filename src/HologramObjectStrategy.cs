/*
 * Turns the source product into a hologram preview registered with the shared HologramManager.
 * ExecuteContext reads the speed setting, moves the source to the IngredientAreaTrigger layer,
 * attaches a HologramTriggerDetector and clears the manager's bone list. It then prepares physics
 * along one of two paths: a simple product with its own Rigidbody, or a jointed product whose bone
 * rigidbodies are gathered under one controlling body. Finally it records the camera pose and the
 * product's material in the manager, swaps in the hologram material, derives flat forward and
 * right axes from player to destination, and deactivates the source object.
 */
using System;
using UnityEngine;

public class HologramObjectStrategy : BaseContextStrategy
{
    private GameObject _destGameObject;
    private GameObject _srcGameObject;
    private Renderer _srcRenderer;
    private Rigidbody _srcRigidbody;
    private MeshCollider _srcMeshCollider;

    /// <summary>
    /// Horizontal unit axis pointing from the player toward the destination, set once in
    /// ExecuteContext.
    /// </summary>
    private Vector3 _forwardDirection;
    private Vector3 _rightDirection;
    private Vector3 _startPosition;

    private bool _firstFrameOfFixedUpdate;

    private Vector2 _delta;

    public HologramObjectStrategy()
    {
    }
    #region Context fields
    public float Context_Speed { get; set; }
    #endregion
    #region IContext implementations
    public override BaseContextStrategy ExecuteContext(ContextObjectData srcData, ContextObjectData destData, ContextStrategies strategy, Action callback)
    {
        base.ExecuteContext(srcData, destData, strategy, callback);

        Context_Speed = GetPropertyValue(strategy, "Context_Speed");

        _destGameObject = DestData.gameObject;
        _srcGameObject = SrcData.gameObject;
        _srcRigidbody = SrcData.GetComponent<Rigidbody>();
        _srcRenderer = SrcData.GetComponent<Renderer>();
        _srcMeshCollider = SrcData.GetComponentInChildren<MeshCollider>();

        _srcGameObject.layer = LayerMask.NameToLayer("IngredientAreaTrigger");

        LanleTix.Singleton<HologramManager>.Me.ProductTrigger = _srcGameObject.AddComponent<HologramTriggerDetector>();
        LanleTix.Singleton<HologramManager>.Me.Bones.Clear();

        // A Rigidbody on the source root marks a simple product. Otherwise the physics body is
        // reached through UpdateTransform and the joint bones.
        if (_srcRigidbody != null)
        {
            SetProductPartWithoutJoints();
        }
        else
        {
            SetProductPartWithJoints();
        }

        _firstFrameOfFixedUpdate = true;

        LanleTix.Singleton<HologramManager>.Me.StartCameraPosition = Player.Me.CameraPoint.transform.localPosition;
        LanleTix.Singleton<HologramManager>.Me.StartCameraRotation = Player.Me.CameraPoint.transform.localRotation;

        LanleTix.Singleton<HologramManager>.Me.ProductRenderer = _srcRenderer;
        // The product's own material is stored in the manager before the hologram material
        // replaces it on the renderer.
        LanleTix.Singleton<HologramManager>.Me.ProductMaterial = _srcRenderer.material;

        _srcRenderer.material = LanleTix.Singleton<HologramManager>.Me.HologramMaterial;

        Vector3 destSubtractPlayerPosition = _destGameObject.transform.position - Player.Me.transform.position;
        // Zeroing Y keeps both axes horizontal even when the destination and the player are at
        // different heights.
        destSubtractPlayerPosition[1] = 0;
        destSubtractPlayerPosition = destSubtractPlayerPosition.normalized;

        _forwardDirection = destSubtractPlayerPosition;
        // The right axis is forward rotated 90 degrees about Y, so (x, 0, z) becomes (z, 0, -x).
        // For example, forward (0, 0, 1) gives right (1, 0, 0).
        _rightDirection = new Vector3(destSubtractPlayerPosition.z, 0, -destSubtractPlayerPosition.x);

        _startPosition = Vector3.zero;

        _srcGameObject.SetActive(false);

        Initialize();

        return this;
    }

    void SetProductPartWithoutJoints()
    {
        _srcMeshCollider.isTrigger = true;
        _srcRigidbody.isKinematic = true;
    }

    /// <summary>
    /// Adds every bone rigidbody listed by JointCorrections to the manager, makes the bones'
    /// colliders triggers and their bodies kinematic, and parents every bone except the controlling
    /// rigidbody under it, so moving that one body moves the whole product. Layer 2 on all of them
    /// keeps raycasts from hitting the hologram.
    /// </summary>
    void SetProductPartWithJoints()
    {
        var jointCorrections = _srcGameObject.GetComponent<JointCorrections>();
        _srcRenderer = _srcGameObject.GetComponentInChildren<Renderer>();
        _srcRigidbody = _srcGameObject.GetComponent<UpdateTransform>().Source.GetComponent<Rigidbody>();

        foreach (var rb in jointCorrections.BonesRigidbodies)
        {
            rb.gameObject.GetComponentInChildren<Collider>().isTrigger = true;
            rb.isKinematic = true;
            LanleTix.Singleton<HologramManager>.Me.Bones.Add(rb);

            if (rb != _srcRigidbody)
            {
                rb.gameObject.transform.SetParent(_srcRigidbody.transform);
            }
            SetLayerRecursively(rb.gameObject.transform, 2); // Ignore Raycast
        }

        _srcRigidbody.gameObject.transform.SetParent(null); //unparent rigidbody for control

        _srcRigidbody.isKinematic = true;
        LanleTix.Singleton<HologramManager>.Me.ProductTrigger.GetMeshViaProductPart = true;

        _srcGameObject.transform.SetParent(null);
        SetLayerRecursively(_srcGameObject.transform, 2); // Ignore Raycast

        foreach (Transform trans in _srcGameObject.transform)
        {
            trans.gameObject.layer = 2;
        }
    }

    /// <summary>
    /// Sets the layer on obj and then, depth first, on every descendant.
    /// </summary>
    public static void SetLayerRecursively(Transform obj, int layer)
    {
        obj.gameObject.layer = layer;
        foreach (Transform child in obj)
        {
            SetLayerRecursively(child, layer);
        }
    }

    protected override void FixedUpdate()
    {

    }

    protected override void Update()
    {

    }

    void Rotate(bool isJoystickAttached)
    {


    }

    void CameraRotating(bool isJoystickAttached)
    {

    }

    #endregion
}
