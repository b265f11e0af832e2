using System;
using System.Collections.Generic;
using System.Linq;
using DarkTonic.MasterAudio;
using LanleTix;
using UnityEngine;

/// <summary>
/// Physics side of a movable: the rigidbodies that move and fly, the values of the joint that
/// holds it in the hand, the heat triggers it stands in and its temperature, the containers'
/// contains triggers it lies in, its volume, and breaking into pieces.
/// </summary>
public class MovablePhysics : MonoBehaviour
{
    [Header("Rigidbodies")]
    [SerializeField]
    private Rigidbody moveRigidbody;

    /// <summary>
    /// Body that gets the throw impulse; the move rigidbody when not set.
    /// </summary>
    [SerializeField]
    private Rigidbody throwRigidbody;

    public bool kinematicInHand;
    public bool kinematicOnTable;
    public bool kinematicPartsInHand;
    public bool kinematicPartsOnTable;

    /// <summary>
    /// Contents are held still while their container moves.
    /// </summary>
    public bool kinematicPartsWhenMove = true;

    public float throwForceMod = 1f;

    /// <summary>
    /// In the hand the item turns with the player (true) or with the camera.
    /// </summary>
    public bool usePlayerRotation = true;

    /// <summary>
    /// Point the item hangs by on hooks.
    /// </summary>
    public Transform hookPoint;

    [Header("Hand joint")]
    public float linearLimit = 0.05f;
    public float linearSpring;
    public float linearDamper;
    public float angularLimit = 5f;
    public float angularSpring;
    public float angularDamper;
    public float linearDriveSpring = 5000f;
    public float linearDriveDamper = 100f;
    public float angularDriveSpring = 5000f;
    public float angularDriveDamper = 100f;
    public float massScale = 1f;

    /// <summary>
    /// Degrees Celsius.
    /// </summary>
    [Header("Temperature")]
    public float temperature = 20f;

    /// <summary>
    /// Cooling on; off keeps the temperature (dishes waiting at the checkout).
    /// </summary>
    public bool temperatureReduction = true;

    /// <summary>
    /// Room temperature, where cooling stops.
    /// </summary>
    public float ambientTemperature = 20f;

    public float maxTemperature = 250f;

    // Degrees lost per second of simulation in each temperature band.
    public float temperatureCoolSpeed0_20 = 0.05f;
    public float temperatureCoolSpeed20_75 = 0.2f;
    public float temperatureCoolSpeed75_100 = 0.5f;

    /// <summary>
    /// Extra cooling, 0.5 cools 50% faster.
    /// </summary>
    public float temperatureCoolMod;

    [Header("Breaking")]
    [SerializeField]
    private bool canBreak;

    /// <summary>
    /// Volume in litres set by hand; 0 measures the mesh.
    /// </summary>
    [Header("Volume")]
    public float customVolume;

    /// <summary>
    /// Last measured volume in litres; 0 measures again.
    /// </summary>
    public float cachedVolume;

    [Header("Parts")]
    public List<Collider> colliders = new List<Collider>();

    [SerializeField]
    private List<Renderer> renderers = new List<Renderer>();

    /// <summary>
    /// The trigger collider containers' contains triggers detect.
    /// </summary>
    public Collider myContainsTrigger;

    /// <summary>
    /// Contains triggers of the containers this item lies in.
    /// </summary>
    [HideInInspector]
    public List<ContainsTrigger> containsTriggers = new List<ContainsTrigger>();

    private readonly List<HeatTrigger> heatTriggers = new List<HeatTrigger>();

    // Which of this item's colliders touch which trigger.
    private readonly List<KeyValuePair<Collider, HeatTrigger>> heatColliders = new List<KeyValuePair<Collider, HeatTrigger>>();
    private readonly List<KeyValuePair<Collider, ContainsTrigger>> containsColliders = new List<KeyValuePair<Collider, ContainsTrigger>>();

    private IMovable movable;
    private CollisionPredictionController cpController;
    private float emptyMass = -1f;
    private bool broken;

    #region Parts
    public IMovable Movable
    {
        get
        {
            if (movable == null)
            {
                movable = MovableBackup.TryGetComponent<IMovable>(gameObject);
            }
            return movable;
        }
    }

    public MovableBackup MovableBackup
    {
        get
        {
            MovableBackup backup = GetComponent<MovableBackup>();
            if (backup == null)
            {
                MovableBackup.AddBackup(gameObject);
                backup = GetComponent<MovableBackup>();
            }
            return backup;
        }
    }

    /// <summary>
    /// The rigidbody moved by pick, drop and the hand; one is added when the item has none.
    /// </summary>
    public Rigidbody MoveRigidbody
    {
        get
        {
            if (moveRigidbody == null)
            {
                moveRigidbody = GetComponent<Rigidbody>();
                if (moveRigidbody == null)
                {
                    moveRigidbody = GetComponentsInChildren<Rigidbody>(true).FirstOrDefault(r => !IsPrediction(r.transform));
                }
                if (moveRigidbody == null)
                {
                    moveRigidbody = gameObject.AddComponent<Rigidbody>();
                    moveRigidbody.isKinematic = kinematicOnTable;
                }
            }
            return moveRigidbody;
        }
    }

    public Rigidbody ThrowRigidbody
    {
        get { return throwRigidbody != null ? throwRigidbody : MoveRigidbody; }
    }

    public void SetMoveRigidbody(Rigidbody rigidbody)
    {
        moveRigidbody = rigidbody;
    }

    public List<Renderer> Renderers
    {
        get { return renderers; }
    }

    /// <summary>
    /// The renderer showing the item now: the first enabled one, else the first one.
    /// </summary>
    public Renderer CurrentRenderer
    {
        get
        {
            renderers.RemoveAll(r => r == null);
            Renderer shown = renderers.FirstOrDefault(r => r.enabled && r.gameObject.activeInHierarchy);
            return shown != null ? shown : renderers.FirstOrDefault();
        }
    }

    public Mesh CurrentMesh
    {
        get
        {
            Renderer current = CurrentRenderer;
            SkinnedMeshRenderer skinned = current as SkinnedMeshRenderer;
            if (skinned != null)
            {
                return skinned.sharedMesh;
            }
            MeshFilter filter = current != null ? current.GetComponent<MeshFilter>() : GetComponentInChildren<MeshFilter>();
            return filter != null ? filter.sharedMesh : null;
        }
    }

    public CollisionPredictionController CPController
    {
        get
        {
            if (cpController == null)
            {
                cpController = GetComponentInChildren<CollisionPredictionController>(true);
            }
            return cpController;
        }
    }

    /// <summary>
    /// Volume in litres: the custom one, else measured from the mesh once and kept.
    /// </summary>
    public float Volume
    {
        get
        {
            if (customVolume > 0f)
            {
                return customVolume;
            }
            if (cachedVolume <= 0f)
            {
                cachedVolume = MeasureVolume();
            }
            return cachedVolume;
        }
    }

    private float MeasureVolume()
    {
        Vector3 size;
        Mesh mesh = CurrentMesh;
        Renderer current = CurrentRenderer;
        if (mesh != null && mesh.bounds.size.sqrMagnitude > 0f)
        {
            Transform meshTransform = current != null ? current.transform : transform;
            size = Vector3.Scale(mesh.bounds.size, meshTransform.lossyScale);
        }
        else if (current != null && current.bounds.size.sqrMagnitude > 0f)
        {
            size = current.bounds.size;
        }
        else
        {
            Collider first = colliders.FirstOrDefault(c => c != null && !c.isTrigger);
            size = first != null ? first.bounds.size : Vector3.zero;
        }
        // Cubic metres to litres.
        return Mathf.Abs(size.x * size.y * size.z) * 1000f;
    }

    private bool IsPrediction(Transform t)
    {
        return t.GetComponentInParent<CollisionPredictionController>() != null;
    }
    #endregion

    protected virtual void Awake()
    {
        if (colliders.Count == 0)
        {
            colliders.AddRange(GetComponentsInChildren<Collider>(true).Where(c => !IsPrediction(c.transform)));
        }
        if (renderers.Count == 0)
        {
            renderers.AddRange(GetComponentsInChildren<Renderer>(true).Where(r => !(r is ParticleSystemRenderer) && !IsPrediction(r.transform)));
        }
        if (myContainsTrigger == null)
        {
            myContainsTrigger = GetComponents<Collider>().FirstOrDefault(c => c.isTrigger);
        }
        // Loose items need a trigger so containers and heaters notice them.
        Vector3 center;
        Vector3 size;
        if (myContainsTrigger == null && Movable != null && !(Movable is Container) && TryGetLocalBounds(this, out center, out size))
        {
            CreateContainsTrigger();
        }
        // Every movable shows where it would land before it is picked or put down.
        if (CPController == null)
        {
            SetupPredictingCollisions();
        }
    }

    /// <summary>
    /// On each simulation tick the item warms by the heat it takes, or cools down to room
    /// temperature by the speed of its temperature band.
    /// </summary>
    protected virtual void Update()
    {
        StandsManager stands = Singleton<StandsManager>.Me;
        if (stands == null || !stands.SimTick)
        {
            return;
        }

        float tickTime = stands.SimTickTime;
        float heat;
        GoodnesType type;
        if (HeatTaken(out heat, out type))
        {
            temperature = Mathf.Min(temperature + heat * tickTime, maxTemperature);
        }
        else if (temperatureReduction && temperature > ambientTemperature)
        {
            float coolSpeed = temperature >= 75f ? temperatureCoolSpeed75_100 : (temperature > 20f ? temperatureCoolSpeed20_75 : temperatureCoolSpeed0_20);
            temperature = Mathf.Max(ambientTemperature, temperature - coolSpeed * tickTime * (1f + temperatureCoolMod));
        }
    }

    #region Heat
    /// <summary>
    /// The heat trigger that heats the item: a fire first, else the hottest one.
    /// </summary>
    public HeatTrigger CurrentHeatTrigger
    {
        get
        {
            HeatTrigger current = null;
            float currentHeat = 0f;
            foreach (HeatTrigger trigger in ActiveHeatTriggers())
            {
                float heat = trigger.Heat;
                if (current == null || (trigger.fire && !current.fire) || (trigger.fire == current.fire && heat > currentHeat))
                {
                    current = trigger;
                    currentHeat = heat;
                }
            }
            return current;
        }
    }

    private List<HeatTrigger> ActiveHeatTriggers()
    {
        heatTriggers.RemoveAll(t => t == null);
        heatColliders.RemoveAll(r => r.Key == null || r.Value == null);
        // A switched off trigger (a container's own one while it holds water) sends no exit.
        return heatTriggers.Where(t => t.isActiveAndEnabled).ToList();
    }

    /// <summary>
    /// Sums the heat of every heat trigger the item stands in; the type of heating comes from the
    /// current one. False when nothing heats it.
    /// </summary>
    public bool HeatTaken(out float heat, out GoodnesType type)
    {
        heat = 0f;
        type = default(GoodnesType);

        HeatTrigger current = CurrentHeatTrigger;
        if (current == null)
        {
            return false;
        }

        foreach (HeatTrigger trigger in ActiveHeatTriggers())
        {
            heat += trigger.Heat;
        }
        type = current.ThermalGoodnesType;
        return heat > 0f;
    }

    /// <summary>
    /// Starts taking heat from the trigger; false for the item's own triggers, which must not heat
    /// it.
    /// </summary>
    public bool AddHeatTrigger(HeatTrigger trigger)
    {
        if (trigger == null || MovableBackup.TryGetComponent<MovablePhysics>(trigger.gameObject) == this)
        {
            return false;
        }
        if (!heatTriggers.Contains(trigger))
        {
            heatTriggers.Add(trigger);
        }
        return true;
    }

    public void RemoveHeatTrigger(HeatTrigger trigger)
    {
        heatTriggers.Remove(trigger);
        heatColliders.RemoveAll(r => r.Value == trigger);
    }

    /// <summary>
    /// Notes that one of the item's colliders is inside the heat trigger.
    /// </summary>
    public void ColliderHeatAttached(Collider collider, HeatTrigger trigger)
    {
        if (collider == null || trigger == null)
        {
            return;
        }
        if (!heatColliders.Any(r => r.Key == collider && r.Value == trigger))
        {
            heatColliders.Add(new KeyValuePair<Collider, HeatTrigger>(collider, trigger));
        }
    }

    /// <summary>
    /// Forgets the collider (switched off); the triggers stay until their exits.
    /// </summary>
    public void ColliderHeatDetached(Collider collider)
    {
        heatColliders.RemoveAll(r => r.Key == collider);
    }

    /// <summary>
    /// The collider left the heat trigger; true while another collider of the item is still in
    /// it.
    /// </summary>
    public bool ColliderContainsDetached(Collider collider, HeatTrigger trigger)
    {
        heatColliders.RemoveAll(r => r.Key == collider && r.Value == trigger);
        return heatColliders.Any(r => r.Value == trigger && r.Key != null);
    }
    #endregion

    #region Contains triggers
    public ContainsTrigger FirstContainsTrigger
    {
        get
        {
            containsTriggers.RemoveAll(t => t == null);
            return containsTriggers.FirstOrDefault();
        }
    }

    /// <summary>
    /// The container the item lies in, if any.
    /// </summary>
    public Container ContainsTriggerContainer
    {
        get
        {
            ContainsTrigger first = FirstContainsTrigger;
            return first != null ? first.Container : null;
        }
    }

    public List<Container> ContainsTriggerContainers
    {
        get
        {
            containsTriggers.RemoveAll(t => t == null);
            return containsTriggers.Where(t => t.Container != null).Select(t => t.Container).ToList();
        }
    }

    /// <summary>
    /// Notes that one of the item's colliders is inside the contains trigger.
    /// </summary>
    public void ColliderContainsAttached(Collider collider, ContainsTrigger trigger)
    {
        if (collider == null || trigger == null)
        {
            return;
        }
        if (!containsColliders.Any(r => r.Key == collider && r.Value == trigger))
        {
            containsColliders.Add(new KeyValuePair<Collider, ContainsTrigger>(collider, trigger));
        }
    }

    /// <summary>
    /// The collider (all of them when null) left the contains trigger; true when no collider of
    /// the item is in it any more.
    /// </summary>
    public bool ColliderContainsDetached(Collider collider, ContainsTrigger trigger)
    {
        containsColliders.RemoveAll(r => r.Value == trigger && (collider == null || r.Key == collider));
        return !containsColliders.Any(r => r.Value == trigger && r.Key != null);
    }

    /// <summary>
    /// Leaves every container the item lies in.
    /// </summary>
    public void Detach()
    {
        MovableBackup backup = MovableBackup;
        foreach (ContainsTrigger trigger in containsTriggers.ToList())
        {
            if (trigger != null)
            {
                trigger.Detach(this, backup);
            }
        }
        containsTriggers.RemoveAll(t => t == null);
    }

    /// <summary>
    /// Leaves the containers whose contains triggers none of the item's trigger colliders touch
    /// any more.
    /// </summary>
    public void CheckDetach()
    {
        if (this == null)
        {
            return;
        }
        foreach (ContainsTrigger trigger in containsTriggers.ToList())
        {
            if (trigger == null)
            {
                containsTriggers.Remove(trigger);
            }
            else if (!Touches(trigger))
            {
                trigger.Detach(this, MovableBackup);
            }
        }
    }

    private bool Touches(ContainsTrigger trigger)
    {
        if (trigger.Triggers == null)
        {
            return false;
        }
        foreach (Collider own in colliders)
        {
            if (own == null || !own.enabled || !own.isTrigger || !own.gameObject.activeInHierarchy)
            {
                continue;
            }
            foreach (Collider other in trigger.Triggers)
            {
                if (other != null && other.enabled && own.bounds.Intersects(other.bounds))
                {
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Gives the item a fresh contains trigger fitted to its mesh.
    /// </summary>
    public void CreateContainsTrigger()
    {
        AddTrigger(this);
    }

    /// <summary>
    /// Puts a box trigger fitted to the mesh of source on this item (a new slice gets one the size
    /// of the slice) and makes it the item's contains trigger.
    /// </summary>
    public void AddTrigger(MovablePhysics source)
    {
        BoxCollider box = myContainsTrigger as BoxCollider;
        if (box == null || box.gameObject != gameObject)
        {
            if (myContainsTrigger != null && myContainsTrigger.gameObject == gameObject)
            {
                colliders.Remove(myContainsTrigger);
                Destroy(myContainsTrigger);
            }
            box = gameObject.AddComponent<BoxCollider>();
        }
        box.isTrigger = true;

        Vector3 center;
        Vector3 size;
        if (TryGetLocalBounds(source, out center, out size))
        {
            box.center = center;
            box.size = size;
        }

        myContainsTrigger = box;
        if (!colliders.Contains(box))
        {
            colliders.Add(box);
        }
    }

    // The size of source's mesh (or renderer) in this object's local space.
    private bool TryGetLocalBounds(MovablePhysics source, out Vector3 center, out Vector3 size)
    {
        center = Vector3.zero;
        size = Vector3.zero;
        if (source == null)
        {
            return false;
        }

        Mesh mesh = source.CurrentMesh;
        if (mesh != null && mesh.bounds.size.sqrMagnitude > 0f)
        {
            center = mesh.bounds.center;
            size = mesh.bounds.size;
            return true;
        }

        Renderer current = source.CurrentRenderer;
        if (current != null)
        {
            Vector3 scale = transform.lossyScale;
            Bounds world = current.bounds;
            center = transform.InverseTransformPoint(world.center);
            size = new Vector3(world.size.x / Mathf.Max(Mathf.Abs(scale.x), 0.0001f), world.size.y / Mathf.Max(Mathf.Abs(scale.y), 0.0001f), world.size.z / Mathf.Max(Mathf.Abs(scale.z), 0.0001f));
            return size.sqrMagnitude > 0f;
        }
        return false;
    }
    #endregion

    #region Moving
    public void OnMoveStart()
    {
        // The move tween drives the body; a throw in flight ends here.
        MoveRigidbody.isKinematic = true;
        if (Movable != null)
        {
            Movable.IsThrow = false;
        }
    }

    public void OnMoveEnd()
    {
        MoveRigidbody.WakeUp();
    }

    /// <summary>
    /// The spawn point the item was last registered on, null after it left.
    /// </summary>
    public SpawnPoint RegisteredSpawnPoint { get; private set; }

    public void OnRegisterToSpawnPoint(SpawnPoint spawnPoint)
    {
        RegisteredSpawnPoint = spawnPoint;
    }

    public void OnUnregisterFromSpawnPoint(SpawnPoint spawnPoint)
    {
        if (RegisteredSpawnPoint == spawnPoint)
        {
            RegisteredSpawnPoint = null;
        }
    }

    /// <summary>
    /// The first hit after a throw goes to the movable (plates break, eggs crack).
    /// </summary>
    private void OnCollisionEnter(Collision collision)
    {
        IMovable thrown = Movable;
        if (thrown == null || !thrown.IsThrow || thrown.IsMoving)
        {
            return;
        }
        thrown.IsThrow = false;
        thrown.OnThrowCollision(collision);
    }

    /// <summary>
    /// A container's mass: its empty mass plus the mass of its fluids.
    /// </summary>
    public void UpdateMass()
    {
        if (emptyMass < 0f)
        {
            emptyMass = MoveRigidbody.mass;
        }

        float mass = emptyMass;
        Container container = Movable as Container;
        if (container != null)
        {
            container.CalculateFluidMass();
            mass += container.FluidsMass;
        }
        MoveRigidbody.mass = mass;
    }

    /// <summary>
    /// Makes the hidden copy of the item that shows where it would land and tells whether that
    /// spot is blocked.
    /// </summary>
    public void SetupPredictingCollisions()
    {
        CollisionPredictionController prediction = CPController;
        if (prediction == null)
        {
            // Under the renderer, so the copy has the size and place of what is drawn.
            GameObject holder = new GameObject("CollisionPrediction");
            holder.transform.SetParent(CurrentRenderer != null ? CurrentRenderer.transform : transform, false);
            int layer = LayerMask.NameToLayer("PredictCollision");
            if (layer >= 0)
            {
                holder.layer = layer;
            }
            holder.AddComponent<MeshCollider>();
            holder.AddComponent<Rigidbody>().isKinematic = true;
            prediction = holder.AddComponent<CollisionPredictionController>();
            cpController = prediction;
        }

        Mesh mesh = CurrentMesh;
        foreach (MeshCollider meshCollider in prediction.GetComponents<MeshCollider>())
        {
            meshCollider.sharedMesh = mesh;
            meshCollider.convex = true;
            meshCollider.isTrigger = true;
        }
    }
    #endregion

    #region Breaking
    /// <summary>
    /// Whether a hard throw breaks the item; plates never break with the UnbreakablePlates perk.
    /// </summary>
    public bool CanBreak
    {
        get
        {
            if (!canBreak)
            {
                return false;
            }
            if (Movable is Container && SkillSystem.Me != null)
            {
                UnbreakablePlates perk = SkillSystem.GetPerk<UnbreakablePlates>();
                if (perk != null && perk.IsUnlock)
                {
                    return false;
                }
            }
            return true;
        }
        set
        {
            canBreak = value;
        }
    }

    /// <summary>
    /// Breaks the item: plays the sound, leaves the hand or spawn point, is replaced by its
    /// fractured pieces (pushed apart by force) and destroyed. Broken plates and bottles count
    /// for the day.
    /// </summary>
    public void Break(string sound, float force)
    {
        if (broken)
        {
            return;
        }
        broken = true;

        if (!string.IsNullOrEmpty(sound))
        {
            MasterAudio.PlaySound3DAtTransformAndForget(sound, transform);
        }

        IMovable item = Movable;
        if (item == null)
        {
            Destroy(gameObject);
            return;
        }

        Player player = Player.Me;
        if (player != null && player.MainSpawnPoint != null && player.MainSpawnPoint.spawn == item)
        {
            player.MainSpawnPoint.UnregisterMovable();
        }
        if (item.OwnerSpawnPoint != null)
        {
            item.OwnerSpawnPoint.UnregisterMovable(item);
        }
        Detach();

        Container container = item as Container;
        if (container != null)
        {
            PlayerStats.Me.dailyBrokenPlates++;
            if (canBreak && Singleton<PlateCounter>.Me != null)
            {
                Singleton<PlateCounter>.Me.ReportDestroy(container);
            }
        }
        else if (item is InfiniteProduct)
        {
            PlayerStats.Me.dailyBrokenBottles++;
        }

        SpawnFractured(item.AssetId, force);

        MovableBackup.CollapseMovable(item);
        Destroy(item.gameObject);
    }

    /// <summary>
    /// Puts the fractured version of the asset (from the fractured bundle) where the item is and
    /// hands its pieces to StandsManager; nothing when the bundle has no such asset.
    /// </summary>
    private void SpawnFractured(int assetId, float force)
    {
        GameObject template = null;
        try
        {
            AssetBundleManager bundles = Singleton<AssetBundleManager>.Me;
            if (bundles != null)
            {
                template = bundles.LoadAsset<GameObject>(AssetBundleType.FRACTURED, assetId.ToString());
            }
        }
        catch (Exception e)
        {
            Debug.LogWarning("No fractured asset " + assetId + ": " + e.Message);
        }
        if (template == null)
        {
            return;
        }

        Vector3 center = MoveRigidbody.position;
        GameObject fractured = Instantiate(template, transform.position, transform.rotation);
        StandsManager stands = Singleton<StandsManager>.Me;

        FracturedDummyMovable[] pieces = fractured.GetComponentsInChildren<FracturedDummyMovable>(true);
        if (pieces.Length == 0)
        {
            if (stands != null)
            {
                stands.FracturedObjects.Add(fractured);
            }
            return;
        }

        for (int i = 0; i < pieces.Length; i++)
        {
            FracturedDummyMovable piece = pieces[i];
            piece.childId = i;

            Rigidbody body = piece.PhysicsController.MoveRigidbody;
            body.isKinematic = false;
            Vector3 away = piece.transform.position - center;
            if (away.sqrMagnitude > 0f)
            {
                body.AddForce(away.normalized * force, ForceMode.Impulse);
            }

            if (stands != null)
            {
                stands.FracturedObjects.Add(piece.gameObject);
            }
        }
    }
    #endregion
}
