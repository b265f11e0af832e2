/*
 * A hand-held fork whose upper jaw closes on a product part, holds it while carried, and lets it
 * go again. CloseJaws starts ClosingHitProduct, which tilts the jaw one degree at a time and
 * checks two overlap spheres each step; a part found in both is tied to pickPoint with a
 * FixedJoint, the hand joint is locked, and an empty helper object carries the part's
 * NullParentWhenInHand transforms. Update keeps that helper and the part at the grip position.
 * Alt-click, drop and throw all release the part and open the jaw. The tween callbacks share the
 * isRotating and isClosed flags, which gate the alt-click release.
 */
using System;
using System.Collections;
using UnityEngine;
using DG.Tweening;
using System.Linq;
using DarkTonic.MasterAudio;

public class Fork : MovableTool
{

    /// <summary>
    /// The jaw that the tweens rotate; its local euler angles at Start are taken as the open pose.
    /// </summary>
    public Transform top;
    public Transform bottom;

    /// <summary>
    /// Centres of the two overlap spheres: a part must lie within pickRadious of both points to be
    /// gripped.
    /// </summary>
    public Transform castPoint;
    public Transform castPoint2;

    /// <summary>
    /// Height limit read by CheckHeight.
    /// </summary>
    public float maxSpawnYBounds;

    /// <summary>
    /// Moved to the part's position when it is gripped; the helper object is pinned here every
    /// frame.
    /// </summary>
    public Transform partPositionOnClosing;

    public LayerMask pickMask;
    public float pickRadious;
    /// <summary>
    /// The body the gripping FixedJoint connects the part to.
    /// </summary>
    public Rigidbody pickPoint;
    Rigidbody _toolRigidbody;

    /// <summary>
    /// True while a jaw tween runs; HoldsItem reports false then, and Update ignores alt-click.
    /// </summary>
    public bool isRotating = false;
    /// <summary>
    /// Set by CloseJaws and cleared when an opening tween finishes.
    /// </summary>
    bool isClosed = false;

    public Vector3 startingRotation;

    /// <summary>
    /// The last FixedJoint made by AddJoint, which DestroyJoint removes.
    /// </summary>
    Joint joint;

    public ProductPart partAttached
    {
        get;
        private set;
    }

    /// <summary>
    /// Empty helper created by CopyColliders that holds the part's NullParentWhenInHand transforms;
    /// destroyed by DestroyCopiedColliders or OnDestroy.
    /// </summary>
    GameObject copiedObject;
    MovableBackup _mbCopied;

    /// <summary>
    /// Degrees added to local z when the fork tips a product out.
    /// </summary>
    public float dropRotationAngle;
    public float rotateBackTime; //time between forck rotates down and balck to default position
 
    void Start()
    {
        _toolRigidbody = GetComponent<Rigidbody>();
        // Read before any jaw tween runs, so it records the open pose that every opening tween
        // returns to.
        startingRotation = top.localEulerAngles;
    }

    private void OnDestroy()
    {
        // The helper is not a child of the fork, so it has to be destroyed here.
        if (copiedObject != null)
        {
            Destroy(copiedObject);
        }
    }

    /// <summary>
    /// For hook points, the hook's rotation is combined with the rotation that turns the hookPoint
    /// offset toward (1,0,-1). Table points face where the player looks. Any other point uses its
    /// own rotation.
    /// </summary>
    public override Quaternion GetMoveEndRotation(SpawnPoint spawnPoint)
    {
        if (spawnPoint is HookSpawnPoint)
        {
            return spawnPoint.transform.rotation * Quaternion.FromToRotation(PhysicsController.hookPoint.localPosition, Vector3.back + Vector3.right);
        }

        if (spawnPoint is TableSpawnPoint)
        {
            return Player.Me.LookRotation;
        }

        return (spawnPoint.transform).rotation;
    }



    public override void Update()
    {
        if (GameManager.Paused)
            return;

        // The helper and the part are not parented to the fork, so they are moved to the grip
        // every frame; the rotation follows MainSpawnPoint.
        if (copiedObject != null)
        {
            copiedObject.transform.position = partPositionOnClosing.transform.position;
            copiedObject.transform.rotation = MainSpawnPoint.transform.rotation;

            if (partAttached != null)
            {
                partAttached.PhysicsController.MoveRigidbody.transform.position = copiedObject.transform.position;
            }
        }

        // Alt-click opens a closed jaw only while no jaw tween is running, so it cannot cut into a
        // close or drop sequence.
        if (KitchenInput.IsInPlayerHand(this) && JoyfulInput.GetButton("AltClick", InputLibraryType.BOTH) && isClosed)
        {
            if (!isRotating)
            {
                if(partAttached != null) 
                    ReleaseProduct();
                OpenJawsWithoutRotation();
            }
        }
    }

    /// <summary>
    /// Needs partAttached to be set, because GetComponent is called on it. Runs the context
    /// strategy between the part and the trigger, starts the tip-out, then throws the player's
    /// active movable.
    /// </summary>
    public void OpenHologramStrategy(Container trigger)
    {
        ContextStrategyController.Me.Execute(partAttached.GetComponent<ContextObjectData>(), trigger.GetComponentInChildren<ContextObjectData>());
        RotateAndDropProduct();
        ActionsManager.Me.Throw(Player.Me.ActiveMovable);
    }

    public override SpawnPoint OnDrop(SpawnPoint where)
    {
        ReleaseProduct();    
        OpenJawsWithoutRotation();
        return base.OnDrop(where);
    }


    public override void OnLeftClick()
    {
        base.OnLeftClick();
    }

    public override SpawnPoint OnPick(SpawnPoint where)
    {
        return base.OnPick(where);
    }

    public override void OnThrow()
    {
        ReleaseProduct();
        OpenJawsWithoutRotation();
        base.OnThrow();
    }

    public void ReleaseProduct()
    {
        DestroyJoint();
        removeProduct();
    }

    /// <summary>
    /// The callback waits one frame in a coroutine, because Unity's Destroy of the joint and the
    /// helper takes effect only at the end of the frame.
    /// </summary>
    public void ReleaseProduct(Action OnReleaseEnd)
    {
        DestroyJoint();
        removeProduct();

        if (OnReleaseEnd != null)
        {
            StartCoroutine(OneFrameDelay(OnReleaseEnd));
        }
    }

    private IEnumerator OneFrameDelay(Action OnEnd)
    {
        yield return null;
        OnEnd();
    }

    /// <summary>
    /// The fork is made kinematic so the tween moves it without physics; the part is made kinematic
    /// for the same reason.
    /// </summary>
    public void RotateAndDropProduct()
    {
        _toolRigidbody.isKinematic = true;

        if (partAttached != null)
        {
            partAttached.SetRigidbodiesKinematic(true);
        }

        // Example: local z 10 with dropRotationAngle 90 tweens to z 100 over 0.5 s; then the part
        // is released and the jaw opens.
        transform
            .DOLocalRotate(new Vector3(transform.localEulerAngles.x, transform.localEulerAngles.y, transform.localEulerAngles.z + dropRotationAngle), 0.5f)
            .OnComplete(() =>
            {
                ReleaseProduct();
                OpenJaws();
            });
    }

    /// <summary>
    /// Opens the jaw in 0.1 s and leaves the fork's body rotation as it is.
    /// </summary>
    public void OpenJawsWithoutRotation()
    {
        isRotating = true;

        top
            .DOLocalRotate(startingRotation, 0.1f)
            .OnComplete(() =>
            {              
                isRotating = false;
                isClosed = false;
            });
    }

    /// <summary>
    /// Sequence: the jaw opens in 0.1 s, the fork waits rotateBackTime, turns physics back on, then
    /// tweens the body to zero local rotation in 0.3 s; with rotateBackTime 1 the whole sequence
    /// takes about 1.4 s.
    /// </summary>
    void OpenJaws()
    {
        top
            .DOLocalRotate(startingRotation, 0.1f)
            .OnComplete(()=> {
                StartCoroutine(RotateToStartingStateCorutine());
            });
    }
    IEnumerator RotateToStartingStateCorutine()
    {

        yield return new WaitForSeconds(rotateBackTime);

        if (_toolRigidbody!=null)
          _toolRigidbody.isKinematic = false;

        RotateToStartingState();
    }
    void RotateToStartingState()
    {
        transform
            .DOLocalRotate(Vector3.zero, 0.3f)
            .OnComplete(()=> {
                isRotating = false;
                isClosed = false;
            });
    }

    /// <summary>
    /// Moves every fork collider's backup layer and current layer to InContainer; removeProduct
    /// reverts both. A previous helper is destroyed first, so only one exists.
    /// </summary>
    public void CopyColliders()
    {
        if (copiedObject != null)
        {
            Destroy(copiedObject);
        }

        foreach (Collider collider in PhysicsController.colliders)
        {
            collider.GetComponent<MovableBackup>().ChangeBackupLayer(LayerMask.NameToLayer("InContainer"), true);
            collider.GetComponent<MovableBackup>().SetLayer(LayerMask.NameToLayer("InContainer"));
        }       

        copiedObject = new GameObject();
        // The helper starts at MainSpawnPoint with the fork's rotation and gets its own
        // MovableBackup on the Ingredient layer.
        copiedObject = Instantiate<GameObject>(copiedObject, MainSpawnPoint.transform.position, transform.rotation);
        _mbCopied = copiedObject.AddComponent<MovableBackup>();
        _mbCopied.Init(false);
        _mbCopied.SetLayer(LayerMask.NameToLayer("Ingredient"));

        if (partAttached != null)
        {
            // The grip point is saved so the helper keeps the part where it was caught.
            partPositionOnClosing.position = partAttached.PhysicsController.MoveRigidbody.transform.position;

            foreach (Transform t in partAttached.NullParentWhenInHand)
            {
                t.SetParent(copiedObject.transform);
            }

        }
    }

    public void DestroyCopiedColliders()
    {
        if (copiedObject != null)
        {
            // Destroyed after 1 s; the field is cleared at once so Update stops moving it.
            Destroy(copiedObject, 1f);
            copiedObject = null;
        }
    }

    public void CloseJaws()
    {
        // isRotating is cleared by ClosingHitProduct on a grip, or by OpenJawsWithoutRotation when
        // the jaw shuts with nothing in it.
        isRotating = true;
        isClosed = true;

        ClosingHitProduct();

    }

    public bool HoldsItem()
    {
        return partAttached != null && !isRotating;
    }

    IEnumerator SetHoldedItemToKinematicAfterTime()
    {
        // A 0.25 s wait lets the new joint settle before the part is frozen.
        yield return new WaitForSeconds(0.25f);

        if (partAttached != null)
        {
            partAttached.SetRigidbodiesKinematic(true);
        }
    }

    /// <summary>
    /// Each pass ignores trigger colliders and the Paintable layer. If no part overlaps both
    /// spheres while the jaw's x angle lies between 180 and 360, the jaw turns 1 degree in 0.02 s
    /// and calls this method again. Example: from 330 it takes about 30 steps; once the angle wraps
    /// past 360 to near 0, the jaw opens and anything held is released.
    /// </summary>
    void ClosingHitProduct()
    {
        bool OverlapSphereHitted = false;
        var cols = Physics.OverlapSphere(castPoint.position, pickRadious, pickMask, QueryTriggerInteraction.Ignore);
        cols = cols.Where(p => p.gameObject.layer != LayerMask.NameToLayer("Paintable")).ToArray();

        foreach (var col in cols)
        {
            ProductPart temp = MovableBackup.TryGetComponent<ProductPart>(col.gameObject);

            if (temp != null)
            {
                var cols2 = Physics.OverlapSphere(castPoint2.position, pickRadious, pickMask, QueryTriggerInteraction.Ignore);
                cols2 = cols2.Where(pd => pd.gameObject.layer != LayerMask.NameToLayer("Paintable")).ToArray();

                bool OverlapSphereHitted2 = false;

                foreach (var col2 in cols2)
                {
                    ProductPart temp2 = MovableBackup.TryGetComponent<ProductPart>(col2.gameObject);

                    // Only a part that touches both spheres counts, so a part on one side of the
                    // jaw is not gripped.
                    if (temp2 != null && temp2 == temp)
                    {
                        OverlapSphereHitted2 = true;
                        break;
                    }
                }

                if (OverlapSphereHitted2)
                {

                    // partAttached must be set before CopyColliders, which reads it.
                    partAttached = temp;
                    CopyColliders();
                    AddJoint(temp);
                    OverlapSphereHitted = true;

                    StartCoroutine(SetHoldedItemToKinematicAfterTime());
                    isRotating = false;
                    AttachedMovable = temp;
                    temp.AttachedMovable = this;

                    break;
                }
            }
        }

        if (!OverlapSphereHitted)
        {
            const float epsilon = 0.01f;
            Vector3 tempRotation = top.localRotation.eulerAngles;
            if (tempRotation.x < 360f && tempRotation.x > 180f)
            {                
                top.DOLocalRotate(top.localRotation.eulerAngles + new Vector3(1f, 0f, 0f), epsilon * 2)
                    .OnComplete(ClosingHitProduct);
            }
            else
            {
                OpenJawsWithoutRotation();
                ReleaseProduct();
            }
        }
    }

    public bool CheckHeight(float heightToCheck)
    {
        // Returns false for the -1 value or for any height above maxSpawnYBounds. With a limit of
        // 2, a height of 1.5 passes and 2.5 fails.
        if(heightToCheck == -1f | heightToCheck > maxSpawnYBounds)
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Does nothing if no part is held. Otherwise it makes the part dynamic again, undoes the layer
    /// changes from CopyColliders, and clears the links between fork and part on both sides.
    /// </summary>
    public void removeProduct()
    {
        if (partAttached != null)
        {
            MainSpawnPoint.UnregisterMovable();

            partAttached.SetRigidbodiesKinematic(false);
            if (partAttached.PhysicsController != null)
            {
                Rigidbody tempRb = partAttached.PhysicsController.MoveRigidbody;

                if (tempRb != null)
                {
                    tempRb.isKinematic = false;
                }
            }
            

            foreach (Collider collider in PhysicsController.colliders)
            {
                collider.GetComponent<MovableBackup>().RevertBackupLayer();
                collider.GetComponent<MovableBackup>().RevertLayer();
            }

            if (copiedObject != null)
            {
                foreach (Transform t in partAttached.NullParentWhenInHand)
                {
                    // The transforms are unparented before the helper is destroyed, because Unity
                    // destroys a GameObject's children with it.
                    t.SetParent(null);
                }

                DestroyCopiedColliders();
            }
            partAttached.ReEnterTriggers();
            partAttached.AttachedMovable = null;
            partAttached = null;
            AttachedMovable = null;
        }
    }

    public void OutsideAddJoint(IMovable movable)
    {
        AddJoint(movable);
    }

    void AddJoint(IMovable movable)
    {
        // Any FixedJoint already on the part is removed first, so only this one binds it to
        // pickPoint.
        Destroy(movable.PhysicsController.MoveRigidbody.gameObject.GetComponent<FixedJoint>());   

        joint = movable.PhysicsController.MoveRigidbody.gameObject.AddComponent<FixedJoint>();
        joint.connectedBody = pickPoint;

        var handSpawnPointJoint = Player.Me.HandSpawnPoint.HandJoint;

        if (handSpawnPointJoint != null)
        {
            // Locking rotation and setting the linear limit to zero make the grip in hand rigid;
            // DestroyJoint restores these settings.
            handSpawnPointJoint.angularXMotion = ConfigurableJointMotion.Locked;
            handSpawnPointJoint.angularYMotion = ConfigurableJointMotion.Locked;
            handSpawnPointJoint.angularZMotion = ConfigurableJointMotion.Locked;

            var sjl = handSpawnPointJoint.linearLimit;
            sjl.limit = 0f;
            handSpawnPointJoint.linearLimit = sjl;
        }
    }

    public void OutsideDestroyJoints()
    {
        DestroyJoint();
    }

    void DestroyJoint()
    {
        var handSpawnPointJoint = Player.Me.HandSpawnPoint.HandJoint;

        if (handSpawnPointJoint != null)
        {
            // Mirrors AddJoint: rotation returns to Limited and the linear limit to 0.001.
            handSpawnPointJoint.angularXMotion = ConfigurableJointMotion.Limited;
            handSpawnPointJoint.angularYMotion = ConfigurableJointMotion.Limited;
            handSpawnPointJoint.angularZMotion = ConfigurableJointMotion.Limited;

            var sjl = handSpawnPointJoint.linearLimit;
            sjl.limit = 0.001f;
            handSpawnPointJoint.linearLimit = sjl;
        }

        Destroy(joint);
    }
}
