/*
 * A slot that holds one registered IMovable in spawn and ties it to the slot's Owner. Registering
 * sets ownership, notifies a WorkStand owner for each type the movable is, and can override the
 * rigidbody's kinematic flag and disable a collider. Unregistering undoes these steps and also
 * passes the movable to parentSpawnPoint. The static CheckDestination decides whether a movable
 * may be dropped here, and MoveOffset computes a vertical placement offset for container owners
 * from the hand's tilt and a box cast for ingredients already stacked there. Input callbacks
 * forward clicks, holds, scrolls and hover to a container owner or to the held movable.
 */
using DarkTonic.MasterAudio;
using System;
using System.Collections.Generic;
using System.Linq;
using LanleTix;
using UnityEngine;

public class SpawnPoint : Tool {
    [Header("SpawnPoint")]
    public float containerYRot;

    /// <summary>
    /// Enables random X/Z jitter in MoveOffset for container owners, with each axis drawn between
    /// _randomOffset.x and _randomOffset.y.
    /// </summary>
    public bool randomPosition;
    private Transform randomPositionTarget;

    /// <summary>
    /// When set, unregistration here is also passed on to this spawn point, which then does the
    /// WorkStand bookkeeping.
    /// </summary>
    [SerializeField]
    private SpawnPoint parentSpawnPoint;

    public bool useSpawnRotation;

    /// <summary>
    /// The movable held here, or null when the slot is empty. It is cleared again right after
    /// registration when the owner is a Container.
    /// </summary>
    public IMovable spawn;

    /// <summary>
    /// An empty list or one containing Any accepts every category. UniqueID switches the check to
    /// the uniqueId list.
    /// </summary>
    public List<MovableDestination> movableDestinations;

    /// <summary>
    /// Disabled while a movable is registered and re-enabled on unregister.
    /// </summary>
    public Collider colliderToDisable;

    /// <summary>
    /// pozycja obiektu względem SpawnPointa w którym jest wybijany outline i który jest ustawiany podczas rozkładania się w inventory
    /// jeśli nie ustawiony wykorzystywany jest transform spawnPointa
    /// </summary>
    [SerializeField]
    private Transform whereToMove;

    /// <summary>
    /// Tylko produkty o unikalnym id mogą być na spawnPoincie
    /// </summary>
    public List<int> uniqueId;

    /// <summary>
    /// Lista id zablokowanych
    /// </summary>
    public List<int> uniqueIdToBlock;

    public bool changeMovableKinematicOnRegister;

    public bool changeMovableKinematicValue;

    /// <summary>
    /// Only one value is stored, so a second registration before an unregister overwrites the first
    /// backup.
    /// </summary>
    private bool changeMovableKinematicBackup;

    public string onRegisterMovableSound;

    public string onUnregisterMovableSound;

	/// <summary>
	/// When set, a left click on an occupied slot is ignored instead of being passed to the
	/// movable.
	/// </summary>
	public bool OnlyOneObjectOnSpawnPoint;

    [SerializeField]
    private Vector2 _randomOffset;

    /// <summary>
    /// The first configured destination, or Any when the list is empty.
    /// </summary>
    public MovableDestination MainDestination {
        get {
            if (movableDestinations.Count > 0) {
                return movableDestinations[0];
            }

            return MovableDestination.Any;
        }
    }

    public Transform WhereTo {
        get {
            if (whereToMove != null) {
                return whereToMove;
            }

            return transform;
        }
    }

    public bool OwnerDisabled {
        get {
            var os = Owner as WorkStand;
            return os != null && os.Disabled;
        }
    }
    public virtual void Update() { }

    
    /// <summary>
    /// True only for the PlayerHandSpawnPoint subtype.
    /// </summary>
    public bool InHand { get { return this is PlayerHandSpawnPoint; } }

    public override void Awake() {
        base.Awake();
        if (randomPosition) {
            // A new child transform placed exactly on this spawn point's own position, rotation
            // and scale.
            randomPositionTarget = new GameObject().transform;
            randomPositionTarget.parent = this.transform;
            randomPositionTarget.localPosition = Vector3.zero;
            randomPositionTarget.localRotation = Quaternion.identity;
            randomPositionTarget.localScale = Vector3.one;
        }
    }

    public virtual void Start() { }

    public override string ToString() {
        return name + (spawn != null ? " " + spawn.ToString() : string.Empty);
    }

    /// <summary>
    /// With copy true the movable is not stored in spawn and skips the WorkStand, physics and sound
    /// steps. Ownership, the kinematic override and the collider disable still apply.
    /// </summary>
    public virtual void RegisterMovable(IMovable toRegister, bool copy = false, bool pay = false) {
        if (!copy) {
            spawn = toRegister;
        }

        toRegister.Owner = Owner;
        toRegister.OwnerSpawnPoint = this;
        toRegister.RegisterToSpawnPoint(this);

        if (!copy) {
            // The checks are independent, so a movable that is several of these types is
            // registered under each.
            if (Owner is WorkStand) {
                ((WorkStand)Owner).ActiveMovable = toRegister;
                if (toRegister is Container) {
                    ((WorkStand)Owner).RegisterContainer((Container)toRegister);
                    ClickAllowed = false;
                }

                if (toRegister is Product) {
                    ((WorkStand)Owner).RegisterProduct((Product)toRegister, pay);
                }

                if (toRegister is ProductPart) {
                    ((WorkStand)Owner).RegisterPart((ProductPart)toRegister, pay);
                }

                if (toRegister is Tool) {
                    ((WorkStand)Owner).RegisterTool((Tool)toRegister);
                }
            }

            // Container-owned slots never keep a reference, so spawn stays null and clicks go to
            // the Container instead.
            if (Owner is Container) {
                spawn = null;
            }

            if (toRegister.PhysicsEnabled) {
                toRegister.PhysicsController.OnRegisterToSpawnPoint(this);
            }

            if (!string.IsNullOrEmpty(onRegisterMovableSound)) {
                MasterAudio.PlaySound3DAtTransformAndForget(onRegisterMovableSound, transform);
            }
        }

        if (changeMovableKinematicOnRegister) {
            changeMovableKinematicBackup = toRegister.PhysicsController.MoveRigidbody.isKinematic;
            toRegister.PhysicsController.MoveRigidbody.IsKinematicExtended(changeMovableKinematicValue);
        }

        if (colliderToDisable != null) {
            colliderToDisable.enabled = false;
        }
    }

    public IMovable UnregisterMovable() {
        if (spawn != null) {
            
            // The parent is unregistered first, then this slot releases its own movable.
            if (parentSpawnPoint != null) {
                parentSpawnPoint.UnregisterMovable();
            }
            
            return UnregisterMovable(spawn);
        }
        return null;
    }

    public virtual IMovable UnregisterMovable(IMovable what, bool stayInHand = false) {
        if (what == null) {
            return null;
        }

        // Another movable is held here, so `what` is only told to leave its spawn point. The slot
        // keeps its content and null is returned.
        if (spawn != null && what != spawn) {
            what.UnRegisterFromSpawnPoint();

            return null;
        }

        // From here the slot is emptied even when `what` belongs to another spawn point, in which
        // case only the collider is re-enabled.
        spawn = null;

        if (what.OwnerSpawnPoint == this) {
            what.UnRegisterFromSpawnPoint();
            what.Owner = null;
            // PreviousSpawnPoint must be read before OwnerSpawnPoint is cleared, or it would
            // receive null.
            what.PreviousSpawnPoint = what.OwnerSpawnPoint;
            what.OwnerSpawnPoint = null;
            
            // When a parent exists, the WorkStand bookkeeping is left to it. Otherwise it is done
            // here against this Owner.
            if (parentSpawnPoint != null) {
                parentSpawnPoint.UnregisterMovable(what, stayInHand);
            } else if (Owner is WorkStand) {
                ((WorkStand)Owner).ActiveMovable = null;

                if (what is Product) {
                    ((WorkStand)Owner).UnregisterProduct((Product)what);
                }

                if (what is ProductPart) {
                    ((WorkStand)Owner).UnregisterPart((ProductPart)what);
                }

                if (what is Tool) {
                    ((WorkStand)Owner).UnregisterTool((Tool)what);
                }

                if (what is Container) {
                    ((WorkStand)Owner).UnregisterContainer((Container)what);
                    ClickAllowed = true;
                }
            }

            if (what.PhysicsEnabled) {
                what.PhysicsController.OnUnregisterFromSpawnPoint(this);
            }

            // Restores the value saved at registration, and only when the override flag is on.
            if (changeMovableKinematicOnRegister) {
                what.PhysicsController.MoveRigidbody.IsKinematicExtended(changeMovableKinematicBackup);
            }

            if (!string.IsNullOrEmpty(onUnregisterMovableSound)) {
                MasterAudio.PlaySound3DAtTransformAndForget(onUnregisterMovableSound, transform);
            }
        }

        if (colliderToDisable != null) {
            colliderToDisable.enabled = true;
        }

        return what;
    }

    public override void OnLeftClick() {
        // Clicks are ignored in the current context-control mode, in repair mode and while the mop
        // is active.
        if (LanleTix.Singleton<ContextStrategyController>.Me.IsContextControllMode && LanleTix.Singleton<ContextStrategyController>.Me.IsCurrentContextMode) {
            return;
        }

        // TUTORIAL-REPAIR
        if (LanleTix.Singleton<RepairMode>.Me.IsActive || Mop.IsActive) {
            return;
        }

        if (spawn != null) {
			if (OnlyOneObjectOnSpawnPoint) {
				return;
			}
            spawn.OnLeftClick();
        } else if (!OwnerDisabled && Player.Me.ActiveMovable != null && CheckDestination(Player.Me.ActiveMovable, this)) {
            LanleTix.Singleton<ActionsManager>.Me.Drop(this);
        }
    }

    public override bool OnLeftHold() {
        // A container owner takes priority over the held movable.
        if (Owner is Container) {
            return Owner.OnLeftHold();
        }

        if (spawn != null) {
            return spawn.OnLeftHold();
        }

        return false;
    }

    public override bool OnScroll(bool next) {
        if (Owner is Container) {
            return Owner.OnScroll(next);
        }

        if (spawn != null) {
            return spawn.OnScroll(next);
        }

        return base.OnScroll(next);
    }

    public override void OnHover(bool over, bool beforeClick, bool lookForRange = true) {
        if (Owner is Container) {
            Owner.OnHover(over, beforeClick);
        } else {
            base.OnHover(over, beforeClick);

            if (over) {
                shouldDisplayOnHover = true;
                // Each hover-in starts a DisplayOnHover coroutine. Hover-out only clears the flag.
                StartCoroutine(DisplayOnHover(0));
            }
            else {
                shouldDisplayOnHover = false;
            }
        }
    }

    protected override void sendInfoToHoverWindow() {
        if (spawn != null) {
            // Product is tested before MovableTool and Container, so a movable matching several
            // types shows the first match.
            if (spawn is Product) {
                GUIKitchen.Me.hoverWindow.Show((Product)spawn);
            } else if (spawn is MovableTool) {
                GUIKitchen.Me.hoverWindow.Show((MovableTool)spawn);
            }
            else if (spawn is Container) {
                GUIKitchen.Me.hoverWindow.Show((Container)spawn);
                GUIKitchen.Me.tutorial.ShowHover((Container)spawn); // TUTORIAL HOOK - POINTER - CONTAINER
            } else if (spawn is DummyMovable) {
                GUIKitchen.Me.tutorial.ShowHover((DummyMovable)spawn); // TUTORIAL HOOK - POINTER - DUMMY
            }
        }
    }

    /// <summary>
    /// Returns zero when the movable has no current renderer or the owner is not a Container.
    /// </summary>
    public virtual Vector3 MoveOffset(IMovable movable) {
        var rend = movable.PhysicsController.CurrentRenderer;
        if (rend == null) {
            return Vector3.zero;
        }

        Bounds bounds = rend.bounds;

        Vector3 result = Vector3.zero;

        if (Owner is Container) {

            // The player's active container is preferred over the owning container.
            Container containerBelowIng = Player.Me.ActiveContainer ? Player.Me.ActiveContainer : Owner as Container;
            Container changeMovableContainer = movable as Container;

            if (randomPosition) {
                result += new Vector3(UnityEngine.Random.Range(_randomOffset.x, _randomOffset.y), 0, UnityEngine.Random.Range(_randomOffset.x, _randomOffset.y));
            }

            if (containerBelowIng != null) {
                // Skipped when the movable is the container itself, so a container is never offset
                // against its own contents.
                if (changeMovableContainer == null || (changeMovableContainer != null && changeMovableContainer != containerBelowIng)) {

                    result += GetTakenMovableOffsetBasedOnAngle(bounds);

                    if (containerBelowIng.movables.Count > 0) {
                        CalculateOffsetBasedOnMovablesInContainer(containerBelowIng, ref result);
                    }
                }
            }
        }
        return result;
    }

    private Vector3 GetTakenMovableOffsetBasedOnAngle(Bounds takenMovable) {
        // The absolute X and Z Euler angles are summed, divided by 90 and clamped to 0–1. The
        // result blends from the Y extent to the Z extent. A 45° tilt gives 0.5, which is midway.
        // Euler angles read 0–360, so a small negative tilt such as 350 clamps to 1.
        var offset = Player.Me.HandSpawnPoint.transform.localRotation.eulerAngles;
        float angle = Mathf.Abs(offset.x) + Math.Abs(offset.z);
        float distance = Mathf.Lerp(takenMovable.extents.y, takenMovable.extents.z, RightAngleFill(angle));

        return new Vector3(0, distance, 0);
    }

    private float RightAngleFill(float angle) {
        float perent = angle / 90f;
        return Mathf.Clamp01(perent);
    }

    private void CalculateOffsetBasedOnMovablesInContainer(Container container, ref Vector3 offset) {
        if (container == null) {
            return;
        }

        List<IMovable> movables = GetMovablesAboveContainer(container);
        if (movables == null || movables.Equals(null) || !movables.Any()) {
            return;
        }

        // BurnPart items are excluded from the stack height.
        movables.RemoveAll(x => x is BurnPart);

        // Sorted by the top of the first renderer, highest first.
        movables = movables.OrderByDescending(x => x.PhysicsController.Renderers[0].bounds.max.y).ToList();

        for (int i = 1; i < movables.Count; i++) {
            // An item whose top is more than 0.05 below the bottom of the previous item marks a
            // gap, and the items before it are removed. Example: an item with bottom 0.9 followed
            // by one with top 0.8 gives 0.8 < 0.85, so the upper one is dropped.
            if (movables[i].PhysicsController.Renderers[0].bounds.max.y < (movables[i - 1].PhysicsController.Renderers[0].bounds.min.y - 0.05f)) {
                movables.RemoveRange(0, i);
                i--;
            }
        }

        // The list is still non-empty here, because each removal leaves at least the item at i.
        IMovable highestMovable = movables.First();
        Bounds objectBounds = highestMovable.PhysicsController.Renderers[0].bounds;

        // uzyskujemy do wyliczenia oddlałoś pomiędzy product a container
        float distance = Mathf.Abs(objectBounds.center.y - container.MainSpawnPoint.transform.position.y);
        // Example: a centre 0.3 above the spawn point with a height of 0.1 adds 0.4 upward.
        offset += new Vector3(0, distance + objectBounds.size.y, 0);
    }

    private List<IMovable> GetMovablesAboveContainer(Container container) {
        Bounds bounds = container.PhysicsController.CurrentRenderer.bounds;

        Vector3 startCenter = bounds.center;
        Vector3 halfExtent = bounds.extents;
        Vector3 direction = transform.up;
        Quaternion orientation = transform.rotation;
        // The container's renderer box is cast 1 unit along this spawn point's up axis, against
        // the "Ingredient" layer only.
        float maxVerticalDistance = 1.0f;
        int layerMask = LayerMask.GetMask("Ingredient");

        RaycastHit[] hits = Physics.BoxCastAll(startCenter, halfExtent, direction, orientation, maxVerticalDistance, layerMask);

        // Hits are mapped to IMovable and deduplicated, since one movable can return several
        // colliders.
        List<IMovable> movables =
            hits
            /***/ .Select(x => MovableBackup.TryGetComponent<IMovable>(x.transform.gameObject))
            /***/ .Distinct()
            /***/ .ToList();

        // Null results are dropped, as are movables still moving (squared speed above 0.01) and
        // the container itself.
        movables.RemoveAll(x => x == null || (x != null && (IsVeloctiyCorrect(x) || IsMovableEqualContainer(x, container))));

        return movables;
    }

    private bool IsVeloctiyCorrect(IMovable movable) {
        MovablePhysics mp = movable.PhysicsController;
        return mp.MoveRigidbody.velocity.sqrMagnitude > 0.01f;
    }

    private bool IsMovableEqualContainer(IMovable movable, Container container) {
        Container cont = movable as Container;
        return cont != null ? cont == container : false;
    }

    /// <summary>
    /// The base class accepts everything, and subclasses can override this to veto a move.
    /// </summary>
    protected virtual bool CheckMove(IMovable movable) {
        return true;
    }

    public static bool CheckDestination(IMovable movable, SpawnPoint spawnPoint, bool ignoreAny = false) {
        MoveCode moveCode;
        return CheckDestination(movable, spawnPoint, out moveCode, ignoreAny);
    }

    /// <summary>
    /// Checks run in order and the first decisive one wins: nulls, product-part spawners, the block
    /// list, the unique-id whitelist, destination categories, then CheckMove.
    /// </summary>
    public static bool CheckDestination(IMovable movable, SpawnPoint spawnPoint, out MoveCode moveCode, bool ignoreAny = false) {
        if (spawnPoint == null || movable == null) {
            moveCode = MoveCode.SpawnPoint_Destination_Null;

            return false;
        }

        // Always accepted, before the block list or any other check.
        if (spawnPoint is SpawnPointThatSpawnsProductPart) {
            moveCode = MoveCode.SpawnPoint_FreeSpace;
            
            return true;
        }

        if (spawnPoint.uniqueIdToBlock != null && spawnPoint.uniqueIdToBlock.Contains(movable.UniqueId)) {
            moveCode = MoveCode.SpawnPoint_UniqueId_BLOCKED;

            return false;
        }

        // With UniqueID present, the whitelist alone decides, and the category check and CheckMove
        // are skipped.
        if (spawnPoint.movableDestinations.Contains(MovableDestination.UniqueID)) {
            bool result = spawnPoint.uniqueId.Contains(movable.UniqueId);

            moveCode = result ? MoveCode.Ok : MoveCode.SpawnPoint_UniqueId;
            
            return result;
        }

        if (spawnPoint.movableDestinations.Count > 0 && !spawnPoint.movableDestinations.Contains(MovableDestination.Any)) {
            bool found = false;
            // One shared category is enough. `continue` does not stop the loop, but the result is
            // the same.
            foreach (MovableDestination p in movable.PossibleDestinations) {
                if (spawnPoint.movableDestinations.Contains(p)) {
                    found = true;
                    continue;
                }
            }

            if (!found) {
                moveCode = MoveCode.SpawnPoint_Destination;

                return false;
            }
        }

        if (!spawnPoint.CheckMove(movable)) {
            moveCode = MoveCode.SpawnPoint_Function;

            return false;
        }

        moveCode = MoveCode.Ok;
        
        return true;
    }

    public bool HasCommonDestinationsWith(List<MovableDestination> source) {
        return HaveCommonDestinations(movableDestinations, source);
    }

    public static bool HaveCommonDestinations(List<MovableDestination> one, List<MovableDestination> two) {
        // Throws if either list is null, unlike the three-list overload.
        return one.Intersect(two).ToList().Count > 0;
    }

    public bool HasCommonDestinationsWith(List<MovableDestination> source, MovableDestination[] destinations) {
        return HaveCommonDestinations(movableDestinations, source, destinations);
    }

    public bool HasDestination(MovableDestination m) {
        if (movableDestinations != null) {
            return movableDestinations.Contains(m);
        }
        else {
            return false;
        }
    }

    public static bool HaveCommonDestinations(List<MovableDestination> one, List<MovableDestination> two, MovableDestination[] destinations) {
        if (one == null || two == null || destinations == null) {
            return false;
        }

        // True only when some value is in all three collections at once. A null for any of them
        // gives false.
        return destinations.ToList().Intersect(one).Intersect(two).ToList().Count > 0;
    }

    /// <summary>
    /// Editor menu action that logs, as an error, the name of every scene spawn point with
    /// OnlyOneObjectOnSpawnPoint set.
    /// </summary>
    [ContextMenu("Find all")]
    public void FindAllWithOne() {
        List<SpawnPoint> sp = FindObjectsOfType<SpawnPoint>().ToList();
        foreach (SpawnPoint s in sp) {
            if (s.OnlyOneObjectOnSpawnPoint) {
                Debug.LogError(s.name);
            }
        }
    }
}
