/*
 * Chooses the custom cursor icon shown each frame from what the player holds and hovers. Update
 * either keeps a cursor forced by ShowCursor until its timer runs out, or builds a list of
 * candidate cursors in a fixed order of checks. It then hands that list to PickCursor, which tries
 * only the first candidate. Earlier checks therefore take priority over later ones. SetCursor
 * turns on the child CustomCursorDisplay objects whose type matches and turns off all the others.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class CustomCursorsController : MonoBehaviour {

    /// <summary>
    /// The cursor ShowCursor set, re-applied every frame while forcedCursorTime is not negative.
    /// </summary>
    private CustomCursor forcedCursor;

    /// <summary>
    /// Seconds left for the forced cursor. Any negative value means no cursor is forced, which is
    /// also the starting state.
    /// </summary>
    private float forcedCursorTime = -1;

    /// <summary>
    /// Start replaces this with every child display, inactive ones included, so hidden cursors can
    /// be found and turned on.
    /// </summary>
    public List<CustomCursorDisplay> displays = new List<CustomCursorDisplay>();

    public CustomCursor CurrentCursor { get; private set; }

    void Start() {
        displays = GetComponentsInChildren<CustomCursorDisplay>(true).ToList();
    }

    void Update() {
        // With a time of 0 the forced cursor still holds for one Update, because 0 passes the
        // check and only then drops below zero.
        if (forcedCursorTime >= 0) {
            SetCursor(forcedCursor);
            forcedCursorTime -= Time.deltaTime;
        } else {
            var CursorsToDisplay = new List<CustomCursor>();
            var Hovered = LanleTix.Singleton<KitchenInput>.Me.CurrentHovered;
            // Returns before PickCursor, so the previous frame's cursor stays on screen while the
            // hovered object is attached to the held movable.
            if (Hovered && Hovered.IsAttachedToMovableInHand) {
                return;
            }
            var held = Player.Me.ActiveMovable;
            ContextObjectData heldContextComponent = null;
            ContextObjectData hoveredContextComponent = null;
            if (Player.Me.ActiveMovable != null)
                heldContextComponent = held.gameObject.GetComponent<ContextObjectData>();
            if (LanleTix.Singleton<KitchenInput>.Me.CurrentHovered != null)
                hoveredContextComponent = Hovered.gameObject.GetComponent<ContextObjectData>();

            // Throw is added first, so while throw progress is above 0.05 it wins over every later
            // candidate.
            if (GUIKitchen.Me.throwProgressBar.Progress > 0.05f) {

                CursorsToDisplay.Add(CustomCursor.Throw);
            }

            // Repair icons
            if (!(held is Phone) || !(Hovered is PhoneBase)) {
                switch (LanleTix.Singleton<RepairMode>.Me.iconMode) {
                    case RepairMode.IconMode.Repair:
                        CursorsToDisplay.Add(CustomCursor.Repair);
                        break;
                    case RepairMode.IconMode.CantAfford:
                        CursorsToDisplay.Add(CustomCursor.CantAffordRepair);
                        break;
                    case RepairMode.IconMode.Fixed:
                        CursorsToDisplay.Add(CustomCursor.Repaired);
                        break;
                    default:
                        break;
                }
            }

            IMovable hoveredMovable = Hovered as IMovable;

            // right context actions

            bool isSpatula = false;
            bool isKnife = false;

            // Context cursors need context mode on plus a context that is both available and
            // executable.
            if (LanleTix.Singleton<ContextStrategyController>.Me.IsContextControllMode
                    && LanleTix.Singleton<ContextStrategyController>.Me.IsAvailableContext(null, null, null)
                    && LanleTix.Singleton<ContextStrategyController>.Me.CanExecuteAvailableContext()) {
                if (Player.Me.ActiveMovable != null) {
                    if (heldContextComponent) {
                        switch (heldContextComponent.Type) {
                            case ContextObjectsTypes.Fluids:
                                CursorsToDisplay.Add(CustomCursor.Fluid);
                                break;
                            case ContextObjectsTypes.Spices:
                                CursorsToDisplay.Add(CustomCursor.Spice);
                                break;
                            case ContextObjectsTypes.Blender:
                                CursorsToDisplay.Add(CustomCursor.Blender);
                                break;
                            case ContextObjectsTypes.Knife:
                                if (Hovered is ProductPart) {
                                    ProductPart hoveredPart = (Hovered as ProductPart);
                                    if (LanleTix.Singleton<ContextStrategyController>.Me.CanExecuteAvailableContext()) {
                                        CursorsToDisplay.Add(CustomCursor.Cutting);

                                        // isKnife stops the later container-based knife check from
                                        // adding Cutting a second time.
                                        isKnife = true;
                                    } else {
                                        CursorsToDisplay.Add(CustomCursor.CannotCut);
                                    }
                                }
                                break;
                            case ContextObjectsTypes.ProductPart:
                                // A held product part over a hot plate or grill shows Placing;
                                // over anything else it shows Spoon.
                                if (hoveredContextComponent != null
                                     && (hoveredContextComponent.Type == ContextObjectsTypes.HotPlate
                                     || hoveredContextComponent.Type == ContextObjectsTypes.Grill)) {
                                    CursorsToDisplay.Add(CustomCursor.Placing);
                                } else {
                                    CursorsToDisplay.Add(CustomCursor.Spoon);
                                }
                                break;
                            case ContextObjectsTypes.Fork:
                                // Fork is skipped when the hovered movable is the one attached to
                                // the held item.
                                if (hoveredMovable != null && hoveredMovable.AttachedMovable != Player.Me.ActiveMovable)
                                    CursorsToDisplay.Add(CustomCursor.Fork);
                                break;
                            case ContextObjectsTypes.Spatula:
                                // Flip shows when no movable is hovered, or when the hovered
                                // movable is not attached to the held spatula. isSpatula is set in
                                // either case, so the later spatula check does not add AnyContext.
                                if (hoveredMovable != null && hoveredMovable.AttachedMovable != Player.Me.ActiveMovable)
                                    CursorsToDisplay.Add(CustomCursor.Flip);
                                else if (hoveredMovable == null)
                                    CursorsToDisplay.Add(CustomCursor.Flip);
                                isSpatula = true;
                                break;
                            default:
                                break;
                        }
                    }

                    if (hoveredContextComponent) {
                        switch (hoveredContextComponent.Type) {
                            case ContextObjectsTypes.Sink:
                                CursorsToDisplay.Add(CustomCursor.Emptying);
                                break;
                            default:
                                break;
                        }
                    }

                    // Tap shows only when both the held and the hovered objects belong to the
                    // Containers group.
                    if (heldContextComponent && hoveredContextComponent
                        && heldContextComponent.Groups == ContextObjectsGroups.Containers
                        && hoveredContextComponent.Groups == ContextObjectsGroups.Containers) {
                        CursorsToDisplay.Add(CustomCursor.Tap);
                    }
                }
            }

            // context actions dependent on hovered part-type object
            if (!isSpatula && heldContextComponent != null && heldContextComponent.Type == ContextObjectsTypes.Spatula && Hovered is Container
              && hoveredMovable.AttachedMovable != Player.Me.ActiveMovable) {
                // Reached only when the context block did not handle a held spatula, for example
                // outside context mode.
                CursorsToDisplay.Add(CustomCursor.AnyContext);
            }

            // A knife over a slicing container shows Cutting even when the context block did not
            // run.
            if (!isKnife && heldContextComponent != null && heldContextComponent.Type == ContextObjectsTypes.Knife && Hovered is Container) {
                Container c = Hovered as Container;
                if (c.category == UtensilCategory.Slicing) {
                    CursorsToDisplay.Add(CustomCursor.Cutting);
                }
            }

            // Handle cursor for placing down on surface
            CursorsToDisplay.AddRange(HandlePuttingDown(Hovered, held));

            Fork attachedFork = held as Fork;
            SpatulaController attachedSpatula = held as SpatulaController;

            // A cash expense within the last 0.25 seconds shows Buy, and for that frame it skips
            // the hover-based buy, hot-product and take-out checks.
            if (Time.time - PlayerStats.Me.LastExpenseTime < 0.25f) {
                CursorsToDisplay.Add(CustomCursor.Buy);

            } else if (Hovered) {
                // Buy containers and stuff
                Stack stack = Hovered as Stack;
                // Buying from a stack needs the BuyContainers ability and empty hands. The current
                // cash is compared with the cost of the container template.
                if (stack && Player.Me.HasAbilityForSchool(PlayerActionAbility.BuyContainers) && held == null) {
                    var template = LanleTix.Singleton<StandsManager>.Me.GetContainerTemplate(stack.idToCreate, false);
                    if (template) {
                        var container = template.GetComponent<Container>();
                        CursorsToDisplay.Add(PlayerStats.Me.Cash >= container.Cost ? CustomCursor.Buy : CustomCursor.CantAfford);

                    }
                }

                // Buy products
                Product product = Hovered as Product;
                if (product && product.Template && Player.Me.HasAbilityForSchool(PlayerActionAbility.BuyProducts)) {
                    // The product's cost is taken from its group, not from the product itself.
                    float cost = product.group.cost;
                    if (held != null) {
                        // A held fork that has a main spawn point and nothing attached shows Buy
                        // or CantAfford only when it holds nothing and the product height fits;
                        // otherwise it shows NoSpot.
                        if (attachedFork != null && attachedFork.MainSpawnPoint != null && attachedFork.AttachedMovable == null) {
                            if (!attachedFork.HoldsItem() && attachedFork.CheckHeight(product.ProductHeight)) {
                                CursorsToDisplay.Add(PlayerStats.Me.Cash >= cost ? CustomCursor.Buy : CustomCursor.CantAfford);
                            } else {
                                CursorsToDisplay.Add(CustomCursor.NoSpot);
                            }
                        } else if (held is Container || held is SpatulaController) {
                            CursorsToDisplay.Add(PlayerStats.Me.Cash >= cost ? CustomCursor.Buy : CustomCursor.CantAfford);
                        }
                    } else if (!(product is InfiniteFluidProduct)) {
                        CursorsToDisplay.Add(PlayerStats.Me.Cash >= cost ? CustomCursor.Buy : CustomCursor.CantAfford);
                    }

                }

                ProductPart part = Hovered as ProductPart;
                if (part) {
                    bool hot = part.TemperatureRange == TemperatureRange.Hot;
                    // A hot part shows a warning unless the player holds a container, fork or
                    // spatula, or has unlocked the HeatProofGloves perk.
                    if (hot && !(held is Container) && !(held is Fork) && !(held is SpatulaController) && !SkillSystem.GetPerk<HeatProofGloves>().IsUnlock) {
                        CursorsToDisplay.Add(CustomCursor.HotProduct);
                    }
                }
                // Take out product
                FracturedDummyMovable dummyPart = Hovered as FracturedDummyMovable;
                if (dummyPart && held != null && held is Container) {
                    // Add icon if item can fit inside
                    if (SpawnPoint.CheckDestination(dummyPart, (held as Container).MainSpawnPoint)) {
                        CursorsToDisplay.Add(CustomCursor.TakeOut);
                    }
                }
            }

            // Pick up
            if (held == null || held is Container) {

                if (Hovered is ProductPart || Hovered is InfiniteProduct) {
                    if (Player.Me.HasAbilityForSchool(PlayerActionAbility.PickUpProductParts)) {
                        // With empty hands and a collision controller, the cursor is BlockPicking
                        // when a collision is reported and PickUp otherwise. Holding a container,
                        // or having no controller, gives TakeOut.
                        if (LanleTix.Singleton<ActionsManager>.Me.CPController != null && held == null) {
                            CursorsToDisplay.Add(LanleTix.Singleton<ActionsManager>.Me.CPController.IsCollision ? CustomCursor.BlockPicking : CustomCursor.PickUp);
                        } else {
                            CursorsToDisplay.Add(CustomCursor.TakeOut);
                        }
                    }
                }

            }

            // Fork 
            if (attachedFork != null && Hovered is ProductPart && attachedFork.AttachedMovable == null) {
                // A fork with no main spawn point shows Fork unconditionally; otherwise the
                // hovered part must fit that spawn point.
                SpawnPoint destination = (held as Fork).MainSpawnPoint;
                if (destination != null) {
                    if (SpawnPoint.CheckDestination(Hovered as IMovable, destination)) {
                        CursorsToDisplay.Add(CustomCursor.Fork);
                    } else {
                        CursorsToDisplay.Add(CustomCursor.NoSpot);
                    }
                } else {
                    CursorsToDisplay.Add(CustomCursor.Fork);
                }
            }
            // Spatula
            if (attachedSpatula != null && Hovered is ProductPart && attachedSpatula.AttachedMovable == null) {
                // A spatula also uses the Fork cursor, but only when it has a main spawn point,
                // and no fit check is made.
                if (attachedSpatula.MainSpawnPoint != null) {
                    CursorsToDisplay.Add(CustomCursor.Fork);
                }
            }

            // Use mop/sponge
            if (held == null && !Mop.IsActive) {
                if (Hovered is Mop || Hovered is Sponge) {
                    CursorsToDisplay.Add(CustomCursor.Mop);
                }
            }
            // General pick up items
            if (held == null && Hovered is IMovable) {
                // Tools and containers each need their own pickup ability, while other movables
                // need none. A burning box shows no pickup cursor.
                if (!(Hovered is Tool) || Player.Me.HasAbilityForSchool(PlayerActionAbility.PickUpTools))
                    if (!(Hovered is Container) || Player.Me.HasAbilityForSchool(PlayerActionAbility.PickUpContainers)) {
                        if (Hovered is BoxOfStuff) {
                            BoxOfStuff box = Hovered as BoxOfStuff;
                            if (!box.IsBurning) {
                                CursorsToDisplay.Add(CustomCursor.TakeOut);
                            }
                        } else {
                            if (LanleTix.Singleton<ActionsManager>.Me.CPController != null) {
                                CursorsToDisplay.Add(LanleTix.Singleton<ActionsManager>.Me.CPController.IsCollision ? CustomCursor.BlockPicking : CustomCursor.PickUp);
                            } else {
                                CursorsToDisplay.Add(CustomCursor.TakeOut);
                            }
                        }
                    }
            }
            // Doors
            Door door = Hovered as Door;
            if (door != null) {
                // A door whose parent has a SinkWater component shows Pour instead of its open or
                // closed state.
                if (door.transform != null
                    && door.transform.parent
                    && door.transform.parent.GetComponent<SinkWater>()) {
                    CursorsToDisplay.Add(CustomCursor.Pour);
                } else {
                    CursorsToDisplay.Add(door.doorOpened ? CustomCursor.DoorOpened : CustomCursor.DoorClosed);
                }
            } else if (Hovered is Switch) {
                Switch sw = Hovered as Switch;
                if (!sw.OwnerDisabled) {
                    if (sw.usage == 0) {
                        CursorsToDisplay.Add(CustomCursor.Switch);
                    } else if (sw.usage == SwitchUsage.Press) {
                        CursorsToDisplay.Add(CustomCursor.ButtonDown);
                    } else if (sw.usage == SwitchUsage.Switch) {
                        CursorsToDisplay.Add(CustomCursor.ButtonUp);
                    }
                }
            } else if (Hovered is PushButton || Hovered is FrierButton || Hovered is DartsShieldButton) {
                CursorsToDisplay.Add(CustomCursor.ButtonDown);
            } else if (Hovered is Radio) {
                CursorsToDisplay.Add(CustomCursor.ButtonDown);
            } else if (Hovered is ScreenGUITrigger && !ScreenGUI.Me.IsActive) {
                CursorsToDisplay.Add(CustomCursor.Open);
            }

            // Door, switch and button cursors are added last, so they show only when no earlier
            // check added a candidate.
            PickCursor(CursorsToDisplay);
        }
    }

    /// <summary>
    /// Collects put-down and add-into candidates for the hovered spawn point or container. It
    /// returns an empty list when the held item blocks putting down, and that also suppresses the
    /// container Add cursor.
    /// </summary>
    List<CustomCursor> HandlePuttingDown(Clickable Hovered, IMovable held) {
        var CursorsToDisplay = new List<CustomCursor>();
        if (held != null && held.BlockPuttingDown)
            return CursorsToDisplay;
        // "Putting down" cursor
        SpawnPoint spawn = Hovered as SpawnPoint;
        // Spawn-point cursors need an enabled owner and a CheckDestination pass for the held item.
        // Several cursors can be added in this block, with Launch first.
        if (spawn != null && spawn.OwnerDisabled == false && SpawnPoint.CheckDestination(held, spawn)) {
            var checkoutspawnpoint = spawn as CheckoutSpawnPoint;
            if (checkoutspawnpoint && checkoutspawnpoint.CanBeginLaunch) {
                CursorsToDisplay.Add(CustomCursor.Launch);
            }
            // Trash also requires something to be held.
            if (spawn is TrashSpawnPoint && held != null && SpawnPoint.CheckDestination(held, spawn)) {
                CursorsToDisplay.Add(CustomCursor.Trash);
            }
            if (held is Phone && spawn is PhoneBase) {
                CursorsToDisplay.Add(CustomCursor.Placing);
            }
            if (held is Extinguisher && spawn is ExtinguisherSpawnPoint && !(held as Extinguisher).Active) {
                CursorsToDisplay.Add(CustomCursor.Placing);
            }

            CollisionPredictionController cpc = LanleTix.Singleton<ActionsManager>.Me.CPController;
            // A missing collision controller counts as not blocking.
            bool isBlockingWithController = cpc == null ? false : cpc.IsCollision;

            // On a mop spawn point, a put-down cursor shows only while the mop is active, whatever
            // is held.
            if (spawn is MopSpawnPoint) {
                if (Mop.IsActive) {
                    // The blocking cursor needs a table spawn point that the item fits plus a
                    // reported collision; in every other case the normal put-down cursor shows.
                    CursorsToDisplay.Add((CanPredictCollision(spawn, held) && isBlockingWithController) ? CustomCursor.BlockButtingDown : CustomCursor.PuttingContainerDown);
                }
            } else if (held is Container) {
                CursorsToDisplay.Add((CanPredictCollision(spawn, held) && isBlockingWithController) ? CustomCursor.BlockButtingDown : CustomCursor.PuttingContainerDown);
            } else if (held is DummyMovable) {
                // Dummy movables show no put-down cursor during repair mode or while the mop is
                // active.
                if (!LanleTix.Singleton<RepairMode>.Me.IsActive && !Mop.IsActive) {
                    CursorsToDisplay.Add((CanPredictCollision(spawn, held) && isBlockingWithController) ? CustomCursor.BlockButtingDown : CustomCursor.PuttingDown);
                }
            } else if (held != null && !(Hovered is Stack)) {
                CursorsToDisplay.Add((CanPredictCollision(spawn, held) && isBlockingWithController) ? CustomCursor.BlockButtingDown : CustomCursor.PuttingDown);
            }
        }

        if (Hovered is Container) {
            if (held is ProductPart && !(Hovered as Container).IsTurnedDown()) {
                var c = Hovered as Container;
                // Add if point is empty, or point is not empty and you can fit stuff into it
                if (c.MainSpawnPoint == null || (c.MainSpawnPoint != null && SpawnPoint.CheckDestination(held, c.MainSpawnPoint))) {
                    CursorsToDisplay.Add(CustomCursor.Add);
                }
            } else if (held is MovableTool) {
                // A held MovableTool over a container shows Placing without any turned-down check.
                CursorsToDisplay.Add(CustomCursor.Placing);
            }
        }

        return CursorsToDisplay;
    }

    private bool CanPredictCollision(SpawnPoint spawnPoint, IMovable held) {
        // True only for a held item over a TableSpawnPoint that it fits, which limits the blocking
        // cursor to tables.
        return held != null && spawnPoint is TableSpawnPoint && SpawnPoint.CheckDestination(held, spawnPoint);
    }

    /// <summary>
    /// Picks the final cursor from the list of cursors.
    /// Shows the first of them, or no cursor if it can't be displayed.
    /// </summary>
    /// <param name="cursors">list of cursors</param>
    void PickCursor(List<CustomCursor> cursors) {
        // Only the first candidate is tried; if no display matches it, the later candidates are
        // ignored and None is shown instead.
        if (cursors.Count > 0) {
            if (!SetCursor(cursors[0])) {
                // We couldn't find the cursor we wanted to display
                SetCursor(CustomCursor.None);
            }
        } else {
            SetCursor(CustomCursor.None);
        }
    }

    /// <summary>
    /// Disables all cursors other than the one to display.
    /// </summary>
    /// <param name="cursor">Cursor to display.</param>
    /// <returns>True if cursor was found.</returns>
    bool SetCursor(CustomCursor cursor) {
        bool displayed = false;
        // Every display is visited so that the previously active ones are turned off. If several
        // displays share the type, all of them turn on.
        foreach (var display in displays) {
            if (display.cursorType == cursor) {
                displayed = true;
                display.gameObject.SetActive(true);
            } else {
                display.gameObject.SetActive(false);
            }
        }
        // Records the requested cursor even when no display matched it.
        CurrentCursor = cursor;
        return displayed;
    }


    /// <summary>
    /// Shows given cursor for a given time, overriding the cursor logic in Update meanwhile.
    /// </summary>
    /// <param name="cursor">Cursor.</param>
    /// <param name="time">Time.</param>
    public void ShowCursor(CustomCursor cursor, float time = 0) {
        // Applied at once, and Update re-applies it every frame until the timer falls below zero.
        SetCursor(cursor);
        forcedCursor = cursor;
        // Example: a time of 0.5 at 60 fps counts down about 0.0167 per frame, holding the cursor
        // for roughly 30 frames.
        forcedCursorTime = time;
    }

    /// <summary>
    /// Resets forced cursor
    /// </summary>
    public void ResetCursorToDefault() {
        // Normal selection resumes on the next Update; until then the current cursor stays on
        // screen.
        forcedCursorTime = -1;

    }
}
