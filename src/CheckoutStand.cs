/*
 * Coordinates the checkout stand that finishes dishes. Dropping a plate on SpawnPoint calls
 * AddNewPlate and BeginLaunch, which reset the camera, make the plate's parts kinematic and pass
 * EndLaunch to Lock; EndLaunch then enables input and, for plates, opens the tablet. BringOutOrder
 * matches the plate's parts to the recipe, ends the recipe and closes the door; once the
 * simulation ticks, it shows the final window and destroys the plate with its parts. ExitCheckout
 * unwinds one layer per call, and LockedAction blocks input while the photo-mode camera moves.
 */
using System;

using System.Collections;

using System.Collections.Generic;

using System.Linq;

using DarkTonic.MasterAudio;

using TMPro;

using UnityEngine;

public class CheckoutStand : WorkStand, IInputLocking {
    public Container currentContainer;
    public static event Action<RecipeHistory> OnBringOutOrder;
    /// <summary>
    /// Falls back to a scene search when Awake has not yet run; Awake then assigns this instance.
    /// </summary>
    public static CheckoutStand Me {
        get {
            if (me == null) me = FindObjectOfType<CheckoutStand>();
            return me;
        }
    }

    [Header("Environment")]
    public CheckoutDumpwaiterDoor Door;
    public CheckoutTranporter Transporter;
    public CheckoutStandTablet Tablet;
    public CheckoutPhotoMode PhotoMode;
    public CheckoutSpawnPoint SpawnPoint;
    public bool isActive;
    public bool LockedAction;
    /// <summary>
    /// Set when entry came from a dropped plate. It makes EndLaunch open the tablet and makes
    /// ExitCheckout hand the plate back.
    /// </summary>
    private bool openViaFinalDishTrigger = false;
    public bool DuringCheckout;

    /// <summary>
    /// Camera pose captured in Awake; it is restored when a plate launches, on exit and when photo
    /// mode closes.
    /// </summary>
    private Vector3 camPointAwakePosition;
    private Quaternion camPointAwakeRotation;    
    
    private static CheckoutStand me;
    [Header("CheckoutStand")]
    public List<Container> platesReadyToBringOut = new List<Container>();
    /// <summary>
    /// Plates queued by BringOutOrder and destroyed by showFinal once the final window opens.
    /// </summary>
    private List<Container> platesThatWereGivenOut = new List<Container>();
    public List<Order> currentOrders = new List<Order>();
    /// <summary>
    /// Parts destroyed along with the next plate; a part that leaves the trigger is dropped from
    /// this list.
    /// </summary>
    private List<ProductPart> UndesirableProductParts = new List<ProductPart>();

    /// <summary>
    /// currentContainer tracks the latest plate, so ExitCheckout can put it back in the player's
    /// hand.
    /// </summary>
    internal void AddNewPlate(Container activeContainer) {
        this.currentContainer = activeContainer;
        this.platesReadyToBringOut.Add(activeContainer);
    }

    public override void Awake() {
        base.Awake();
        this.camPointAwakePosition = this.cameraPoint.localPosition;
        this.camPointAwakeRotation = this.cameraPoint.localRotation;
        me = this;
    }

    public void AddNewOrder(Recipe r) {
        Order nR = new Order();
        nR.SetRecipe(r);
        currentOrders.Add(nR);
    }

    public void BeginLaunch() {
        Lock(EndLaunch);
    }

    /// <summary>
    /// A null container does nothing. Hand spawn following stops here and is turned back on by
    /// ExitCheckout.
    /// </summary>
    public void BeginLaunch(Container c) {
        if (c == null) return;
        Player.Me.HandSpawnPoint.shouldFollow = false;
        this.openViaFinalDishTrigger = true;

        this.cameraPoint.localPosition = this.camPointAwakePosition;
        this.cameraPoint.localRotation = this.camPointAwakeRotation;

        Transporter.SetAllPartsAsKinematic(c);
        BeginLaunch();
    }

    /// <summary>
    /// Returns early when the recipe has no final container. Each solid part goes to the first dish
    /// component with a requirement for its ID. Any unmatched ID is added to extraProducts once, so
    /// two stray parts with the same ID give one entry. Virtual stats are checked the same way, but
    /// only fluid ones.
    /// </summary>
    public void PrepareDishToCheckout(Recipe selected) {
        if (selected.finalContainer == null) return;
        selected.ClearComponents();
        selected.AddCheckOutContainer(selected.finalContainer);
        foreach (ProductPart pp in selected.finalContainer.parts) {
            if (!AssignProductToDish(pp, selected)) {
                if (!selected.extraProducts.Contains(pp.ID)) selected.extraProducts.Add(pp.ID);
            }
        }
        List<ProductPartStats> notAssignedYet = new List<ProductPartStats>();
        foreach (ProductPartStats pps in selected.finalContainer.virtualProductPartStats) {
            if (pps.fluid && !AssignFluidToDish(pps, selected)) {
                if (!selected.extraProducts.Contains(pps.productID)) selected.extraProducts.Add(pps.productID);
            }
        }
    }

    public void BringOutOrder(Recipe selected) {
        // Preparation runs before EndRecipe, so the component assignments are in place when the
        // recipe ends.
        PrepareDishToCheckout(selected);

        platesThatWereGivenOut.Add(selected.finalContainer);

        MasterAudio.PlaySound3DAtTransformAndForget("ElevatorWork", this.transform, 1f, null, 1f);

        var recipeHistoryCreated = RecipesManager.Me.EndRecipe(selected, false, -1, false, false);
        this.Door.Close();
        // Only the last RecipeHistory in the returned list is shown and broadcast. The coroutine
        // yields before doing anything, so the event below fires before the final window opens.
        StartCoroutine(showFinal(recipeHistoryCreated[recipeHistoryCreated.Count - 1]));

        if (OnBringOutOrder != null) {
            OnBringOutOrder(recipeHistoryCreated[recipeHistoryCreated.Count - 1]);
        }
    }

    /// <summary>
    /// isActive lets Update poll for the right-click exit.
    /// </summary>
    public void EndLaunch() {
        isActive = true;
        if (openViaFinalDishTrigger) {
            this.Tablet.Use();
        }
    }

    public void ExitCheckoutOnEndOrder() {
        // Clearing the flag first sends the exit down the else branch, so it does not pick the
        // plate back up.
        this.openViaFinalDishTrigger = false;
        ExitCheckout();
    }

    /// <summary>
    /// Each call closes only the innermost layer: photo mode first, then a tablet screen other than
    /// the main menu. Only from the main menu does it leave the stand. Nothing happens while the
    /// dish analyzer window is open.
    /// </summary>
    public void ExitCheckout(bool destroyContainer = false) {
        if (GUIKitchen.Me.dishAnalyzerWindow.IsActive) return;

        if (this.PhotoMode.Active) {
            StartCoroutine(ClosePhotoMode());
            return;
        }
        else if (Tablet.GUI.CurrentMode != TabletGUI.Mode.MainMenu) {
            Tablet.GUI.Back();
            return;
        }

        Tablet.Exit();
        isActive = false;


        // Player.Lock receives the callback that restores the cursor and clicks; with
        // destroyContainer, that callback also closes the final window.
        if (destroyContainer) {
            Player.Me.Lock(FinalExitWithContainerDestroy);
        }
        else {
            Player.Me.Lock(FinalExit);
        }

        if (openViaFinalDishTrigger) {
            if (currentContainer != null) {
                // The plate goes back to the hand, and following resumes in the pick callback.
                ActionsManager.Me.Pick(currentContainer, SetPlayerHandSpawnPointFollowSettings);
            }
            else {
                SetPlayerHandSpawnPointFollowSettings();
            }
            this.openViaFinalDishTrigger = false;
        }
        else {
            Player.Me.HandSpawnPoint.shouldFollow = true;
        }

        cameraPoint.localPosition = camPointAwakePosition;
        cameraPoint.localRotation = camPointAwakeRotation;
    }

    private void SetPlayerHandSpawnPointFollowSettings() {
        Player.Me.HandSpawnPoint.ResetFollowObjectTransform();
        // Following is re-enabled one frame after the follow transform is reset.
        CoroutineManager.Me.StartWaitForNextFrame(() => Player.Me.HandSpawnPoint.shouldFollow = true);
    }

    /// <summary>
    /// When several orders share the recipe, the loop keeps the last match, so only that one is
    /// removed.
    /// </summary>
    public void RemoveOrder(Recipe r) {
        Order curO = null;
        foreach (Order o in currentOrders) {
            if (o.recipe == r) {
                curO = o;
            }
        }
        if (curO != null) {
            currentOrders.Remove(curO);
        }
        else {
            Debug.Log("Something trying delete not existing recipe");
        }
    }

    public override void Update() {
        if (isActive) {
            InputControl();
        }
    }

    void InputControl() {
        // Set during photo-mode camera moves, so a right-click cannot exit mid-transition.
        if (LockedAction) {
            return;
        }
        if (JoyfulInput.GetButtonDown("RightClick") && !GUIKitchen.Me.finalWindow.IsActive) {
            ExitCheckout();
        }
    }

    public IEnumerator OpenPhotoMode() {
        LockedAction = true;
        PhotoMode.ResetPivot();
        // Each frame covers 18% of the remaining distance, so a 1 m gap drops under 0.1 m after 12
        // frames (0.82^12 ≈ 0.09); the camera then snaps into place.
        while (Vector3.Magnitude(CameraPoint.position - this.Tablet.CameraZoomPoint.position) > 0.1f) {
            CameraPoint.position = Vector3.Lerp(CameraPoint.position, this.Tablet.CameraZoomPoint.position, .18f);
            CameraPoint.rotation = Quaternion.Slerp(CameraPoint.rotation, this.Tablet.CameraZoomPoint.rotation, .18f);
            yield return null;
        }

        CameraPoint.position = this.Tablet.CameraZoomPoint.position;
        CameraPoint.rotation = this.Tablet.CameraZoomPoint.rotation;

        // The camera point index is the last occupied slot, or -1 when none is occupied, which
        // Activate turns into 0.
        PhotoMode.Activate(0, .3f, this.SpawnPoint.spawnPoints.FindLastIndex(p => p.spawn != null));
        this.Tablet.gameObject.SetActive(false);

        // Matches the 0.3 s fade before the stand's camera point is hidden.
        yield return new WaitForSecondsRealtime(.30f);
        CameraPoint.gameObject.SetActive(false);

        LockedAction = false;
    }

    public IEnumerator ClosePhotoMode() {
        LockedAction = true;

        CameraPoint.gameObject.SetActive(true);

        PhotoMode.Deactivate(0, .3f);
        // Waits for the fade to cover the view before the tablet and camera return.
        yield return new WaitForSecondsRealtime(.30f);

        this.Tablet.gameObject.SetActive(true);
        StartCoroutine(PresentationUtils.ActionAfterSeconds(() => {
            Tablet.GUI.Back();
        }, .2f));
        
        // Moves 12% of the remaining local distance per frame until within 0.03, then snaps to the
        // Awake pose.
        while (Vector3.Magnitude(CameraPoint.localPosition - this.camPointAwakePosition) > 0.03f) {
            CameraPoint.localPosition = Vector3.Lerp(CameraPoint.localPosition, this.camPointAwakePosition, .12f);
            CameraPoint.localRotation = Quaternion.Slerp(CameraPoint.localRotation, this.camPointAwakeRotation, .12f);
            yield return null;
        }

        CameraPoint.localPosition = this.camPointAwakePosition;
        CameraPoint.localRotation = this.camPointAwakeRotation;

        Tablet.GoTo(CheckoutStandTablet.TabletPosition.Player);
        LockedAction = false;
    }

    void FinalExit() {
        // If the tablet is still at the player position, logs an error and returns without
        // restoring the cursor and clicks.
        if (Tablet.ActualPosition == CheckoutStandTablet.TabletPosition.Player) {
            Debug.LogError("Tablet is not at default state");
            return;
        }
        KitchenInput.Me.SetCursor(true);
        KitchenInput.Me.EnableClick();
    }

    void FinalExitWithContainerDestroy() {
        if (Tablet.ActualPosition == CheckoutStandTablet.TabletPosition.Player) {
            Debug.LogError("Tablet is not at default state");
            return;
        }
        KitchenInput.Me.SetCursor(true);
        KitchenInput.Me.EnableClick();
        GUIKitchen.Me.finalWindow.CloseWindow();
    }

    /// <summary>
    /// Object.Destroy takes effect at the end of the frame, so c can still be unregistered from the
    /// spawn slots afterwards. The order is child movables, then leftover unwanted parts, then the
    /// container with its ancestors.
    /// </summary>
    public void DestroyContainerWithParts(Container c) {

        foreach (IMovable movable in c.MovablesRecursive) {
            Destroy(movable.gameObject);
        }
        c.movables.Clear();

        foreach (ProductPart pp in UndesirableProductParts) {
            if (pp != null)
                Destroy(pp.gameObject);
        }
        UndesirableProductParts.Clear();
        FindAtlastParentContainer(c);
        ActionsManager.Me.ClearCurrentMovables();
        this.SpawnPoint.UnregisterPlateFromSpawnPoint(c);
    }

    /// <summary>
    /// Collects the container and every ancestor up to the scene root, then destroys them all; an
    /// object A under B under root R destroys all three.
    /// </summary>
    private void FindAtlastParentContainer(Container closestContainer) {
        List<GameObject> destroyContainers = new List<GameObject>();
        GameObject that = closestContainer.gameObject;
        while (true) {
            destroyContainers.Add(that);
            if (that.transform.parent != null) {
                that = that.transform.parent.gameObject;
            }
            else {
                break;
            }
        }
        foreach (var gm in destroyContainers) {
            Destroy(gm);
        }
    }

    /// <summary>
    /// Objects inside the stand's trigger have temperature reduction switched off; OnTriggerExit
    /// switches it back on.
    /// </summary>
    void OnTriggerEnter(Collider other) {
        TrySetTemperatureReduction(other.gameObject, false);
        ProductPart pp = MovableBackup.TryGetComponent<ProductPart>(other.gameObject);
        if (pp != null) {
        }
    }

    void OnTriggerExit(Collider other) {
        TrySetTemperatureReduction(other.gameObject, true);
        ProductPart pp = MovableBackup.TryGetComponent<ProductPart>(other.gameObject);
        if (pp != null) {
            if (UndesirableProductParts.Contains(pp)) {
                UndesirableProductParts.Remove(pp);
            }
        }
    }

    /// <summary>
    /// The first component whose requirements list the fluid's product ID takes it; false means the
    /// fluid becomes an extra product.
    /// </summary>
    bool AssignFluidToDish(ProductPartStats pps, Recipe currentRecipe) {
        foreach (DishComponent dc in currentRecipe.dishComponents) {
            foreach (DishComponentQualityRequirements dcqr in dc.qualityRequirements) {
                if (pps.productID == dcqr.productID) {
                    dc.AssignFluidOwner(pps);
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Same search for a solid part, matched by its ID.
    /// </summary>
    bool AssignProductToDish(ProductPart pp, Recipe currentRecipe) {
        foreach (DishComponent dc in currentRecipe.dishComponents) {
            foreach (DishComponentQualityRequirements dcqr in dc.qualityRequirements) {
                if (pp.ID == dcqr.productID) {
                    dc.AssignProductOwner(pp);
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Waits one frame, then waits until StandsManager reports a simulation tick, then one more
    /// frame before showing the result and destroying each given-out plate.
    /// </summary>
    IEnumerator showFinal(RecipeHistory rh) {
        yield return new WaitForEndOfFrame();
        while (!StandsManager.Me.SimTick) {
            yield return new WaitForEndOfFrame();
        }
        yield return new WaitForEndOfFrame(); //just 1 frame is not enough for game to do its thiings
        GUIKitchen.Me.finalWindow.OpenWindow(rh);
        foreach (Container c in platesThatWereGivenOut) {
            DestroyContainerWithParts(c);
        }
        platesThatWereGivenOut.Clear();
    }

    /// <summary>
    /// Debug helper on the inspector context menu that logs the GameObject of each active window.
    /// </summary>
    [ContextMenu("ShowListActiveWindows")]
    void ShowListActiveWindows() {
        foreach (GUIGenericWindow gw in GUIGenericWindow.activeWindows) {
            Debug.Log(gw.gameObject);
        }
    }

    /// <summary>
    /// Objects without MovablePhysics are ignored.
    /// </summary>
    void TrySetTemperatureReduction(GameObject gb, bool value) {
        MovablePhysics mp = gb.GetComponent<MovablePhysics>();
        if (mp != null) {
            mp.temperatureReduction = value;
        }
    }
}
