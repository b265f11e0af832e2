/*
 * Holds movables that a tool's trigger volume catches and keeps them under the tool while they
 * stay in contact. OnTriggerEnter records each entering trigger collider. For an eligible movable
 * it also adds the movable to Movables, points its AttachedMovable at Tool and reparents it with
 * its bones under Parent. Exits and a half-second distance check both start Detach, which releases
 * a movable only if none of its colliders are recorded again after three end-of-frame waits.
 * Update releases every movable at once when no colliders are recorded, and trigger events are
 * ignored until the frame after Awake.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using LanleTix;
using UnityEngine;

public class ToolTrigger : MonoBehaviour
{
    private const float TimeBetweenAdditionalChecking = 0.5f;
    private const float AdditionalDistanceToDetach = 0.1f;

    public MovableTool Tool;
    public Transform Parent;
    public Bounds Bounds;
    /// <summary>
    /// Stays false until CoroutineManager runs the callback on the frame after Awake.
    /// </summary>
    private bool isInitizlized;
    private Coroutine checkMovablesByDistanceCoroutine;

    /// <summary>
    /// Trigger colliders now inside the volume; when this list is empty, Update releases every
    /// movable.
    /// </summary>
    public List<Collider> attachedColliders = new List<Collider>();
    /// <summary>
    /// Only the latest Detach coroutine runs, because each new start stops the one before it.
    /// </summary>
    private Coroutine _detachCoroutine;

    public List<IMovable> Movables { get; set; }
    public IEnumerable<ProductPart> Products => Movables.Where(x => x is ProductPart).Select(x => x as ProductPart);

    private void Awake()
    {
        Movables = new List<IMovable>();
        isInitizlized = false;
        LanleTix.Singleton<CoroutineManager>.Me.StartWaitForNextFrame(() =>
        {
            isInitizlized = true;
        });
    }

    /// <summary>
    /// Each enable restarts the distance loop, stopping any earlier one.
    /// </summary>
    private void OnEnable()
    {
        if (checkMovablesByDistanceCoroutine != null)
        {
            StopCoroutine(checkMovablesByDistanceCoroutine);
        }

        checkMovablesByDistanceCoroutine = StartCoroutine(CheckMovablesByDistance());
    }

    private IEnumerator CheckMovablesByDistance()
    {
        while (true)
        {
            DetachByDistance();

            yield return new WaitForSecondsRealtime(TimeBetweenAdditionalChecking);
        }
    }

    private void DetachByDistance()
    {
        foreach (IMovable movable in Movables.Where(movable => !movable.IsNull()))
        {
            // The range test does not depend on the collider, so an out-of-range movable starts
            // one Detach per trigger collider. Each start stops the previous one, so the coroutine
            // for the last collider is left running.
            foreach (Collider collider in movable.PhysicsController.colliders.Where(collider => !collider.IsNull() && collider.isTrigger))
            {
                if (IsMovableOutOfRange(movable))
                {
                    if (_detachCoroutine != null)
                    {
                        StopCoroutine(_detachCoroutine);
                    }

                    _detachCoroutine = StartCoroutine(Detach(collider));
                }
            }
        }
    }

    /// <summary>
    /// Example: Bounds extents (0.1, 0.4, 0.1) give 0.4 and a movable's largest extent is 0.2, so
    /// maxDistance = 0.4 + 0.2 + 0.1 = 0.7 from transform.position.
    /// </summary>
    private bool IsMovableOutOfRange(IMovable movable)
    {
        float realDistance = Vector3.Distance(transform.position, movable.gameObject.transform.position);
        float largestSizeInAxisForMovable = Mathf.Max(Bounds.extents.x, Bounds.extents.y, Bounds.extents.z);
        float largestSizeInAxisForMovableBound = Mathf.Max(movable.Bounds.extents.x, movable.Bounds.extents.y, movable.Bounds.extents.z);
        float maxDistance = largestSizeInAxisForMovableBound + largestSizeInAxisForMovable + AdditionalDistanceToDetach;
        return realDistance > maxDistance;
    }

    private void Update()
    {
        // Runs every frame. Each held movable has its backup detached, is unparented with its
        // bones and has AttachedMovable cleared; an empty Movables does nothing.
        if (!attachedColliders.Any())
        {
            foreach (IMovable movable in Movables)
            {
                MovableBackup movableBackup = movable.PhysicsController.MovableBackup;
                movableBackup.Detach();
                movable.gameObject.SetParentWithBones(null);
                movable.AttachedMovable = null;
            }

            Movables.Clear();
        }
    }

    private void OnTriggerEnter(Collider other)
    {
        if (Tool == null || !isInitizlized) return;
        // Only trigger colliders outside layer 19 count.
        if (other.isTrigger && other.gameObject.layer != 19)
        {
            MovablePhysics oPController = MovableBackup.TryGetComponent<MovablePhysics>(other.gameObject);

            // Moving movables are skipped, as are movables whose owner spawn point
            // IsCorrectSpawnPoint rejects.
            if (oPController != null && !oPController.Movable.IsMoving && IsCorrectSpawnPoint(oPController.Movable))
            {
                if (!attachedColliders.Contains(other))
                {
                    attachedColliders.Add(other);
                }

                // Colliders are recorded one by one, but each movable is added and reparented only
                // once.
                if (!Movables.Contains(oPController.Movable) && oPController.MovableBackup != null)
                {
                    Movables.Add(oPController.Movable);
                    oPController.Movable.AttachedMovable = Tool;
                    oPController.Movable.gameObject.SetParentWithBones(Parent);
                }
            }
        }
    }

    private void OnTriggerExit(Collider other)
    {
        if (_detachCoroutine != null)
        {
            StopCoroutine(_detachCoroutine); 
        }

        // Runs for every exit; the layer and trigger filters are applied inside Detach.
        _detachCoroutine = StartCoroutine(Detach(other));
    }

    private IEnumerator Detach(Collider other)
    {
        if (Tool == null || !isInitizlized) yield break;
        if (other.isTrigger && other.gameObject.layer != 19)
        {
            // While the tool is moving, exits are ignored and the movable stays held.
            if (Tool.IsMoving) yield break;
            MovablePhysics oPController = MovableBackup.TryGetComponent<MovablePhysics>(other.gameObject);

            if (oPController != null && Movables.Contains(oPController.Movable) && oPController.MovableBackup != null)
            {
                attachedColliders.Remove(other);

                // If another collider of the same movable is still recorded, the movable is kept.
                foreach (Collider collider in oPController.colliders)
                {
                    if (attachedColliders.Contains(collider))
                    {
                        yield break;
                    }
                }

                // The three end-of-frame waits let a collider that enters again in the meantime be
                // recorded before the second check.
                yield return new WaitForEndOfFrame();
                yield return new WaitForEndOfFrame();
                yield return new WaitForEndOfFrame();

                foreach (Collider collider in oPController.colliders)
                {
                    if (attachedColliders.Contains(collider))
                    {
                        yield break;
                    }
                }

                Movables.Remove(oPController.Movable);
                oPController.Movable.AttachedMovable = null;
                oPController.Movable.gameObject.SetParentWithBones(null);
                if (Tool != null)
                {
                    Tool.MainSpawnPoint.UnregisterMovable();
                }
            }
        }
    }

    /// <summary>
    /// Releases every movable without detaching their backups, unlike Update. It then unregisters
    /// from the tool's main spawn point once and forgets all colliders.
    /// </summary>
    public void RemoveCapturedItem()
    {
        int count = Movables.Count;

        for (int i = count - 1; i >= 0; i--)
        {
            Movables[i].AttachedMovable = null;
            Movables[i].gameObject.SetParentWithBones(null);
            Movables.Remove(Movables[i]);
        }

        if (Tool != null)
        {
            Tool.MainSpawnPoint.UnregisterMovable();
        }

        attachedColliders.Clear();
    }

    /// <summary>
    /// A table owner returns true, and a player-hand or tongs owner returns false. Any other owner
    /// must be one of Tool.spawnPoints. A movable with no owner returns true.
    /// </summary>
    private bool IsCorrectSpawnPoint(IMovable m)
    {
        if (m.OwnerSpawnPoint is TableSpawnPoint)
        {
            return true;
        }

        if (m.OwnerSpawnPoint is PlayerHandSpawnPoint || m.OwnerSpawnPoint is TongsSpawnPoint)
        {
            return false;
        }

        if (m.OwnerSpawnPoint != null)
        {
            foreach (SpawnPoint sp in Tool.spawnPoints)
            {
                if (m.OwnerSpawnPoint == sp)
                {
                    return true;
                }
            }
            return false;
        }

        return true;
    }

    private void OnDrawGizmosSelected()
    {
        Gizmos.DrawWireCube(transform.position + Bounds.center, Bounds.size);
    }
}
