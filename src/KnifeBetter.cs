/*
 * A movable knife that slices ProductParts and also works as a throwable dart. StartSlice swaps
 * the solid mesh collider for the slicer trigger. OnTriggerEnter queues a PendingSlice at the
 * part's bounds point nearest the plane centre and swaps the colliders back. LateUpdate then
 * drains the queue, cuts each part along the plane of three definer transforms and raises OnCut.
 * Cut pieces go into suppressUntilContactCeases so they are not cut again in the same stroke, and
 * cuttedParts feeds scroll selection.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using LanleTix;

public class KnifeBetter : MovableTool
{
    /// <summary>
    /// Raised once for each part that splits into more than one piece, with the original part as
    /// argument.
    /// </summary>
    public static event Action<ProductPart> OnCut;

    
    [Header("KnifeBetter")] public List<ProductPart> partInCut;
    public List<ProductPart> cuttedParts;
    public ProductPart selectedPart;
    public Collider meshColl;
    public float normalMult = 1;

    public Projector Crosshire { get; set; }

    public override bool CanThrow { get { return base.CanThrow && !(Stand.LockedStand is SliceContainer); } }

    [Range(0, 1)] public float durability;

    /// <summary>
    /// Filled by OnTriggerEnter and emptied in LateUpdate, so cuts run after the physics callbacks
    /// rather than inside them.
    /// </summary>
    private readonly Queue<PendingSlice> pendingSlices = new Queue<PendingSlice>();
    /// <summary>
    /// Parts excluded from cutting. EndCut clears the list, and ContactCeased removes entries only
    /// while no cut is running.
    /// </summary>
    public List<ProductPart> suppressUntilContactCeases = new List<ProductPart>();

    public float prodHeightOffset;
    public float startOffset;

    private Vector2 mouseDelta;
    private Vector2 mousePosRotate;
    private Vector2 mousePosTranslateV2;
    private Vector2 lastPos;
    private Vector3 mousePosTranslate;

    private Vector3 position;
    private Vector3 prodPos;
    private Vector3 startPos;

    private Quaternion rotation;
    private Quaternion startRot;

    private Vector3 PositionInWorldSpace
    {
        get
        {
            // Centroid of the three plane definers; for example, (0,0,0), (3,0,0) and (0,3,0) give
            // (1,1,0).
            Vector3 inLocalSpace = (planeDefiner1.position + planeDefiner2.position + planeDefiner3.position) / 3;
            return inLocalSpace;
        }
    }

    private Vector3 NormalInWorldSpace
    {
        get
        {

            Vector3 z = planeDefiner1.position;
            Vector3 y = planeDefiner2.position;
            Vector3 x = planeDefiner3.position;

            // Expanded cross product (planeDefiner2 − planeDefiner1) × (planeDefiner3 −
            // planeDefiner1); for example, points (0,0,0), (1,0,0) and (0,1,0) give (0,0,1). The
            // order of the definers sets which way the normal faces, and collinear points
            // normalize to a zero vector.
            Vector3 product = new Vector3(z.y * (y.z - x.z) +
                                          y.y * (x.z - z.z) +
                                          x.y * (z.z - y.z),
                               z.z * (y.x - x.x) +
                               y.z * (x.x - z.x) +
                               x.z * (z.x - y.x),
                               z.x * (y.y - x.y) +
                               y.x * (x.y - z.y) +
                               x.x * (z.y - y.y));
            Vector3 inLocalSpace = product.normalized;

            return inLocalSpace;
        }
    }

    public bool CanCut { get; set; }


    public bool DuringCut { get; set; }


    public void StartCut()
    {
        CanCut = true;
        DuringCut = true;
    }

    /// <summary>
    /// Clearing the list here lets pieces from this stroke be cut in the next one.
    /// </summary>
    public void EndCut()
    {
        CanCut = false;
        DuringCut = false;
        suppressUntilContactCeases.Clear();
    }

    private float rotYTarget;
    private float rotY;
    private float rotVelY;

    public GameObject normalKnife;

    public bool throwed;


    public float velocityModA;
    public float velocityModB;
    public Transform planeDefiner1;
    public Transform planeDefiner2;
    public Transform planeDefiner3;

    public MeshRenderer editorVisualization;

    public BoxCollider slicer;

    private int selectId;
    public Collider sphereEnd;

    void Start()
    {
        sphereEnd.enabled = false;

        Crosshire = GetComponentInChildren<Projector>();
        if (editorVisualization != null)
        {
            editorVisualization.enabled = false;
        }

        bool planesSetted = true;
        planesSetted = planeDefiner1 != null;
        planesSetted &= planeDefiner2 != null;
        planesSetted &= planeDefiner3 != null;
    }

    private Vector3 GetCorrectScale
    {
        get
        {
            var correctScale = slicer.size;

            
                correctScale = Vector3.Scale(slicer.size, slicer.transform.localScale);

            Transform _parentTransform = slicer.transform;

            // Walks from the slicer up its parents, multiplying in each local scale, and stops at
            // the knife's own transform. The slicer must be a descendant of the knife, or the walk
            // reaches a null parent.
            do
            {
                correctScale = Vector3.Scale(correctScale, _parentTransform.localScale);
                _parentTransform = _parentTransform.parent;
            } while (_parentTransform.transform != transform);

            return correctScale;
        }
    }

    void LateUpdate()
    {
        // Slices are processed only in the current context mode with a locked stand; otherwise
        // queued entries wait for a later frame.
        if (Singleton<ContextStrategyController>.Me.IsCurrentContextMode && Stand.LockedStand != null)
        {
            while (pendingSlices.Count > 0)
            {
                var pendingSlice = pendingSlices.Dequeue();
                List<ProductPart> cutParts = new List<ProductPart>();
                if (pendingSlice.productPart == null)
                {
                    continue;
                }

                if (pendingSlice.productPart.stats == null)
                {
                    // A part without stats borrows a clone from the first part in partInCut that
                    // has them, so such a part must exist.
                    var tmp = partInCut.Find(p => p.stats != null);
                    pendingSlice.productPart.stats = tmp.stats.Clone();
                }

                float[] array = new float[0];

                // Each dequeued part leaves partInCut whether or not it is cut.
                partInCut.Remove(pendingSlice.productPart);

                // Parts with slicing disabled, or still suppressed by an earlier cut, are dropped
                // without cutting.
                if (!pendingSlice.productPart.sliceEnabled || suppressUntilContactCeases.Contains(pendingSlice.productPart))
                {
                    continue;
                }

                if (pendingSlice.productPart.stats != null)
                {
                    // The plane combines the queued contact point with the knife's current normal,
                    // so knife movement since the trigger changes the orientation but not the
                    // point.
                    Vector4 plane = pendingSlice.productPart.Sliceable.GetPlaneInLocalSpace(pendingSlice.point, NormalInWorldSpace);
                    cutParts = pendingSlice.productPart.KnifeCut(plane);

                    // Zero or one resulting piece counts as no cut: no event is raised and nothing
                    // is suppressed.
                    if (cutParts != null && cutParts.Count > 1)
                    {
                        if (OnCut != null) OnCut(pendingSlice.productPart);

                        foreach (ProductPart cutProductPart in cutParts)
                        {
                            suppressUntilContactCeases.Add(pendingSlice.productPart);
                            if (cutProductPart != null)
                            {
                                // Inactive pieces are destroyed instead of being offered for
                                // selection.
                                if (cutProductPart.isActiveAndEnabled)
                                {
                                    cuttedParts.Add(cutProductPart);
                                }
                                else
                                {
                                    Destroy(cutProductPart.gameObject);
                                }
                            }
                        }

                        // The original part, added once per piece above, and every new piece are
                        // all suppressed until their contact ends.
                        suppressUntilContactCeases.AddRange(cutParts);
                    }
                }
                else
                {
                    Destroy(pendingSlice.productPart.gameObject);
                }
            }
        }
    }

    void OnTriggerEnter(Collider other)
    {
        if (slicer == null)
        {
            return;
        }

        if (Singleton<ContextStrategyController>.Me.IsCurrentContextMode && CanCut && Stand.LockedStand != null)
        {
            ProductPart productPart = MovableBackup.TryGetComponent<ProductPart>(other.gameObject);

            if (productPart != null && productPart.sliceEnabled && productPart.Sliceable != null)
            {
                productPart.Rigidbodies.ForEach((r) =>
                {
                    // A sleepThreshold of 1 is far above Unity's default of 0.005, so the part's
                    // bodies go to sleep at much higher energy.
                    r.sleepThreshold = 1f;
                });
                productPart.OnHover(false, false, true);
                // The slice point needs a MeshCollider. The lookup tries the part, then its
                // current renderer's object, then MovableBackup; without one, nothing is queued.
                var meshColliderToDestroy = productPart.GetComponent<MeshCollider>();
              
                if (meshColliderToDestroy == null)
                {
                    if (productPart.PhysicsController.CurrentRenderer != null)
                    {
                        meshColliderToDestroy = productPart.PhysicsController.CurrentRenderer.gameObject.GetComponent<MeshCollider>();
                    }
                    else
                    {
                        meshColliderToDestroy = MovableBackup.TryGetComponent<MeshCollider>(productPart.gameObject);
                    }
                }

                if (meshColliderToDestroy != null)
                {
                    var point = meshColliderToDestroy.ClosestPointOnBounds(PositionInWorldSpace);
                    pendingSlices.Enqueue(new PendingSlice(point, productPart));
                    
                    // Swapping back to the solid collider stops further trigger entries until
                    // StartSlice enables the slicer again.
                    meshColl.enabled = true;
                    slicer.enabled = false;
                }
            }
        }
    }

    void OnTriggerExit(Collider other)
    {
        ProductPart productPart = MovableBackup.TryGetComponent<ProductPart>(other.gameObject);

        if (productPart != null)
        {
            // Here partInCut is trimmed only outside the current context mode; within it,
            // LateUpdate removes parts instead.
            if (!Singleton<ContextStrategyController>.Me.IsCurrentContextMode && Stand.LockedStand != null && partInCut.Count > 0)
            {
                partInCut.Remove(other.GetComponent<ProductPart>());
            }

            ContactCeased(productPart);
        }
    }

    void OnDrawGizmosSelected()
    {
        if (slicer == null)
        {
            return;
        }

        // Editor-only visuals: the normal scaled by normalMult, the slicer box, and two markers
        // for each predicted ProductPart hit (the hit point and the nearest bounds point).
        Gizmos.DrawLine(transform.position, transform.position + NormalInWorldSpace * normalMult);
        GizmosDrawCube(slicer.bounds.center, transform.rotation, GetCorrectScale);

        var hits = GetPredictedCollisions();
        foreach (var hit in hits)
        {
            var productPart = hit.collider.GetComponentInParent<ProductPart>();
            if (productPart != null)
            {
                Vector3 closestpoint = hit.collider.ClosestPointOnBounds(PositionInWorldSpace);
                Gizmos.DrawSphere(hit.point, 0.01f);
                Gizmos.DrawSphere(closestpoint, 0.01f);
            }
        }
    }

    public static void GizmosDrawCube(Vector3 position, Quaternion rotation, Vector3 scale)
    {
        // A unit cube is drawn through the combined matrix, so scale gives the box's full size;
        // the earlier Gizmos.matrix is restored so later gizmos are unaffected.
        Matrix4x4 rotationMatrix = Matrix4x4.TRS(position, rotation, scale);
        Matrix4x4 temp = Gizmos.matrix;
        Gizmos.matrix = Gizmos.matrix * rotationMatrix;
        Gizmos.DrawCube(Vector3.zero, Vector3.one);

        Gizmos.matrix = temp;
    }

    private RaycastHit[] GetPredictedCollisions()
    {
        if (slicer == null)
        {
            return new RaycastHit[0];
        }

        Bounds bounds = slicer.bounds;
        Vector3 center = bounds.center;
        Vector3 halfExtents = GetCorrectScale;
        Vector3 direction = -slicer.transform.up;
        Quaternion orientation = slicer.transform.rotation;
        int layerMask = 1 << LayerMask.NameToLayer("Ingridient");
        // Sweeps the box 10 units along the slicer's down axis and returns every hit on the
        // Ingridient layer.
        return Physics.BoxCastAll(center, halfExtents, direction, orientation, 10, layerMask);
    }

    private void ContactCeased(ProductPart other)
    {
        // While DuringCut is true nothing is removed, so parts stay suppressed for the whole
        // stroke even after leaving the trigger.
        if (!DuringCut && suppressUntilContactCeases.Contains(other))
            suppressUntilContactCeases.Remove(other);
    }

    public void StartSlice()
    {
        // The start pose sits above the owning spawn point, raised by prodHeightOffset, which
        // MoveOffset sets from the tallest part.
        startPos = OwnerSpawnPoint.transform.position + new Vector3(0, prodHeightOffset, 0);
        startRot = Player.Me.LookRotation;

        meshColl.enabled = false;
        slicer.enabled = true;
        // A very small contactOffset keeps the trigger from reporting contacts much before real
        // overlap.
        slicer.contactOffset = 0.0001f;

        mousePosTranslate = new Vector3(0, startOffset, 0);
    }

    private void ExitSlicing()
    {
        Player.Me.Lock(null, 0.7f);
        cuttedParts.Clear();


        Singleton<KitchenInput>.Me.EnableClick();

        Singleton<KitchenInput>.Me.SetCursor(true);
    }

    public override void RegisterToSpawnPoint(SpawnPoint spawnPoint)
    {
        base.RegisterToSpawnPoint(spawnPoint);

        // Inside a SliceContainer, the visible knife model is turned 180 degrees about Y.
        if (spawnPoint.Owner is SliceContainer)
            normalKnife.transform.localRotation = Quaternion.Euler(new Vector3(0, 180, 0));
    }

    public override void Activate(WorkStand activator)
    {
        base.Activate(activator);
    }

    public override void Deactivate(WorkStand deactivator)
    {
        base.Deactivate(deactivator);

        // A WhetstoneStand consumes the knife. Destroy takes effect at the end of the frame, so
        // Owner can still be cleared afterwards.
        if (deactivator is WhetstoneStand)
        {
            Destroy(gameObject);
            Owner = null;
        }
    }

    public override UnityEngine.Vector3 MoveOffset (SpawnPoint forThis) {
        if (forThis.Owner is SliceContainer)
        {
            var container = ((SliceContainer)forThis.Owner);
            if (container.parts.Count > 0)
            {
                var parts = container.parts;
                // Takes the largest vertical half-extent among the container's parts; for example,
                // extents.y of 0.02 and 0.05 give (0, 0.05, 0), which is also stored for
                // StartSlice.
                float max = 0;
                foreach (var p in parts)
                {
                    if (p.myRenderer.bounds.extents.y > max)
                    {
                        max = p.myRenderer.bounds.extents.y;
                    }
                }
                prodHeightOffset = max;

                return new Vector3(0, prodHeightOffset, 0);
            }
        }

        // Empty containers and other owners use the base offset and leave prodHeightOffset
        // unchanged.
        return base.MoveOffset(forThis);
    }

    public override void OnThrow()
    {
        throwed = true;
        // The tip collider is enabled only during a throw, so dart scoring counts contacts made
        // with it.
        sphereEnd.enabled = true;
    }

    void OnCollisionEnter(Collision collision)
    {
        // throwed is cleared on the first collision, so each throw is scored by one impact.
        if (throwed)
        {
            throwed = false;
            var mod = 0;
            DartsShieldCollider shieldCollider = null;
            var hit = false;
            foreach (var contact in collision.contacts)
            {
                // A contact counts when one side is the tip collider and the other is tagged
                // DartShield; both orders are checked because either collider can be reported as
                // this.
                if ((contact.otherCollider == sphereEnd && contact.thisCollider.gameObject.tag == "DartShield") ||
                  (contact.thisCollider == sphereEnd && contact.otherCollider.gameObject.tag == "DartShield"))
                {
                    hit = true;
                    shieldCollider = contact.thisCollider.gameObject.GetComponent<DartsShieldCollider>();
                    if (shieldCollider == null)
                    {
                        shieldCollider = contact.otherCollider.gameObject.GetComponent<DartsShieldCollider>();
                    }

                    // Keeps the highest Points among touched shield colliders; for example,
                    // contacts worth 10 and 25 give 25, and no shield contact gives 0.
                    if (shieldCollider != null && shieldCollider.Points > mod)
                    {
                        mod = shieldCollider.Points;
                    }
                }
            }
            EndThrow(hit);
            // The shield is notified of every landing, with 0 points on a miss.
            DartsShield.Me.Hit(mod, gameObject);
        }
    }

    private void EndThrow(bool hit)
    {
        GetComponent<Rigidbody>().freezeRotation = false;

        if (hit)
        {
            var _rot = transform.rotation;
            if (_rot.x > -60 && _rot.x < 60)
            {
                PhysicsController.MoveRigidbody.IsKinematicExtended(true);
            }
        }
        // The tip collider is disabled again whether or not the throw hit.
        sphereEnd.enabled = false;
    }

    public override bool OnScroll(bool next)
    {
        base.OnScroll(next);
        // Destroyed parts compare equal to null in Unity and are removed first, then duplicates
        // are dropped, so indices address live, distinct parts.
        cuttedParts.RemoveAll((ProductPart) => { return ProductPart == null; });
        cuttedParts = cuttedParts.Distinct().ToList();
        
        if (selectedPart != null)
        {
            selectedPart.OnHover(false, false, true);
        }

        // With nothing to choose, the old highlight is already cleared, while selectedPart keeps
        // its old reference.
        if (cuttedParts.Count == 0)
        {
            return false;
        }

        if (next)
        {
            selectId++;
        }
        else
        {
            selectId--;
        }
        {
            // Wraps at both ends; with 3 parts, next from index 2 goes to 0 and previous from 0
            // goes to 2.
            if (selectId > cuttedParts.Count - 1)
            {
                selectId = 0;
            }
            else if (selectId < 0)
            {
                selectId = cuttedParts.Count - 1;
            }

            selectedPart = cuttedParts[selectId];
        }

        selectedPart.OnHover(true, false, true);


        return false;
    }

    public override MovableSave SaveYourself()
    {
        return new KnifeBetterSave().Set(this);
    }
    
    /// <summary>
    /// Adds the inner model's local pose and the rigidbody's kinematic state to the ToolSave data
    /// and reapplies them after load; both casts require the movable to be a KnifeBetter.
    /// </summary>
    public class KnifeBetterSave : ToolSave
    {
        public Vector3 LocalPosition;
        public Quaternion LocalRotation;
        public bool IsKinematic;

        public override IMovable AfterLoadMovable()
        {
            var movable = base.AfterLoadMovable();
            if (movable != null)
            {
                movable.PhysicsController.MoveRigidbody.IsKinematicExtended(IsKinematic);
                var it = ((KnifeBetter)movable);
                it.normalKnife.transform.localPosition = LocalPosition;
                it.normalKnife.transform.localRotation = LocalRotation;
            }

            return movable;
        }

        public override MovableSave Set(IMovable movable)
        {
            base.Set(movable);
            IsKinematic = movable.PhysicsController.MoveRigidbody.isKinematic;
            var it = ((KnifeBetter)movable);
            LocalPosition = it.normalKnife.transform.localPosition;
            LocalRotation = it.normalKnife.transform.localRotation;

            return this;
        }
    }

    /// <summary>
    /// A trigger hit awaiting LateUpdate: the world point on the part's bounds and the part to cut.
    /// </summary>
    internal class PendingSlice
    {
        public readonly Vector3 point;
        public readonly ProductPart productPart;

        public PendingSlice(Vector3 point, ProductPart productPart)
        {
            this.point = point;
            this.productPart = productPart;
        }
    }
}
