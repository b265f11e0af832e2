/*
 * A checkout spawn point that accepts only containers. Clicking it with a plate in hand puts the
 * plate into the first free slot, registers it with CheckoutStand and starts the launch sequence.
 * Removing a container from it clears that container from the finalContainer of any current
 * recipe.
 */
using System.Linq;

public class CheckoutSpawnPoint : SpawnPoint {
    /// <summary>
    /// Does not call the base implementation; it only detaches recipes and returns the same
    /// movable.
    /// </summary>
    public override IMovable UnregisterMovable(IMovable what, bool stayInHand = false) {
        // ToList materializes the matches before ForEach changes them.
        if (what is Container)
            RecipesManager.Me.currentRecipes.Where(p => p.finalContainer == (Container)what).ToList().ForEach(c => c.finalContainer = null);
        return what;
    }

    public bool CanUseCheckout = true;

    public override void RegisterMovable(IMovable toRegister, bool copy, bool pay) {
        base.RegisterMovable(toRegister, copy, pay);
    }

    public void ClearSpawnPoints() {
        for (int i = 0; i < spawnPoints.Count; i++) {
            if (spawnPoints[i].spawn != null)
                spawnPoints[i].spawn = null;
        }
    }

    /// <summary>
    /// True when this point holds nothing, its owner is enabled, the player holds a container and
    /// checkout is allowed.
    /// </summary>
    public bool CanBeginLaunch {
        get {
            return spawn == null && !OwnerDisabled && Player.Me.ActiveContainer != null && CanUseCheckout;
        }
    }

    public override void OnLeftClick() {
        if (ActionsManager.Me.StandardActionsAreLocked)
            return;
        if (!CanUseCheckout)
            return;
        if (!CheckDestination(Player.Me.ActiveMovable, this))
            return;
        for (int i = 0; i < spawnPoints.Count; i++) {
            if (spawnPoints[i].spawn == null) {
                DishesSetMenager.Me.ActualPlate = Player.Me.ActiveContainer;
                CheckoutStand.Me.AddNewPlate(Player.Me.ActiveContainer);
                // Last() is the plate AddNewPlate just appended, so the launch uses the held
                // container before Drop places it in the slot.
                CheckoutStand.Me.BeginLaunch(CheckoutStand.Me.platesReadyToBringOut.Last());
                ActionsManager.Me.Drop(this.spawnPoints[i], null);
                return;
            }
        }
    }

    protected override bool CheckMove(IMovable movable) {
        if (movable is Container)
            return true;
        else {
            return false;
        }
    }

    /// <summary>
    /// Calls UnregisterMovable on each slot holding this container; for a non-container it does
    /// nothing.
    /// </summary>
    public void UnregisterPlateFromSpawnPoint(IMovable what) {
        if (what is Container) {
            spawnPoints.Where(p => p.spawn == what).ToList().ForEach(d => {
                d.UnregisterMovable(what);
            });
        }
    }
}
