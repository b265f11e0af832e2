/*
 * A movable, clickable product part whose stats soak up heat and whose textures are re-blended as
 * they change. Awake clones product stats for statsID and builds thermal areas from them: one per
 * ThermalAreaChecker, or a single whole-mesh area when there are none. On each simulation tick,
 * Update asks the MovablePhysics controller how much heat was taken and feeds it into those stats.
 * Picking, placing and saving go through the IMovable members, and OnMoveEnd reparents the part
 * under its destination spawn point. CreateFractured releases the part from the player's hand if
 * it is held, hides it, breaks its physics and destroys it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using LanleTix;

public class BurnPart : BlendablePart, IMovable, IOwnerable, IClickable
{
	/// <summary>
	/// Per-instance clone of the product template for statsID, created in Awake; Quantity reports 0
	/// while this is null.
	/// </summary>
	[NonSerialized]
	[HideInInspector]
	public ProductPartStats stats;

	private Vector3 startScale;

	[SerializeField]
	private Vector3 pivotOffset;

	[SerializeField]
	private Vector3 pivotInHand;

	[SerializeField]
	private Vector3 rotateOffset;

	protected MovablePhysics physicsController;

	/// <summary>
	/// Set in OnDestroy so that PhysicsController stops adding a fresh MovablePhysics to an object
	/// that is being torn down.
	/// </summary>
	private bool isDestroyed;

	public bool canDump;

	public int dummyId;

	public int statsID;

	public List<HeatTrigger> localHeatTriggers;

	/// <summary>
	/// When this is zero or greater, every checker area created in Awake gets removeWhen200 set.
	/// </summary>
	public int fracturedID;

	protected List<Rigidbody> rigidbodies = new List<Rigidbody>();

	[SerializeField]
	private List<MovableDestination> possibleDestinations = new List<MovableDestination>();

	[SerializeField]
	private List<Transform> nullParentWhenInHand = new List<Transform>();

	[SerializeField]
	private int uniqueID = -1;

	/// <summary>
	/// int.MinValue means no id has been assigned yet; GlobalId requests one lazily on first read.
	/// </summary>
	private int globalId = int.MinValue;

	private List<SphereCollider> localHeatColliders = new List<SphereCollider>();

	public bool ShouldBlendTextures = true;

	/// <summary>
	/// Filled from child Fire components in Start, so IsBurning reads false before Start runs.
	/// </summary>
	private List<Fire> _fires = new List<Fire>();

	public bool BlockHandRotation { get; set; }

	public List<Rigidbody> Rigidbodies => rigidbodies;

	public SpawnPoint OwnerSpawnPoint { get; set; }

	public SpawnPoint PreviousSpawnPoint { get; set; }

	public bool BlockPuttingDown { get; set; }

	/// <summary>
	/// Rounds the float quantity to the nearest int, e.g. 2.6 gives 3, and 2.5 gives 2 because
	/// Mathf.RoundToInt rounds halves to even; the setter writes straight into stats.
	/// </summary>
	public int Quantity
	{
		get
		{
			if (stats != null)
			{
				return Mathf.RoundToInt(stats.quantity);
			}
			return 0;
		}
		set
		{
			stats.quantity = value;
		}
	}

	public virtual Vector3 PivotOffset => pivotOffset;

	public virtual Vector3 PivotInHand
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

	public Vector3 RotateOffset => rotateOffset;

	public MovableSave SaveYourself()
	{
		return new BurnPartSave().Set(this);
	}

	public bool IsMoving { get; set; }

	public bool LockedByWorker => false;

	public List<MovableDestination> PossibleDestinations => possibleDestinations;

	/// <summary>
	/// The first configured destination, or MovableDestination.Any when the list is empty.
	/// </summary>
	public MovableDestination MainDestination
	{
		get
		{
			if (possibleDestinations.Count > 0)
			{
				return possibleDestinations[0];
			}
			return MovableDestination.Any;
		}
	}

	public MovableAnimationController AnimationController => null;

	/// <summary>
	/// Caches the controller on first use and adds one if it is missing, unless the part is already
	/// destroyed, in which case this can return null.
	/// </summary>
	public virtual MovablePhysics PhysicsController
	{
		get
		{
			if (physicsController == null)
			{
				physicsController = GetComponent<MovablePhysics>();
				if (physicsController == null && !isDestroyed)
				{
					physicsController = gameObject.AddComponent<MovablePhysics>();
				}
			}
			return physicsController;
		}
	}

	public bool PhysicsEnabled => true;

	/// <summary>
	/// Makes sure the moving rigidbody's transform is in the list (the Contains check adds it only
	/// once) and drops entries whose objects were destroyed before returning the list.
	/// </summary>
	public List<Transform> NullParentWhenInHand
	{
		get
		{
			if (nullParentWhenInHand != null && PhysicsEnabled && !nullParentWhenInHand.Contains(PhysicsController.MoveRigidbody.transform))
			{
				nullParentWhenInHand.Add(PhysicsController.MoveRigidbody.transform);
			}
			nullParentWhenInHand.RemoveAll((Transform p) => p == null);
			return nullParentWhenInHand;
		}
	}

	public Bounds Bounds { get; set; }

	public int UniqueId => uniqueID;

	public Stand Owner { get; set; }

	public HeatTrigger CurrentHeatTrigger => PhysicsController.CurrentHeatTrigger;

	public int ID => stats.productID;

	public bool IsThrow { get; set; }

	public virtual bool CanThrow => true;

	public virtual bool CanDump => canDump;

	/// <summary>
	/// The first read fetches an id from SaveLoadManager and caches it; the setter overrides the
	/// cached value.
	/// </summary>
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

	public int AssetId => dummyId;

	public IMovable AttachedMovable { get; set; }

	GameObject IMovable.gameObject => gameObject;

	/// <summary>
	/// If the template lookup or clone throws, the error is logged and Awake returns early, leaving
	/// stats null and no heat colliders collected. With checkers, each one gets its own
	/// inactive-by-default area; without them, one area is activated and the whole mesh blends.
	/// </summary>
	public override void Awake()
	{
		base.Awake();
		try
		{
			stats = Singleton<ProductsManager>.Me.GetProductStatsTemplate(statsID).CloneToPartStats(statsID);
		}
		catch
		{
			Debug.LogError("Missing stats " + statsID);
			return;
		}
		if (stats != null)
		{
			if (thermalAreaCheckers != null && thermalAreaCheckers.Count > 0)
			{
				foreach (ThermalAreaChecker thermalAreaChecker in thermalAreaCheckers)
				{
					thermalAreaChecker.Init(stats.thermalGoodness.CreateArea(defaultArea: false), this);
					if (fracturedID >= 0)
					{
						thermalAreaChecker.thermalArea.removeWhen200 = true;
					}
				}
			}
			else
			{
				singleThermalArea = stats.thermalGoodness.CreateArea(defaultArea: false);
				singleThermalArea.active = true;
				blendAllMesh = true;
			}
		}
		// The sphere colliders gathered here are the ones OnDestroy in other parts switches off
		// and on.
		foreach (HeatTrigger localHeatTrigger in localHeatTriggers)
		{
			if (localHeatTrigger != null)
			{
				localHeatColliders.Add(localHeatTrigger.GetComponent<SphereCollider>());
			}
		}
	}

	/// <summary>
	/// Runs only on simulation ticks, and heat is scaled by the tick time: heat 4 with a tick time
	/// of 0.5 adds 2 of that goodness type before the textures are re-blended.
	/// </summary>
	public virtual void Update()
	{
		if (Singleton<StandsManager>.Me.SimTick && PhysicsController.HeatTaken(out float heat, out GoodnesType goodnesType))
		{
			stats.thermalGoodness.ChangeValues(heat * Singleton<StandsManager>.Me.SimTickTime, goodnesType);
			BlendTextures();
		}
	}

	/// <summary>
	/// Hover feedback is forwarded only while the player's hand is empty.
	/// </summary>
	public override void OnHover(bool over, bool beforeClick, bool LookForRange = true)
	{
		if (Player.Me.ActiveMovable == null)
		{
			base.OnHover(over, beforeClick, LookForRange);
		}
	}

	/// <summary>
	/// True when any child Fire reports that it is burning.
	/// </summary>
	public bool IsBurning
	{
		get
		{
			if (_fires.Count > 0)
			{
				return _fires.Any((Fire d) => d.IsBurning);
			}
			return false;
		}
	}

	protected override void Start()
	{
		base.Start();
		_fires = GetComponentsInChildren<Fire>().ToList();
	}

	/// <summary>
	/// Checks whether the held movable is this part, either directly through its own BurnPart or,
	/// when its root has none, through a child BurnPart with the same instance id. If so, it is
	/// thrown without force to free the hand before the part is destroyed.
	/// </summary>
	public void CreateFractured()
	{
		IMovable activeMovable = Player.Me.ActiveMovable;
		if (activeMovable != null)
		{
			bool flag = false;
			BurnPart component = activeMovable.gameObject.GetComponent<BurnPart>();
			if (component == null)
			{
				BurnPart[] array = activeMovable.gameObject.GetComponentsInChildren<BurnPart>();
				if (array == null)
				{
					array = activeMovable.gameObject.GetComponentsInParent<BurnPart>();
				}
				if (array != null)
				{
					flag = array.ToList().Any((BurnPart b) => b.GetInstanceID() == GetInstanceID());
				}
			}
			else if (component.GetInstanceID() == GetInstanceID())
			{
				flag = true;
			}
			if (flag)
			{
				Singleton<ActionsManager>.Me.Throw(activeMovable, addForce: false);
			}
		}
		// Colliders and renderers are turned off first, so the part neither collides nor shows
		// while Break runs and until Destroy takes effect at the end of the frame.
		GetComponentsInChildren<Collider>().ToList().ForEach(delegate(Collider col)
		{
			col.enabled = false;
		});
		GetComponentsInChildren<MeshRenderer>().ToList().ForEach(delegate(MeshRenderer col)
		{
			col.enabled = false;
		});
		PhysicsController.Break(null, 3f);
		Destroy(gameObject);
	}

	/// <summary>
	/// For every other BurnPart, each enabled local heat collider is disabled and re-enabled at
	/// once; colliders that are already disabled are left alone. If the player still holds this
	/// part, the hand spawn point unregisters it.
	/// </summary>
	protected override void OnDestroy()
	{
		base.OnDestroy();
		isDestroyed = true;
		BurnPart[] array = FindObjectsOfType<BurnPart>();
		for (int i = 0; i < array.Length; i++)
		{
			if (array[i] != this)
			{
				array[i].localHeatColliders.ForEach(delegate(SphereCollider c)
				{
					if (c.enabled)
					{
						c.enabled = false;
						c.enabled = true;
					}
				});
			}
		}
		if (Player.Me.ActiveMovable == this)
		{
			Player.Me.MainSpawnPoint.UnregisterMovable();
		}
	}

	/// <summary>
	/// With an empty hand, Pick is called with the last flag true. If something is held and a
	/// container is active, it is called with false; otherwise nothing happens.
	/// </summary>
	public override void OnLeftClick()
	{
		base.OnLeftClick();
		if (Player.Me.ActiveMovable == null)
		{
			Singleton<ActionsManager>.Me.Pick(this, null, null, true, true);
		}
		else if (Player.Me.ActiveContainer != null)
		{
			Singleton<ActionsManager>.Me.Pick(this, null, null, true, false);
		}
	}

	[ContextMenu("Find all thermal area checkers")]
	public void FindAllThermalAreaCheckers()
	{
		thermalAreaCheckers = GetComponentsInChildren<ThermalAreaChecker>().ToList();
	}

	[ContextMenu("Find all heat triggers")]
	public void FindAllHeatTriggers()
	{
		localHeatTriggers = GetComponentsInChildren<HeatTrigger>().ToList();
	}

	public void RegisterToSpawnPoint(SpawnPoint spawnPoint)
	{
	}

	public void UnRegisterFromSpawnPoint()
	{
	}

	/// <summary>
	/// On a hook, the spawn rotation is combined with the rotation that turns the hookPoint's local
	/// direction to Vector3.back. On a table the player's look rotation is used, and anywhere else
	/// the spawn point's own rotation.
	/// </summary>
	public Quaternion GetMoveEndRotation(SpawnPoint spawnPoint)
	{
		if (spawnPoint is HookSpawnPoint)
		{
			return spawnPoint.transform.rotation * Quaternion.FromToRotation(PhysicsController.hookPoint.localPosition, Vector3.back);
		}
		if (spawnPoint is TableSpawnPoint)
		{
			return Player.Me.LookRotation;
		}
		return spawnPoint.transform.rotation;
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
	/// Sets kinematic mode for hand or table. When the moving rigidbody sits on another object, the
	/// parents are nulled, the part is placed at offset under the destination with identity
	/// rotation, and then collapsed; otherwise it is only reparented. NullMovableParents runs again
	/// after either branch.
	/// </summary>
	public virtual void OnMoveEnd(SpawnPoint to, Vector3 offset)
	{
		bool inHand = to.InHand;
		PhysicsController.MoveRigidbody.IsKinematicExtended(inHand ? PhysicsController.kinematicInHand : PhysicsController.kinematicOnTable);
		if (PhysicsController.MoveRigidbody.gameObject != gameObject)
		{
			MovableBackup.NullMovableParents(this);
			transform.parent = to.transform;
			transform.localPosition = offset;
			transform.localRotation = Quaternion.identity;
			MovableBackup.CollapseMovable(this);
		}
		else
		{
			transform.parent = to.transform;
		}
		MovableBackup.NullMovableParents(this);
	}

	public bool OnMoveToSpawnPointStart(SpawnPoint spawnPoint)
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

	public System.Collections.IEnumerator OnMoveToSpawnPointStartCoroutine(SpawnPoint where)
	{
		yield break;
	}

	public System.Collections.IEnumerator OnMoveToContainerStartCoroutine(Container container)
	{
		yield break;
	}

	public System.Collections.IEnumerator OnMoveToSpawnPointEndCoroutine(SpawnPoint end)
	{
		yield break;
	}

	public System.Collections.IEnumerator OnMoveToContainerEndCoroutine(Container container)
	{
		yield break;
	}

	public void OnThrow()
	{
	}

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

	/// <summary>
	/// Restores a part by loading the DUMMY asset named by the assetId string, instantiating it and
	/// applying the saved position, rotation and scale; returns null when the asset is missing.
	/// </summary>
	private class BurnPartSave : MovableSave
	{
		public override IMovable AfterLoadMovable()
		{
			GameObject asset = Singleton<AssetBundleManager>.Me.LoadAsset<GameObject>(AssetBundleType.DUMMY, assetId.ToString());
			if (asset != null)
			{
				BurnPart burnPart = Instantiate(asset).GetComponent<BurnPart>();
				burnPart.transform.position = position;
				burnPart.transform.rotation = rotation;
				burnPart.transform.localScale = scale;
				return burnPart;
			}
			return null;
		}
	}
}
