/*
 * Pours a product when it is tipped over, sending its quantity out as particles and implementing
 * the movable contract for picking, moving, dropping and throwing. Update compares the spout
 * point's height to the object's pivot: below it, StartAdd shows the aim object, runs
 * AddingCoroutine and starts the particle stream; above it, EndAdd stops all three. OnCreate must
 * run before pouring, since it clones the stats and adds the VirtualProductTransporter, whose
 * QuantityLoss events lower stats.quantity and whose QuantityEnd event calls EndAdd.
 * AddingCoroutine and AddingReady are hooks for subclasses that change how and when pouring
 * happens. Many movable callbacks do nothing here.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using LanleTix;
using System;
using DarkTonic.MasterAudio;
using Object = UnityEngine.Object;

public class InfiniteProduct : Product, IMovable
{
    [Header("InfiniteProduct")]

    public Transform partSpawnPoint;
    /// <summary>
    /// Replaced in OnCreate by a newly added component.
    /// </summary>
    public VirtualProductTransporter virtualProductTransporter;
    

    /// <summary>
    /// Sent to the transporter as the size per sphere, multiplied by quantityPerSphereMult.
    /// </summary>
    public float quantityPerSphere;
    /// <summary>
    /// True while pouring; Update reads it so it does not start a pour twice or end one that never
    /// began.
    /// </summary>
    public bool AddingStart;

    protected float currentAddSpeed;

    public float transmissionRate = 10f;
    public float maxQuantityPerSphere = 15f;
    public float minQuantityPerSphere = 1f;
    public float quantityPerSphereMult = 1f;
    /// <summary>
    /// Degrees between transform.up and world down. Upright is 180, on its side is 90, upside down
    /// is 0, so 91 turns the aim on once the object is just past horizontal.
    /// </summary>
    public float aimBotTiltActivationAngle = 91f;

    protected bool seasoningSoundIsBlocked = false;

    private Coroutine addingCoroutine;

    [SerializeField]
    private Vector3 pivotOffset;
    [SerializeField]
    private Vector3 rotateOffset;

    private MovableAnimationController animationController;

    [NonSerialized]
    public ProductStats stats;

    [SerializeField]
    private List<MovableDestination> movableDestinations;

    protected MovablePhysics physicsController;

    [SerializeField]
    private int uniqueId;
    
    public IMovable AttachedMovable { get; set; }
    public Stand Owner { get; set; }
    public bool BlockHandRotation { get; set; }
    public SpawnPoint OwnerSpawnPoint { get; set; }
    public SpawnPoint PreviousSpawnPoint { get; set; }
    public bool BlockPuttingDown { get; set; }
    /// <summary>
    /// Hides the inherited gameObject; an exception from the base access yields null instead.
    /// </summary>
    public GameObject gameObject
    {
        get
        {
            try
            {
                return base.gameObject;
            }
            catch
            {
                return null;
            }
        }
    }
    public Vector3 PivotOffset
    {
        get { return pivotOffset; }
    }

    public Vector3 RotateOffset
    {
        get
        {
            return rotateOffset;
        }
    }

    /// <summary>
    /// Looks the component up on every get and adds one if missing, so the first access may add a
    /// component.
    /// </summary>
    public MovableAnimationController AnimationController
    {
        get
        {
            animationController = GetComponent<MovableAnimationController>();
            if (animationController == null)
            {
                animationController = gameObject.AddComponent<MovableAnimationController>();
            }
            return animationController;
        }
    }
    /// <summary>
    /// Floors the stored amount, so 7.8 reads as 7; the setter stores a whole number.
    /// </summary>
    public int Quantity
    {
        get
        {
            return Mathf.FloorToInt(stats.quantity);
        }
        set
        {
            stats.quantity = value;
        }
    }
    public List<MovableDestination> PossibleDestinations
    {
        get
        {
            return movableDestinations;
        }
    }
    /// <summary>
    /// The first listed destination, or Products_Raw when the list is empty.
    /// </summary>
    public MovableDestination MainDestination
    {
        get
        {
            if (movableDestinations.Count > 0)
                return movableDestinations[0];
            return MovableDestination.Products_Raw;
        }
    }
    public bool IsMoving { get; set; }
    public bool ShouldCreateParticle = true;
    /// <summary>
    /// Fetched or added once, then cached.
    /// </summary>
    public virtual MovablePhysics PhysicsController
    {
        get
        {
            if (physicsController == null)
            {
                physicsController = GetComponent<MovablePhysics>();
                if (physicsController == null)
                {
                    physicsController = gameObject.AddComponent<MovablePhysics>();
                }
            }
            return physicsController;
        }
    }
    public Vector3 PivotInHand { get; set; }

    List<Transform> nullParentWhenInHand = new List<Transform>();
    /// <summary>
    /// Rebuilt on every get: since PhysicsEnabled is always true, it holds the rigidbody's
    /// transform, with duplicates and nulls removed.
    /// </summary>
    public List<Transform> NullParentWhenInHand
    {
        get
        {
            nullParentWhenInHand.Clear();
            if (nullParentWhenInHand != null && PhysicsEnabled)
            {
                nullParentWhenInHand.Add(PhysicsController.MoveRigidbody.transform);
            }
            nullParentWhenInHand = nullParentWhenInHand.Distinct().ToList();
            nullParentWhenInHand.RemoveAll(p => p == null);
            return nullParentWhenInHand;
        }
    }
    public Bounds Bounds { get; set; }
    public int UniqueId
    {
        get
        {
            return uniqueId;
        }
    }
    public bool PhysicsEnabled
    {
        get
        {
            return true;
        }
    }

    /// <summary>
    /// Always true here; subclasses override it to gate when Update may start pouring.
    /// </summary>
    public virtual bool AddingReady
    {
        get
        {
            return true;
        }
    }

    public bool IsThrow { get; set; }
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
    public GameObject aimObject;
    public void DeactivateAimBot()
    {
        if (aimObject != null)
            aimObject.SetActive(false);
    }
    /// <summary>
    /// Same tilt test as Update, but with a fixed 91 degree threshold; aimObject must be set, since
    /// it is used without a null check.
    /// </summary>
    public void UpdateAimBot()
    {
        var angle = Vector3.Angle(transform.up, Vector3.down);
        if (angle < 91.0f)
        {
            if (!aimObject.activeSelf) aimObject.SetActive(true);
        }
        else
        {
            aimObject.SetActive(false);
        }
    }
    public void ActivateAimBot()
    {
        if (aimObject != null && !aimObject.activeSelf) aimObject.SetActive(true);
    }

    /// <summary>
    /// int.MinValue means not assigned yet; the first get requests an id from SaveLoadManager and
    /// keeps it.
    /// </summary>
    private int globalId = int.MinValue;
    public int GlobalId
    {
        get
        {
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
            return ID;
        }
    }

    public HashSet<ContactPoint> Collisions { get; private set; }

    public VFXType VFXParticleType;
    protected QualityVFXController _vFXController;
    /// <summary>
    /// Like StartAdd, but passes 1 rather than stats.quantity to the particle stream; the parameter
    /// shadows the field of the same name.
    /// </summary>
    public virtual void StartAddAmount(float quantityPerSphere)
    {
        AddingStart = true;
        // The handle is kept so EndAdd can stop the coroutine.
        addingCoroutine = StartCoroutine(AddingCoroutine());
        ActivateAimBot();
        if (ShouldCreateParticle)
        {
            if (_vFXController == null) _vFXController = QualityManager.Me.GetVFX(VFXParticleType);

            // Particles and sound start only while some quantity is left.
            if (stats.quantity > 0)
            {
                virtualProductTransporter.SetParticle(
                    _vFXController
                    , partSpawnPoint,
                    1,
                    quantityPerSphere * quantityPerSphereMult,
                    Constants.Me.fluidInfos.StartingFluidsTemperature,
                    null
                    );
                if (!seasoningSoundIsBlocked) MasterAudio.PlaySound3DAtTransformAndForget("Seasoning", transform);
            }
        }

    }
    public virtual void StartAdd()
    {
        AddingStart = true;
        addingCoroutine = StartCoroutine(AddingCoroutine());
        ActivateAimBot();
        if (ShouldCreateParticle)
        {
            if (_vFXController == null) _vFXController = QualityManager.Me.GetVFX(VFXParticleType);

            if (stats.quantity > 0)
            {
                virtualProductTransporter.SetParticle(
                    _vFXController
                    , partSpawnPoint,
                    stats.quantity,
                    quantityPerSphere * quantityPerSphereMult,
                    Constants.Me.fluidInfos.StartingFluidsTemperature,
                    null
                    );
                if (!seasoningSoundIsBlocked) MasterAudio.PlaySound3DAtTransformAndForget("Seasoning", transform);
            }
        }

    }
    /// <summary>
    /// Can run when no pour is active: the coroutine stop is guarded by the null check, and the
    /// transporter is told to stop either way.
    /// </summary>
    public virtual void EndAdd()
    {
        AddingStart = false;
        DeactivateAimBot();
        if (addingCoroutine != null)
        {
            StopCoroutine(addingCoroutine);
            addingCoroutine = null;
        }

        virtualProductTransporter.StopCreate();
        
    }

    /// <summary>
    /// Starts a pour when the spout is below the pivot and stops it when above; at equal heights
    /// neither happens. The aim is updated only when the player holds this product, or when context
    /// control mode and its use are both on, since &amp;&amp; binds tighter than ||.
    /// </summary>
    public virtual void Update()
    {
        if (partSpawnPoint != null)
        {
            if (partSpawnPoint.position.y < this.transform.position.y)
            {
                if (!AddingStart && AddingReady)
                    StartAdd();
            }

            if (partSpawnPoint.position.y > this.transform.position.y)
            {
                if (AddingStart)
                {
                    EndAdd();
                }
            }
            if (aimObject != null)
            {
                if (Player.Me.ActiveMovable == (this) || ContextStrategyController.Me.IsContextControllMode && ContextStrategyController.Me.IsUseContextControll)
                {
                    var angle = Vector3.Angle(transform.up, Vector3.down);
                    if (angle < aimBotTiltActivationAngle)
                    {
                        ActivateAimBot();
                    }
                    else
                    {
                        DeactivateAimBot();
                    }
                    // Puts the aim at the spout and faces it toward the point at the same x and z
                    // on the y = 0 plane.
                    aimObject.transform.position = partSpawnPoint.transform.position;
                    var p = partSpawnPoint.transform.position;
                    p.y = 0;
                    aimObject.transform.LookAt(p);
                }
            }
        }

    }
    /// <summary>
    /// A template instance waits for all asset bundles, creates a real product from its ID at a new
    /// holder spawn point, makes it kinematic and destroys itself. Any other instance waits 0.1
    /// seconds and then turns physics on.
    /// </summary>
    IEnumerator Start()
    {
        if (Template)
        {
            yield return StartCoroutine(AssetBundleManager.Me.WaitUntilAllBundlesLoaded());
            InfiniteProduct newP = (InfiniteProduct)ProductsManager.Me.CreateProduct(ID, HolderSpawnPoint.CreateHolderSpawnPoint(this, false, null, null, false, false), false);
            newP.PhysicsController.MoveRigidbody.IsKinematicExtended(true);
            Object.DestroyImmediate(gameObject);
        }
        else
        {
            yield return new WaitForSeconds(0.1f);
            PhysicsController.MoveRigidbody.IsKinematicExtended(false);
        }
    }


    /// <summary>
    /// Does nothing here; subclasses override it to spend quantity while pouring.
    /// </summary>
    protected virtual IEnumerator AddingCoroutine()
    {
        yield break;
    }

    /// <summary>
    /// Clones the group's stats only when none exist, registers with the spawn point if one is
    /// given, and adds a transporter wired to this product's quantity and pour end.
    /// </summary>
    public override void OnCreate(SpawnPoint where)
    {
        if (stats == null && group != null)
        {
            stats = group.stats.Clone(this);
        }

        MovableBackup.AddBackup(gameObject);

        if (where != null)
            where.RegisterMovable(this);

        virtualProductTransporter = gameObject.AddComponent<VirtualProductTransporter>();
        virtualProductTransporter.QuantityLoss += VirtualProductTransporter_QuantityLoss;
        virtualProductTransporter.QuantityEnd += VirtualProductTransporter_QuantityEnd;
        virtualProductTransporter.transportEmmisionRate = transmissionRate;
        virtualProductTransporter.recursiveParticles = true;
    }

    private void VirtualProductTransporter_QuantityEnd()
    {
        EndAdd();
    }

    /// <summary>
    /// Removes each amount the transporter reports as sent out.
    /// </summary>
    private void VirtualProductTransporter_QuantityLoss(float obj)
    {
        stats.quantity -= obj;
    }

    /// <summary>
    /// Ignored while attached to something in hand; with empty hands it picks this up, and while a
    /// container is held it picks with extra flags.
    /// </summary>
    public override void OnLeftClick()
    {
        if (!IsAttachedToMovableInHand)
        {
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


    public void RegisterToSpawnPoint(SpawnPoint spawnPoint)
    {
    }

    public void UnRegisterFromSpawnPoint()
    {
        this.transform.parent = null;
    }
    /// <summary>
    /// On a hook, turns the spawn point's rotation so the local direction of the hook point lines
    /// up with back; on a table, matches the player's look rotation; elsewhere, takes the spawn
    /// point's rotation.
    /// </summary>
    public Quaternion GetMoveEndRotation(SpawnPoint spawnPoint)
    {

        if (spawnPoint is HookSpawnPoint)
        {
            return spawnPoint.transform.rotation * Quaternion.FromToRotation(PhysicsController.hookPoint.localPosition, Vector3.back);
        }
        else if (spawnPoint is TableSpawnPoint)
        {
            return Player.Me.LookRotation;
        }
        else
        {
            return spawnPoint.transform.rotation;
        }
    }


    public SpawnPoint OnPick(SpawnPoint where)
    {
        return where;
    }
    public virtual SpawnPoint OnDrop(SpawnPoint where)
    {
        DeactivateAimBot();
        return where;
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
    /// <summary>
    /// Kinematic state follows the destination: the in-hand setting when held, the table setting
    /// otherwise.
    /// </summary>
    public void OnMoveEnd(SpawnPoint to, Vector3 offset)
    {
        PhysicsController.MoveRigidbody.IsKinematicExtended(to.InHand ? PhysicsController.kinematicInHand : PhysicsController.kinematicOnTable);
    }

    public bool OnMoveToSpawnPointStart(SpawnPoint where)
    {
        return false;
    }

    public bool OnMoveToContainerStart(Container container)
    {
        return false;
    }

    public void OnMoveToSpawnPointEnd(SpawnPoint end)
    {
    }

    public void OnMoveToContainerEnd(Container container)
    {
    }

    public IEnumerator OnMoveToSpawnPointStartCoroutine(SpawnPoint where)
    {
        yield break;
    }

    public IEnumerator OnMoveToContainerStartCoroutine(Container container)
    {
        yield break;
    }

    public IEnumerator OnMoveToSpawnPointEndCoroutine(SpawnPoint end)
    {
        yield break;
    }

    public IEnumerator OnMoveToContainerEndCoroutine(Container container)
    {
        yield break;
    }
    
    public virtual void OnThrow()
    {
        DeactivateAimBot();
    }
    public bool HasCommonDestinationsWith(SpawnPoint sp, params MovableDestination[] destinations)
    {
        return sp.HasCommonDestinationsWith(movableDestinations, destinations);
    }
    public virtual void OnThrowCollision(Collision collision)
    {
    }
    /// <summary>
    /// Hover info is not sent while attached to something in hand.
    /// </summary>
    protected override void sendInfoToHoverWindow()
    {
        if (!IsAttachedToMovableInHand)
            base.sendInfoToHoverWindow();
    }
    /// <summary>
    /// While attached to something in hand, a hover is passed on as no hover at all.
    /// </summary>
    public override void OnHover(bool over, bool beforeClick, bool LookForRange = true)
    {
        if (!IsAttachedToMovableInHand)
            base.OnHover(over, beforeClick, LookForRange);
        else
            base.OnHover(false, false, false);
    }

    public MovableSave SaveYourself()
    {
        return new ProductSave().Set(this);
    }
}
