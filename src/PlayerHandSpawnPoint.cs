/*
 * Holds the item the player is carrying and moves it. RegisterMovable parents the item to this
 * object, builds a table shadow, and connects the item's rigidbody to this hand's rigidbody with a
 * soft ConfigurableJoint. On each physics step, FixedUpdate moves the hand rigidbody toward the
 * follow target plus a hand offset, rotated into the player's or the camera's frame, and the joint
 * drags the item after it. Update carries out a deferred throw and drops hot products when
 * HeatProofGloves is locked; otherwise it keeps a projector shadow under the item.
 * UnregisterMovable undoes all of this and restores input.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using LanleTix;
using DG.Tweening;

public partial class PlayerHandSpawnPoint : SpawnPoint
{
    /// <summary>
    /// Invoked with the movable and false when one is registered, and with true when it is
    /// unregistered.
    /// </summary>
    public Action<IMovable, bool> OnChangePlayerHandMovable;
    public float maxVelocityMagnitude = 3.6f;
    public Transform followThis;
    public float followTime;
    public MovableAnimationController ac;
    public GameObject movableAsTrigger;

    private Rigidbody playerHandRigidbody;


    private Vector3 handPosition;
    [SerializeField] private Vector3 itemPivot;
    public Vector3 pivotPosition = Vector3.zero;
    [SerializeField] private List<Renderer> tableShadowRenderers = new List<Renderer>();
    [HideInInspector] public Vector2 mousePosRotate;
    [HideInInspector] public Vector2 mousePosTranslateV2;
    private float rotVelX = 0f;
    private float rotVelZ = 0f;
    private float rotX;
    private float rotXTarget;
    private float rotZ;
    private float rotZTarget;
    private Vector3 velTrans;
    private Vector3 transVec;
    private Vector3 transVecTarget;
    private Vector3 mousePosTranslate;
    /// <summary>
    /// When transformEnabled is still true at unregister or at a deferred throw, player movement
    /// and clicking are turned back on.
    /// </summary>
    private bool transformEnabled = false;
    private bool reverseTransformEnabled = false;
    /// <summary>
    /// A throw requested here is carried out on the next Update and only if an item is still held;
    /// the flag is cleared either way.
    /// </summary>
    private bool throwInUpdate = false;
    public Vector2 shiftMoveClampX;
    public Vector2 shiftMoveClampY;
    public Vector2 shiftMoveClampZ;
    public bool dontClearMouseRot = false;

    private int tableShadowLayer;
    /// <summary>
    /// These tuning values are used only to place and size the table shadow projector.
    /// </summary>
    private readonly float _marginForFarClipError = 0.2f;
    private readonly float _projectorYPivot = 0.004f;
    private readonly float _defaultProjectorSize = 0.25f;
    private readonly float _maxDeviationRelativeToMovablePosition = 0.2f;
    public Projector tableShadowProjector;

    private Quaternion handRotate = Quaternion.identity;

    private ConfigurableJoint joint;
    public float noHandMoveMaximumForce;
    public ConfigurableJoint HandJoint
    {
        get { return joint; }
    }

    private PlayerHandCollision handCollision;
    private Vector3 lastPos;
    private Quaternion lastRot;
    private bool _canSetPreviousTransform;
    private Transform _previousTransform;

    public override void Start()
    {
        base.Start();
        playerHandRigidbody = GetComponent<Rigidbody>();
    }

    public override void Update()
    {
        base.Update();
        if (throwInUpdate)
        {
            if (spawn != null)
            {
                ActionsManager.Me.Throw(spawn, false);
                KitchenInput.Me.PlayerMovementEnabled = true;
                KitchenInput.Me.EnableClick();
                transformEnabled = false;
            }
            throwInUpdate = false;
        }

        if (spawn != null)
        {
            // A hot product cannot be held without the unlocked gloves perk. It is released here,
            // and the shadow update is skipped for this frame.
            if (spawn is ProductPart && (spawn as ProductPart).TemperatureRange == TemperatureRange.Hot && !SkillSystem.GetPerk<HeatProofGloves>().IsUnlock)
            {
                UnregisterMovable();
                return;
            }
            UpdateShadowUnderProduct();
        }
    }

    /// <summary>
    /// The projector is hidden when there is no usable renderer. Otherwise it is placed above the
    /// item's rigidbody in x and z, at a height just under the item, and then clipped and sized to
    /// match.
    /// </summary>
    private void UpdateShadowUnderProduct()
    {
        if (IsShadowRenderExist())
        {
            this.tableShadowProjector.gameObject.SetActive(false);
            return;
        }
        this.tableShadowProjector.transform.position = new Vector3(spawn.PhysicsController.MoveRigidbody.position.x,GetYProjectorPositon(),spawn.PhysicsController.MoveRigidbody.position.z);
        SetProjectorFarClipPoint(ref tableShadowProjector);
        SetProjectorSize(ref tableShadowProjector);
    }

    private bool IsShadowRenderExist()
    {
        // Returns true when there is no renderer to cast from: the list is empty or its first
        // entry is null or destroyed.
        return this.tableShadowRenderers.Count == 0 || this.tableShadowRenderers[0] == null;
    }

    private float GetYProjectorPositon()
    {
        // The y value sits 0.004 below the bottom of the first renderer's bounds; for example, a
        // bounds minimum of 0.900 gives 0.896.
        float result = GetLowestPoint() - _projectorYPivot;
        if(Mathf.Abs(spawn.PhysicsController.MoveRigidbody.position.y - result) > _maxDeviationRelativeToMovablePosition)
        {
            result = _maxDeviationRelativeToMovablePosition;
        }
        return result;
    }

    private float GetLowestPoint()
    {
        return tableShadowRenderers[0].bounds.min.y;
    }

    private void SetProjectorSize(ref Projector p)
    {
        // The projector size is the largest bounds diagonal among the renderers that are not null.
        // For example, bounds of 0.1 × 0.2 × 0.2 give 0.3. When every renderer is null, the
        // default of 0.25 is used.
        float maxSizeProj = float.MinValue;
        foreach(Renderer r in tableShadowRenderers)
        {
            if(r == null)
            {
                continue;
            }
            if(r.bounds.size.magnitude > maxSizeProj)
            {
                maxSizeProj = r.bounds.size.magnitude;
            }
        }
        if(maxSizeProj == float.MinValue)
        {
            maxSizeProj = _defaultProjectorSize;
        }
        p.orthographicSize = maxSizeProj;
    }

    private void SetProjectorFarClipPoint(ref Projector p)
    {
        RaycastHit hit;
        // The ray starts 0.05 below the projector and reaches 1 unit down. On a hit, the far clip
        // is that distance plus a 0.2 margin: a projector at y 1.0 over a hit at 0.8 gets 0.4. On
        // a miss, it falls back to 1.1.
        if (Physics.Raycast(tableShadowProjector.transform.position - new Vector3(0f, 0.05f, 0f), Vector3.down, out hit, 1f))
        {
            tableShadowProjector.farClipPlane = Mathf.Abs(tableShadowProjector.transform.position.y - hit.point.y) + _marginForFarClipError;
        }
        else
        {
            tableShadowProjector.farClipPlane = 1.1f;
        }

    }

    /// <summary>
    /// move, reverse and forward are filled by MovaHand each physics step and reset at the top of
    /// FixedUpdate.
    /// </summary>
    private bool move = false;
    private bool reverse = false;
    public bool ShiftReverse
    {
        get
        {
            return reverse;
        }
    }

    private bool forward = false;
    public float lerpT = .5f;
    public bool shouldFollow = true;
    private void FixedUpdate()
    {
        // These flags are cleared each physics step; the undoMove branch below tests the move flag
        // from the previous step.
        bool movedLastStep = move;
        move = false;
        reverse = false;
        forward = false;

        // The hand offsets are rotated by the player's look rotation when nothing is held or the
        // item asks for it; otherwise the camera's orientation is used.
        Quaternion offsetQuaternion = Quaternion.identity;
        if (LanleTix.Extensions.IsNull(spawn))
        {
            offsetQuaternion = Player.Me.LookRotation;
        }
        else
        {
            if (spawn.PhysicsController.usePlayerRotation)
            {
                offsetQuaternion = Player.Me.LookRotation;
            }
            else
            {
                offsetQuaternion = Quaternion.LookRotation(Camera.main.transform.forward, Camera.main.transform.up);
            }
        }


        if (!LanleTix.Extensions.IsNull(spawn) && !spawn.BlockHandRotation)
        {
            // When the hand moved last step and the item's collision component asked for an undo,
            // the pose saved before that move is restored and the request is consumed. Otherwise
            // the current pose is saved and a new one is computed.
            if (movedLastStep && handCollision != null && handCollision.undoMove)
            {
                handPosition = lastPos;
                handRotate = lastRot;
                handCollision.undoMove = false;
            }
            else
            {
                lastPos = handPosition;
                lastRot = handRotate;
                MovaHand(out handPosition, out handRotate, out move, out reverse, out forward);
                // MovaHand yields an offset in local terms, which is turned into world orientation
                // here.
                handPosition = (offsetQuaternion) * handPosition;
            }
            pivotPosition = offsetQuaternion * (spawn.RotateOffset + spawn.PivotOffset);
        }

        if (followThis != null && shouldFollow)
        {
            // The rotation moves lerpT of the remaining angle each step; at 0.5, a 40° gap becomes
            // 20° after one step and 10° after the next.
            Vector3 newTargetPosition = (followThis.position + handPosition + itemPivot);
            Quaternion newTargetRotation = Quaternion.Slerp(playerHandRigidbody.rotation, (offsetQuaternion) * handRotate, lerpT);
            playerHandRigidbody.MovePosition(newTargetPosition);
            playerHandRigidbody.MoveRotation(newTargetRotation);
            // When the item's root is not its rigidbody object, the root is pinned to the follow
            // point and rotation, and only the jointed rigidbody trails behind.
            if (!LanleTix.Extensions.IsNull(spawn) && (spawn.gameObject != spawn.PhysicsController.MoveRigidbody.gameObject))
            {
                spawn.gameObject.transform.position = followThis.position;
                spawn.gameObject.transform.rotation = offsetQuaternion;
            }

        }
    }

    /// <summary>
    /// The item is parented and its shadow is built before the base registration; after that, all
    /// hand pose and input state is reset for the new item.
    /// </summary>
    public override void RegisterMovable(IMovable toRegister, bool copy , bool pay )
    {
        toRegister.gameObject.transform.SetParent(this.gameObject.transform );
        CreateTableShadow(toRegister.gameObject);
        base.RegisterMovable(toRegister,copy , pay);
        pivotPosition = Vector3.zero;
        itemPivot = toRegister.PivotInHand;
        handRotate = Quaternion.identity;
        handPosition = Vector3.zero;
        // dontClearMouseRot keeps the previous rotation input for this one registration only and
        // then clears itself.
        if (!dontClearMouseRot)
        {
            mousePosRotate = new Vector2();
        }
        else
        {
            dontClearMouseRot = false;
        }
        mousePosTranslate = new Vector3();
        transformEnabled = false;
        reverseTransformEnabled = false;
        throwInUpdate = false;
        rotX = 0;
        rotZ = 0;
        if (ac != null)
        {
            // The hand's own idle animation is paused when the item provides an idle at index 0;
            // otherwise the hand plays its idle.
            if (toRegister.AnimationController != null && toRegister.AnimationController.Contains(MovableAnimationType.IDLE, 0))
            {
                ac.Pause();
            }
            else
            {
                ac.Resume();
                ac.CrossFade(MovableAnimationType.IDLE);
            }
        }

        AddJoint(toRegister);
        // FixedUpdate reads this reference to honour undo requests from the held item.
        this.handCollision = toRegister.gameObject.AddComponent<PlayerHandCollision>() as PlayerHandCollision;
        if (OnChangePlayerHandMovable != null)
        {
            OnChangePlayerHandMovable(toRegister, false);
        }
    }

    /// <summary>
    /// The stayInHand argument is not forwarded: the base always receives false.
    /// </summary>
    public override IMovable UnregisterMovable(IMovable toUnregister, bool stayInHand = false)
    {
        toUnregister.gameObject.transform.SetParent(null);
        tableShadowProjector.gameObject.SetActive(false);

        if (ac != null)
        {
            ac.CrossFade(MovableAnimationType.IDLE);
        }
        pivotPosition = Vector3.zero;
        GameObject.Destroy(movableAsTrigger);
        // Removes the joint that AddJoint left on the item's rigidbody object.
        GameObject.Destroy(toUnregister.PhysicsController.MoveRigidbody.GetComponent<Joint>());
        // Input is given back only if a transform mode had taken it.
        if (transformEnabled)
        {
            KitchenInput.Me.PlayerMovementEnabled = true;
            KitchenInput.Me.EnableClick();
        }
        handRotate = Quaternion.identity;
        handPosition = Vector3.zero;
        mousePosRotate = new Vector2();
        mousePosTranslate = new Vector3();
        transformEnabled = false;
        reverseTransformEnabled = false;
        throwInUpdate = false;
        rotX = 0;
        rotZ = 0;
        handCollision = null;
        GameObject.Destroy(toUnregister.gameObject.GetComponent<PlayerHandCollision>());
        if (OnChangePlayerHandMovable != null)
        {
            OnChangePlayerHandMovable(toUnregister, true);
        }
        return base.UnregisterMovable(toUnregister, false);
    }

    #region Joint

    /// <summary>
    /// Reuses a ConfigurableJoint already on the item's rigidbody object or adds one. Its connected
    /// anchor is this hand rigidbody's origin, and its anchor is the item's RotateOffset.
    /// </summary>
    private void AddJoint(IMovable movable)
    {
        joint = movable.PhysicsController.MoveRigidbody.gameObject.GetComponent<ConfigurableJoint>();
        if (joint == null)
        {
            joint = movable.PhysicsController.MoveRigidbody.gameObject.AddComponent<ConfigurableJoint>();
        }
        // A PlayerHandJoint is added only when the rigidbody lives on a different object from the
        // physics controller.
        if (movable.PhysicsController.gameObject != movable.PhysicsController.MoveRigidbody.gameObject)
        {
            movable.PhysicsController.MoveRigidbody.gameObject.AddComponent<PlayerHandJoint>().movable = movable;
        }
        joint.autoConfigureConnectedAnchor = false;
        joint.connectedBody = playerHandRigidbody;
        joint.connectedAnchor = Vector3.zero;
        joint.anchor = movable.RotateOffset;
        // All six axes are Limited rather than Locked, so the item can lag and swing within the
        // soft limits that follow.
        joint.xMotion = ConfigurableJointMotion.Limited;
        joint.yMotion = ConfigurableJointMotion.Limited;
        joint.zMotion = ConfigurableJointMotion.Limited;

        joint.angularXMotion = ConfigurableJointMotion.Limited;
        joint.angularYMotion = ConfigurableJointMotion.Limited;
        joint.angularZMotion = ConfigurableJointMotion.Limited;

        SoftJointLimit jl = joint.linearLimit;
        jl.limit = movable.PhysicsController.linearLimit;
        jl.bounciness = 1;
        joint.linearLimit = jl;

        SoftJointLimitSpring jls = joint.linearLimitSpring;
        jls.spring = movable.PhysicsController.linearSpring;
        jls.damper = movable.PhysicsController.linearDamper;
        joint.linearLimitSpring = jls;

        // The X twist limit is symmetric, running from -angularLimit to +angularLimit; Y and Z
        // share the same angularLimit.
        SoftJointLimit jl1 = joint.lowAngularXLimit;
        jl1.limit = -movable.PhysicsController.angularLimit;
        joint.lowAngularXLimit = jl1;

        SoftJointLimit jl2 = joint.highAngularXLimit;
        jl2.limit = movable.PhysicsController.angularLimit;
        joint.highAngularXLimit = jl2;

        SoftJointLimit jl3 = joint.angularYLimit;
        jl3.limit = movable.PhysicsController.angularLimit;
        joint.angularYLimit = jl3;

        SoftJointLimit jl4 = joint.angularZLimit;
        jl4.limit = movable.PhysicsController.angularLimit;
        joint.angularZLimit = jl4;

        SoftJointLimitSpring jl5 = joint.angularXLimitSpring;
        jl5.spring = movable.PhysicsController.angularSpring;
        jl5.damper = movable.PhysicsController.angularDamper;
        joint.angularXLimitSpring = jl5;

        SoftJointLimitSpring jl6 = joint.angularYZLimitSpring;
        jl6.spring = movable.PhysicsController.angularSpring;
        jl6.damper = movable.PhysicsController.angularDamper;
        joint.angularYZLimitSpring = jl6;

        JointDrive jd = joint.xDrive;
        jd.positionSpring = movable.PhysicsController.linearDriveSpring;
        jd.positionDamper = movable.PhysicsController.linearDriveDamper;
        // The linear drive force on each axis is capped at noHandMoveMaximumForce.
        jd.maximumForce = this.noHandMoveMaximumForce;
        joint.xDrive = jd;

        JointDrive jd1 = joint.yDrive;
        jd1.positionSpring = movable.PhysicsController.linearDriveSpring;
        jd1.positionDamper = movable.PhysicsController.linearDriveDamper;
        jd1.maximumForce = this.noHandMoveMaximumForce;
        joint.yDrive = jd1;

        JointDrive jd2 = joint.zDrive;
        jd2.positionSpring = movable.PhysicsController.linearDriveSpring;
        jd2.positionDamper = movable.PhysicsController.linearDriveDamper;
        jd2.maximumForce = this.noHandMoveMaximumForce;
        joint.zDrive = jd2;

        // In Slerp mode only slerpDrive rotates the item; the per-axis angular drives are not
        // used.
        joint.rotationDriveMode = RotationDriveMode.Slerp;
        JointDrive jd3 = joint.slerpDrive;
        jd3.positionSpring = movable.PhysicsController.angularDriveSpring;
        jd3.positionDamper = movable.PhysicsController.angularDriveDamper;
        joint.slerpDrive = jd3;
        joint.massScale = movable.PhysicsController.massScale;
        joint.breakForce = 1000000;
    }

    private IEnumerator SetYDriveSpring(ConfigurableJoint joint, float targetSpring, float speed)
    {
        float s = 0;
        while (s < targetSpring)
        {
            if (joint != null)
            {
                JointDrive yd = joint.yDrive;
                yd.positionSpring = s;
                joint.yDrive = yd;
                s += Time.deltaTime * speed;
                yield return null;
            }
            else
            {
                break;
            }
        }
    }

    #endregion

    /// <summary>
    /// The renderer list is cleared and the projector is switched on before the checks. When the
    /// object has no MovablePhysics or no current renderer, the list stays empty and the next
    /// Update hides the projector.
    /// </summary>
    public void CreateTableShadow(GameObject go)
    {
        tableShadowRenderers.Clear();
        this.tableShadowProjector.gameObject.SetActive(true);
        MovablePhysics p;
        p = go.GetComponent<MovablePhysics>();
        if (p == null)
        {
            return;
        }
        Renderer r = p.CurrentRenderer;
        if (r == null)
        {
            return;
        }
            tableShadowRenderers.Add(r);
    }



    /// <summary>
    /// Moves the follow target to the hand's current pose and sends the hand rigidbody there as
    /// well.
    /// </summary>
    public void ResetFollowObjectTransform()
    {
        followThis.position = transform.position;
        followThis.rotation = transform.rotation;
        playerHandRigidbody.MovePosition(followThis.position);
        playerHandRigidbody.MoveRotation(followThis.rotation);
    }
}
