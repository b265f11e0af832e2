/*
 * Models a single food piece in a kitchen simulation that the player can click, hover, pick up,
 * move between spawn points, heat, slice and pour into containers. Its stats hold quantity,
 * thermal goodness areas and taken flavours. On each simulation tick, heat reported by the physics
 * controller changes those areas, which in turn drive the blend shape, textures, sound and burning
 * smell. KnifeCut flattens a skinned mesh into a static one, slices it, and splits mass, quantity
 * and flavours among the slices by volume. MixCut turns the piece into mixture fluid inside the
 * container that holds it. Virtual product spheres add spices and fluids to the piece, up to caps
 * per millilitre.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using System.Xml.Serialization;
using LanleTix;
using NobleMuffins.MuffinSlicer;
using DarkTonic.MasterAudio;

public class ProductPart : BlendablePart, IMovable, IOwnerable, IClickable {

    /// <summary>
    /// Runtime-only stats covering quantity, thermal goodness, taken flavours, colour and density.
    /// Quantity, GToMl and GetMass return a fallback when this is null, but most other members
    /// dereference it directly and assume it has been assigned.
    /// </summary>
    [NonSerialized, HideInInspector]
    public ProductPartStats stats;

    private Vector3 startScale;
    
    [Header("ProductPart")]
    [SerializeField]
    private Vector3 pivotOffset;
    [SerializeField]
    private Vector3 inTongsRotation;
    [SerializeField]
    private Vector3 rotateOffset;
    [SerializeField]
    private Vector3 moveOffset;

    public bool canDump;

    /// <summary>
    /// Maps a DishComponent ID to the sphere quantity accumulated from spheres tagged with that
    /// component. OnVirtualProductSphereHit fills it, and GetAdditionalIngredientContentGrade reads
    /// it.
    /// </summary>
    public Dictionary<int, float> componentsAndCounts = new Dictionary<int, float>();

    /// <summary>
    /// Spices and fluids absorbed by this piece, with at most one entry added per productID through
    /// AddQuantityToProduct. KnifeCut scales these quantities by each slice's share.
    /// </summary>
    public List<ProductPartStats> virtualProductPartStats = new List<ProductPartStats>();

    protected MovablePhysics physicsController;

    [SerializeField]
    private List<Transform> nullParentWhenInHand = new List<Transform>();
    [SerializeField]
    private int uniqueId = -1;

    public bool sliceEnabled;
    public bool cutDestroyAndChangeToFluid = true;
    public float cutVolumeCap = 200.0f;

	public bool BlockHandRotation { get; set; }

    private Sliceable sliceable;

    /// <summary>
    /// Every rigidbody of the piece: the move rigidbody, plus the bone rigidbodies if the piece has
    /// not been cut. Start builds the list, SetRigidbodiesKinematic walks it, and both a cut and a
    /// skinned-to-static conversion clear it.
    /// </summary>
    public List<Rigidbody> Rigidbodies { get; private set; }
    
    /// <summary>
    /// int.MinValue marks "not yet assigned". The GlobalId getter then draws a fresh id from
    /// SaveLoadManager on first read.
    /// </summary>
    private int globalId = int.MinValue;
    
    public SpawnPoint OwnerSpawnPoint { get; set; }
    public bool BlockPuttingDown { get; set; }
    public SpawnPoint PreviousSpawnPoint { get; set; }

    private JointCorrections jointCorrections;

    /// <summary>
    /// Rounds the float quantity to the nearest integer, and Mathf.RoundToInt sends halves to the
    /// even neighbour (2.5 becomes 2). Returns 0 when there are no stats, but the setter writes to
    /// stats without a check.
    /// </summary>
    public int Quantity {
        get {
            if (stats != null) {
                return Mathf.RoundToInt(stats.quantity);
            } else  {
                return 0;
            } 
        }
        set {
            stats.quantity = value;
        }
    }

    public Vector3 PivotOffset {
        get {
            return pivotOffset;
        }
    }

    /// <summary>
    /// Quantity converted to millilitres with the product's own multiplier: 200 g × 1.05 gives 210
    /// ml. Returns 0 without stats. Virtual product caps are scaled by this value.
    /// </summary>
    public float GToMl {
        get {
            return (stats != null ? stats.quantity * stats.gramsToMililitersMultiplier : 0.0f);
        }
    }

    public Vector3 PivotInHand {
        get; set;
    }

    public Vector3 RotateOffset {
        get {
            return rotateOffset;
        }
    }

    public bool IsMoving { get; set; }

    public virtual bool CanThrow {
        get {
            return true;
        }
    }

    public virtual bool CanDump {
        get {
            return canDump;
        }
    }

    public bool LockedByWorker {
        get {
            return false;
        }
    }
	
	public bool ItCanBeCut {
		get {
			// Cutting is offered only while the player holds a KnifeBetter and the piece is either
			// free-standing or sitting in a SliceContainer.
			return(Player.Me.ActiveTool is KnifeBetter && (Owner == null || Owner is SliceContainer));
		}
	}

    public List<MovableDestination> PossibleDestinations {
        get {
            // A new list is built on each read, so callers may change it freely.
            return new List<MovableDestination>() { MovableDestination.Products};
        }
    }

    public MovableDestination MainDestination {
        get {
            return MovableDestination.Any;
        }
    }

    public MovableAnimationController AnimationController {
        get {
            return null;
        }
    }

    public Bounds Bounds { get; set; }

    /// <summary>
    /// Lazily finds the MovablePhysics component, or adds one if none exists, so this property
    /// never returns null. Awake reads it, which also fills the physicsController field that
    /// several methods below read directly.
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

    public bool PhysicsEnabled {
        get {
            return true;
        }
    }

    public List<Transform> NullParentWhenInHand {
        get {
            // Because PhysicsEnabled is always true, each read makes sure the move rigidbody's
            // transform is in the list. Each read also removes entries whose objects have been
            // destroyed, which changes the serialized list itself.
            if (nullParentWhenInHand != null)
            {
                if (PhysicsEnabled)
                {
                    if (!nullParentWhenInHand.Contains(PhysicsController.MoveRigidbody.transform))
                    {
                        nullParentWhenInHand.Add(PhysicsController.MoveRigidbody.transform);
                    }
                }
            }
            nullParentWhenInHand.RemoveAll(p => p == null);
            return nullParentWhenInHand;
        }
    }

    public int UniqueId {
        get {
            return uniqueId;
        }
    }    

    public Stand Owner {
        get; set;
    }

    public HeatTrigger CurrentHeatTrigger {
        get {
            return PhysicsController.CurrentHeatTrigger;
        }
    }

    public int ID {
        get {
            // A NullReferenceException from missing stats is caught: an error is logged and -1 is
            // returned. AssetId and saving rely on this value.
            try
            {
                return stats.productID;
            }
            catch
            {
                Debug.LogError(gameObject.name + " can't be save");
                return -1;
            }
        }
    }

    public bool IsThrow { get; set; }

    public Sliceable Sliceable {
        get {
            if (sliceable == null) {
                sliceable = GetComponent<Sliceable>();
            }
            return sliceable;
        }
    }

    public DishComponent DishComponent { get; set; }

    public List<ProductPart> Parts {
        get {
            return new List<ProductPart>() { this };
        }
    }

    public float LayoutScore { get; set; }

    public JointCorrections JointCorrection {
        get {
            if(jointCorrections == null) {
                jointCorrections = GetComponent<JointCorrections>();
            }
            return jointCorrections;
        }
    }

    public int GlobalId {
        get {
            // The id is assigned once, on first read, unless a loader has set it beforehand
            // through the setter.
            if(globalId == int.MinValue) {
                globalId = Singleton<SaveLoadManager>.Me.GetGlobalId();
            }
            return globalId;
        }
        set {
            globalId = value;
        }
    }

    public bool LoadStart { get; set; }
    /// <summary>
    /// Raised by MixCut just before a piece is turned into mixture fluid inside a container.
    /// </summary>
    public static event Action<ProductPart> OnBlend;

    public int AssetId {
        get {
            return ID;
        }
    }

    /// <summary>
    /// Reading PhysicsController here creates or caches the physics component before any other code
    /// uses it. Bounds are captured once, from the renderer's bounds at wake time.
    /// </summary>
    public override void Awake() {
        base.Awake();
        Rigidbodies = new List<Rigidbody>();
        Bounds = PhysicsController.CurrentRenderer.bounds;
    }
    
    protected override void Start() {
        // Only a fresh, uncut piece that is not being loaded keeps its own mesh instance. Slices
        // and loaded pieces clear the flag, and this happens before base.Start runs.
        if(createMeshInstance && Sliceable != null) {
            createMeshInstance = Sliceable.CutCount == 0 && !LoadStart;
        }
        
        base.Start();
        if(PhysicsController.MoveRigidbody != null) {
            Rigidbodies.Add(PhysicsController.MoveRigidbody);
        }
        // Bone rigidbodies are added only while CutCount is 0. The re-add of the move rigidbody
        // and SetRigidbodiesDistinct then guarantee a single copy of each body.
        if(JointCorrection != null && Sliceable != null && Sliceable.CutCount == 0) {
            Rigidbodies.AddRange(JointCorrection.BonesRigidbodies);
        }
        if(PhysicsController.MoveRigidbody != null && !Rigidbodies.Contains(PhysicsController.MoveRigidbody)) {
            Rigidbodies.Add(PhysicsController.MoveRigidbody);
        }
        SetRigidbodiesDistinct();

        if(stats != null) {
            // A loaded piece with thermal area checkers keeps the state it already has. Without
            // checkers, area 0 is restored from the saved thermal goodness, and the whole mesh is
            // blended as one area.
            if(LoadStart) {
                if(thermalAreaCheckers != null && thermalAreaCheckers.Count > 0) {

                } else {
                    singleThermalArea = stats.thermalGoodness.LoadArea(0);
                    blendAllMesh = true;
                }
            } else {
                // A fresh piece with checkers gets one new area per checker, but only while it is
                // uncut. Slices receive their areas from RefreshThermalAreasAfterCut instead.
                if(thermalAreaCheckers != null && thermalAreaCheckers.Count > 0) {
                    if(Sliceable.CutCount == 0 && thermalAreaCheckers != null) {
                        AssignThermalAreaCheckersIds();
                        for(int i = 0; i < thermalAreaCheckers.Count; i++) {
                            thermalAreaCheckers[i].Init(stats.thermalGoodness.CreateArea(false), this);
                        }
                    }
                } else {
                    float value = 0.0f;
                    // Per-type averages are captured before Areas.Clear, because clearing would
                    // lose the data they are computed from. The new single area is then seeded
                    // with them.
                    Dictionary<GoodnesType, float> goodnessTypeToValue = new Dictionary<GoodnesType, float>();
                    foreach(GoodnesType goodnessType in Enum.GetValues(typeof(GoodnesType))) {
                        goodnessTypeToValue[goodnessType] = stats.thermalGoodness.GetAverageValue(goodnessType);
                    }

                    // The old average thermal goodness becomes the visual value only when areas
                    // existed. With none, the visual value stays 0.
                    if(stats.thermalGoodness.Areas.Count > 0) {
                        value = stats.thermalGoodness.AverageThermalGoodness;
                        stats.thermalGoodness.Areas.Clear();
                    }
                    singleThermalArea = stats.thermalGoodness.CreateArea(true);
                    singleThermalArea.SetVisualValue(value);
                    foreach(GoodnesType goodnessType in Enum.GetValues(typeof(GoodnesType))) {
                        singleThermalArea.SetPointValue(goodnessType, goodnessTypeToValue[goodnessType]);
                    }

                    // The single area takes id 0 and is marked active, and blendAllMesh makes
                    // texture blending treat the whole mesh as one area.
                    singleThermalArea.areaCheckerId = 0;
                    singleThermalArea.active = true;
                    blendAllMesh = true;
                }
            }

        }

        startScale = transform.localScale;
    }
    
    /// <summary>
    /// Drops destroyed renderers from both outline lists. If a list had entries and all of them are
    /// gone, it falls back to the current renderer so the outline still has something to draw. This
    /// reads the physicsController field, so Awake must have run.
    /// </summary>
    public void HandleOutlineSettings() {
        bool importantRendersExisted = customOutline.Count > 0;
        bool interactRendersExisted = customInteractOutline.Count > 0;

        List<Renderer> cleanupedOutlineCustomRenderers = new List<Renderer>();
        foreach(Renderer renderer in customOutline) {
            if(renderer != null) {
                cleanupedOutlineCustomRenderers.Add(renderer);
            }
        }
        customOutline = cleanupedOutlineCustomRenderers;

        List<Renderer> cleanupedInteractOutlineCustomRenderers = new List<Renderer>();
        foreach(Renderer renderer in customInteractOutline) {
            if(renderer != null) {
                cleanupedInteractOutlineCustomRenderers.Add(renderer);
            }
        }
        customInteractOutline = cleanupedInteractOutlineCustomRenderers;

        if(importantRendersExisted && customOutline.Count == 0 && physicsController.CurrentRenderer != null) {
            customOutline.Add(physicsController.CurrentRenderer);
        }
        if(interactRendersExisted && customInteractOutline.Count == 0 && physicsController.CurrentRenderer != null) {
            customInteractOutline.Add(physicsController.CurrentRenderer);
        }
    }

    public virtual void Update() {
        float heatTaken;
        GoodnesType type;
        // Heating applies only on simulation ticks where the physics controller reports heat. The
        // amount is scaled by the tick time, so heat 4 over a 0.25 tick changes the values by 1.
        if(StandsManager.Me.SimTick && PhysicsController.HeatTaken(out heatTaken, out type)) {
            stats.thermalGoodness.ChangeValues(heatTaken * StandsManager.Me.SimTickTime, type);
            // Blend shape 0 follows the average visual value of the thermal goodness.
            TransformScale(stats.thermalGoodness.AverageVisualValue);

            // PlaySound sets the flag only for frying and grilling. For other heat types the flag
            // stays false and PlaySound is tried again on each heating tick.
            if(!SoundIsPlaying)
                PlaySound(type);
            BlendTextures(); //sync visual object by timer, not by anything other

            CheckPreciptationSmellOfBurning();
            // When the piece sits in a container whose water is active, the water visuals are
            // recomputed from this piece's stats.
            if(PhysicsController.ContainsTriggerContainer != null) {
                Container container = PhysicsController.ContainsTriggerContainer;
                if(container.water != null && container.water.Active) {
                    container.ChangeWaterVisuals(stats);
                }
            }
        } else {
            // A frame without heat stops the smoke particles at once. Sound is stopped only on a
            // simulation tick, so it is not cut between ticks.
            if(_smokeParticles != null) {
                _smokeParticles.Stop();
            }
            if(StandsManager.Me.SimTick && SoundIsPlaying)
                StopSound();
        }
    }

    /// <summary>
    /// While the current heat trigger is damaged, each heating tick adds that trigger's burn ratio
    /// to the burning-smell flavour. The key is created at 0 the first time it is needed.
    /// </summary>
    private void CheckPreciptationSmellOfBurning() {
        if(physicsController.CurrentHeatTrigger != null) {
            if(physicsController.CurrentHeatTrigger.damaged) {
                if(!stats.takenFlavours.ContainsKey(Constants.Me.SmellOfBurningID)) {
                    stats.takenFlavours.Add(Constants.Me.SmellOfBurningID, 0);
                }
                stats.takenFlavours[Constants.Me.SmellOfBurningID] += physicsController.CurrentHeatTrigger.ownerActionDestructable.PrecipitationSmellOfBurnRatio;
            }
        }
    }

    protected override void OnDestroy() {
        // Detaching is attempted only if the physics field was cached and the piece is inside a
        // container trigger. During teardown the components may already be destroyed, so
        // MissingReferenceException is swallowed, and the bones are destroyed afterwards.
        if(physicsController != null && PhysicsController.ContainsTriggerContainer != null) {
            try {
                if(PhysicsController != null) {
                    PhysicsController.Detach();
                }
            } catch(MissingReferenceException) {}
        }
        DestroyBonesIfExist();
    }
    
    /// <summary>
    /// Renderer bounds are world-space and axis-aligned, so the piece is rotated to the requested
    /// rotation, the height is read, and the old rotation is put back. The collision skinned
    /// renderer is tried first, then myRenderer, then a plain MeshRenderer, and 0 is returned if
    /// none exists.
    /// </summary>
    public float GetProductPartYbounds(Quaternion desiredRotation) {
        Quaternion oldRotation = this.transform.rotation;
        this.transform.rotation = desiredRotation;
        float outBoundsHeight = 0.0f;

        if(myRendererColl != null) {
            outBoundsHeight = myRendererColl.bounds.size.y;
        } else  if(myRenderer != null) {
            outBoundsHeight = myRenderer.bounds.size.y;
        } else {
            MeshRenderer pcMeshRenderer = this.GetComponent<MeshRenderer>();
            if(pcMeshRenderer != null) {
                outBoundsHeight = pcMeshRenderer.bounds.size.y;
            }
        }

        this.transform.rotation = oldRotation;
        return outBoundsHeight;
    }
    
    public override void OnLeftClick() {
		// i have to add this trigger here because there was a bug with knife in player's hand and object click in this situation
		// so there's this check that knife picks objects and opens stand instead

        if (!CanBeClicked || IsAttachedToMovableInHand)
        {
            return;
        }

        IMovable movable = Player.Me.ActiveMovable;
        Container container = Player.Me.ActiveContainer;

        // This branch covers context-control mode, or a knife that can cut this piece.
        if (Singleton<ContextStrategyController>.Me.IsContextControllMode || ItCanBeCut)
        {
            ContextObjectData contextObject = gameObject.GetComponent<ContextObjectData>();
            // With an empty hand or an active container, the context action runs with no tool. A
            // moving piece accepts it only if the player has the PickUpProductParts ability.
            if (movable == null || container != null)
            {
                if (!IsMoving || Player.Me.HasAbilityForSchool(PlayerActionAbility.PickUpProductParts))
                {
                    Singleton<ContextStrategyController>.Me.Execute(null, contextObject);
                }
            }
            else
            {
                ContextObjectData activeTool = movable.gameObject.GetComponent<ContextObjectData>();
                // A fork or spatula picks the piece only when it is empty. Any other held tool
                // runs its context action on this piece.
                if (activeTool.Type == ContextObjectsTypes.Fork || activeTool.Type == ContextObjectsTypes.Spatula)
                {
                    Tool tool = Player.Me.ActiveTool;
					
                    if ((tool is Fork && !((Fork)tool).HoldsItem()) || ((tool is SpatulaController) && !((SpatulaController)tool).IsToolWithProducts()))
                    {
                        Singleton<ActionsManager>.Me.Pick(this, null, null, true, false);
                    }
                }
                else
                {
                    Singleton<ContextStrategyController>.Me.Execute(activeTool, contextObject);
                }
            }
        } else
        {

            Tool tool = Player.Me.ActiveTool;
			
            // In normal mode, the first-pick hint is raised once, and only when some movable is in
            // range.
            if (movable == null || container != null)
            { 
                KitchenInput objectInput = Singleton<KitchenInput>.Me;
                if (!Singleton<Hintorial>.Me.Raised(HintorialType.FirstPickProduct) && GetMovablesInRange(this, objectInput.maxHoverRange, objectInput.HoverAllTypes).Count > 0)
                {
                    Singleton<Hintorial>.Me.Raise(HintorialType.FirstPickProduct, new HintorialArgs("hintorial_pickProduct", "hintorial_pickProduct_desc"));
                }
                // Without a hover range, or without an active container, only this piece is
                // picked, and only if it is not already moving. Otherwise every movable within
                // maxHoverRange is picked together.
                if (objectInput.hoverRange <= 0 || container == null)
                {
                    if (!IsMoving)
                    Singleton<ActionsManager>.Me.Pick(this, null, null, true, true);
                } else
                {
                    Singleton<ActionsManager>.Me.Pick(GetMovablesInRange(this, objectInput.maxHoverRange, objectInput.HoverAllTypes), false, null);
                }
            } else
            {
                // While the player holds something, only an empty fork or spatula can pick the
                // piece.
                if ((tool is Fork && !((Fork)tool).HoldsItem()) || ((tool is SpatulaController) && !((SpatulaController)tool).IsToolWithProducts()))
                {
                    Singleton<ActionsManager>.Me.Pick(this, null, null, true, false);
                }
            }
        }
    }

    /// <summary>
    /// The neighbours found by the last ranged hover over this piece. The hover window and
    /// ProductPartsInRangeCount use them.
    /// </summary>
    public List<IMovable> MovablesInRange { get; private set; }

    public int ProductPartsInRangeCount {
        get {
            return MovablesInRange == null ? 0 : MovablesInRange.Count;
        }
    }

    public override void OnHover(bool over, bool beforeClick, bool LookForRange = true)
    {
        // A piece attached to the held movable is always shown as not hovered, and the range
        // search is skipped.
        if (IsAttachedToMovableInHand)
        {
            base.OnHover(false, false, false);
            return;
        }

        if (IsMoving)
        {
            return;
        }

        KitchenInput kInput = Singleton<KitchenInput>.Me;

        // Repeated calls with the same hover state for the piece that is already last hovered are
        // ignored, so neighbours are not searched again every frame.
        if (IsHovered == over && kInput.LastHovered == this)
        {
            return;
        }

        bool skipBaseOnHover = false;

        if (kInput.hoverRange > 0)
        {
            // Only the piece being entered (current hovered) or left (last hovered) leads the
            // range search. Neighbours are notified with LookForRange false, so they do not start
            // searches of their own.
            if (
                (over && (kInput.CurrentHovered == this)) ||
                (!over && (kInput.LastHovered == this))
                )
            {

                if (LookForRange)
                {
                    MovablesInRange = GetMovablesInRange(this, kInput.hoverRange, kInput.HoverAllTypes).ToList();

                    kInput.hoveredRangeClickables = MovablesInRange.Cast<Clickable>().ToList();

                    foreach (Clickable item in kInput.hoveredRangeClickables)
                    {
                        item.OnHover(over, beforeClick, false);
                    }

                    // On entering with neighbours in range, a multi-item window is shown, with
                    // this piece removed from the neighbour list, and the single-item window below
                    // is skipped.
                    if (over && ProductPartsInRangeCount > 0)
                    {
                        List<ProductPart> products = (MovablesInRange.Where(x => x is ProductPart)).Cast<ProductPart>().ToList();
                        products.RemoveAll(p => p == this);
                        GUIKitchen.Me.hoverWindow.Show(this, products);
                        skipBaseOnHover = true;
                    }

                    base.OnHover(over, beforeClick, true);
                }
                else
                {
                    base.OnHover(over, beforeClick, true);
                }
            }
            else
            {
                base.OnHover(over, beforeClick, true);
            }
        }
        else
        {
            base.OnHover(over, beforeClick, true);
        }

        // In every other case, the single-item window is shown only while this piece is the
        // current hover target, and hidden otherwise.
        if (!skipBaseOnHover)
        {
            if (KitchenInput.Me.CurrentHovered == this && over)
            {
                GUIKitchen.Me.hoverWindow.Show(this);
            } else
            {
                GUIKitchen.Me.hoverWindow.Hide(this);
            }
        }
    }
    
    /// <summary>
    /// Drives the mesh's first blend shape when a skinned renderer has at least one. Meshes without
    /// blend shapes ignore the call.
    /// </summary>
    public virtual void TransformScale(float p) {
        if(smr != null && smr.sharedMesh.blendShapeCount > 0) {
            smr.SetBlendShapeWeight(0, p);
        }
    }

    public void SetRigidbodiesDistinct() {
        // Removes duplicate references, such as the move rigidbody added twice in Start.
        Rigidbodies = Rigidbodies.Distinct().ToList();
    }

    /// <summary>
    /// Sets isKinematic on each listed rigidbody except exceptThis. OnMoveEnd passes the move
    /// rigidbody here because it sets that body separately.
    /// </summary>
    public void SetRigidbodiesKinematic(bool value, Rigidbody exceptThis = null) {
        foreach (Rigidbody item in Rigidbodies)
        {
            if (item == exceptThis) {
                continue;
            }

            item.isKinematic = value;
        }
    }

    public void RegisterToSpawnPoint(SpawnPoint spawnPoint) {
    }

    public void UnRegisterFromSpawnPoint() {
    }
    
    public Quaternion GetMoveEndRotation(SpawnPoint spawnPoint) {
        // A spawn point that keeps rotation leaves the piece as it is.
        if (spawnPoint.useSpawnRotation)
        {
            return transform.rotation;
        } else if (spawnPoint is HookSpawnPoint)
        {
            // For a hook, FromToRotation turns the hook point's local offset direction to -Z in
            // the spawn point's frame, so the hook point faces backwards from the hook.
            return spawnPoint.transform.rotation * Quaternion.FromToRotation(PhysicsController.hookPoint.localPosition, Vector3.back);
        }
        else if (spawnPoint is TableSpawnPoint)
        {
            return Player.Me.LookRotation;
        }
        else if (spawnPoint is TongsSpawnPoint)
        {
            // For tongs, inTongsRotation is added to the Euler angles of the look rotation, which
            // is an angle sum and not a quaternion product.
            Quaternion toThatRotation = Quaternion.Euler(Player.Me.LookRotation.eulerAngles + inTongsRotation);
            float dotVer = 0.0f;

            if (physicsController != null)
            {
                // The dot product of the piece's up axis with world right picks the base rotation.
                // Within ±0.03, the up axis is almost perpendicular to X and the piece keeps its
                // own rotation. Below that, for example -0.5, the inverse look rotation is used
                // instead.
                dotVer = Vector3.Dot(physicsController.MoveRigidbody.transform.up, Vector3.right);
                if (Mathf.Abs(dotVer) < 0.03f)
                {
                    toThatRotation = Quaternion.Euler(physicsController.MoveRigidbody.transform.rotation.eulerAngles + inTongsRotation);
                } else if (dotVer < 0.0f)
                {
                    toThatRotation = Quaternion.Euler(Player.Me.InverseLookRotation.eulerAngles + inTongsRotation);
                }
            }

            return toThatRotation;
        }
        return spawnPoint.transform.rotation;
    }

    public Vector3 MoveOffset(SpawnPoint forThis) {
        // The offset is used only for a spawn point owned by a Container, and only when the piece
        // is not in the player's hand or a container is the last hovered object. Every other case
        // gets Vector3.zero.
        if (forThis.Owner != null)
        {
            if (forThis.Owner is Container)
            {
                if (!KitchenInput.IsInPlayerHand(this) || (KitchenInput.Me.LastHovered is Container))
                {
                    return moveOffset;
                }
            }
        }

        return Vector3.zero;
    }

    public void OnMoveStart(SpawnPoint to) {

    }

    public void OnMoveMiddle() {

    }

    /// <summary>
    /// Turns clicking back on after the delay that OnMoveEnd started.
    /// </summary>
    IEnumerator enableClick(float time)
    {
        yield return new WaitForSeconds(time);

        CanBeClicked = true;
    }

    public void OnMoveEnd(SpawnPoint to, Vector3 offset) {
        // Clicks are blocked for 0.75 s after each move, so the click that ended a move cannot
        // start another one right away.
        CanBeClicked = false;
        StartCoroutine(enableClick(0.75f));

        bool inHand = to.InHand;

        // The kinematic state is chosen by destination, one set for in-hand and one for on-table.
        // The move rigidbody and the other parts have separate settings.
        PhysicsController.MoveRigidbody.IsKinematicExtended(inHand ? PhysicsController.kinematicInHand : PhysicsController.kinematicOnTable);
        SetRigidbodiesKinematic(inHand ? PhysicsController.kinematicPartsInHand : PhysicsController.kinematicPartsOnTable, PhysicsController.MoveRigidbody);

        // When the move rigidbody sits on a child object, the parents are nulled, the root is
        // snapped to the offset under the target, and the movable is collapsed. Otherwise the
        // piece is only reparented, and the Transform.parent setter keeps its world pose.
        if (PhysicsController.MoveRigidbody.gameObject != gameObject) {
            MovableBackup.NullMovableParents(this);
            transform.parent = to.transform;
            transform.localPosition = offset;
            transform.localRotation = Quaternion.identity;
            MovableBackup.CollapseMovable(this);
        } else {
            transform.parent = to.transform;
        }
        // Pieces that check bone distance skip the trigger reset.
        if (!checkBonesDistance)
        {
            StartCoroutine(ResetContainsTrigger());
        }

        MovableBackup.NullMovableParents(this);
    }

    /// <summary>
    /// Turns the contains trigger off for one frame so that its overlaps are re-evaluated when it
    /// is turned back on.
    /// </summary>
    IEnumerator ResetContainsTrigger() {
        PhysicsController.myContainsTrigger.enabled = false;
        yield return new WaitForEndOfFrame();
        PhysicsController.myContainsTrigger.enabled = true;
    }

    public bool OnMoveToSpawnPointStart(SpawnPoint spawnPoint) {
        return false;
    }

    public bool OnMoveToContainerStart(Container container) {
        return false;
    }

    public void OnMoveToSpawnPointEnd(SpawnPoint end) {
    }

    public void OnMoveToContainerEnd(Container container) {
    }

    public IEnumerator OnMoveToSpawnPointStartCoroutine(SpawnPoint where) {
        yield break;
    }

    public IEnumerator OnMoveToContainerStartCoroutine(Container container) {
        yield break;
    }

    public IEnumerator OnMoveToSpawnPointEndCoroutine(SpawnPoint end) {
        yield break;
    }

    public IEnumerator OnMoveToContainerEndCoroutine(Container container) {
        yield break;
    }

    public virtual void UsePrimitiveColliders() {

    }

    public virtual void UseDefaultColliders()
    {
        
    }

    public virtual void OnThrowChangeColliders() {

    }

    /// <summary>
    /// Wakes sleeping joint bodies so a thrown piece with bones does not stay frozen.
    /// </summary>
    public void OnThrow() {
        if (JointCorrection != null) {
            JointCorrection.WakeUpWhenIsSleeping();
        }
    }

    /// <summary>
    /// Pass-through hooks. Subclasses may redirect the spawn point used when the piece is picked or
    /// dropped.
    /// </summary>
    public virtual SpawnPoint OnPick(SpawnPoint where) {
        return where;
    }

    public virtual SpawnPoint OnDrop(SpawnPoint where) {
        return where;
    }

    public virtual void OnThrowCollision(Collision collision) {
        
    }

    /// <summary>
    /// Returns the new slices, or an empty list when slicing yields fewer than two pieces. A
    /// skinned piece is first baked into a static mesh, because the slicer works on that result.
    /// </summary>
    public List<ProductPart> KnifeCut(Vector4 planeInLocalSpace) {

        List<ProductPart> producedSlices = new List<ProductPart>();

        TransformSkinnedIfNeeded();
        List<ProductPart> results = Sliceable.Slice(planeInLocalSpace, false);
        if(results != null && results.Count > 1) {

            // The original checkers are copied before slicing changes them.
            // RefreshThermalAreasAfterCut then matches slice checkers to them by index.
            List<ThermalAreaChecker> originalThermalAreas = new List<ThermalAreaChecker>(thermalAreaCheckers);
            float volumeInGrams = PhysicsController.MoveRigidbody.mass;
            float volumeInLitres = PhysicsController.Volume;
            float quantityInGrams = stats.quantity;

            // Densities per litre are taken from the uncut piece. Mass 300 over 0.6 L gives 500
            // per litre, and quantity 250 gives about 416.7 per litre.
            float volumeInGramsPerLitre = volumeInGrams / volumeInLitres;
            float quantityInGramsPerLitre = quantityInGrams / volumeInLitres;

            ContainsTrigger originalContainsTrigger = PhysicsController.FirstContainsTrigger;

            for(int index = 0; index < results.Count; index++) {
                if(results[index] != null) {
                    ProductPart part = results[index].GetComponent<ProductPart>();
                    // Each slice gets cloned stats, so its quantity, flavours and thermal data are
                    // independent of the others.
                    part.stats = stats.Clone();

                    part.RefreshThermalAreasAfterCut(originalThermalAreas);

                    part.Rigidbodies.Clear();

                    MovableBackup.AddBackup(part.gameObject, true);
                    part.PhysicsController.MovableBackup.Detach();

                    part.PhysicsController.MoveRigidbody.ResetCenterOfMass();

                    // Each slice joins the container trigger the original was in, and registers
                    // its own trigger.
                    if (originalContainsTrigger != null)
                    {
                        originalContainsTrigger.Attach(part.PhysicsController, part.PhysicsController.MovableBackup);
                    }
                    part.PhysicsController.AddTrigger(part.PhysicsController);

                    // The cached and custom volumes are reset so that Volume is computed again for
                    // the slice's own shape before mass and quantity are derived from it.
                    part.PhysicsController.cachedVolume = 0.0f;
                    part.physicsController.customVolume = 0.0f;
                    part.PhysicsController.MoveRigidbody.mass = part.PhysicsController.Volume * volumeInGramsPerLitre;

                    part.PhysicsController.MoveRigidbody.sleepThreshold = 100;

                    // assign current part with temperature of part.
                    part.physicsController.temperature = this.physicsController.temperature;

                    part.stats.quantity = part.PhysicsController.Volume * quantityInGramsPerLitre;

                    producedSlices.Add(part);
                }
            }

            // Only the first two slices are balanced. If the quantities do not sum to the
            // original, both mass and quantity are rescaled. Quantities 120 and 125 out of 250
            // give a factor of about 1.0204. The first slice becomes ceil(122.45) = 123, and the
            // second gets the remainder, 127.
            float allSlicesMass = producedSlices[0].PhysicsController.MoveRigidbody.mass + producedSlices[1].PhysicsController.MoveRigidbody.mass;
            float allSlicesQuantity = producedSlices[0].stats.quantity + producedSlices[1].stats.quantity;

            float correctionMassAmpl = volumeInGrams / allSlicesMass;
            float correctionQuantityAmpl = quantityInGrams / allSlicesQuantity;

            if (correctionQuantityAmpl != 1)
            {
                producedSlices[0].PhysicsController.MoveRigidbody.mass *= correctionMassAmpl;
                producedSlices[0].stats.quantity = Mathf.Ceil(producedSlices[0].stats.quantity * correctionQuantityAmpl);
                // The second slice gets the exact remainder, so the totals always match the uncut
                // piece.
                producedSlices[1].PhysicsController.MoveRigidbody.mass = volumeInGrams - producedSlices[0].PhysicsController.MoveRigidbody.mass;
                producedSlices[1].stats.quantity = quantityInGrams - producedSlices[0].stats.quantity;
            }
        
            foreach(ProductPart part in producedSlices) {
                // The dictionary is copied because its values are changed while it is enumerated.
                // Flavours scale by slice Quantity over original Quantity, both rounded integers,
                // so 123/250 leaves 49.2 % of each flavour.
                Dictionary<int, float> takenFlavours = new Dictionary<int, float>(part.stats.takenFlavours);

                foreach(KeyValuePair<int, float> kvp in takenFlavours) {
                    part.stats.takenFlavours[kvp.Key] *= (float)part.Quantity / Quantity;
                }

                part.virtualProductPartStats.ForEach(value => value.quantity *= (float)part.Quantity / Quantity);
            }
        }

        return producedSlices;
    }

    /// <summary>
    /// Does nothing unless the piece is inside a container. Otherwise its millilitres become a new
    /// mixture fluid that is added to that container, and the piece's NullParentWhenInHand objects,
    /// including the move rigidbody's, are destroyed.
    /// </summary>
    public void MixCut(Vector3 cutPosition, Vector3 cutNormal)
    {
        float quantityMililitres = stats.quantity * stats.gramsToMililitersMultiplier;
        Color color = stats.color;
        float density = stats.density;

        ContainsTrigger containsTrigger = PhysicsController.FirstContainsTrigger;
        if (containsTrigger != null && containsTrigger.Container != null)
        {
            if (OnBlend != null)
            {
                OnBlend(this);
            }
            ProductPartStats mixtureStats = Singleton<ProductsManager>.Me.GetProductGroup(Constants.Me.fluidInfos.MixtureID).stats.CloneToPartStats(Constants.Me.fluidInfos.MixtureID, true, quantityMililitres);
            mixtureStats.thermalGoodness.CreateArea(true);
            mixtureStats.quantity = quantityMililitres;
            mixtureStats.color = color;
            mixtureStats.density = density;

            // Each thermal area of the mixture gets half the piece's average for each goodness
            // type.
            foreach (GoodnesType goodnessType in Enum.GetValues(typeof(GoodnesType)))
            {
                float averageValue = stats.thermalGoodness.GetAverageValue(goodnessType);
                float halfValue = averageValue / 2;
                foreach (var area in mixtureStats.thermalGoodness.Areas)
                {
                    area.SetVisualValue(halfValue);
                    area.SetPointValue(goodnessType, halfValue);
                }
            }

            // The piece's taken flavours are copied into the mixture and also added to the
            // container's flavoursMax, with keys created at 0 when missing.
            foreach (var tastePair in stats.takenFlavours)
            {
                if (!mixtureStats.takenFlavours.ContainsKey(tastePair.Key))
                {
                    mixtureStats.takenFlavours.Add(tastePair.Key, 0.0f);
                }
                mixtureStats.takenFlavours[tastePair.Key] += tastePair.Value;
                if (!containsTrigger.Container.flavoursMax.ContainsKey(tastePair.Key))
                {
                    containsTrigger.Container.flavoursMax.Add(tastePair.Key, 0);
                }
                containsTrigger.Container.flavoursMax[tastePair.Key] += tastePair.Value;
            }
            // The product's own flavour is added in proportion to volume. FlavourValue 0.2 over 50
            // ml adds 10 under the product's own ID.
            if (mixtureStats.takenFlavours.ContainsKey(stats.productID))
            {
                mixtureStats.takenFlavours[stats.productID] += stats.flavour.FlavourValue * quantityMililitres;
            } else
            {
                mixtureStats.takenFlavours.Add(stats.productID, stats.flavour.FlavourValue * quantityMililitres);
            }

            containsTrigger.Container.AddFluidToContainer(mixtureStats, quantityMililitres, physicsController.temperature);

            foreach (Transform item in NullParentWhenInHand)
            {
                Destroy(item.gameObject);
            }
        }
    }

    /// <summary>
    /// Returns true after turning a skinned piece into a static one with a baked mesh, and false
    /// when the renderer is not skinned. The renderer is aligned to the root with unit scale first,
    /// so both baked meshes match the root's space.
    /// </summary>
    public bool TransformSkinnedIfNeeded() {
        if(myRenderer as SkinnedMeshRenderer) {
            SkinnedMeshRenderer skinnedRenderer = (SkinnedMeshRenderer)myRenderer;
            SkinnedMeshRenderer skinnedRendererColl = myRendererColl;
            skinnedRenderer.transform.position = transform.position; //HACK
            skinnedRenderer.transform.rotation = transform.rotation; //HACK
            skinnedRenderer.transform.localScale = Vector3.one; //HACK

            // The old colliders are replaced by a convex MeshCollider baked from the collision
            // renderer. Unity requires convexity for mesh colliders on non-kinematic rigidbodies.
            foreach (Collider col in gameObject.GetComponents<Collider>())
            {
                Destroy(col);
            }
            MeshCollider collider = gameObject.AddComponent<MeshCollider>();
            Mesh bakedMesh = new Mesh();
            skinnedRendererColl.BakeMesh(bakedMesh);
            collider.convex = true;
            collider.sharedMesh = bakedMesh;
            Rigidbody rigidbody = gameObject.GetComponent<Rigidbody>();
            if(rigidbody == null) {
                // The total mass is read from the move and bone bodies before the new rigidbody is
                // added. The new body copies the old kinematic state and becomes the move
                // rigidbody.
                float totalMass = GetMassFromRigidbody();
                rigidbody = gameObject.AddComponent<Rigidbody>();
                rigidbody.mass = totalMass;
                if (physicsController != null && physicsController.MoveRigidbody != null) {
                    rigidbody.isKinematic = physicsController.MoveRigidbody.isKinematic;
                }
                
                PhysicsController.SetMoveRigidbody(rigidbody);
            }

            //mesh filter+renderer component
            Mesh bakedMeshForMF = new Mesh();
            Material mat = skinnedRenderer.sharedMaterial;
            skinnedRenderer.BakeMesh(bakedMeshForMF);
            myRenderer = gameObject.AddComponent<MeshRenderer>();
            meshFilter = gameObject.AddComponent<MeshFilter>(); 
            meshFilter.sharedMesh = bakedMeshForMF;
            myRenderer.sharedMaterial = mat;

            // The rigidbody list is cleared because the old bodies no longer belong to the piece.
            // Children that were in the null-parent list are destroyed. If any were destroyed,
            // UpdateTransform and JointCorrections are removed as well.
            Rigidbodies.Clear();
            PhysicsController.MovableBackup.DetachChildren();
            List<Transform> children = PhysicsController.MovableBackup.Children;
            int removedChildTransformCount = 0;
            for(int childIndex = children.Count - 1; childIndex >= 0; childIndex--) {
                if(NullParentWhenInHand.Contains(children[childIndex])) {
                    NullParentWhenInHand.Remove(children[childIndex]);
                    Destroy(children[childIndex].gameObject);
                    removedChildTransformCount++;
                }
            }
            if(removedChildTransformCount > 0) {
                UpdateTransform ut = gameObject.GetComponent<UpdateTransform>();
                if(ut != null) Destroy(ut);
                if(JointCorrection != null) Destroy(JointCorrection);
            }
            // Thermal checkers are moved onto the root while keeping their world pose.
            foreach(ThermalAreaChecker areaChecker in thermalAreaCheckers) {
                areaChecker.transform.SetParent(transform, true);
            }
            // Children holding skinned renderers or colliders are gathered first and removed
            // afterwards, because reparenting them while enumerating transform would change the
            // child list. The CP controller's child is kept.
            List<GameObject> trashedChildren = new List<GameObject>();
            foreach(Transform child in transform) {
                if(child.GetComponentsInChildren<SkinnedMeshRenderer>(true).Any() || child.GetComponentsInChildren<Collider>(true).Any()) {
                    if(child != physicsController.CPController.transform) {
                        trashedChildren.Add(child.gameObject);
                    }
                }
            }
            trashedChildren.ForEach(child => {
                child.transform.SetParent(null);
                Destroy(child);
            });
            return true;
        }

        return false;
    }

    /// <summary>
    /// In preserve mode, inactive checkers are destroyed, going backwards so removals do not shift
    /// indices still to be visited. Each remaining checker then takes the thermal area at the same
    /// index in the original list.
    /// </summary>
    private void RefreshThermalAreasAfterCut(List<ThermalAreaChecker> original) {
        if(ProductsManager.Me.PreserveThermalAreas) {
            for(int areaIndex = thermalAreaCheckers.Count - 1; areaIndex >= 0; areaIndex--) {
                if(!thermalAreaCheckers[areaIndex].gameObject.activeSelf) {
                    GameObject temp = thermalAreaCheckers[areaIndex].gameObject;
                    thermalAreaCheckers.Remove(thermalAreaCheckers[areaIndex]);
                    Destroy(temp);
                }
            }
            if(thermalAreaCheckers.Count > 0) {
                stats.thermalGoodness.Areas.Clear();
                for(int areaIndex = 0; areaIndex < thermalAreaCheckers.Count; areaIndex++) {
                    thermalAreaCheckers[areaIndex].thermalArea = original[areaIndex].thermalArea;
                    stats.thermalGoodness.Areas.Add(thermalAreaCheckers[areaIndex].thermalArea);
                }
            }
        } else {
            // Otherwise all areas collapse into one weighted average per goodness type.
            thermalAreaCheckers.Clear();

            float[] goodnessTypeThermalValue = new float[Enum.GetValues(typeof(GoodnesType)).Length];
            float[] iterations = new float[Enum.GetValues(typeof(GoodnesType)).Length];
            float[] minValues = new float[Enum.GetValues(typeof(GoodnesType)).Length];

            int index = 0;
            foreach(GoodnesType goodnessType in Enum.GetValues(typeof(GoodnesType))) {
                goodnessTypeThermalValue[index] = stats.thermalGoodness.GetAverageValue(goodnessType);
                index++;
            }
            foreach(ThermalGoodness.ThermalGoodnessArea area in stats.thermalGoodness.Areas) {
                index = 0;
                foreach(GoodnesType goodnessType in Enum.GetValues(typeof(GoodnesType))) {
                    float value = area.GetPointValue(goodnessType);
                    // An area within ±ThermalsInAveragePeriodCut of the average counts with weight
                    // 1. Below that band it counts with ThermalsUnderAverageCut, and above it with
                    // ThermalsAboveAverageCut. For example, take an average of 10, a band of 0.2,
                    // values 9, 5 and 15, and weights 2 and 0.5. That gives (9 + 10 + 7.5) / 3.5 ≈
                    // 7.57.
                    if(value > goodnessTypeThermalValue[index] - goodnessTypeThermalValue[index] * Constants.Me.ThermalsInAveragePeriodCut &&
                       value < goodnessTypeThermalValue[index] + goodnessTypeThermalValue[index] * Constants.Me.ThermalsInAveragePeriodCut) {

                        minValues[index] += value;
                        iterations[index]++;
                    } else {
                        if(value < goodnessTypeThermalValue[index]) {
                            minValues[index] += value * Constants.Me.ThermalsUnderAverageCut;
                            iterations[index] += Constants.Me.ThermalsUnderAverageCut;
                        } else {
                            minValues[index] += value * Constants.Me.ThermalsAboveAverageCut;
                            iterations[index] += Constants.Me.ThermalsAboveAverageCut;
                        }
                    }
                    index++;
                }
            }
            index = 0;
            for(; index < minValues.Length; index++) {
                minValues[index] = minValues[index] / iterations[index];
            }
            
            stats.thermalGoodness.Areas.Clear();
            // One fresh area is created, and the averages are written with the area count, which
            // is now 1.
            stats.thermalGoodness.CreateArea(true);
            index = 0;
            foreach(GoodnesType goodnessType in Enum.GetValues(typeof(GoodnesType))) {
                stats.thermalGoodness.SetAverageValue(goodnessType, minValues[index], stats.thermalGoodness.Areas.Count);
                index++;
            }
        }
    }

    public void OnAssign(DishComponent dc) {
       
    }

    /// <summary>
    /// Lets other code make the contains trigger re-evaluate its overlaps.
    /// </summary>
    public void ReEnterTriggers() {
        StartCoroutine(ResetContainsTrigger());
    }

    /// <summary>
    /// Adds the move body's mass to that of any bone bodies, skipping destroyed ones. Any
    /// exception, such as a missing move rigidbody, returns -1.
    /// </summary>
    public float GetMassFromRigidbody() {
        try {
            float totalMass = PhysicsController.MoveRigidbody.mass;
            if(JointCorrection != null) {
                foreach(Rigidbody rigid in JointCorrection.BonesRigidbodies) {
                    totalMass += rigid != null ? rigid.mass : 0;
                }
            }
            return totalMass;
        } catch {
            return -1;
        }
    }

    /// <summary>
    /// Quantity divided by 1000, so 250 gives 0.25. Returns -1 without stats.
    /// </summary>
    public float GetMass() {
        if(stats == null) {
            return -1;
        }

        return stats.quantity / 1000;
    }

    private void ReportDelta(VirtualProductSphereTrigger sphere)
    {
        // Reports pouring only for a sphere whose owner has a transporter. The reported product is
        // the one with the largest share in the sphere.
        if(sphere.Owner && sphere.Owner.ownerTransporter)
        {
            int productID = sphere.virtualProducts.OrderByDescending(x => x.Value).First().Key.productID;
            GUIKitchen.Me.pouring.ReportPouring(this, AttachedMovable as Container, productID);
        }
    }

    public void OnVirtualProductSphereHit(VirtualProductSphereTrigger sphere) {
        if(sphere.virtualProducts.Count > 0) {
            // Quantities from spheres tagged with a dish component are added up per component ID.
            if(sphere.notThis && sphere.notThis.DishComponent != null) {
                var id = sphere.notThis.DishComponent.ID;

                if(!componentsAndCounts.ContainsKey(id)) {
                    componentsAndCounts[id] = 0.0f;
                }
                componentsAndCounts[id] += sphere.quantity;
            }

            float sumOfQuantity = virtualProductPartStats.Sum(q => q.quantity);

            // Stays 1, so every multiplication by it below leaves the value unchanged.
            float globalCapCoefficient = 1.0f;

            // The keys are copied because RemoveContains changes the sphere's dictionary during
            // the loop.
            List<ProductPartStats> virtualProducts = new List<ProductPartStats>(sphere.virtualProducts.Keys);
            
            ReportDelta(sphere);

            foreach(var product in virtualProducts) {
                if(product.productID == Constants.Me.fluidInfos.MixtureID) {
                    // A mixture is broken down into its spice and fluid flavours. Each flavour
                    // value divided by 100 is the amount offered to this piece.
                    ProductStats productTemplate = Singleton<ProductsManager>.Me.GetProductStatsTemplate(stats.productID);

                    float productQuantityZone = sphere.quantity * sphere.virtualProducts[product] * globalCapCoefficient;

                    // Copied because the entry being enumerated is the mixture's own
                    // takenFlavours, and that dictionary is reduced inside the loop.
                    Dictionary<int, float> takenTastes = new Dictionary<int, float>(product.takenFlavours);

                    bool wasSmthCaped = false;

                    foreach(var takenTaste in takenTastes) {
                        float takenQ = 0.0f;
                        ProductGroup productFromDictionary = Singleton<ProductsManager>.Me.GetProductGroup(takenTaste.Key);
                        if(productFromDictionary.spice || productFromDictionary.fluid) {
                            float takenGo = takenTaste.Value / 100;

                            // The cap per millilitre is multiplied by GToMl. A cap of 0.01 on 100
                            // ml allows 1 in total.
                            float globalCap = productFromDictionary.spice ? productTemplate.onProductSpiceCapPerMilliliter : productTemplate.onProductFluidCapPerMilliliter;

                            globalCap *= GToMl;

                            ProductPartStats takenProduct = virtualProductPartStats.Find(fpps => fpps.productID == takenTaste.Key);
                            if(takenProduct == null) {
                                takenProduct = productFromDictionary.stats.CloneToPartStats(takenTaste.Key, productFromDictionary.fluid, takenGo); //stats of new product must be cloned from template
                                takenProduct.quantity = 0.0f;
                            }
                            if(takenProduct.quantity < globalCap) {
                                // Absorption stops at the cap. With 0.4 already held and 1.5
                                // offered against a cap of 1, only 0.6 is taken, and the mixture
                                // flavour falls by 60.
                                takenQ = takenProduct.quantity + takenGo <= globalCap ? takenGo : globalCap - takenProduct.quantity;
                                AddQuantityToProduct(takenProduct, takenProduct, takenQ);
                                wasSmthCaped = true;
                            }
                        }
                        // Once set, the flag stays true for the rest of this mixture's flavours.
                        // Later entries subtract takenQ 0, so for them only the removal check at 0
                        // or below applies.
                        if(wasSmthCaped) {
                            ProductPartStats grape = sphere.virtualProducts.FirstOrDefault(d => d.Key == product).Key;
                            if(grape != null) {
                                grape.takenFlavours[takenTaste.Key] -= takenQ * 100 * globalCapCoefficient;

                                if(grape.takenFlavours[takenTaste.Key] <= 0) {
                                    grape.takenFlavours.Remove(takenTaste.Key);
                                }
                            }
                        }
                    }

                    // A mixture with no flavours left is removed from the sphere.
                    var grapeSeed = sphere.virtualProducts.FirstOrDefault(d => d.Key == product).Key;
                    if(grapeSeed != null && grapeSeed.takenFlavours.Count == 0)
                    {
                        sphere.RemoveContains(grapeSeed);
                    }
                } else {
                    ProductGroup productFromDictionary = Singleton<ProductsManager>.Me.GetProductGroup(product.productID);
                    ProductStats productTemplate = Singleton<ProductsManager>.Me.GetProductStatsTemplate(stats.productID);
                    if(productFromDictionary.spice || productFromDictionary.fluid) {
                        // A plain spice or fluid offers sphere quantity × share, and that amount
                        // is absorbed only if the total stays strictly below the cap. With 0.7
                        // held, 0.4 offered and a cap of 1, nothing is taken and the sphere keeps
                        // the product.
                        product.quantity = sphere.quantity * sphere.virtualProducts[product] * globalCapCoefficient;

                        float globalCap = productFromDictionary.spice ? productTemplate.onProductSpiceCapPerMilliliter : productTemplate.onProductFluidCapPerMilliliter;

                        globalCap *= GToMl;

                        ProductPartStats takenProduct = virtualProductPartStats.Find(fpps => fpps.productID == product.productID);
                        if(takenProduct == null) {
                            takenProduct = product.Clone();
                            takenProduct.quantity = 0.0f;
                        }

                        if(takenProduct.quantity + product.quantity < globalCap) {
                            AddQuantityToProduct(takenProduct, product, product.quantity);
                            // Since the coefficient is 1, the share drops to 0 and the product is
                            // removed from the sphere.
                            sphere.virtualProducts[product] -= sphere.virtualProducts[product] * globalCapCoefficient;

                            if(sphere.virtualProducts[product] <= 0) {
                                sphere.RemoveContains(product);
                            }
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Ignores amounts of 0 or less. The entry is registered if new, and the amount goes to the
    /// first entry with the same productID. Taken flavours rise by FlavourValue × value, so 0.6 at
    /// FlavourValue 50 adds 30.
    /// </summary>
    private void AddQuantityToProduct(ProductPartStats ppsTemplate, ProductPartStats product, float value) {
        if(value <= 0) {
            return;
        }

        if(!virtualProductPartStats.Contains(ppsTemplate)) {
            virtualProductPartStats.Add(ppsTemplate);
        }

        virtualProductPartStats.First(p => p.productID == ppsTemplate.productID).quantity += value;

        if(!stats.takenFlavours.ContainsKey(product.productID)) {
            stats.takenFlavours.Add(product.productID, 0);
        }

        stats.takenFlavours[product.productID] += product.flavour.FlavourValue * value;
    }

    public MovableSave SaveYourself()
    {
        return new ProductPartSave().Set(this);
    }

    /// <summary>
    /// Returns the share of the wanted amount that is present, clamped to 0–1, so 30 of 50 gives
    /// 0.6. Asking for 0 gives 1, and a component never received gives 0.
    /// </summary>
    public float GetAdditionalIngredientContentGrade(DishComponent component, float quantityWanted) {
        if(quantityWanted == 0) return 1.0f;
        float ingredientCount; 
        if(componentsAndCounts.TryGetValue(component.ID, out ingredientCount)) {
            return Mathf.Clamp01(ingredientCount / quantityWanted);
        }
        return 0.0f;
    }

    /// <summary>
    /// This override only logs an error; the hover window is filled through hoverWindow.Show in
    /// OnHover.
    /// </summary>
    protected override void sendInfoToHoverWindow() {
        Debug.LogError("ProductPart doesn't implement this");
    }

    /// <summary>
    /// Lower bounds are exclusive: below 5 is Cold, below 22 is Cool, below 50 is Warm, and
    /// anything else is Hot. Exactly 22 is Warm.
    /// </summary>
    public static TemperatureRange GetTemperatureRange(float Temperature)
    {
        if (Temperature < coolThreshold) {
            return TemperatureRange.Cold;
        }
        if (Temperature < warmThreshold) {
            return TemperatureRange.Cool;
        }
        if (Temperature < hotThreshold) {
            return TemperatureRange.Warm;
        }
        return TemperatureRange.Hot;
    }

    public float Temperature {
        get {
            // Reads the cached physics field, which Awake fills.
            return physicsController.temperature;
        }
    }

    public TemperatureRange TemperatureRange {
        get {
            return GetTemperatureRange(Temperature);
        }
    }

    public const float coolThreshold = 5.0f;
    public const float warmThreshold = 22.0f;
    public const float hotThreshold = 50.0f;

    public IMovable AttachedMovable { get; set; }

    /// <summary>
    /// Adds up the average visual value of every goodness type.
    /// </summary>
    public float GetSummarizedHeat() {
        float value = 0;
        foreach(GoodnesType type in Enum.GetValues( typeof(GoodnesType))){
            value += stats.thermalGoodness.GetAverageVisualValue(type);
        }

        return value;
    }

    [SerializeField]
    protected float productVolumeMultiplier = 1.0f;
    public float ProductVolumeMultiplier {
        get {
            return productVolumeMultiplier;
        }
    }

    /// <summary>
    /// Destroys the joint bones as well, because they are not destroyed together with this object.
    /// </summary>
    public void DestroyBonesIfExist() {
        if(JointCorrection != null) {
            JointCorrection.Bones.ForEach(x => Destroy(x));
        }
    }

    /// <summary>
    /// When true, OnMoveEnd does not reset the contains trigger.
    /// </summary>
    public bool checkBonesDistance;
    #region Sound
    private ParticleSystem _smokeParticles;
    private bool SoundIsPlaying = false;
    public void PlaySound(GoodnesType gt) {
        switch(gt) {
            case GoodnesType.ThermalFrying:
                SoundIsPlaying = true;
                // Frying and grilling share the same cue. It is played once and left to finish on
                // its own, and StopSound ends it.
                MasterAudio.PlaySound3DAtTransformAndForget("Frying", transform);
                break;
            case GoodnesType.ThermalGrilled:
                SoundIsPlaying = true;
                MasterAudio.PlaySound3DAtTransformAndForget("Frying", transform);
                break;
        }
    }

    /// <summary>
    /// Stops every sound on this transform, not only the frying cue.
    /// </summary>
    private void StopSound() {
        SoundIsPlaying = false;        
        MasterAudio.StopAllSoundsOfTransform(this.gameObject.transform);
    }

    #endregion
    /// <summary>
    /// Explicit IMovable implementation that returns this component's own GameObject.
    /// </summary>
    GameObject IMovable.gameObject {
        get {
            return gameObject;
        }
    }
}
