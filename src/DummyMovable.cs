/*
 * A plain movable item that fulfils the movable, ownerable and clickable contracts, mostly through
 * do-nothing hooks that subclasses override. Hover and left clicks are ignored while it is
 * attached to the movable in hand; otherwise a click picks it up through ActionsManager. Animation
 * and physics helper components are fetched, or added when missing, on demand. Saving produces a
 * DummySave unless the component is disabled or SaveIsBlocked is set, and a global id is drawn
 * from SaveLoadManager the first time it is read.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using LanleTix;

public class DummyMovable : Clickable, IMovable, IOwnerable, IClickable
{
    [Header("DummyMovable")]
    public int id = 0;

    MovableAnimationController animationController;
    /// <summary>
    /// Looks the component up on every read and adds one if it is missing, so the field is
    /// refreshed each time rather than reused.
    /// </summary>
    public MovableAnimationController AnimationController
    {
        get
        {
            animationController = GetComponent<MovableAnimationController>();

            if (animationController == null)
                animationController = gameObject.AddComponent<MovableAnimationController>();

            return animationController;
        }
    }
    
    MovablePhysics physicsController;

    [SerializeField]
    private Vector3 pivotOffset;
    [SerializeField]
    private Vector3 rotateOffset;
    [SerializeField]
    private List<Transform> nullParentWhenInHand = new List<Transform>();
    [SerializeField]
    private Vector3 pivotInHand= new Vector3();
    [SerializeField]
    private int uniqueId = 0;
    [SerializeField]
    private List<MovableDestination> movableDestinations = new List<MovableDestination>();
    public bool BlockHandRotation { get; set; }
    public bool IsMoving { get; set; }
    public bool BlockPuttingDown { get; set; }
    public bool LockedByWorker
    {
        get { return false; }
    }
    public bool PhysicsEnabled
    {
        get { return true; }
    }
    public MovableDestination MainDestination
    {
        get
        {
            // The first registered destination counts as the main one; with none registered,
            // UniqueID is returned.
            if(movableDestinations.Count > 0)
            {
                return movableDestinations[0];
            }

            return MovableDestination.UniqueID;
        }
    }

    public Stand Owner { get; set; }

    public SpawnPoint OwnerSpawnPoint { get; set; }

    public override void OnHover(bool over, bool beforeClick, bool LookForRange = true)
    {
        // While attached to the movable in hand, hover is passed to the base as off, with range
        // lookup disabled.
        if (!IsAttachedToMovableInHand)
            base.OnHover(over, beforeClick, LookForRange);
        else
            base.OnHover(false, false, false);
    }

    public virtual MovablePhysics PhysicsController
    {
        get
        {

            // Unlike AnimationController, the lookup result is cached; a MovablePhysics is added
            // when the object has none.
            if (physicsController == null)
            {
                physicsController = GetComponent<MovablePhysics>();

                if (physicsController == null)
                    physicsController = gameObject.AddComponent<MovablePhysics>();
            }

            return physicsController;
        }
    }
    public List<Transform> NullParentWhenInHand
    {
        get
        {
            // An empty list is filled with this object's own transform, so callers receive at
            // least one entry.
            if(nullParentWhenInHand.Count == 0)
            {
                nullParentWhenInHand.Add(transform);
            }
            return nullParentWhenInHand;
        }
    }

    public virtual void Update()
    {
    }

    public Vector3 PivotOffset
    {
        get
        {
            return pivotOffset;
        }
    }

    public Vector3 RotateOffset
    {
        get
        {
            return rotateOffset;
        }
    }
    public void AddMovableDestination(MovableDestination md)
    {
        movableDestinations.Add(md);
    }
    public List<MovableDestination> PossibleDestinations
    {
        get
        {
            return movableDestinations;
        }
    }

    public SpawnPoint PreviousSpawnPoint { get; set; }
    
    public Vector3 PivotInHand
    {
        get
        {
            return pivotInHand;
        }
        set
        {
            pivotInHand = value;
        }
    }
    
    public int Quantity
    {
        get;
        set;
    }

    public int UniqueId
    {
        get
        {
            return uniqueId;
        }
    }

    public bool IsThrow
    {
        get;
        set;
    }
    public virtual bool CanThrow
    {
        get
        {
            return true;
        }
    }
    public bool canDump;
    public virtual bool CanDump
    {
        get
        {
            return canDump;
        }
    }

    /// <summary>
    /// int.MinValue marks an id that has not been assigned yet.
    /// </summary>
    int globalId = int.MinValue;
    public int GlobalId
    {
        get
        {
            // A value set explicitly is kept; otherwise the first read requests an id from
            // SaveLoadManager and caches it.
            if (globalId == int.MinValue)
            {
                globalId = SaveLoadManager.Me.GetGlobalId();
            }

            return globalId;
        }
        set
        {
            globalId = value;
        }
    }

    public bool LoadStart { get; set; }

    public int AssetId
    {
        get
        {
            return id;
        }
    }

    public HashSet<ContactPoint> Collisions { get; private set; }
    public bool SaveIsBlocked;
    public virtual void Start()
    {
    }
    public IMovable AttachedMovable { get; set; }
    public Bounds Bounds { get; set; }

    public override void OnLeftClick()
    {
        if (!IsAttachedToMovableInHand)
        {
            // Picks normally with an empty hand; with an active container it uses Pick's extended
            // overload. Holding a movable without a container does nothing.
            if (Player.Me.ActiveMovable == null)
            {
                ActionsManager.Me.Pick(this);
            }
            else if (Player.Me.ActiveContainer != null)
            {
                ActionsManager.Me.Pick(this, null, null, true, false);
            }
        }
    }

    public virtual void RegisterToSpawnPoint(SpawnPoint spawnPoint)
    {
       
    }

    public virtual void UnRegisterFromSpawnPoint()
    {
        // Leaving a spawn point unparents the object.
        transform.parent = null;
    }

    public Vector3 MoveOffset(SpawnPoint forThis)
    {
        return Vector3.zero;
    }

    public void OnMoveStart(SpawnPoint to)
    {

    }

    public void OnMoveMiddle()
    {
    }

    public virtual void OnMoveEnd(SpawnPoint to, Vector3 offset)
    {
    }

    /// <summary>
    /// The spawn-point and container hooks below do nothing: the start checks return false and the
    /// coroutines end on their first step.
    /// </summary>
    public bool OnMoveToSpawnPointStart(SpawnPoint spawnPoint)
    {
        return false;
    }

    public bool OnMoveToContainerStart(Container container)
    {
        return false;

    }

    public void OnMoveToContainerEnd(Container container)
    {
        
    }

    public IEnumerator OnMoveToContainerEndCoroutine(Container container)
    {
        yield break;

    }

    public IEnumerator OnMoveToContainerStartCoroutine(Container container)
    {
        yield break;

    }

    public void OnMoveToSpawnPointEnd(SpawnPoint end)
    {
        
    }

    public IEnumerator OnMoveToSpawnPointEndCoroutine(SpawnPoint end)
    {
        yield break;
    }

    public IEnumerator OnMoveToSpawnPointStartCoroutine(SpawnPoint where)
    {
        yield break;

    }
    public virtual void OnThrow()
    {
        
    }
    public virtual Quaternion GetMoveEndRotation(SpawnPoint spawnPoint)
    {

        // For a hook, the spawn point's rotation is combined with the turn that carries the hook
        // point's local offset onto the back axis, so the direction toward the hook point lies
        // along the spawn point's back axis. Any other spawn point's rotation is copied, except
        // table spawn points.
        if (spawnPoint is HookSpawnPoint)
            return spawnPoint.transform.rotation * Quaternion.FromToRotation(PhysicsController.hookPoint.localPosition, Vector3.back);

        // Table spawn points take the player's look rotation instead of their own.
        if (spawnPoint is TableSpawnPoint)
            return Player.Me.LookRotation;

        return (spawnPoint).transform.rotation;
    }

    protected override void sendInfoToHoverWindow()
    {
        // Besides the base info, the kitchen hover window and the tutorial hover are shown for
        // this item, unless it is attached to the movable in hand.
        if(!IsAttachedToMovableInHand)
        {
            base.sendInfoToHoverWindow();
            GUIKitchen.Me.hoverWindow.Show(this);
            GUIKitchen.Me.tutorial.ShowHover(this);
        }
    }

    /// <summary>
    /// Pick and drop return the spawn point unchanged by default; Extinguisher's OnDrop returns
    /// null while it is active.
    /// </summary>
    public virtual SpawnPoint OnPick(SpawnPoint where)
    {
        return where;
    }

    public virtual SpawnPoint OnDrop(SpawnPoint where)
    {
        return where;
    }
    
    public void OnThrowCollision(Collision collision)
    {
    }

    public virtual MovableSave SaveYourself()
    {
        // A disabled or save-blocked item yields null rather than a save record.
        if(enabled == true && SaveIsBlocked == false)
            return new DummySave().Set(this);
        else
            return null;
    }
    
    #region IMovable
    /// <summary>
    /// Explicit interface member, so IMovable callers get this component's GameObject.
    /// </summary>
    GameObject IMovable.gameObject
    {
        get
        {
            return gameObject;
        }
    }
    #endregion
}
