/*
 * Tracks which movables sit inside a container's trigger volume and attaches them to that
 * container or detaches them from it. Physics trigger callbacks and a looping coroutine both feed
 * OnEnter and OnExit. The coroutine alternates between a box scan for overlapping ingredient
 * triggers and a check that drops movables that have drifted beyond the combined bound sizes.
 * Attach adds this trigger to the movable's containsTriggers, asks the Container to accept the
 * movable, and reparents the backup and any joint-correction bones under Parent. Detach undoes
 * this once the movable's ContainsTriggerContainers no longer lists this Container. Awake resolves
 * Container and registers this trigger on it; Start and the callbacks depend on that.
 */
using System.Collections;
using System.Linq;
using LanleTix;
using UnityEngine;

public class ContainsTrigger : MonoBehaviour
{
    /// <summary>
    /// The loop waits this long twice, so one attach scan and one distance check each run per
    /// second of real time, in turn; timeScale has no effect on the waits.
    /// </summary>
    private const float TimeBetweenAdditionalChecking = 0.5f;
    /// <summary>
    /// Slack in world units added to the combined sizes before a movable counts as out of range.
    /// </summary>
    private const float AdditionalDistanceToDetach = 0.1f;

    public Collider[] Triggers { get; private set; }
    public Container Container;
    public Transform Parent;
    /// <summary>
    /// Box of the volume: center is an offset from transform.position that ignores rotation. The
    /// scan, the range check and the gizmo all use it.
    /// </summary>
    public Bounds bounds;
    public bool IgnoreIsBelow;
    private int mask;

    private void Awake()
    {
        // Only trigger colliders are kept; solid colliders on the same object are left out.
        Triggers = GetComponents<Collider>().Where(value => value.isTrigger).ToArray();
        // An assigned Container takes priority; otherwise the nearest Container in the parents is
        // used.
        if (Container == null)
        {
            Container = GetComponentInParent<Container>();
        }

        if (Container != null)
        {
            // Registers back-references so the Container can reach this trigger and the parent of
            // the trigger object.
            Container.ContainsTrigger = this;
            Container.TriggersParent = transform.parent;
        }
    }

    private IEnumerator Start()
    {
        mask = LayerMask.GetMask("Ingredient");

        while (true)
        {
            // Skips the overlap scan while the container's rigidbody sleeps, unless context mode
            // is active.
            if (!Container.PhysicsController.MoveRigidbody.IsSleeping() || LanleTix.Singleton<ContextStrategyController>.Me.IsCurrentContextMode)
            {
                AttachByOverlapBox();
            }

            yield return new WaitForSecondsRealtime(TimeBetweenAdditionalChecking);

            // The distance check runs on every pass, whether or not the container is asleep.
            DetachByDistance();

            yield return new WaitForSecondsRealtime(TimeBetweenAdditionalChecking);
        }
    }

    private void DetachByDistance()
    {
        foreach (IMovable movable in Container.MovablesRecursive)
        {
            if (IsMovableOutOfRange(movable))
            {
                Container.MovableDetached(movable);
            }
        }
    }

    /// <summary>
    /// Treats both boxes as spheres of their largest extent. Example: bounds extents (0.2, 0.1,
    /// 0.3) give 0.3, movable extents (0.05, 0.05, 0.1) give 0.1, so maxDistance = 0.3 + 0.1 + 0.1
    /// = 0.5 and a distance of 0.6 is out of range. The distance is measured from
    /// transform.position, not from the bounds center.
    /// </summary>
    private bool IsMovableOutOfRange(IMovable movable)
    {
        float realDistance = Vector3.Distance(transform.position, movable.gameObject.transform.position);
        float largestSizeInAxisForMovable = Mathf.Max(bounds.extents.x, bounds.extents.y, bounds.extents.z);
        float largestSizeInAxisForMovableBound = Mathf.Max(movable.Bounds.extents.x, movable.Bounds.extents.y, movable.Bounds.extents.z);
        float maxDistance = largestSizeInAxisForMovableBound + largestSizeInAxisForMovable + AdditionalDistanceToDetach;
        return realDistance > maxDistance;
    }

    private void OnTriggerEnter(Collider other)
    {
        OnEnter(other);
    }

    public void AttachByOverlapBox()
    {
        // The box is axis-aligned in world space (Quaternion.identity), so this object's rotation
        // is ignored, and only the Ingredient layer is tested.
        Collider[] hitColliders = Physics.OverlapBox(transform.position + bounds.center, bounds.extents, Quaternion.identity, mask);
        // Only trigger colliders that are not MeshColliders go on to OnEnter.
        foreach (Collider collider in hitColliders.Where(value => value.isTrigger && !(value is MeshCollider)))
        {
            OnEnter(collider);
        }
    }

    /// <summary>
    /// Shared by OnTriggerEnter and the box scan. Nothing happens while the container or the
    /// movable is moving, or when this trigger already holds the movable, so repeated scans do not
    /// attach it again.
    /// </summary>
    private void OnEnter(Collider other)
    {
        if (IsTriggerWithCorrectLayer(other) && !Container.IsMoving)
        {
            MovablePhysics movablePhysics = MovableBackup.TryGetComponent<MovablePhysics>(other.gameObject);

            if (movablePhysics != null && !movablePhysics.Movable.IsMoving && !movablePhysics.containsTriggers.Contains(this))
            {
                MovableBackup movableBackup = movablePhysics.MovableBackup;
                if (movableBackup != null)
                {
                    Attach(movablePhysics, movableBackup, other);
                }
            }
        }
    }

    private void OnTriggerExit(Collider other)
    {
        OnExit(other);
    }

    /// <summary>
    /// Detaches only when this trigger holds the movable and its backup is attached to this
    /// object's parent. In every other case it defers the movable's CheckDetach to the next frame.
    /// </summary>
    private void OnExit(Collider other)
    {
        if (IsTriggerWithCorrectLayer(other))
        {
            MovablePhysics movablePhysics = MovableBackup.TryGetComponent<MovablePhysics>(other.gameObject);

            if (movablePhysics != null)
            {
                if (movablePhysics.containsTriggers.Contains(this) && movablePhysics.MovableBackup.IsAttached(transform.parent))
                {
                    MovableBackup movableBackup = movablePhysics.MovableBackup;
                    if (movableBackup != null)
                    {
                        Detach(movablePhysics, movableBackup, other);
                    }
                }
                else
                {
                    LanleTix.Singleton<CoroutineManager>.Me.StartWaitForNextFrame(movablePhysics.CheckDetach);
                }
            }
        }
    }

    /// <summary>
    /// Accepts trigger colliders on any layer except IngredientAreaTrigger.
    /// </summary>
    private bool IsTriggerWithCorrectLayer(Collider other)
    {
        return
            other.isTrigger &&
            !(other.gameObject.layer == LayerMask.NameToLayer("IngredientAreaTrigger"));
    }

    /// <summary>
    /// isMovableCanBeAttached needs three things: the backup allows attaching to transform.parent,
    /// the movable is not itself a Container, and the backup has no parent yet.
    /// currentContainerForMovable means the movable already belongs to this trigger's container
    /// through this trigger.
    /// </summary>
    public void Attach(MovablePhysics movablePhysics, MovableBackup movableBackup, Collider collider = null)
    {
        if (Container != null && Container.CanContainMovables && !movablePhysics.Movable.Equals(Container))
        {
            var isBelow = LanleTix.Extensions.IsBelow(movablePhysics.transform, Container.transform, LanleTix.Extensions.Abs(Container.transform.up));
            bool isMovableCanBeAttached = movableBackup.CanBeAttached(transform.parent) && !(movablePhysics.Movable is Container) && movableBackup.parent == null;
            var currentContainerForMovable = movablePhysics.ContainsTriggerContainer != null && movablePhysics.ContainsTriggerContainer.ContainsTrigger == this;

            // IgnoreIsBelow lets the movable through even when it sits below the container.
            if ((isMovableCanBeAttached || currentContainerForMovable) && (!isBelow || IgnoreIsBelow))
            {
                // A new attach first detaches the movable from every other trigger. ToList takes a
                // copy because Detach removes entries from containsTriggers during the loop.
                if (isMovableCanBeAttached && !currentContainerForMovable)
                {
                    movablePhysics.containsTriggers.ToList().ForEach(value => { if (value != this) value.Detach(movablePhysics, movableBackup); });
                }

                if (!movablePhysics.containsTriggers.Contains(this))
                {
                    movablePhysics.containsTriggers.Add(this);
                }

                if (isMovableCanBeAttached && !currentContainerForMovable)
                {
                    // If the container refuses the movable, the registration is undone so a later
                    // scan can try again.
                    bool attached = Container.MovableAttached(movablePhysics.Movable);
                    if (attached)
                    {
                        // The backup transform is reparented first, then the attach is recorded,
                        // then the product's bones are moved under the same Parent.
                        movableBackup.transform.SetParent(Parent);
                        movableBackup.Attach(Parent);
                        ProductPart product = movablePhysics.Movable as ProductPart;
                        if (!product.IsNull())
                        {
                            SetParent(product, Parent);
                        }
                    }
                    else
                    {
                        movablePhysics.containsTriggers.Remove(this);
                    }
                }

                // Records the collider that is inside; this runs both for a new attach and for a
                // movable this container already holds.
                movablePhysics.ColliderContainsAttached(collider, this);
            }
        }
    }

    /// <summary>
    /// collider is null when another trigger's Attach calls this method.
    /// </summary>
    public void Detach(MovablePhysics movablePhysics, MovableBackup movableBackup, Collider collider = null)
    {
        if (Container != null)
        {
            // This trigger leaves the movable's list only when ColliderContainsDetached returns
            // true.
            if (movablePhysics.ColliderContainsDetached(collider, this))
            {
                movablePhysics.containsTriggers.Remove(this);
            }

            // The container releases the movable only when no trigger of the same container still
            // holds it.
            if (!movablePhysics.ContainsTriggerContainers.Contains(Container))
            {
                bool detached = Container.MovableDetached(movablePhysics.Movable);

                if (detached)
                {
                    movableBackup.Detach();
                    movablePhysics.transform.parent = null;
                    ProductPart product = movablePhysics.Movable as ProductPart;
                    if (!product.IsNull())
                    {
                        SetParent(product, null);
                    }

                    movablePhysics.ColliderContainsDetached(null, this);
                }
            }

            // A movable still flagged as moving but not the current ActionsManager movable gets
            // its layer restored and its moving flag cleared.
            if (movablePhysics.Movable.IsMoving && !LanleTix.Singleton<ActionsManager>.Me.IsCurrentMovable(movablePhysics.Movable))
            {
                movableBackup.RevertLayer();
                movablePhysics.Movable.IsMoving = false;
            }
        }
    }

    /// <summary>
    /// Reparents the product's non-null joint-correction bones. A failure on one bone logs the
    /// product name, ID and both object paths, then the loop moves on to the next bone.
    /// </summary>
    private void SetParent(ProductPart product, Transform parent)
    {
        if (product.IsNull())
        {
            return;
        }

        JointCorrections jointCorrection = product.JointCorrection;

        if (!jointCorrection.IsNull() && jointCorrection.Bones.Any())
        {
            foreach (GameObject bone in jointCorrection.Bones.Where((GameObject bone) => { return !bone.IsNull(); }))
            {
                try
                {
                    bone.transform.SetParent(parent);
                }
                catch (System.Exception ex)
                {
                    Debug.LogErrorFormat("Product name: {0} - " +
                         "Product id: {1} - " +
                         "Path: {2} - " +
                         "ContainsTrigger: {3}",
                         product.name,
                         product.ID,
                         product.gameObject.GetGameObjectPath(),
                         gameObject.GetGameObjectPath());

                    Debug.LogException(ex);
                }
            }
        }
    }

    /// <summary>
    /// Draws the same unrotated box that AttachByOverlapBox tests.
    /// </summary>
    private void OnDrawGizmosSelected()
    {
        Gizmos.DrawWireCube(transform.position + bounds.center, bounds.size);
    }
}
