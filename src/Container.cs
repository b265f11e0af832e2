/*
 * Models a kitchen container that holds solid product parts, other movables and a pooled virtual
 * fluid, and moves, heats and seasons them as one unit. Pouring spheres and direct calls go
 * through AddVirtualProductToContainer, which folds every fluid into a single mixture entry keyed
 * by the mixture ID; its takenFlavours record what the fluid has absorbed. Leaks, tasting and
 * clearing all take from that same entry. On simulation ticks Update drives Heating, which warms
 * or cools the fluid and passes flavour between parts and the mixture through the shared
 * dictionaries flavoursMax, flavoursDeltaTick and fluidsTastes. While the container is held, its
 * real colliders are swapped for a cloned set that follows it, and dropping or throwing restores
 * them; a static Primary marks the container in use until Unprimary releases it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DarkTonic.MasterAudio;
using UnityEngine;
using LanleTix;

[RequireComponent(typeof(ContainsTrigger))]
public class Container : WorkStand, IInstantiable<Container>, IDishOwner, IHandable, IMovable, IOwnerable, IClickable
{
	/// <summary>
	/// Start subscribes CalculateFluidMass here, so every raise recomputes fluidMass before other
	/// listeners read it.
	/// </summary>
	public Action OnFluidQuantityChange;

	[SerializeField]
	private bool drawDebugGizmos;

	[Header("Container")]
	public List<ProductPart> parts = new List<ProductPart>();

	/// <summary>
	/// Directly attached movables, parts and nested containers alike; MovablesRecursive walks down
	/// from this list.
	/// </summary>
	public List<IMovable> movables = new List<IMovable>();

	public bool CanContainMovables = true;

	/// <summary>
	/// Virtual contents with no GameObject. Fluids are merged into one mixture entry; non-fluid
	/// entries are kept separately only while no mixture exists, because creating the mixture
	/// absorbs them into its taken flavours.
	/// </summary>
	public List<ProductPartStats> virtualProductPartStats = new List<ProductPartStats>();

	public bool IsCheckoutPlate;

	public bool containerInCheckout;

	/// <summary>
	/// Cost returns costCheckout for checkout plates and costNormal otherwise.
	/// </summary>
	public float costNormal = 10f;

	public float costCheckout = 40f;

	/// <summary>
	/// Summed part quantity per product ID, rebuilt by CalculatePartsMassRatios on every attach and
	/// detach; Heating hands it to TakeFlavours.
	/// </summary>
	private Dictionary<int, float> partsTypeMass = new Dictionary<int, float>();

	/// <summary>
	/// Running flavour pool per product ID: it grows as parts and virtual entries release flavour
	/// in Heating and as flavoured products are poured in, and is emptied when no fluid remains.
	/// </summary>
	public Dictionary<int, float> flavoursMax = new Dictionary<int, float>();

	/// <summary>
	/// Flavour freed from the mixture during one Heating tick; cleared at the start of each tick.
	/// </summary>
	private Dictionary<int, float> fluidsTastes = new Dictionary<int, float>();

	/// <summary>
	/// Taste increments per product ID for one Heating tick; cleared and rebuilt each tick.
	/// </summary>
	private Dictionary<int, float> flavoursDeltaTick = new Dictionary<int, float>();

	private bool duringShiftMovement;

	public WaterSurface water;

	public Collider BottomCollider;

	public GameObject normalBody;

	public Sprite icon;

	public Sprite bigPicture;

	public string collisionSound;

	public UtensilCategory category;

	public HeatTrigger OwnHeatTrigger;

	[SerializeField]
	private ParticleSystem _steamParticles;

	/// <summary>
	/// Density times quantity summed over fluid entries, written only by CalculateFluidMass.
	/// </summary>
	private float fluidMass;

	/// <summary>
	/// Summed quantity of all parts, refreshed on every attach and detach.
	/// </summary>
	private float partsTotalMass;

	[SerializeField]
	private List<MovableDestination> movableDestinations;

	[SerializeField]
	private int uniqueId;

	public bool canDump;

	public bool assignDishToPartsDisabled;

	private GUIStyle gizmosGuiStyle;

	/// <summary>
	/// Emission rate of the steam effect as authored; SetDinnerSteam scales it rather than
	/// overwriting the reference.
	/// </summary>
	private float _steamRateOverTimeRef;

	/// <summary>
	/// Collider set duplicated while the container is held; Awake falls back to normalBody when it
	/// is unset.
	/// </summary>
	[SerializeField]
	private GameObject _collidersToClone;

	private MovableBackup _mbClonedColliders;

	private GameObject _clonedColliders;

	private MovableBackup _mbCollidersToClone;

	/// <summary>
	/// int.MinValue marks an ID not yet assigned; GlobalId fetches a real one from SaveLoadManager
	/// on first read.
	/// </summary>
	private int globalId = int.MinValue;

	/// <summary>
	/// Uprightness (1 upright, 0 at a quarter turn) at or below which FixedUpdate collapses the
	/// triggers; 0.35 corresponds to about 58.5° of tilt, since uprightness is (90 − angle) / 90.
	/// </summary>
	[SerializeField]
	private float _scaleTresholdFluids = 0.35f;

	/// <summary>
	/// Copied from the contains trigger's bounds in Start.
	/// </summary>
	public Bounds Bounds { get; set; }

	public bool BlockHandRotation { get; set; }

	public bool BlockPuttingDown { get; set; }

	public IMovable AttachedMovable { get; set; }

	/// <summary>
	/// Builds a fresh list on each read, so callers may change it freely: direct movables first,
	/// then the contents of each nested container. Null entries and destroyed Unity objects, which
	/// compare equal to null, are removed after the walk.
	/// </summary>
	public List<IMovable> MovablesRecursive
	{
		get
		{
			List<IMovable> list = new List<IMovable>();
			_MovablesRecursive(list);
			list.RemoveAll((IMovable i) => i == null || i.Equals(null));
			return list;
		}
	}

	public float Cost
	{
		get
		{
			if (IsCheckoutPlate)
			{
				return costCheckout;
			}
			return costNormal;
		}
	}

	public HeatTrigger CurrentHeatTrigger => PhysicsController.CurrentHeatTrigger;

	/// <summary>
	/// Heat of the trigger the physics controller currently reports, or 0 when there is none;
	/// Heating treats any positive value as active heating.
	/// </summary>
	public virtual float Heat
	{
		get
		{
			if (CurrentHeatTrigger != null)
			{
				return CurrentHeatTrigger.Heat;
			}
			return 0f;
		}
	}

	public bool IsAnyFluid
	{
		get
		{
			for (int i = 0; i < virtualProductPartStats.Count; i++)
			{
				if (virtualProductPartStats[i].fluid)
				{
					return true;
				}
			}
			return false;
		}
	}

	/// <summary>
	/// With a mixture present the answer depends only on the fluid products among its taken
	/// flavours. Without a mixture it falls back to the current heat trigger's type, and to frying
	/// when there is no trigger.
	/// </summary>
	public GoodnesType FluidsGoodnesType
	{
		get
		{
			float otherFluidFlavour = 0f;
			float fryingFlavour = 0f;
			ProductPartStats productPartStats = virtualProductPartStats.Find((ProductPartStats item) => item.productID == Constants.Me.fluidInfos.MixtureID);
			if (productPartStats != null)
			{
				foreach (KeyValuePair<int, float> takenFlavour in productPartStats.takenFlavours)
				{
					ProductGroup productGroup = ProductsManager.Me.GetProductGroup(takenFlavour.Key);
					if (productGroup.fluid)
					{
						if (productGroup.stats.fluidGoodnesType == GoodnesType.ThermalFrying)
						{
							fryingFlavour += takenFlavour.Value;
						}
						else
						{
							otherFluidFlavour += takenFlavour.Value;
						}
					}
				}
				// Compares frying-type fluid flavour against all other fluid flavour. If there is
				// no other fluid (otherFluidFlavour is 0) the ratio is infinite or NaN; NaN fails "< 4", so
				// frying is returned. Example: 30 frying vs 10 other gives 3, which is boiling.
				if (fryingFlavour / otherFluidFlavour < 4f)
				{
					return GoodnesType.ThermalBoiling;
				}
				return GoodnesType.ThermalFrying;
			}
			if (CurrentHeatTrigger != null)
			{
				return CurrentHeatTrigger.ThermalGoodnesType;
			}
			return GoodnesType.ThermalFrying;
		}
	}

	/// <summary>
	/// Counts fluid entries only; non-fluid virtual entries add nothing here.
	/// </summary>
	public float FluidsQuantity
	{
		get
		{
			float totalQuantity = 0f;
			foreach (ProductPartStats virtualProductPartStat in virtualProductPartStats)
			{
				if (virtualProductPartStat.fluid)
				{
					totalQuantity += virtualProductPartStat.quantity;
				}
			}
			return totalQuantity;
		}
	}

	/// <summary>
	/// Written only through SetFluidsTemperature, so it always stays inside that method's clamp.
	/// </summary>
	public float FluidsTemperature { get; private set; }

	public float FluidsMass => fluidMass;

	/// <summary>
	/// A plain sum of the fluid entries' densities rather than a weighted average; with a single
	/// mixture entry it equals that entry's density.
	/// </summary>
	public float FluidsDensity
	{
		get
		{
			float totalDensity = 0f;
			foreach (ProductPartStats virtualProductPartStat in virtualProductPartStats)
			{
				if (virtualProductPartStat.fluid)
				{
					totalDensity += virtualProductPartStat.density;
				}
			}
			return totalDensity;
		}
	}

	public SpawnPoint OwnerSpawnPoint { get; set; }

	public new GameObject gameObject => base.gameObject;

	public SpawnPoint PreviousSpawnPoint { get; set; }

	/// <summary>
	/// A container always counts as one item; the setter ignores what it is given.
	/// </summary>
	public int Quantity
	{
		get
		{
			return 1;
		}
		set
		{
		}
	}

	public Stand Owner { get; set; }

	/// <summary>
	/// Uses the height of the first child renderer's bounds as an upward offset.
	/// </summary>
	public Vector3 GetOffset => new Vector3(0f, gameObject.GetComponentInChildren<Renderer>().bounds.size.y, 0f);

	public List<MovableDestination> PossibleDestinations => movableDestinations;

	/// <summary>
	/// First configured destination, or Containers when the list is empty.
	/// </summary>
	public MovableDestination MainDestination
	{
		get
		{
			if (movableDestinations.Count > 0)
			{
				return movableDestinations[0];
			}
			return MovableDestination.Containers;
		}
	}

	public Vector3 PivotOffset => pivotOffset;

	public Vector3 PivotInHand => pivotInHand;

	public Vector3 RotateOffset => rotateOffset;

	/// <summary>
	/// Setting the flag pushes the same value to every recursively contained movable, so contents
	/// report moving together with the container.
	/// </summary>
	public bool IsMoving
	{
		get
		{
			return isMoving;
		}
		set
		{
			isMoving = value;
			foreach (IMovable item in MovablesRecursive)
			{
				item.IsMoving = value;
			}
		}
	}

	/// <summary>
	/// Finds or adds a MovablePhysics component on first use and caches it. Any exception on the
	/// way leaves the cache null, so callers can receive null here.
	/// </summary>
	public MovablePhysics PhysicsController
	{
		get
		{
			try
			{
				if (physicsController == null)
				{
					physicsController = GetComponent<MovablePhysics>();
					if (physicsController == null)
					{
						physicsController = gameObject.AddComponent<MovablePhysics>();
					}
				}
			}
			catch (Exception)
			{
				physicsController = null;
			}
			return physicsController;
		}
	}

	[SerializeField]
	protected List<Transform> nullParentWhenInHand = new List<Transform>();

	/// <summary>
	/// Rebuilt from scratch into the serialized list on each read: the container's moving rigidbody
	/// transform, the moving rigidbody transform of each nested container, and whatever each other
	/// contained movable reports for itself.
	/// </summary>
	public virtual List<Transform> NullParentWhenInHand
	{
		get
		{
			nullParentWhenInHand.Clear();
			if (nullParentWhenInHand != null && !nullParentWhenInHand.Contains(PhysicsController.MoveRigidbody.transform))
			{
				nullParentWhenInHand.Add(PhysicsController.MoveRigidbody.transform);
			}
			foreach (IMovable item in MovablesRecursive)
			{
				if (item is Container)
				{
					nullParentWhenInHand.Add(item.PhysicsController.MoveRigidbody.transform);
				}
				else
				{
					nullParentWhenInHand.AddRange(item.NullParentWhenInHand);
				}
			}
			return nullParentWhenInHand;
		}
	}

	/// <summary>
	/// True on prefab templates; GetInstance clears it on every copy it makes.
	/// </summary>
	protected bool template = true;

	public virtual bool Template => template;

	/// <summary>
	/// Adds a MovableAnimationController on first access if none is cached.
	/// </summary>
	public MovableAnimationController AnimationController
	{
		get
		{
			if (animationController == null)
			{
				animationController = gameObject.AddComponent<MovableAnimationController>();
			}
			return animationController;
		}
	}

	public int UniqueId => uniqueId;

	public bool PhysicsEnabled => true;

	public bool IsThrow { get; set; }

	public virtual bool CanThrow => true;

	public virtual bool CanDump => canDump;

	public ContainsTrigger ContainsTrigger { get; set; }

	public DishComponent DishComponent { get; set; }

	/// <summary>
	/// Container the player is working with. OnPick sets it, Update takes it over when one of a
	/// container's movables is held, and Unprimary clears it after a delay.
	/// </summary>
	public static Container Primary { get; private set; }

	/// <summary>
	/// Strips null entries, logging each one, before returning the live list, so callers see the
	/// same list that Update and PartAttached change.
	/// </summary>
	public List<ProductPart> Parts
	{
		get
		{
			DeleteNullsFromParts();
			return parts;
		}
	}

	/// <summary>
	/// The setter can overwrite a lazily issued ID, which lets loaded saves restore their own IDs.
	/// </summary>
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

	/// <summary>
	/// Groups this container and its nested containers by depth, takes the last level added, and
	/// returns the main spawn point of a random container on it. Levels are first reached in
	/// increasing order, so the last key is the deepest; with no nested containers that is this
	/// container.
	/// </summary>
	public SpawnPoint LastMainSpawnPoint
	{
		get
		{
			Dictionary<int, List<Container>> dictionary = new Dictionary<int, List<Container>>();
			LastMainSpawnPointRecursion(this, dictionary, 0);
			Container container = dictionary.Last().Value.RandomElement();
			return container.MainSpawnPoint;
		}
	}

	public bool LoadStart { get; set; }

	public int AssetId => id;

	/// <summary>
	/// Returns whichever bounds reach higher: the container's own renderer or the part whose
	/// renderer top is highest. It reads the physicsController field directly, so PhysicsController
	/// must have been read at least once before.
	/// </summary>
	public Bounds OverallBounds
	{
		get
		{
			Vector3 zero = Vector3.zero;
			if (Parts == null || Parts.Count == 0)
			{
				return physicsController.CurrentRenderer.bounds;
			}
			ProductPart productPart = Parts.Aggregate((ProductPart current, ProductPart next) => (!(current.myRenderer.bounds.max.y > next.myRenderer.bounds.max.y)) ? next : current);
			if (productPart.PhysicsController.CurrentRenderer.bounds.max.y < physicsController.CurrentRenderer.bounds.max.y)
			{
				return physicsController.CurrentRenderer.bounds;
			}
			return productPart.PhysicsController.CurrentRenderer.bounds;
		}
	}

	/// <summary>
	/// Logs each null it removes, since null entries signal parts destroyed without being detached.
	/// </summary>
	private void DeleteNullsFromParts()
	{
		if (parts.Count == 0)
		{
			return;
		}
		// Walks backwards so RemoveAt never shifts entries that are still unvisited.
		for (int i = parts.Count - 1; i >= 0; i--)
		{
			if (parts[i] == null)
			{
				parts.RemoveAt(i);
				Debug.LogError("Null parts in container in " + gameObject.name, gameObject);
			}
		}
	}

	[SerializeField]
	private bool _scaleTriggersInContext = true;

	/// <summary>
	/// Latch for UpdateColliders so the clone is created or removed once per Shift transition
	/// rather than on every frame.
	/// </summary>
	private bool _canChangeColliders = true;

	/// <summary>
	/// Depth-first walk that appends each container to the list for its nesting level, creating the
	/// level on first visit.
	/// </summary>
	private void LastMainSpawnPointRecursion(Container c, Dictionary<int, List<Container>> dict, int level)
	{
		if (!dict.ContainsKey(level))
		{
			dict.Add(level, new List<Container>());
		}
		dict[level].Add(c);
		foreach (IMovable movable in c.movables)
		{
			if (movable is Container)
			{
				LastMainSpawnPointRecursion((Container)movable, dict, level + 1);
			}
		}
	}

	/// <summary>
	/// Caches what later code restores or scales from: the collider source and its backup, the
	/// camera point's local pose and the steam emission rate. It also hands the water surface this
	/// container.
	/// </summary>
	public override void Awake()
	{
		base.Awake();
		gizmosGuiStyle = new GUIStyle
		{
			fontSize = 24
		};
		// normalBody stands in as the collider source when none was assigned.
		if (_collidersToClone == null && normalBody != null)
		{
			_collidersToClone = normalBody;
		}
		if (_collidersToClone != null)
		{
			_mbCollidersToClone = _collidersToClone.GetComponent<MovableBackup>();
		}
		if (CameraPoint != null)
		{
			cameraLocalPosBackup = CameraPoint.localPosition;
			cameraLocalRotBackup = CameraPoint.localRotation;
		}
		if (_steamParticles != null)
		{
			_steamRateOverTimeRef = _steamParticles.emission.rateOverTimeMultiplier;
		}
		if (water != null)
		{
			water.Init(this);
		}
	}

	[SerializeField]
	protected float fluidsMaxVolume;

	public float FluidsMaxVolume => fluidsMaxVolume;

	public bool addFluidRigidbodies = true;

	/// <summary>
	/// Runs after Awake on every container, so the physics controller and triggers it reads are
	/// expected to exist by now.
	/// </summary>
	private void Start()
	{
		// Same as adding CalculateFluidMass with +=, keeping any listeners already attached.
		OnFluidQuantityChange = (Action)Delegate.Combine(OnFluidQuantityChange, new Action(CalculateFluidMass));
		// The first child heat trigger that is not a water trigger becomes the container's own,
		// which PartDetached and ChangeOwnHeatTriggerActiveState manage.
		OwnHeatTrigger = GetComponentsInChildren<HeatTrigger>().Where((HeatTrigger p) => !(p is WaterHeatTrigger)).FirstOrDefault();
		Bounds = ContainsTrigger.bounds;
		if (physicsController != null && physicsController.CanBreak)
		{
			PlateCounter.Me.ReportAppear(this);
		}
	}

	/// <summary>
	/// Per frame: keeps the collider clone aligned, handles tasting input, prunes destroyed parts,
	/// manages Primary, then runs heating and steam, which both return early except on simulation
	/// ticks.
	/// </summary>
	public virtual void Update()
	{
		base.Update();
		UpdateColliders();
		// Hovering with empty hands and pressing Alt-click on a keyboard, or Trash on a joystick
		// while not paused, tastes the fluid.
		if (IsHovered && Player.Me.ActiveMovable == null && (JoyfulInput.GetButtonDown("AltClick", InputLibraryType.KEYBOARD) || (JoyfulInput.GetButtonDown("Trash", InputLibraryType.JOYSTICK) && !GameManager.Paused)))
		{
			TasteContent();
		}
		// When destroyed parts are pruned, movables also drops any part no longer listed in parts,
		// so the two lists stay consistent.
		if (parts.RemoveAll((ProductPart p) => p == null || p.gameObject == null) > 0)
		{
			movables.RemoveAll((IMovable m) => m is ProductPart && !parts.Contains((ProductPart)m));
		}
		// While Primary, a release is scheduled once the player is not holding this container and
		// it is either empty or one of its contents is held. A non-primary container becomes
		// Primary as soon as one of its movables is held, and clearing its own flag makes any
		// pending release of its own a no-op.
		if (Primary == this)
		{
			if (!waitingForUnprimary && Player.Me.ActiveMovable != this && (movables.Count == 0 || movables.Any((IMovable x) => Player.Me.ActiveMovable == x)))
			{
				StartCoroutine(Unprimary());
			}
		}
		else if (movables.Count > 0 && movables.Any((IMovable x) => Player.Me.ActiveMovable == x))
		{
			waitingForUnprimary = false;
			Primary = this;
		}
		Heating();
		SetDinnerSteam(50f);
	}

	public GameObject CollidersToClone => _collidersToClone;

	public Transform TriggersParent { get; set; }

	/// <summary>
	/// Scales the fluid triggers with the container's tilt so less volume fits as it tips, and
	/// dumps contents past the threshold.
	/// </summary>
	protected virtual void FixedUpdate()
	{
		Container activeContainer = Player.Me.ActiveContainer;
		Container container = ContextStrategyController.Me.CurrentMovable as Container;
		// Only the container in the player's hand, the one being used in context mode, and slice
		// containers go on.
		if (!(activeContainer == this) && (container == null || !(container == this)) && !(this is SliceContainer))
		{
			return;
		}
		float tiltAngle = 0f;
		float uprightness = 0f;
		Vector3 triggersScale = new Vector3();
		// Slice containers can be used either way up: past 90° the angle is measured from the
		// opposite face and the Y scale is negated so the triggers are mirrored.
		if (activeContainer is SliceContainer || this is SliceContainer)
		{
			tiltAngle = Vector3.Angle(base.transform.up, Vector3.up);
			uprightness = Mathf.InverseLerp(90f, 0f, tiltAngle);
			triggersScale = new Vector3(1f, Mathf.Pow(1f - (1f - uprightness), 1f), 1f);
			if (tiltAngle > 90f)
			{
				tiltAngle = Vector3.Angle(-base.transform.up, Vector3.up);
				uprightness = Mathf.InverseLerp(90f, 0f, tiltAngle);
				triggersScale = new Vector3(1f, 0f - Mathf.Pow(1f - (1f - uprightness), 1f), 1f);
			}
		}
		else
		{
			// InverseLerp(90, 0, angle) maps upright to 1 and a quarter turn to 0, clamped; the
			// Pow expression reduces to that same value, so the Y scale equals the uprightness.
			// Example: a 45° tilt gives 0.5.
			tiltAngle = Vector3.Angle(base.transform.up, Vector3.up);
			uprightness = Mathf.InverseLerp(90f, 0f, tiltAngle);
			triggersScale = new Vector3(1f, Mathf.Pow(1f - (1f - uprightness), 1f), 1f);
		}
		// Checkout plates, containers without a trigger parent and any active context keep their
		// trigger scale unchanged.
		if (IsCheckoutPlate || TriggersParent == null || ContextStrategyController.Me.CurrentContext != null)
		{
			return;
		}
		// Above the threshold the triggers follow the tilt; at or below it they shrink to zero and
		// Detach is called on each contained movable's physics controller.
		if (_scaleTresholdFluids < uprightness)
		{
			TriggersParent.transform.localScale = triggersScale;
			return;
		}
		TriggersParent.transform.localScale = Vector3.zero;
		foreach (IMovable item in MovablesRecursive)
		{
			item.PhysicsController.Detach();
		}
	}

	/// <summary>
	/// Records a MovableBackup for the new object, then, when given a spawn point, runs the normal
	/// move-end placement onto it with no offset.
	/// </summary>
	public virtual void OnCreate(SpawnPoint where)
	{
		MovableBackup.AddBackup(gameObject, false);
		if (where != null)
		{
			OnMoveEnd(where, Vector3.zero);
		}
	}

	/// <summary>
	/// Clones the whole GameObject and marks the copy as a live instance rather than a template.
	/// </summary>
	public Container GetInstance()
	{
		Container component = UnityEngine.Object.Instantiate(gameObject).GetComponent<Container>();
		component.template = false;
		return component;
	}

	/// <summary>
	/// Local pose of CameraPoint captured in Awake; reapplied on every reparenting so the camera
	/// keeps the same offset from its new parent.
	/// </summary>
	private Quaternion cameraLocalRotBackup;

	private Vector3 cameraLocalPosBackup;

	/// <summary>
	/// Moves the camera point under the spawn point so it stays put while the container itself is
	/// moved.
	/// </summary>
	public virtual void RegisterToSpawnPoint(SpawnPoint spawnPoint)
	{
		if (CameraPoint != null)
		{
			CameraPoint.transform.parent = spawnPoint.transform;
			CameraPoint.localPosition = cameraLocalPosBackup;
			CameraPoint.localRotation = cameraLocalRotBackup;
		}
	}

	/// <summary>
	/// Returns the camera point to this container with its original local pose.
	/// </summary>
	public virtual void UnRegisterFromSpawnPoint()
	{
		if (CameraPoint != null)
		{
			CameraPoint.transform.parent = base.transform;
			CameraPoint.localPosition = cameraLocalPosBackup;
			CameraPoint.localRotation = cameraLocalRotBackup;
		}
	}

	/// <summary>
	/// Individual ID of the last sphere owner whose hit was processed.
	/// </summary>
	private long lastSphereHitID;

	/// <summary>
	/// For spheres coming from a transporter, reports pouring of the product with the largest share
	/// in the sphere; the caller has already checked that the sphere holds at least one product.
	/// </summary>
	private void ReportDelta(VirtualProductSphereTrigger sphere)
	{
		if (sphere.Owner && sphere.Owner.ownerTransporter)
		{
			int productID = sphere.virtualProducts.OrderByDescending((KeyValuePair<ProductPartStats, float> x) => x.Value).First().Key.productID;
			GUIKitchen.Me.pouring.ReportPouring(this, productID);
		}
	}

	/// <summary>
	/// Handles one pouring sphere: counts its quantity against the source transporter, reports the
	/// pour, plays feedback for fluid, then adds the contents. Empty spheres are ignored.
	/// </summary>
	public void OnVirtualProductSphereHit(VirtualProductSphereTrigger sphere)
	{
		if (sphere.virtualProducts.Count > 0)
		{
			sphere.Owner.ownerTransporter.spheresRemovedAtContainer += sphere.quantity;
			ReportDelta(sphere);
			if (sphere.Owner.ContainsFluid)
			{
				if (Player.Me.ActiveMovable == this)
				{
					KitchenInput.Me.ForceFeedbackVibration(0f, 0.3f);
				}
				// The running-water sound plays only above 1000 units of fluid.
				if (FluidsQuantity > 1000f)
				{
					MasterAudio.PlaySound3DAtTransform("Water_Running_Container_With_Water", base.transform);
					// Each hit restarts a 0.2 s timer that stops every sound on this transform, so
					// the sound lasts only while hits keep arriving.
					if (muteCoroutine != null)
					{
						StopCoroutine(muteCoroutine);
					}
					muteCoroutine = StartCoroutine(MuteCoroutine());
				}
			}
			OnVirtualProductsHit(sphere.virtualProducts, sphere.quantity, sphere.Owner.ContainsFluid, sphere.Owner.temperature);
			lastSphereHitID = sphere.Owner.individualID;
		}
	}

	private Coroutine muteCoroutine;

	private IEnumerator MuteCoroutine()
	{
		yield return new WaitForSeconds(0.2f);
		MasterAudio.StopAllSoundsOfTransform(base.transform);
	}

	/// <summary>
	/// The order matters: height and blended temperature are applied before the fluid is added,
	/// because SetTemperature weights the old temperature by the current FluidsQuantity.
	/// </summary>
	public void AddFluidToContainer(ProductPartStats fluidPPS, float fluidQuantity, float fluidTemperature)
	{
		ChangeWaterPhysicals(fluidQuantity, fluidTemperature);
		AddVirtualProductToContainer(fluidPPS, fluidQuantity);
		ChangeWaterVisuals(fluidPPS);
	}

	/// <summary>
	/// Reapplies water state from the current totals: activates the surface if there is fluid,
	/// nudges the height by a tiny amount, and reruns temperature blending at the current
	/// temperature, which leaves the temperature unchanged.
	/// </summary>
	public void ChangeWaterPhysicals()
	{
		float fluidsQuantity = FluidsQuantity;
		float fluidsTemperature = FluidsTemperature;
		_ = FluidsDensity;
		SetWaterActive(fluidsQuantity);
		SetHeight(1E-06f, setQuantity: true);
		SetTemperature(fluidsQuantity, fluidsTemperature);
	}

	public void ChangeWaterPhysicals(float quantity, float temperature)
	{
		SetWaterActive(quantity);
		SetHeight(quantity, setQuantity: true);
		SetTemperature(quantity, temperature);
	}

	/// <summary>
	/// Only ever switches the surface on; leaking, tasting and clearing switch it off.
	/// </summary>
	private void SetWaterActive(float quantity)
	{
		if (water != null && quantity > 0f)
		{
			water.Active = true;
		}
	}

	private void SetHeight(float quantity, bool setQuantity)
	{
		if (water != null)
		{
			water.ChangeHeight(quantity, setQuantity);
		}
	}

	/// <summary>
	/// Quantity-weighted average of the current and incoming temperature. Example: 100 units at 20°
	/// plus 50 at 80° gives (2000 + 4000) / 150 = 40°. Skipped when the two temperatures are
	/// already equal.
	/// </summary>
	private void SetTemperature(float quantity, float temperature)
	{
		if (FluidsTemperature != temperature)
		{
			float fluidsQuantity = FluidsQuantity;
			SetFluidsTemperature((FluidsTemperature * fluidsQuantity + temperature * quantity) / (fluidsQuantity + quantity));
		}
	}

	/// <summary>
	/// Clamped to the range from the starting fluid temperature up to 100; the resets to 0 when a
	/// container empties pass through the same clamp.
	/// </summary>
	public void SetFluidsTemperature(float fluidsTemp)
	{
		FluidsTemperature = Mathf.Clamp(fluidsTemp, Constants.Me.fluidInfos.StartingFluidsTemperature, 100f);
	}

	private void ChangeFluidsTemperature(float ValueToAdd)
	{
		SetFluidsTemperature(FluidsTemperature + ValueToAdd);
	}

	/// <summary>
	/// Each entry in virtualProducts is a share of the sphere and is added as share × quantity.
	/// Example: a sphere of 10 with shares 0.8 and 0.2 adds 8 and 2. Containers without a water
	/// surface ignore hits entirely.
	/// </summary>
	public void OnVirtualProductsHit(Dictionary<ProductPartStats, float> virtualProducts, float quantity, bool containsFluid, float temperature)
	{
		if (water == null)
		{
			return;
		}
		// For fluid spheres, height and temperature use the first fluid entry's share and are
		// applied before anything is added, as in AddFluidToContainer.
		if (containsFluid)
		{
			IEnumerable<KeyValuePair<ProductPartStats, float>> source = virtualProducts.Where((KeyValuePair<ProductPartStats, float> p) => p.Key.fluid == true);
			if (source != null)
			{
				KeyValuePair<ProductPartStats, float> keyValuePair = source.First();
				ChangeWaterPhysicals(keyValuePair.Value * quantity, temperature);
			}
		}
		// Every product is added, fluid or not; AddVirtualProductToContainer decides whether it
		// joins the mixture or only adds flavour.
		foreach (KeyValuePair<ProductPartStats, float> virtualProduct in virtualProducts)
		{
			float pQuantity = quantity * virtualProduct.Value;
			AddVirtualProductToContainer(virtualProduct.Key, pQuantity);
		}
		_ = FluidsQuantity;
		foreach (KeyValuePair<ProductPartStats, float> virtualProduct2 in virtualProducts)
		{
			if (virtualProductPartStats.Count > 0)
			{
				ChangeWaterVisuals(virtualProduct2.Key);
			}
		}
	}

	[SerializeField]
	private UnityEngine.Vector3 pivotOffset;

	[SerializeField]
	private UnityEngine.Vector3 pivotInHand;

	[SerializeField]
	private UnityEngine.Vector3 rotateOffset;

	private bool isMoving;

	private MovablePhysics physicsController;

	private MovableAnimationController animationController;

	/// <summary>
	/// Does nothing unless the container holds fluid and a mixture with at least one taken flavour
	/// exists.
	/// </summary>
	public void ChangeWaterVisuals(ProductPartStats stats)
	{
		ProductPartStats mixtureProductPartStats = GetMixtureProductPartStats();
		if (!HasProductPartStatsAnyTakenFlavours(mixtureProductPartStats))
		{
			return;
		}
		// Each flavour is weighted by its amount times its product's addColorWeight, and the
		// weights are totalled for the blend below.
		Color newColor = default(Color);
		Dictionary<int, float> dictionary = new Dictionary<int, float>();
		float totalColorWeight = 0f;
		foreach (KeyValuePair<int, float> takenFlavour in mixtureProductPartStats.takenFlavours)
		{
			ProductStats productStatsTemplate = ProductsManager.Me.GetProductStatsTemplate(takenFlavour.Key);
			float colorWeight = takenFlavour.Value * productStatsTemplate.addColorWeight;
			totalColorWeight += colorWeight;
			dictionary.Add(takenFlavour.Key, colorWeight);
		}
		// Blending starts from the first flavour's colour and mixes in each later one by its share
		// of the total weight, so earlier colours are diluted by every later share. Example:
		// weights 3 then 1 give the second colour a 0.25 share.
		foreach (KeyValuePair<int, float> item in dictionary)
		{
			ProductStats productStatsTemplate2 = ProductsManager.Me.GetProductStatsTemplate(item.Key);
			if (item.Key == dictionary.ElementAt(0).Key)
			{
				newColor = productStatsTemplate2.color;
				continue;
			}
			float colorShare = item.Value / totalColorWeight;
			newColor.r = (1f - colorShare) * newColor.r + productStatsTemplate2.color.r * colorShare;
			newColor.g = (1f - colorShare) * newColor.g + productStatsTemplate2.color.g * colorShare;
			newColor.b = (1f - colorShare) * newColor.b + productStatsTemplate2.color.b * colorShare;
		}
		// Collects the positive browning-type goodness values over all areas of the given stats;
		// their average drives darkening.
		List<float> list = new List<float>();
		float averageAppeal = 0f;
		foreach (ThermalGoodness.ThermalGoodnessArea area in stats.thermalGoodness.Areas)
		{
			foreach (GoodnesType item2 in thermalGoodnessAppealToColor)
			{
				float pointValue = area.GetPointValue(item2);
				if (pointValue > 0f)
				{
					list.Add(pointValue);
				}
			}
		}
		if (list.Any())
		{
			averageAppeal = list.Average();
		}
		// Averages up to 50 give no darkening and 100 darkens brightness by 60%, linearly between.
		// Example: an average of 75 remaps to 30, so the HSV value drops by 30%. With no positive
		// values the average stays 0 and clamps to 50.
		float minAppeal = 50f;
		float maxAppeal = 100f;
		float minDarkening = 0f;
		float maxDarkening = 60f;
		float newA = Mathf.Clamp(averageAppeal, minAppeal, maxAppeal);
		float d = RemapValue(newA, minAppeal, maxAppeal, minDarkening, maxDarkening);
		Color.RGBToHSV(newColor, out var H, out var S, out var V);
		V -= d * V / 100f;
		newColor = Color.HSVToRGB(H, S, V);
		// The fluid kind chosen from the solid-to-fluid taste ratio selects the FluidData drawn
		// with the computed colour.
		int containerFluidId = GetContainerFluidId();
		FluidData fluidData = ProductsManager.Me.GetFluidData(containerFluidId);
		LiquidVisualsData liquidVisualsData = new LiquidVisualsData(newColor, fluidData);
		water.UpdateLiquidVisuals(liquidVisualsData);
	}

	/// <summary>
	/// Linear map from one range onto another; the caller clamps the input first.
	/// </summary>
	private float RemapValue(float value, float low1, float high1, float low2, float high2)
	{
		return low2 + (value - low1) * (high2 - low2) / (high1 - low1);
	}

	/// <summary>
	/// Removes a leak proportionally from every virtual entry and returns what left, keyed by
	/// stats. Requests below 1 do nothing and return null. The amount is clamped between 1 and the
	/// fluid total. Example: 200 units in the container and a leak of 50 take a quarter of each
	/// entry.
	/// </summary>
	public Dictionary<ProductPartStats, float> OnFluidLeak(float quantity, WaterSurfaceLeakController leakController)
	{
		Dictionary<ProductPartStats, float> dictionary = null;
		if (quantity >= 1f)
		{
			// Dividing by 1 when there is no fluid keeps the fractions finite.
			float totalQuantity = ((FluidsQuantity > 0f) ? FluidsQuantity : 1f);
			quantity = Mathf.Clamp(quantity, 1f, totalQuantity);
			dictionary = new Dictionary<ProductPartStats, float>();
			for (int i = 0; i < virtualProductPartStats.Count; i++)
			{
				float leakedQuantity = virtualProductPartStats[i].quantity * (quantity / totalQuantity);
				if (virtualProductPartStats[i].fluid)
				{
					// Fluid entries leave as a clone that carries only the moved flavours;
					// non-fluid entries are returned as the live instance.
					ProductPartStats productPartStats = virtualProductPartStats[i].Clone();
					productPartStats.takenFlavours.Clear();
					productPartStats.density = virtualProductPartStats[i].density;
					// Flavours are scaled by leakedQuantity/totalQuantity, not by the entry's own fraction. Each moved
					// amount goes into the leaked clone and is taken from the source.
					float flavourFraction = leakedQuantity / totalQuantity;
					List<int> list = new List<int>(virtualProductPartStats[i].takenFlavours.Keys);
					foreach (int item in list)
					{
						float movedFlavour = virtualProductPartStats[i].takenFlavours[item] * flavourFraction;
						if (productPartStats.takenFlavours.ContainsKey(item))
						{
							productPartStats.takenFlavours[item] += movedFlavour;
						}
						else
						{
							productPartStats.takenFlavours.Add(item, movedFlavour);
						}
						virtualProductPartStats[i].takenFlavours[item] -= movedFlavour;
						if (virtualProductPartStats[i].takenFlavours[item] <= 0f)
						{
							virtualProductPartStats[i].takenFlavours.Remove(item);
						}
					}
					dictionary.Add(productPartStats, virtualProductPartStats[i].quantity / totalQuantity);
				}
				else
				{
					dictionary.Add(virtualProductPartStats[i], leakedQuantity / quantity);
				}
				// The source entry keeps whatever the leak did not take.
				virtualProductPartStats[i].quantity -= leakedQuantity;
				// Entries left below 1 unit are dropped, and the index steps back so the entry
				// that shifts into this slot is not skipped.
				if (virtualProductPartStats[i].quantity < 1f)
				{
					virtualProductPartStats.Remove(virtualProductPartStats[i]);
					i--;
				}
			}
			// Recomputes fluidMass through the Start subscription before the leak controller
			// consumes the leaked map.
			OnFluidQuantityChange();
			if (leakController != null)
			{
				leakController.LeakFluid(dictionary, quantity);
			}
			// Only an exact zero total switches the surface off and resets the temperature.
			if (FluidsQuantity == 0f)
			{
				water.Active = false;
				SetFluidsTemperature(0f);
			}
		}
		return dictionary;
	}

	/// <summary>
	/// True from 80° of tilt away from upright onwards.
	/// </summary>
	public bool IsTurnedDown()
	{
		if (Vector3.Angle(base.transform.up, Vector3.up) < 80f)
		{
			return false;
		}
		return true;
	}

	/// <summary>
	/// Clicks are ignored on containers in checkout, during the cooldown after a move, and when a
	/// held part meets a turned-down container.
	/// </summary>
	public override void OnLeftClick()
	{
		if (containerInCheckout || !CanBeClicked || (Player.Me.ActiveMovable is ProductPart && IsTurnedDown()))
		{
			return;
		}
		// In context mode, empty hands pick the container up if the player has that ability; a
		// held fork on a checkout plate opens its hologram; anything else held is passed to the
		// context strategy together with this container.
		if (ContextStrategyController.Me.IsContextControllMode)
		{
			ContextObjectData contextData = gameObject.GetComponent<ContextObjectData>();
			if (Player.Me.ActiveMovable == null)
			{
				if (Player.Me.HasAbilityForSchool(PlayerActionAbility.PickUpContainers))
				{
					ContextStrategyController.Me.Execute(null, contextData);
				}
				return;
			}
			if (IsCheckoutPlate && JoyfulInput.GetButtonDown("LeftClick", InputLibraryType.BOTH) && Player.Me.ActiveMovable is Fork)
			{
				(Player.Me.ActiveMovable as Fork).OpenHologramStrategy(this);
				return;
			}
			ContextObjectData pickUpData = Player.Me.ActiveMovable.gameObject.GetComponent<ContextObjectData>();
			ContextStrategyController.Me.Execute(pickUpData, contextData);
		}
		else if (Player.Me.ActiveMovable == null)
		{
			if (Player.Me.HasAbilityForSchool(PlayerActionAbility.PickUpContainers))
			{
				ActionsManager.Me.Pick(this, null, null, true, false);
			}
		}
		else if (LastMainSpawnPoint != null && SpawnPoint.CheckDestination(Player.Me.ActiveMovable, LastMainSpawnPoint, false))
		{
			// Drops the held item onto the main spawn point of a container on the deepest nesting
			// level, after checking it may go there.
			ActionsManager.Me.Drop(LastMainSpawnPoint, null);
		}
	}

	public virtual Vector3 MoveOffset(SpawnPoint forThis)
	{
		return Vector3.zero;
	}

	/// <summary>
	/// Restores full trigger scale, puts the cloned colliders on the InMove layer with InContainer
	/// as their backup layer, and applies the move-time kinematic setting to the contents.
	/// </summary>
	public virtual void OnMoveStart(SpawnPoint to)
	{
		if (TriggersParent != null)
		{
			TriggersParent.transform.localScale = Vector3.one;
		}
		if (_mbClonedColliders != null)
		{
			_mbClonedColliders.ChangeBackupLayer(LayerMask.NameToLayer("InContainer"), true);
			_mbClonedColliders.SetLayer(LayerMask.NameToLayer("InMove"), new int[0], true);
		}
		SetAllAsKinematic();
	}

	/// <summary>
	/// Uses the physics controller's move setting for every contained movable and for each part's
	/// own rigidbodies.
	/// </summary>
	public void SetAllAsKinematic()
	{
		foreach (IMovable item in MovablesRecursive)
		{
			item.PhysicsController.MoveRigidbody.IsKinematicExtended(PhysicsController.kinematicPartsWhenMove);
		}
		foreach (ProductPart part in parts)
		{
			part.SetRigidbodiesKinematic(PhysicsController.kinematicPartsWhenMove, PhysicsController.MoveRigidbody);
		}
	}

	public void OnMoveMiddle()
	{
	}

	/// <summary>
	/// Pending coroutine that re-enables clicking; OnMoveEnd restarts it so the 0.25 s cooldown
	/// counts from the latest move.
	/// </summary>
	private Coroutine clickDsiabled;

	private IEnumerator enableClick()
	{
		yield return new WaitForSeconds(0.25f);
		CanBeClicked = true;
		clickDsiabled = null;
	}

	/// <summary>
	/// Parents the container to the destination and sets kinematic states for in-hand or on-table
	/// use.
	/// </summary>
	public virtual void OnMoveEnd(SpawnPoint to, Vector3 offset)
	{
		if (TriggersParent != null)
		{
			TriggersParent.transform.localScale = Vector3.one;
		}
		if (clickDsiabled != null)
		{
			StopCoroutine(clickDsiabled);
		}
		CanBeClicked = false;
		clickDsiabled = StartCoroutine(enableClick());
		// Chooses between the in-hand and on-table kinematic settings for both the container and
		// its contents.
		bool inHand = to.InHand;
		// When the moving rigidbody sits on a child object, parent links are cleared, the
		// container is placed with a zeroed local pose, and the movable is collapsed again
		// afterwards.
		if (PhysicsController.MoveRigidbody.gameObject != gameObject)
		{
			MovableBackup.NullMovableParents(this);
			base.transform.parent = to.transform;
			base.transform.localPosition = offset;
			base.transform.localRotation = Quaternion.identity;
			MovableBackup.CollapseMovable(this);
		}
		else
		{
			base.transform.parent = to.transform;
		}
		PhysicsController.MoveRigidbody.IsKinematicExtended(inHand ? PhysicsController.kinematicInHand : PhysicsController.kinematicOnTable);
		// Checkout plates leave their contents' physics alone and are unparented; other containers
		// apply the part settings to every content and restore each part's layers.
		if (!IsCheckoutPlate)
		{
			foreach (IMovable item in MovablesRecursive)
			{
				item.PhysicsController.MoveRigidbody.IsKinematicExtended(inHand ? PhysicsController.kinematicPartsInHand : PhysicsController.kinematicPartsOnTable);
			}
			foreach (ProductPart part in parts)
			{
				part.SetRigidbodiesKinematic(inHand ? PhysicsController.kinematicPartsInHand : PhysicsController.kinematicPartsOnTable, PhysicsController.MoveRigidbody);
				MovableBackup.RevertLayer(part);
				MovableBackup.RevertBackupLayer(part);
			}
			MovableBackup.NullMovableParents(this);
		}
		else
		{
			base.transform.SetParent(null);
		}
		if (to == Player.Me.HandSpawnPoint)
		{
			base.transform.rotation = GetMoveEndRotation(Player.Me.HandSpawnPoint);
		}
		// Rescans the contains trigger volume so whatever now overlaps gets attached.
		ContainsTrigger.AttachByOverlapBox();
	}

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

	public override string ToString()
	{
		return Localization.Get((IMovable)this);
	}

	public virtual IEnumerator OnMoveToSpawnPointStartCoroutine(SpawnPoint where)
	{
		yield break;
	}

	public virtual IEnumerator OnMoveToContainerStartCoroutine(Container container)
	{
		yield break;
	}

	public virtual IEnumerator OnMoveToSpawnPointEndCoroutine(SpawnPoint end)
	{
		yield break;
	}

	public virtual IEnumerator OnMoveToContainerEndCoroutine(Container container)
	{
		yield break;
	}

	/// <summary>
	/// Breaks only breakable containers that are neither in checkout nor moving. Each content's
	/// backup is detached before Break is called, and parts on a checkout plate are made
	/// non-kinematic first.
	/// </summary>
	public virtual void OnThrowCollision(Collision collision)
	{
		if (PhysicsController.CanBreak && !containerInCheckout && !IsMoving)
		{
			if (IsCheckoutPlate)
			{
				Parts.ForEach(delegate(ProductPart value)
				{
					value.PhysicsController.MoveRigidbody.isKinematic = false;
				});
			}
			MovablesRecursive.ForEach(delegate(IMovable value)
			{
				value.PhysicsController.MovableBackup.Detach();
			});
			PhysicsController.Break(collisionSound, 3f);
		}
	}

	/// <summary>
	/// Adopts a movable that is not in a hand or tongs and either sits on a table, has no owner
	/// spawn point, or is owned by one of this stand's spawn points. Returns false for movables
	/// already listed or when containing is disabled.
	/// </summary>
	public virtual bool MovableAttached(IMovable m)
	{
		if (!IsCorrectSpawnPoint(m) || !CanContainMovables)
		{
			return false;
		}
		if (!movables.Contains(m))
		{
			// Runs before AttachedMovable is reassigned, so PartAttached still sees the part's
			// previous container.
			if (m is ProductPart)
			{
				PartAttached((ProductPart)m);
			}
			movables.Add(m);
			m.AttachedMovable = this;
			// The movable becomes a sibling in the hierarchy, parented to this container's parent,
			// while ownership points at this container.
			m.gameObject.transform.SetParent(gameObject.transform.parent);
			m.OwnerSpawnPoint = MainSpawnPoint;
			m.Owner = this;
			if (!assignDishToPartsDisabled && m is IDishOwner)
			{
				ActionsManager.Me.Assign((IDishOwner)m, DishComponent);
			}
			return true;
		}
		return false;
	}

	/// <summary>
	/// Order of checks: table spots allow, hand and tongs refuse, other owned spots must belong to
	/// this stand, and no owner spot allows.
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
			foreach (SpawnPoint spawnPoint in spawnPoints)
			{
				if (m.OwnerSpawnPoint == spawnPoint)
				{
					return true;
				}
			}
			return false;
		}
		return true;
	}

	/// <summary>
	/// Reverse of MovableAttached: unparents the movable to the scene root and clears its
	/// ownership. Returns false for null or unknown movables.
	/// </summary>
	public virtual bool MovableDetached(IMovable movable)
	{
		if (!movable.IsNull() && movables.Contains(movable))
		{
			if (movable is ProductPart)
			{
				PartDetached((ProductPart)movable);
			}
			movables.Remove(movable);
			movable.gameObject.transform.SetParent(null);
			movable.AttachedMovable = null;
			// Physics is turned back on unless the movable is what the player holds or this is a
			// checkout plate; with nothing held, knives keep their current state as well.
			if (Player.Me.ActiveMovable != null && Player.Me.ActiveMovable.PhysicsController != null)
			{
				if (Player.Me.ActiveMovable.PhysicsController.MoveRigidbody.GetInstanceID() != movable.PhysicsController.MoveRigidbody.GetInstanceID() && !IsCheckoutPlate)
				{
					movable.PhysicsController.MoveRigidbody.isKinematic = false;
				}
			}
			else if (!IsCheckoutPlate && !(movable is KnifeBetter))
			{
				movable.PhysicsController.MoveRigidbody.isKinematic = false;
			}
			movable.OwnerSpawnPoint = null;
			movable.Owner = null;
			// A movable that is still the player's main hand item is handed back to the player as
			// owner.
			if (KitchenInput.IsInPlayerHand(movable) && Player.Me.MainSpawnPoint.spawn == movable)
			{
				movable.OwnerSpawnPoint = Player.Me.MainSpawnPoint;
				movable.Owner = Player.Me;
			}
			return true;
		}
		return false;
	}

	/// <summary>
	/// Records the part and refreshes both mass tallies. Returns false when it is already listed or
	/// currently attached to a checkout plate.
	/// </summary>
	protected virtual bool PartAttached(ProductPart productPart)
	{
		Container container = productPart.AttachedMovable as Container;
		if (!parts.Contains(productPart) && (productPart.AttachedMovable == null || container == null || !container.IsCheckoutPlate))
		{
			parts.Add(productPart);
			CalculatePartsTotalMass();
			CalculatePartsMassRatios();
			return true;
		}
		return false;
	}

	/// <summary>
	/// Also removes the part from this container's contains trigger and from its water and own heat
	/// triggers, so it no longer receives this container's heat.
	/// </summary>
	protected virtual bool PartDetached(ProductPart pp)
	{
		if (parts.Contains(pp))
		{
			parts.Remove(pp);
			if (pp.PhysicsController.containsTriggers.Contains(ContainsTrigger))
			{
				pp.PhysicsController.containsTriggers.Remove(ContainsTrigger);
			}
			if (water != null)
			{
				foreach (WaterHeatTrigger waterHeatTrigger in water.waterHeatTriggers)
				{
					pp.PhysicsController.RemoveHeatTrigger(waterHeatTrigger);
				}
			}
			if (OwnHeatTrigger != null)
			{
				pp.PhysicsController.RemoveHeatTrigger(OwnHeatTrigger);
			}
			CalculatePartsTotalMass();
			CalculatePartsMassRatios();
			return true;
		}
		return false;
	}

	/// <summary>
	/// Deactivating first reports the trigger's collider as leaving the physics controller's heat.
	/// Activating re-attaches it under the current heat trigger only when that trigger is external
	/// and not water.
	/// </summary>
	public void ChangeOwnHeatTriggerActiveState(bool isActive)
	{
		if (OwnHeatTrigger != null)
		{
			if (PhysicsController != null)
			{
				Collider component = OwnHeatTrigger.GetComponent<Collider>();
				if (component == null)
				{
					return;
				}
				// Returns before changing the active state when the trigger has no collider.
				if (!isActive)
				{
					PhysicsController.ColliderHeatDetached(component);
				}
				else
				{
					HeatTrigger currentHeatTrigger = CurrentHeatTrigger;
					if (currentHeatTrigger != null && !(currentHeatTrigger is WaterHeatTrigger) && currentHeatTrigger != OwnHeatTrigger)
					{
						PhysicsController.ColliderHeatAttached(component, CurrentHeatTrigger);
					}
				}
			}
			OwnHeatTrigger.gameObject.SetActive(isActive);
		}
	}

	/// <summary>
	/// May append null or destroyed entries; MovablesRecursive filters them afterwards.
	/// </summary>
	protected virtual void _MovablesRecursive(List<IMovable> list)
	{
		list.AddRange(movables);
		foreach (IMovable movable in movables)
		{
			if (movable != null && !movable.Equals(null) && movable is Container)
			{
				((Container)movable)._MovablesRecursive(list);
			}
		}
	}

	/// <summary>
	/// Slice containers face the player, flipped when their top end is below the bottom.
	/// </summary>
	public Quaternion GetMoveEndRotation(SpawnPoint spawnPoint)
	{
		if (this is SliceContainer)
		{
			SliceContainer sliceContainer = (SliceContainer)this;
			if (sliceContainer.top.transform.position.y > sliceContainer.bottom.transform.position.y)
			{
				return Player.Me.LookRotation;
			}
			return Player.Me.InverseLookRotation;
		}
		// Table spots face the player; hooks turn so the hook point's local direction points back;
		// other spots use their own rotation plus a per-spot Y angle.
		if (spawnPoint is TableSpawnPoint)
		{
			return Player.Me.LookRotation;
		}
		if (spawnPoint is HookSpawnPoint)
		{
			return spawnPoint.transform.rotation * Quaternion.FromToRotation(PhysicsController.hookPoint.localPosition, Vector3.back);
		}
		return spawnPoint.transform.rotation * Quaternion.Euler(0f, spawnPoint.containerYRot, 0f);
	}

	/// <summary>
	/// Checkout containers, stand containers, and turned-down containers while a part is held show
	/// no hover.
	/// </summary>
	public override void OnHover(bool over, bool beforeClick, bool lookForRange = true)
	{
		if (!containerInCheckout && !(Player.Me.ActiveMovable is ProductPart && IsTurnedDown()) && !(this is StandContainer))
		{
			ShowOnHover(over, beforeClick);
		}
	}

	private void ShowOnHover(bool over, bool beforeClick)
	{
		ShowOutline(over, beforeClick);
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

	protected override void sendInfoToHoverWindow()
	{
		base.sendInfoToHoverWindow();
		GUIKitchen.Me.hoverWindow.Show(this);
		GUIKitchen.Me.tutorial.ShowHover(this);
	}

	/// <summary>
	/// Every contained movable ends up attached to this container's transform; those below it along
	/// its up axis are detached and unparented first. Then the collider clone is scheduled and this
	/// container becomes Primary.
	/// </summary>
	public virtual SpawnPoint OnPick(SpawnPoint where)
	{
		foreach (IMovable movable in MovablesRecursive)
		{
			MovableBackup movableBackup = movable.PhysicsController.MovableBackup;
			GameObject gameObject = movable.gameObject;
			// IsBelow compares positions along the container's up axis, so tilt changes which
			// contents count as below.
			if (!movable.PhysicsController.transform.IsBelow(base.transform, base.transform.up))
			{
				movableBackup.Attach(base.transform);
			}
			else
			{
				movableBackup.Detach();
				gameObject.SetParentWithBones(null);
			}
			movableBackup.Attach(base.transform);
		}
		OnPickUpdateColliders();
		Primary = this;
		return where;
	}

	/// <summary>
	/// Restores default colliders once movement ends and schedules the delayed release of Primary.
	/// </summary>
	public virtual SpawnPoint OnDrop(SpawnPoint where)
	{
		OnDropUpdateColliders();
		StartCoroutine(Unprimary());
		return where;
	}

	/// <summary>
	/// Switches back to default colliders at once, before impulses are applied.
	/// </summary>
	public void OnThrow()
	{
		OnThrowUpdateColliders();
		// Unless Shift is held, each direct movable gets an impulse along the camera's forward
		// scaled by its mass, its throw modifier and the input throw force.
		if (!KitchenInput.Me.Shift)
		{
			foreach (IMovable movable in movables)
			{
				MovablePhysics physicsController = movable.PhysicsController;
				Rigidbody moveRigidbody = physicsController.MoveRigidbody;
				moveRigidbody.AddForce(Camera.main.transform.forward * moveRigidbody.mass * physicsController.throwForceMod * KitchenInput.Me.ThrowForce, ForceMode.Impulse);
			}
		}
		if (PhysicsController is MovableLidPhysics)
		{
			((MovableLidPhysics)PhysicsController).SetLid(false, 0.1f);
		}
		foreach (ProductPart part in parts)
		{
			part.OnThrowChangeColliders();
		}
	}

	private void OnDestroy()
	{
		OnDestroyUpdateColliders();
	}

	private bool waitingForUnprimary;

	/// <summary>
	/// Waits for the delay (5 s by default), then clears Primary only if it still points here, the
	/// wait was not cancelled through the flag, and the player is not holding this container. A
	/// second call while one is waiting returns at once.
	/// </summary>
	private IEnumerator Unprimary(float delay = 5f)
	{
		if (waitingForUnprimary)
		{
			yield break;
		}
		waitingForUnprimary = true;
		yield return new WaitForSeconds(delay);
		if (Primary == this && waitingForUnprimary && Player.Me.ActiveMovable != this)
		{
			Primary = null;
		}
		waitingForUnprimary = false;
	}

	/// <summary>
	/// Hands the dish to direct movables that own dishes, unless assigning dishes to parts is
	/// disabled.
	/// </summary>
	public void OnAssign(DishComponent dc)
	{
		if (!assignDishToPartsDisabled)
		{
			foreach (IMovable movable in movables)
			{
				if (movable is IDishOwner)
				{
					ActionsManager.Me.Assign((IDishOwner)movable, dc);
				}
			}
		}
	}

	public MovableSave SaveYourself()
	{
		return new ContainerSave().Set(this);
	}

	/// <summary>
	/// On simulation ticks, emits steam while the average part temperature is above the threshold
	/// and creates the effect on first need. Example: with threshold 50, an average of 75 gives (75
	/// − 50) / 50 = half the authored rate. A container without parts counts as 0°.
	/// </summary>
	private void SetDinnerSteam(float tempTreshold)
	{
		if (!StandsManager.Me.SimTick)
		{
			return;
		}
		float averageTemperature = (Parts.Any() ? Parts.Average((ProductPart x) => x.Temperature) : 0f);
		if (averageTemperature > tempTreshold)
		{
			if (_steamParticles == null)
			{
				ParticleSystem original = Resources.Load<ParticleSystem>("dinnerSteam_fx");
				_steamParticles = UnityEngine.Object.Instantiate(original, base.transform);
				_steamParticles.transform.localPosition = Vector3.zero;
				_steamParticles.transform.localRotation = Quaternion.identity;
				_steamRateOverTimeRef = _steamParticles.emission.rateOverTimeMultiplier;
			}
			ParticleSystem.EmissionModule emission = _steamParticles.emission;
			// The ratio uses the authored reference rate, so repeated ticks don't compound the
			// change.
			emission.rateOverTimeMultiplier = (averageTemperature - tempTreshold) * _steamRateOverTimeRef / tempTreshold;
			if (_steamParticles != null)
			{
				_steamParticles.Play();
			}
		}
		else if (_steamParticles != null)
		{
			_steamParticles.Stop();
		}
	}

	/// <summary>
	/// Runs once per simulation tick and only with fluid present; otherwise the flavour pool is
	/// emptied.
	/// </summary>
	public void Heating()
	{
		if (!StandsManager.Me.SimTick)
		{
			return;
		}
		if (IsAnyFluid)
		{
			// Positive heat warms the fluid by heat × tick time until it reaches 100. Without heat
			// it cools, when the controller allows, using the 75–100 rate from 75° up; below that
			// it picks the 20–75 or 0–20 rate from the physics controller's own temperature. The
			// rate is scaled by 1 + temperatureCoolMod.
			float heat = Heat;
			if (heat > 0f)
			{
				if (FluidsTemperature < 100f)
				{
					ChangeFluidsTemperature(heat * StandsManager.Me.SimTickTime);
				}
			}
			else if (FluidsTemperature > Constants.Me.fluidInfos.StartingFluidsTemperature && physicsController.temperatureReduction)
			{
				ChangeFluidsTemperature((0f - ((!(FluidsTemperature < 75f)) ? physicsController.temperatureCoolSpeed75_100 : ((physicsController.temperature > 20f) ? physicsController.temperatureCoolSpeed20_75 : physicsController.temperatureCoolSpeed0_20))) * StandsManager.Me.SimTickTime * (1f + physicsController.temperatureCoolMod));
			}
			// Per-tick dictionaries are reset, while flavoursMax keeps accumulating across ticks.
			flavoursDeltaTick.Clear();
			fluidsTastes.Clear();
			// While heated, each part adds its transported flavour to the pool and its taste tick
			// to the per-tick deltas, both scaled by its quantity.
			if (heat > 0f)
			{
				foreach (ProductPart part in parts)
				{
					float transportedFlavour = part.stats.flavour.Transport(StandsManager.Me.SimTickTime) * part.stats.quantity;
					float tasteTick = part.stats.flavour.GetTasteTick(StandsManager.Me.SimTickTime) * part.stats.quantity;
					if (flavoursMax.ContainsKey(part.stats.productID))
					{
						flavoursMax[part.stats.productID] += transportedFlavour;
					}
					else
					{
						flavoursMax.Add(part.stats.productID, transportedFlavour);
					}
					if (flavoursDeltaTick.ContainsKey(part.stats.productID))
					{
						flavoursDeltaTick[part.stats.productID] += tasteTick;
					}
					else
					{
						flavoursDeltaTick.Add(part.stats.productID, tasteTick);
					}
				}
			}
			// Scales diffusion with heat: 50° gives 0.5, capped at 1 from 100°.
			float temperatureFactor = FluidsTemperature / 100f;
			if (temperatureFactor > 1f)
			{
				temperatureFactor = 1f;
			}
			foreach (ProductPartStats virtualProductPartStat in virtualProductPartStats)
			{
				// The mixture frees part of its taken flavours into fluidsTastes; the freed total
				// is catalyst rate × density × quantity × tick time × temperature factor.
				if (virtualProductPartStat.productID == Constants.Me.fluidInfos.MixtureID)
				{
					float totalTakenFlavour = virtualProductPartStat.takenFlavours.Values.Sum();
					float freedFlavour = virtualProductPartStat.flavour.flavourToCatalystPerSecond * virtualProductPartStat.density * virtualProductPartStat.quantity * StandsManager.Me.SimTickTime;
					freedFlavour *= temperatureFactor;
					List<int> list = new List<int>(virtualProductPartStat.takenFlavours.Keys);
					foreach (int item in list)
					{
						float flavourAmount = virtualProductPartStat.takenFlavours[item];
						// Each flavour gets a share of freedFlavour in proportion to its amount, times its
						// own catalyst rate, capped at what is left. If the flavours sum to 0 the
						// share is NaN.
						float flavourShare = freedFlavour * (flavourAmount / totalTakenFlavour) * ProductsManager.Me.GetProductStatsTemplate(item).Flavour.flavourToCatalystPerSecond;
						if (flavourShare > flavourAmount)
						{
							flavourShare = flavourAmount;
						}
						if (fluidsTastes.ContainsKey(item))
						{
							fluidsTastes[item] += flavourShare;
						}
						else
						{
							fluidsTastes.Add(item, flavourShare);
						}
						// Flavour is only taken out of the mixture while heated and with parts
						// present to receive it; otherwise it is just reported in fluidsTastes.
						if (!(heat > 0f) || parts.Count <= 0)
						{
							continue;
						}
						virtualProductPartStat.takenFlavours[item] -= flavourShare;
						if (virtualProductPartStat.takenFlavours[item] <= 0f)
						{
							virtualProductPartStat.takenFlavours.Remove(item);
						}
					}
					if (heat > 0f)
					{
						virtualProductPartStat.thermalGoodness.ChangeValues(heat * StandsManager.Me.SimTickTime, GoodnesType.ThermalBoiling);
					}
					continue;
				}
				// Other virtual entries feed the pool the way parts do, but even without heat.
				bool spice = ProductsManager.Me.GetProductGroup(virtualProductPartStat.productID).spice;
				float transportedFlavour;
				float tasteTick;
				if (spice)
				{
					transportedFlavour = virtualProductPartStat.flavour.Transport(StandsManager.Me.SimTickTime * temperatureFactor) * virtualProductPartStat.quantity;
					tasteTick = virtualProductPartStat.flavour.GetTasteTick(StandsManager.Me.SimTickTime * temperatureFactor) * virtualProductPartStat.quantity;
				}
				else
				{
					transportedFlavour = virtualProductPartStat.flavour.Transport(StandsManager.Me.SimTickTime) * virtualProductPartStat.quantity;
					tasteTick = virtualProductPartStat.flavour.GetTasteTick(StandsManager.Me.SimTickTime) * virtualProductPartStat.quantity;
				}
				if (flavoursMax.ContainsKey(virtualProductPartStat.productID))
				{
					flavoursMax[virtualProductPartStat.productID] += transportedFlavour;
				}
				else
				{
					flavoursMax.Add(virtualProductPartStat.productID, transportedFlavour);
				}
				Mathf.Clamp(flavoursMax[virtualProductPartStat.productID], 0f, virtualProductPartStat.quantity);
				if (flavoursDeltaTick.ContainsKey(virtualProductPartStat.productID))
				{
					flavoursDeltaTick[virtualProductPartStat.productID] += tasteTick;
				}
				else
				{
					flavoursDeltaTick.Add(virtualProductPartStat.productID, tasteTick);
				}
				// Non-spice entries also build up boiling goodness from the heat.
				if (!spice)
				{
					virtualProductPartStat.thermalGoodness.ChangeValues(heat * StandsManager.Me.SimTickTime, GoodnesType.ThermalBoiling);
				}
			}
			// Parts take flavour twice: from the shared deltas against parts plus fluid mass, and
			// from tastes freed by the mixture against the parts' mass alone.
			if (heat > 0f)
			{
				foreach (ProductPart part2 in parts)
				{
					part2.stats.TakeFlavours(flavoursMax, flavoursDeltaTick, partsTypeMass, part2.Quantity, partsTotalMass + fluidMass);
					part2.stats.TakeFlavours(flavoursMax, fluidsTastes, partsTypeMass, part2.Quantity, partsTotalMass);
				}
			}
			// The mixture also takes flavours from the pool, weighted by the fluid mass.
			ProductPartStats productPartStats = virtualProductPartStats.Find((ProductPartStats vp) => vp.productID == Constants.Me.fluidInfos.MixtureID);
			if (productPartStats != null)
			{
				productPartStats.TakeFlavours(flavoursMax, flavoursDeltaTick, partsTypeMass, fluidMass, partsTotalMass + fluidMass);
			}
		}
		else
		{
			// No fluid means nothing carries flavour, so the accumulated pool is dropped.
			flavoursMax.Clear();
		}
	}

	/// <summary>
	/// Sums quantity per product ID. Example: two parts of ID 5 with quantities 3 and 4 give 7.
	/// </summary>
	private void CalculatePartsMassRatios()
	{
		partsTypeMass.Clear();
		foreach (ProductPart part in parts)
		{
			if (!partsTypeMass.ContainsKey(part.ID))
			{
				partsTypeMass.Add(part.ID, 0f);
			}
			partsTypeMass[part.ID] += (float)part.Quantity;
		}
	}

	/// <summary>
	/// Total quantity across all parts, used as the parts' mass in flavour exchange.
	/// </summary>
	private void CalculatePartsTotalMass()
	{
		partsTotalMass = parts.Sum((ProductPart p) => p.Quantity);
	}

	/// <summary>
	/// Density × quantity over fluid entries. Example: 200 units at density 1.1 give 220.
	/// </summary>
	public void CalculateFluidMass()
	{
		float totalMass = 0f;
		foreach (ProductPartStats virtualProductPartStat in virtualProductPartStats)
		{
			if (virtualProductPartStat.fluid)
			{
				totalMass += virtualProductPartStat.density * virtualProductPartStat.quantity;
			}
		}
		fluidMass = totalMass;
	}

	/// <summary>
	/// A fluid blends into the mixture entry or creates it. A non-fluid added while a mixture
	/// exists only adds its flavour to the mixture and the pool. A non-fluid without a mixture is
	/// stored or merged as its own entry. Any flavours the new stats carry are then merged into the
	/// mixture.
	/// </summary>
	public void AddVirtualProductToContainer(ProductPartStats newPPS, float pQuantity)
	{
		ProductPartStats productPartStats = virtualProductPartStats.Find((ProductPartStats fpps) => fpps.productID == Constants.Me.fluidInfos.MixtureID);
		if (newPPS.fluid)
		{
			if (productPartStats != null)
			{
				// Flavour value and density become quantity-weighted averages of old and new.
				// Example: 100 units at density 1 plus 50 at 1.3 give 1 × 2/3 + 1.3 × 1/3 = 1.1.
				float oldQuantity = FluidsQuantity;
				productPartStats.flavour.FlavourValue = productPartStats.flavour.FlavourValue * (oldQuantity / (pQuantity + oldQuantity)) + newPPS.flavour.FlavourValue * (pQuantity / (pQuantity + oldQuantity));
				productPartStats.density = productPartStats.density * (oldQuantity / (pQuantity + oldQuantity)) + newPPS.density * (pQuantity / (pQuantity + oldQuantity));
				productPartStats.quantity += pQuantity;
				float pouredMass = newPPS.density * pQuantity;
				float newTotalQuantity = oldQuantity + pQuantity;
				// Each goodness type is re-averaged by quantity and written to every area as a
				// point value; the visual value keeps the last type's average.
				GoodnesType[] array = (GoodnesType[])Enum.GetValues(typeof(GoodnesType));
				foreach (GoodnesType goodnesType in array)
				{
					float averageValue = productPartStats.thermalGoodness.GetAverageValue(goodnesType);
					float mixedValue = (averageValue * oldQuantity + newPPS.thermalGoodness.GetAverageValue(goodnesType) * pQuantity) / newTotalQuantity;
					foreach (ThermalGoodness.ThermalGoodnessArea area in productPartStats.thermalGoodness.Areas)
					{
						area.SetVisualValue(mixedValue);
						area.SetPointValue(goodnesType, mixedValue);
					}
				}
			}
			else
			{
				// A new mixture clones the incoming fluid, takes the mixture ID and the mixture
				// group's catalyst rate, and copies each goodness average into a fresh area.
				ProductGroup productGroup = ProductsManager.Me.GetProductGroup(Constants.Me.fluidInfos.MixtureID);
				productPartStats = newPPS.Clone();
				productPartStats.productID = Constants.Me.fluidInfos.MixtureID;
				productPartStats.flavour.flavourToCatalystPerSecond = productGroup.stats.Flavour.flavourToCatalystPerSecond;
				productPartStats.quantity = pQuantity;
				productPartStats.thermalGoodness.CreateArea(true);
				GoodnesType[] array2 = (GoodnesType[])Enum.GetValues(typeof(GoodnesType));
				foreach (GoodnesType goodnesType2 in array2)
				{
					float averageValue2 = newPPS.thermalGoodness.GetAverageValue(goodnesType2);
					foreach (ThermalGoodness.ThermalGoodnessArea area2 in productPartStats.thermalGoodness.Areas)
					{
						area2.SetVisualValue(averageValue2);
						area2.SetPointValue(goodnesType2, averageValue2);
					}
				}
				// Existing non-fluid entries dissolve into the new mixture: each adds quantity ×
				// FlavourValue as a taken flavour and is removed. Walking backwards keeps indices
				// valid during removal.
				for (int i = virtualProductPartStats.Count - 1; i >= 0; i--)
				{
					if (!virtualProductPartStats[i].fluid)
					{
						float absorbedFlavour = virtualProductPartStats[i].quantity * virtualProductPartStats[i].flavour.FlavourValue;
						if (absorbedFlavour > 0f)
						{
							if (!productPartStats.takenFlavours.ContainsKey(virtualProductPartStats[i].productID))
							{
								productPartStats.takenFlavours.Add(virtualProductPartStats[i].productID, absorbedFlavour);
							}
							else
							{
								productPartStats.takenFlavours[virtualProductPartStats[i].productID] += absorbedFlavour;
							}
						}
						virtualProductPartStats.Remove(virtualProductPartStats[i]);
					}
				}
				virtualProductPartStats.Add(productPartStats);
			}
		}
		else if (productPartStats != null)
		{
			// Only the flavour is recorded; the quantity of a non-fluid added to a mixture is not
			// stored anywhere.
			float addedFlavour = pQuantity * newPPS.flavour.FlavourValue;
			if (addedFlavour > 0f)
			{
				if (!productPartStats.takenFlavours.ContainsKey(newPPS.productID))
				{
					productPartStats.takenFlavours.Add(newPPS.productID, 0f);
				}
				productPartStats.takenFlavours[newPPS.productID] += addedFlavour;
				if (!flavoursMax.ContainsKey(newPPS.productID))
				{
					flavoursMax.Add(newPPS.productID, 0f);
				}
				flavoursMax[newPPS.productID] += addedFlavour;
			}
		}
		else
		{
			// Without a mixture, a non-fluid merges with an entry of the same product ID or
			// becomes a new entry of its own.
			ProductPartStats productPartStats2 = virtualProductPartStats.Find((ProductPartStats fpps) => fpps.productID == newPPS.productID);
			if (productPartStats2 != null)
			{
				productPartStats2.quantity += pQuantity;
			}
			else
			{
				productPartStats2 = newPPS.Clone();
				productPartStats2.quantity = pQuantity;
				virtualProductPartStats.Add(productPartStats2);
			}
			productPartStats2.flavour.FlavourValue = productPartStats2.flavour.FlavourValue * (productPartStats2.quantity / (pQuantity + productPartStats2.quantity)) + newPPS.flavour.FlavourValue * (pQuantity / (pQuantity + productPartStats2.quantity));
		}
		if (newPPS.fluid && OnFluidQuantityChange != null)
		{
			OnFluidQuantityChange();
		}
		// Skipped when no mixture exists, so flavours carried by a non-fluid added to a container
		// without fluid are not recorded.
		if (productPartStats != null)
		{
			foreach (KeyValuePair<int, float> takenFlavour in newPPS.takenFlavours)
			{
				if (!productPartStats.takenFlavours.ContainsKey(takenFlavour.Key))
				{
					productPartStats.takenFlavours.Add(takenFlavour.Key, 0f);
				}
				productPartStats.takenFlavours[takenFlavour.Key] += takenFlavour.Value;
				if (newPPS.fluid)
				{
					if (!flavoursMax.ContainsKey(takenFlavour.Key))
					{
						flavoursMax.Add(takenFlavour.Key, 0f);
					}
					flavoursMax[takenFlavour.Key] += takenFlavour.Value;
				}
			}
			// A fluid other than the mixture itself records its own product as a flavour worth
			// quantity × 100. Example: pouring 10 units records 1000 in the mixture and in the
			// pool.
			if (newPPS.fluid && newPPS.productID != Constants.Me.fluidInfos.MixtureID)
			{
				if (!productPartStats.takenFlavours.ContainsKey(newPPS.productID))
				{
					productPartStats.takenFlavours.Add(newPPS.productID, 0f);
				}
				if (!flavoursMax.ContainsKey(newPPS.productID))
				{
					flavoursMax.Add(newPPS.productID, 0f);
				}
				productPartStats.takenFlavours[newPPS.productID] += pQuantity * 100f;
				flavoursMax[newPPS.productID] += pQuantity * 100f;
			}
		}
	}

	/// <summary>
	/// Goodness types whose values darken the fluid colour in ChangeWaterVisuals.
	/// </summary>
	private readonly List<GoodnesType> thermalGoodnessAppealToColor = new List<GoodnesType>
	{
		GoodnesType.ThermalBaking,
		GoodnesType.ThermalFrying,
		GoodnesType.ThermalGrilled,
		GoodnesType.ThermalDeepFrying
	};

	/// <summary>
	/// Takes a fixed sip of tasteContentValue from the mixture: shows the current flavour shares,
	/// removes the sip's proportional share of every flavour, lowers the surface, and empties the
	/// container when the mixture runs out. Example: a 10 unit sip from 200 units takes 5% of each
	/// flavour.
	/// </summary>
	public void TasteContent()
	{
		if (!IsAnyFluid)
		{
			return;
		}
		Dictionary<int, float> fluidFlavours = GetFluidFlavours();
		GUIKitchen.Me.hoverWindow.ShowTaste(this, fluidFlavours);
		float tasteContentValue = Constants.Me.fluidInfos.tasteContentValue;
		ProductPartStats productPartStats = virtualProductPartStats.Find((ProductPartStats p) => p.productID == Constants.Me.fluidInfos.MixtureID);
		List<int> list = new List<int>(productPartStats.takenFlavours.Keys);
		foreach (int item in list)
		{
			// Every flavour drops by the share the taste amount makes of the fluid total.
			float tastedFlavour = productPartStats.takenFlavours[item] * (tasteContentValue / FluidsQuantity);
			productPartStats.takenFlavours[item] -= tastedFlavour;
			if (productPartStats.takenFlavours[item] <= 0f)
			{
				productPartStats.takenFlavours.Remove(item);
			}
		}
		// The surface is lowered by the same amount so visuals track the quantity.
		productPartStats.quantity -= tasteContentValue;
		water.ChangeHeight(0f - tasteContentValue, true);
		if (productPartStats.quantity <= 0f)
		{
			virtualProductPartStats.Remove(productPartStats);
			water.Active = false;
			SetFluidsTemperature(0f);
		}
	}

	/// <summary>
	/// Turns the mixture's taken flavours into shares that sum to 1 and logs each one. Example: 30
	/// and 10 give 0.75 and 0.25. Returns an empty map when there is no fluid.
	/// </summary>
	public Dictionary<int, float> GetFluidFlavours()
	{
		Dictionary<int, float> dictionary = new Dictionary<int, float>();
		if (IsAnyFluid)
		{
			ProductPartStats productPartStats = virtualProductPartStats.Find((ProductPartStats ss) => ss.productID == Constants.Me.fluidInfos.MixtureID);
			float totalFlavour = productPartStats.takenFlavours.Values.Sum();
			foreach (KeyValuePair<int, float> takenFlavour in productPartStats.takenFlavours)
			{
				dictionary.Add(takenFlavour.Key, takenFlavour.Value / totalFlavour);
				Debug.Log("I can taste: " + Localization.Get(ProductsManager.Me.GetProductGroup(takenFlavour.Key)) + "     proportion: " + takenFlavour.Value / totalFlavour);
			}
		}
		return dictionary;
	}

	/// <summary>
	/// Returns the cream, dressing or soup ID chosen by taste ratio. A plain mixture with at most
	/// one fluid flavour reports its dominant flavour ID (−1 when none is positive); otherwise it
	/// reports the mixture ID.
	/// </summary>
	public int GetContainerFluidState()
	{
		int mixtureID = Constants.Me.fluidInfos.MixtureID;
		int containerFluidId = GetContainerFluidId();
		if (containerFluidId == mixtureID)
		{
			int numberOfFluids = GetNumberOfFluids();
			if (numberOfFluids <= 1)
			{
				return GetMainFlavour();
			}
			return mixtureID;
		}
		return containerFluidId;
	}

	/// <summary>
	/// Thresholds are tested cream, then dressing, then soup, and the first one the ratio reaches
	/// wins; below all of them the fluid stays a plain mixture.
	/// </summary>
	private int GetContainerFluidId()
	{
		float fluidTasteRatio = GetFluidTasteRatio();
		int result = 0;
		if (fluidTasteRatio >= Constants.Me.fluidInfos.CreamRatio)
		{
			result = Constants.Me.fluidInfos.CreamID;
		}
		else if (fluidTasteRatio >= Constants.Me.fluidInfos.DressingRatio)
		{
			result = Constants.Me.fluidInfos.DressingID;
		}
		else if (fluidTasteRatio >= Constants.Me.fluidInfos.SoupRatio)
		{
			result = Constants.Me.fluidInfos.SoupID;
		}
		else
		{
			result = Constants.Me.fluidInfos.MixtureID;
		}
		return result;
	}

	/// <summary>
	/// Share of solid flavour in solid plus fluid flavour within the mixture; spices count towards
	/// neither. Example: 30 solid and 10 fluid give 0.75.
	/// </summary>
	private float GetFluidTasteRatio()
	{
		ProductPartStats mixtureProductPartStats = GetMixtureProductPartStats();
		if (!HasProductPartStatsAnyTakenFlavours(mixtureProductPartStats))
		{
			return 0f;
		}
		float solidFlavour = 0f;
		float fluidFlavour = 0f;
		foreach (KeyValuePair<int, float> takenFlavour in mixtureProductPartStats.takenFlavours)
		{
			ProductGroup productGroup = ProductsManager.Me.GetProductGroup(takenFlavour.Key);
			if (productGroup.fluid)
			{
				fluidFlavour += takenFlavour.Value;
			}
			else if (!productGroup.spice)
			{
				solidFlavour += takenFlavour.Value;
			}
		}
		// Guards the division when only spices, or near-zero amounts, are present.
		if (Mathf.Approximately(solidFlavour + fluidFlavour, 0f))
		{
			return 0f;
		}
		return solidFlavour / (solidFlavour + fluidFlavour);
	}

	/// <summary>
	/// Counts distinct fluid products among the mixture's taken flavours; 0 when there is no
	/// mixture or no flavour.
	/// </summary>
	private int GetNumberOfFluids()
	{
		ProductPartStats mixtureProductPartStats = GetMixtureProductPartStats();
		int fluidCount = 0;
		if (!HasProductPartStatsAnyTakenFlavours(mixtureProductPartStats))
		{
			return fluidCount;
		}
		foreach (KeyValuePair<int, float> takenFlavour in mixtureProductPartStats.takenFlavours)
		{
			ProductGroup productGroup = ProductsManager.Me.GetProductGroup(takenFlavour.Key);
			if (productGroup.fluid)
			{
				fluidCount++;
			}
		}
		return fluidCount;
	}

	/// <summary>
	/// False when the container holds no fluid, has no mixture entry, or the mixture has no taken
	/// flavours.
	/// </summary>
	private bool HasProductPartStatsAnyTakenFlavours(ProductPartStats productPartStats)
	{
		if (!IsAnyFluid)
		{
			return false;
		}
		if (productPartStats == null || !productPartStats.takenFlavours.Any())
		{
			return false;
		}
		return true;
	}

	private ProductPartStats GetMixtureProductPartStats()
	{
		int mixtureId = Constants.Me.fluidInfos.MixtureID;
		ProductPartStats productPartStats = virtualProductPartStats.Find((ProductPartStats value) => value.productID == mixtureId);
		return productPartStats;
	}

	/// <summary>
	/// ID of the largest strictly positive taken flavour, or −1 when none; the mixture ID when
	/// there is no fluid.
	/// </summary>
	public int GetMainFlavour()
	{
		if (IsAnyFluid)
		{
			ProductPartStats productPartStats = virtualProductPartStats.Find((ProductPartStats ss) => ss.productID == Constants.Me.fluidInfos.MixtureID);
			int result = -1;
			float maxFlavour = 0f;
			foreach (KeyValuePair<int, float> takenFlavour in productPartStats.takenFlavours)
			{
				if (takenFlavour.Value > maxFlavour)
				{
					maxFlavour = takenFlavour.Value;
					result = takenFlavour.Key;
				}
			}
			return result;
		}
		return Constants.Me.fluidInfos.MixtureID;
	}

	/// <summary>
	/// While the player's active container is still, holding Shift or entering a context restores
	/// the real colliders, and releasing Shift rebuilds the clone; the latch makes each change
	/// happen once per transition.
	/// </summary>
	public void UpdateColliders()
	{
		if (Player.Me.ActiveContainer == this && !Player.Me.IsMoving)
		{
			if (KitchenInput.Me.Shift && !_canChangeColliders || ContextStrategyController.Me.CurrentMovable != null)
			{
				_canChangeColliders = true;
				if (_clonedColliders != null)
				{
					SetDefaultColliders();
				}
			}
			else if (!KitchenInput.Me.Shift && _canChangeColliders)
			{
				_canChangeColliders = false;
				if (_clonedColliders == null)
				{
					SetClonedColliders();
				}
			}
		}
		// The clone is not parented to the container, so it is moved onto the container's pose
		// every frame.
		if (_clonedColliders != null)
		{
			_clonedColliders.transform.position = base.transform.position;
			_clonedColliders.transform.rotation = base.transform.rotation;
		}
	}

	/// <summary>
	/// After the pick movement ends, removes a previous clone on non-checkout containers and builds
	/// a new one.
	/// </summary>
	public void OnPickUpdateColliders()
	{
		StartCoroutine(WaitForEndMove(delegate
		{
			if (_clonedColliders != null && !IsCheckoutPlate)
			{
				SetDefaultColliders();
			}
			SetClonedColliders();
		}));
	}

	/// <summary>
	/// Waits for movement to finish so contents are not pulled off the clone mid-move.
	/// </summary>
	public void OnDropUpdateColliders()
	{
		StartCoroutine(WaitForEndMove(SetDefaultColliders));
	}

	/// <summary>
	/// Throwing restores colliders at once, because the container leaves the hand straight away.
	/// </summary>
	public void OnThrowUpdateColliders()
	{
		SetDefaultColliders();
	}

	public void OnDestroyUpdateColliders()
	{
		if (_clonedColliders != null)
		{
			UnityEngine.Object.Destroy(_clonedColliders);
		}
	}

	/// <summary>
	/// Restores the source colliders' layers, moves every contained movable off the clone back to
	/// the scene root, and destroys the clone. Checkout plates skip all of this.
	/// </summary>
	public void SetDefaultColliders()
	{
		if (!IsCheckoutPlate)
		{
			_mbCollidersToClone.RevertBackupLayer();
			_mbCollidersToClone.RevertLayer();
			foreach (IMovable item in MovablesRecursive)
			{
				MovableBackup movableBackup = item.PhysicsController.MovableBackup;
				GameObject gameObject = item.gameObject;
				MovableBackup.RevertLayer(item);
				movableBackup.Detach();
				gameObject.SetParentWithBones(null);
			}
			_mbClonedColliders = null;
			UnityEngine.Object.Destroy(_clonedColliders);
		}
	}

	/// <summary>
	/// Duplicates the collider source at its current pose, redirects the contains trigger to the
	/// copy, moves every contained movable under it, then moves the originals to the InContainer
	/// layer. UpdateColliders keeps the copy aligned afterwards.
	/// </summary>
	public void SetClonedColliders()
	{
		_clonedColliders = UnityEngine.Object.Instantiate(_collidersToClone, _collidersToClone.transform.position, _collidersToClone.transform.rotation);
		_mbClonedColliders = _clonedColliders.GetComponent<MovableBackup>();
		if (_mbClonedColliders == null)
		{
			_mbClonedColliders = _clonedColliders.AddComponent<MovableBackup>();
		}
		_mbClonedColliders.Init(reset: true);
		// Later overlap checks run against the copy, which keeps following the container.
		ContainsTrigger.Parent = _clonedColliders.transform;
		foreach (IMovable item in MovablesRecursive)
		{
			MovableBackup movableBackup = item.PhysicsController.MovableBackup;
			GameObject gameObject = item.gameObject;
			movableBackup.Detach();
			gameObject.SetParentWithBones(_clonedColliders.transform);
			movableBackup.Attach(_clonedColliders.transform);
		}
		_mbCollidersToClone.Init(reset: true);
		_mbCollidersToClone.ChangeBackupLayer(LayerMask.NameToLayer("InContainer"), true);
		_mbCollidersToClone.SetLayer(LayerMask.NameToLayer("InContainer"), new int[0], true);
	}

	/// <summary>
	/// Waits at least until the end of the current frame, then until IsMoving is false, before
	/// running the callback.
	/// </summary>
	public IEnumerator WaitForEndMove(Action callback)
	{
		yield return new WaitForEndOfFrame();
		yield return new WaitUntil(() => !IsMoving);
		callback();
	}

	/// <summary>
	/// Drains only the mixture entry: lowers the surface by its quantity, removes it, recomputes
	/// mass, and turns the surface off with the temperature reset; non-fluid entries stay.
	/// </summary>
	public void ClearContaierFromFluid()
	{
		ProductPartStats productPartStats = virtualProductPartStats.Find((ProductPartStats x) => x.productID == Constants.Me.fluidInfos.MixtureID);
		if (productPartStats != null)
		{
			water.ChangeHeight(0f - productPartStats.quantity, true);
			virtualProductPartStats.Remove(productPartStats);
			CalculateFluidMass();
			water.Active = false;
			SetFluidsTemperature(0f);
		}
	}
}
