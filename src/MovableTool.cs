/*
 * A tool the player can pick up, carry and put down, with mostly empty default move hooks that
 * subclasses override. Clicking it with an empty hand picks it up; clicking while holding
 * something drops the held item on this tool's previous spawn point; in context mode the click
 * goes to the context controller instead. OnMoveEnd reparents the tool under its destination, sets
 * kinematic according to hand or table, and matches the hand's rotation. The physics controller,
 * the animation controller and the global id are each created on first access.
 */
using System.Collections;
using System.Collections.Generic;
using DarkTonic.MasterAudio;
using UnityEngine;
using LanleTix;
using DG.Tweening;
using Newtonsoft.Json;

public class MovableTool : Tool, IMovable, IOwnerable, IClickable
{
    public SpawnPoint OwnerSpawnPoint { get; set; }
    
    public IMovable AttachedMovable { get; set; }
    public Sprite icon;

    [Header("MovableTool"), SerializeField]
    private List<MovableDestination> movableDestinations;
    public bool BlockHandRotation { get; set; }

    public SpawnPoint PreviousSpawnPoint { get; set; }
    /// <summary>
    /// Always one; assignments are ignored.
    /// </summary>
    public int Quantity { get { return 1; } set { } }

    public bool BlockPuttingDown { get; set; }

    public List<MovableDestination> PossibleDestinations { get { return movableDestinations; } }

    /// <summary>
    /// The first listed destination, or Tools when the list is empty.
    /// </summary>
    public MovableDestination MainDestination
    {
        get
        {
            if (movableDestinations.Count > 0)
            {
                return movableDestinations[0];
            }
            return MovableDestination.Tools;
        }
    }

    public bool IsMoving { get; set; }

    private MovablePhysics physicsController;

    /// <summary>
    /// Uses an existing MovablePhysics on this object or adds one, then caches it, so the first
    /// read may add a component.
    /// </summary>
    public MovablePhysics PhysicsController
    {
        get
        {
            if (physicsController == null)
            {
                physicsController = GetComponent<MovablePhysics>();
                if (physicsController == null)
                {
                    physicsController = this.gameObject.AddComponent<MovablePhysics>();
                }
            }

            return physicsController;
        }
    }

    public Bounds Bounds { get; set; }

    [SerializeField]
    List<Transform> nullParentWhenInHand;

    public List<Transform> NullParentWhenInHand { get { return nullParentWhenInHand; } }

    public bool PhysicsEnabled
    {
        get
        {
            return true;
        }
    }
    
    private MovableAnimationController animationController;

    /// <summary>
    /// Same lookup-or-add pattern as PhysicsController, for the animation controller.
    /// </summary>
    public MovableAnimationController AnimationController
    {
        get
        {
            if (animationController == null)
            {
                animationController = GetComponent<MovableAnimationController>();
                if (animationController == null)
                {
                    animationController = this.gameObject.AddComponent<MovableAnimationController>();
                }
            }

            return animationController;
        }
    }

    [SerializeField]
    Vector3 pivotOffset;

    public Vector3 PivotOffset { get { return pivotOffset; } }

    public Vector3 PivotInHand { get; set; }

    [SerializeField]
    Vector3 rotateOffset;

    public Vector3 RotateOffset { get { return rotateOffset; } }

    [SerializeField]
    int uniqueId;
    public int UniqueId { get { return uniqueId; } }

    public bool IsThrow { get; set; }
    /// <summary>
    /// Throwing is allowed by default, while dumping follows the serialized canDump flag; both are
    /// virtual for subclasses.
    /// </summary>
    public virtual bool CanThrow { get { return true; } }
    public bool canDump = false;
    public virtual bool CanDump { get { return canDump; } }

    /// <summary>
    /// Empty by default so subclasses such as MagicWand can extend it through base.Update.
    /// </summary>
    public virtual void Update() { }

    /// <summary>
    /// int.MinValue marks an id not yet assigned; the first read takes one from SaveLoadManager,
    /// and the setter can replace it.
    /// </summary>
    int globalId = int.MinValue;
    public int GlobalId
    {
        get
        {
            if (globalId == int.MinValue)
            {
                globalId = Singleton<SaveLoadManager>.Me.GetGlobalId();
            }

            return globalId;
        }
        set
        {
            globalId = value;
        }
    }

    public bool LoadStart { get; set; }
    /// <summary>
    /// Reuses the inherited id field.
    /// </summary>
    public int AssetId { get { return this.id; } }

    public HashSet<ContactPoint> Collisions { get; private set; }
    private void SetHandRotation()
    {
        transform.DORotateQuaternion(Player.Me.HandSpawnPoint.transform.rotation, 0.1f);
    }

    public override void OnLeftClick()
    {
        base.OnLeftClick();

        // In context mode the PickUpTools ability is needed; with an empty hand the context runs
        // with no source, otherwise the held object's ContextObjectData is the source.
        if (Singleton<ContextStrategyController>.Me.IsContextControllMode)
        {
            var contextComponent = gameObject.GetComponent <ContextObjectData>();
            if (Player.Me.ActiveMovable == null && Player.Me.HasAbilityForSchool(PlayerActionAbility.PickUpTools))
            {
                Singleton<ContextStrategyController>.Me.Execute(null, contextComponent);
            }
            else if (Player.Me.HasAbilityForSchool(PlayerActionAbility.PickUpTools))
            {
                var contextActiveMovable = Player.Me.ActiveMovable.gameObject.GetComponent<ContextObjectData>();
                Singleton<ContextStrategyController>.Me.Execute(contextActiveMovable, contextComponent);
            }
        }
        else if (Player.Me.ActiveMovable == null)
        {
            Singleton<ActionsManager>.Me.Pick(this, null, null, true, true);
        }
        else if (PreviousSpawnPoint != null && SpawnPoint.CheckDestination(Player.Me.ActiveMovable, PreviousSpawnPoint))
        {
            Singleton<ActionsManager>.Me.Drop(PreviousSpawnPoint, null);
        }
    }

    public virtual void RegisterToSpawnPoint(SpawnPoint spawnPoint)
    {

    }

    public void UnRegisterFromSpawnPoint()
    {

    }

    /// <summary>
    /// Records a backup of the object and, when it is created at a spawn point, places it there
    /// with zero offset through OnMoveEnd.
    /// </summary>
    public override void OnCreate(SpawnPoint where)
    {
        MovableBackup.AddBackup(this.gameObject, false);
        if (where != null)
            OnMoveEnd(where, Vector3.zero);
    }

    /// <summary>
    /// Default move hooks do nothing: these return false and the coroutine hooks end at once.
    /// </summary>
    public virtual bool OnMoveToSpawnPointStart(SpawnPoint spawnPoint)
    {
        return false;
    }

    public virtual bool OnMoveToContainerStart(Container container)
    {
        return false;
    }

    public virtual void OnMoveToSpawnPointEnd(SpawnPoint end)
    {
    }

    public virtual void OnMoveToContainerEnd(Container container)
    {
    }

    public virtual System.Collections.IEnumerator OnMoveToSpawnPointStartCoroutine(SpawnPoint where)
    {
        yield break;
    }

    public virtual System.Collections.IEnumerator OnMoveToContainerStartCoroutine(Container container)
    {
        yield break;
    }

    public virtual System.Collections.IEnumerator OnMoveToSpawnPointEndCoroutine(SpawnPoint end)
    {
        yield break;
    }

    public virtual System.Collections.IEnumerator OnMoveToContainerEndCoroutine(Container container)
    {
        yield break;
    }

    public virtual void OnMoveStart(SpawnPoint to)
    {
    }

    public virtual void OnMoveEnd(SpawnPoint to, Vector3 offset)
    {
        bool inHand = to.InHand;
        // When the moving rigidbody sits on another object, parents are cleared, the tool is set
        // under the destination at the offset with no local rotation, then collapsed; otherwise
        // only the parent changes and the world position is kept.
        if (PhysicsController.MoveRigidbody.gameObject!=this.gameObject)
        {
            MovableBackup.NullMovableParents(this);
            transform.parent = to.transform;
            transform.localPosition = offset;
            transform.localRotation = Quaternion.identity;
            MovableBackup.CollapseMovable(this);
        }
        else
            transform.parent = to.transform;
        PhysicsController.MoveRigidbody.IsKinematicExtended(inHand
            ? PhysicsController.kinematicInHand
            : PhysicsController.kinematicOnTable);
        MovableBackup.NullMovableParents(this);

        // Taking the hand's rotation keeps the held tool aligned with the player's hand.
        if (to == Player.Me.HandSpawnPoint)
        {
            this.transform.rotation = Player.Me.HandSpawnPoint.transform.rotation;
        }
    }

    public override void OnHover(bool over, bool beforeClick, bool LookForRange = true)
    {
        // In context mode with a held object, the highlight depends on whether a context is
        // available; outside context mode it shows only with an empty hand.
        if (Singleton<ContextStrategyController>.Me.IsContextControllMode)
        {
            if (Player.Me.ActiveMovable != null)
            {
                if (Singleton<ContextStrategyController>.Me.IsAvailableContext(null, null, null))
                {
                    ShowOnHover(over, beforeClick);
                }
                else
                {
                    ShowOnHover(false, false);
                }
            }
            else
            {
                ShowOnHover(over, beforeClick);
            }
        }
        else
        {
            if (Player.Me.ActiveMovable == null)
            {
                ShowOnHover(over, beforeClick);
            }
        }
    }

    /// <summary>
    /// Starts DisplayOnHover with no delay when hovered, and clears shouldDisplayOnHover when not.
    /// </summary>
    private void ShowOnHover(bool over, bool beforeClick)
    {
        base.OnHover(over, beforeClick, true);
        if (over)
        {
            shouldDisplayOnHover = true;
            StartCoroutine(DisplayOnHover(0f));
        }
        else
        {
            shouldDisplayOnHover = false;
        }
    }

    public virtual void OnThrow()
    {

    }

    public virtual Vector3 MoveOffset(SpawnPoint forThis)
    {
        return Vector3.zero;
    }

    public virtual Quaternion GetMoveEndRotation(SpawnPoint spawnPoint)
    {
        // On a hook, the tool turns so its hook point's local direction maps onto the spawn
        // point's back axis; on a table it faces the player's look rotation; elsewhere it takes
        // the spawn point's rotation.
        if (spawnPoint is HookSpawnPoint)
            return spawnPoint.transform.rotation
                        * Quaternion.FromToRotation(
                            PhysicsController.hookPoint.localPosition,
                            Vector3.back);
        else if (spawnPoint is TableSpawnPoint)
            return Player.Me.LookRotation;
        return spawnPoint.transform.rotation;
    }

    protected override void sendInfoToHoverWindow()
    {
        base.sendInfoToHoverWindow();
        GUIKitchen.Me.hoverWindow.Show(this);
    }

    /// <summary>
    /// Pick and drop keep the given point by default; subclasses can return another.
    /// </summary>
    public virtual SpawnPoint OnPick(SpawnPoint @where)
    {
        return where;
    }

    public virtual SpawnPoint OnDrop(SpawnPoint @where)
    {
        return where;
    }

    public void OnMoveMiddle() { }

    public void OnThrowCollision(Collision collision) { }

    /// <summary>
    /// Saves this tool as a ToolSave.
    /// </summary>
    public virtual MovableSave SaveYourself()
    {
        return new ToolSave().Set(this);
    }

    /// <summary>
    /// Explicit interface member that returns this component's own game object.
    /// </summary>
    GameObject IMovable.gameObject
    {
        get { return gameObject; }
    }
}
