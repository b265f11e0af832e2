/*
 * Builds, every frame, the list of control hints shown in a sliding tutorial panel, and then draws
 * that list. Each hint pairs one fixed label slot (a key or button) with a text key. Update works
 * in two parts. The first part, which holds the hover, held-item and world-object hints, is
 * cleared and rebuilt only while no hover lock is set. The second part, which holds the run,
 * stacking, note and context-strategy hints, is appended on every frame. UpdateLabels then hides
 * unused slots, marks slots whose input is held down through GetPressedKeys, and slides the panel
 * by an eased progress value. The public ShowHover overloads set the lock that freezes the first
 * part, and HideHover releases it.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;


public class GUITutorial : MonoBehaviour
{
    private Clickable concern;
    /// <summary>
    /// Hover lock. While true, Update keeps the hints already in currentlyShow instead of
    /// rebuilding them, and trims the per-frame hints off again after drawing.
    /// </summary>
    private bool continuousObjectHovering;
    [SerializeField]
    private GameObject gridObject;
    public GUITutorialLabel primaryLabel;
    public GUITutorialLabel secondaryLabel;
    public GUITutorialLabel middleLabel;
    public GUITutorialLabel alternativeLabel;
    public GUITutorialLabel trashLabel;
    public GUITutorialLabel spaceLabel;
    public GUITutorialLabel ctrlLabel;
    public GUITutorialLabel tabLabel;
    public GUITutorialLabel scrollLabel;
    public GUITutorialLabel shiftLabel;
    public GUITutorialLabel oneNine;
    public GUITutorialLabel sortLabel;
    public GUITutorialLabel escapeLabel;
    public GUITutorialLabel oneLabel;
    public GUITutorialLabel twoLabel;
    public GUITutorialLabel threeLabel;
    public GUITutorialLabel KeyW;
    public GUITutorialLabel KeyS;
    public GUITutorialLabel KeyA;
    public GUITutorialLabel KeyD;
    public GUITutorialLabel KeyQ;
    public GUITutorialLabel KeyE;
    public GUITutorialLabel Taste;
    public GUITutorialLabel HAxis;
    public GUITutorialLabel Gravity;
    public GUITutorialLabel PickRange;
    public GUITutorialLabel PickType;
    public GUITutorialLabel BlenderContextUp;
    public GUITutorialLabel BlenderContextDown;
    public GUITutorialLabel VAxis;
    public GUITutorialLabel Left;
    public GUITutorialLabel Right;
    public GUITutorialLabel ShopSort;
    public GUITutorialLabel Run;

    /// <summary>
    /// Every GUITutorialLabel under this object, inactive ones included, filled once in Awake.
    /// UpdateLabels hides any of these that no hint asked for on this frame.
    /// </summary>
    private List<GUITutorialLabel> allLabels;
    
    /// <summary>
    /// Ordered label/text pairs for the current frame. The same label may appear more than once;
    /// UpdateLabels keeps the text of the last entry for each label.
    /// </summary>
    private List<TutorialLabelInfo> currentlyShow = new List<TutorialLabelInfo>();

    /// <summary>
    /// Slide progress, kept between 0 (fully hidden) and 1 (fully shown) by UpdateLabels.
    /// </summary>
    private float showPercent;
    /// <summary>
    /// Anchored x of the panel when showPercent is 0.
    /// </summary>
    public float hiddenX = 280f;
    /// <summary>
    /// Anchored x of the panel when fully shown. It holds -1 until Awake copies the position the
    /// panel was placed at.
    /// </summary>
    private float startX = -1f;
    /// <summary>
    /// Change of showPercent per unscaled second. At 2.5 a full slide from 0 to 1 takes 0.4
    /// seconds.
    /// </summary>
    public float moveSpeed = 2.5f;

    /// <summary>
    /// Labels whose input is held down on this frame. GetPressedKeys clears and refills it each
    /// time it runs.
    /// </summary>
    private List<GUITutorialLabel> pressedLabels = new List<GUITutorialLabel>();
    
    /// <summary>
    /// These properties read the singletons on every access, so each one reflects state at the
    /// moment it is read within a frame.
    /// </summary>
    public Clickable Hovered => KitchenInput.Me.CurrentHovered;

    public IMovable Held => Player.Me.ActiveMovable;

    public StrategyData CurrentContextStrategy => ContextStrategyController.Me.CurrentStrategy;

    public bool IsContextControllMode => ContextStrategyController.Me.IsContextControllMode;

    public ContextObjects CurrentContextRelation => ContextStrategyController.Me.CurrentContextRelation;

    private void Awake()
    {
        // Passing true also gathers labels that start inactive, so they can still be hidden or
        // shown later.
        allLabels = GetComponentsInChildren<GUITutorialLabel>(true).ToList();
        // The cast expects this component to sit on a RectTransform. The recorded x becomes the
        // shown position that UpdateLabels lerps toward.
        startX = ((RectTransform)transform).anchoredPosition.x;
    }
    
    private void Update()
    {
        // Releases the hover lock so the rebuild below runs on this same frame. That rebuild can
        // add hints again, so this block alone does not keep the panel empty.
        if (GUIKitchen.Me.SideMenusShouldBeHidden)
        {
            continuousObjectHovering = false;
            Clear();
        }
        
        if (!continuousObjectHovering)
        {
            // With no lock set, the hover part is rebuilt from nothing each frame.
            Clear();

            // The knife hint depends on a strategy named "CutStrategy" in the current relation and
            // on the SteadyHand perk being unlocked.
            if (ContextStrategyController.Me.CurrentMovable is KnifeBetter && ContextStrategyController.Me.CurrentContextRelation != null)
            {
                for (int i = 0; i < ContextStrategyController.Me.CurrentContextRelation.Strategies.Count; i++)
                {
                    if (ContextStrategyController.Me.CurrentContextRelation.Strategies[i].Name == "CutStrategy" && SkillSystem.GetPerk<SteadyHand>().IsUnlock)
                    {
                        ShowShift("context_hold");
                    }
                }
            }
                
            // Hover hints are skipped when the hovered object is attached to the item in hand.
            if (Hovered != null && !Hovered.IsAttachedToMovableInHand)
            {
                // With the phone in hand, each repair icon mode except None adds the
                // repair-service hint. It goes on the sort slot for a joystick and the scroll slot
                // otherwise. Only Repair also adds the primary repair hint.
                if (Held is Phone)
                {
                    switch (RepairMode.Me.iconMode)
                    {
                        case RepairMode.IconMode.CantAfford:
                            if (JoyfulInput.IsJoystickControl)
                                ShowSort("tut_repair_service");
                            else
                                ShowScroll("tut_repair_service");
                            break;
                        case RepairMode.IconMode.Repair:
                            ShowPrimary("tut_repair");
                            if (JoyfulInput.IsJoystickControl)
                                ShowSort("tut_repair_service");
                            else
                                ShowScroll("tut_repair_service");
                            break;
                        case RepairMode.IconMode.Fixed:
                            if (JoyfulInput.IsJoystickControl)
                                ShowSort("tut_repair_service");
                            else
                                ShowScroll("tut_repair_service");
                            break;
                        case RepairMode.IconMode.None:
                            break;
                    }
                }
                
                // Spawn points whose owner is disabled give no placement hint.
                if (Hovered is SpawnPoint hoveredSp && !hoveredSp.OwnerDisabled)
                {
                    // A mop spawn point only hints while the mop is active, whatever is in hand.
                    if (hoveredSp as MopSpawnPoint != null)
                    {
                        if (Mop.IsActive)
                            ShowPrimary("tut_put");
                    }
                    else if (SpawnPoint.CheckDestination(Held, hoveredSp))
                    {
                        // The first matching held type picks the text. If a more general type is
                        // moved above these branches, the specific wording below it is never
                        // reached.
                        if (Held is MovableTool)
                        {
                            ShowPrimary("tut_puttool");
                        }
                        else if (Held is Container)
                        {
                            ShowPrimary("tut_putcon");
                        }
                        else if (Held is ProductPart || Held is InfiniteProduct)
                        {
                            ShowPrimary("tut_putprod");
                        }
                        else if (Held is DummyMovable)
                        {
                            // Dummy movables get the put hint only outside repair and mop modes,
                            // and never for a kitchen timer.
                            if (!RepairMode.Me.IsActive && !Mop.IsActive && !(Held is KitchenTimer))
                                ShowPrimary("tut_put");
                        }
                        else if (Held != null)
                        {
                            ShowPrimary("tut_put");
                        }
                    }
                    else if (hoveredSp.HasDestination(MovableDestination.Containers_Bake))
                    {
                        if (Held is BakeTrayContainer)
                        {
                            ShowPrimary("tut_putcon");
                        }
                    }
                    else if (hoveredSp.HasDestination(MovableDestination.Containers_Mixer))
                    {
                        if (Held is MixContainer)
                        {
                            ShowPrimary("tut_putcon");
                        }
                    }
                    else if (hoveredSp.HasDestination(MovableDestination.Containers_Frier))
                    {
                        if (Held is FryerContainer)
                        {
                            ShowPrimary("tut_putcon");
                        }
                    }
                }
                
                // The hovered-type chain stops at the first branch that matches. The order decides
                // which hint wins for an object that matches more than one test.
                if (Hovered is ProductPart)
                {
                    if (Held == null)
                    {
                        ShowPrimary("tut_pickprod");
                    }
                    else if (Held is Container)
                    {
                        // A container in hand shows pick-mode and pick-range hints alongside the
                        // pick hint.
                        ShowPickType("tut_changepickmode");
                        ShowPickRange("tut_expandpickrange");
                        ShowPrimary("tut_pickprod");
                    }
                    else if (Held is Fork && !(Held as Fork).HoldsItem() && SpawnPoint.CheckDestination((ProductPart) Hovered, (Held as Fork).MainSpawnPoint) || Held is SpatulaController)
                    {
                        ShowPrimary("tut_pickprod");
                    }
                }
                else if (Hovered is InfiniteProduct)
                {
                    if (Held == null || Held is Container)
                    {
                        ShowPrimary("tut_pickprod");
                    }
                }
                else if (Hovered is Container && ! (Hovered is StandContainer))
                {
                    if (Held == null)
                    {
                        if (Player.Me.HasAbilityForSchool(PlayerActionAbility.PickUpContainers))
                        {
                            ShowPrimary("tut_pickcon");
                        }
                    }
                    else if (Hovered.GetComponent<HookJoint>() == null && !(Hovered as Container).IsTurnedDown() && Held is ProductPart)
                    {
                        var cont = Hovered as Container;
                        // A container with no main spawn point accepts any held product part.
                        // Otherwise that spawn point must accept the held item.
                        if (cont.MainSpawnPoint == null || (cont.MainSpawnPoint != null && SpawnPoint.CheckDestination(Held, cont.MainSpawnPoint)))
                        {
                            ShowPrimary("tut_putincon");
                        }
                    }
                    
                    // The taste hint is checked apart from the pick/put branches above, so it can
                    // appear together with them when hands are empty.
                    if ((Hovered as Container).IsAnyFluid && Player.Me.ActiveMovable == null)
                    {
                        ShowTaste("tut_taste");
                    }
                }
                else if (Hovered is Product && (Hovered as Product).Template)
                {
                    if (Held == null || Held is Container)
                    {
                        ShowPrimary("tut_buyprod");
                    }
                    if (Held is Fork)
                    {
                        var fork = Held as Fork;
                        // A fork gives the buy hint only when it is empty, has a main spawn point
                        // and passes its height check for this product.
                        if (fork != null && fork.MainSpawnPoint != null && (!fork.HoldsItem() && fork.CheckHeight((Hovered as Product).ProductHeight)))
                        {
                            ShowPrimary("tut_buyprod");
                        }
                    }
                    else if (Held is SpatulaController)
                    {
                        ShowPrimary("tut_buyprod");
                    }
                }
                else if (Hovered is Phone && Held == null)
                {
                    ShowPrimary("tut_pickup");
                }
                else if ((Hovered is Tool || Hovered is Sponge) && !(Hovered is SpawnPoint) && Held == null && Player.Me.HasAbilityForSchool(PlayerActionAbility.PickUpTools))
                {
                    ShowPrimary("tut_picktool");
                }
                else if (Hovered is DummyMovable && Held == null)
                {
                    if (Hovered is BoxOfStuff)
                    {
                        var boxOfStuff = Hovered as BoxOfStuff;

                        // A box of stuff hints only while the box-of-stuff window is closed and
                        // the box is not burning.
                        if (!GUIKitchen.Me.boxOfStuff.IsActive && !boxOfStuff.IsBurning)
                        {
                            ShowPrimary("tut_take_stuff");
                            ShowAlternative("tut_pickup");
                        }
                    }
                    else
                    {
                        ShowPrimary("tut_pickup");   
                    }
                }
                else if (Hovered is Stack && Held == null)
                {
                    ShowPrimary("tut_buycon");
                }
                else if (Hovered is PhoneBase)
                {
                    // Outside repair mode the phone base offers to put the phone back. In repair
                    // mode it hints only while the phone is in hand.
                    if (!RepairMode.Me.IsActive)
                    {
                        ShowPrimary("tut_revertphone");
                    }
                    else
                    {
                        if (Player.Me.ActiveMovable is Phone)
                            ShowPrimary("tut_put");
                    }
                }
                else if (Hovered is Mop && Held == null && !Mop.IsActive)
                {
                    ShowPrimary("tut_pickup");
                }
                else if (Hovered is IMovable && Held == null)
                {
                    if (!((Hovered is Tool && !Player.Me.HasAbilityForSchool(PlayerActionAbility.PickUpTools)) ||
                        (Hovered is Container && !Player.Me.HasAbilityForSchool(PlayerActionAbility.PickUpContainers))))
                    {
                        ShowPrimary("tut_pickup");
                    }
                }
            }

            // In context mode the secondary slot explains how to leave that mode.
            if (ContextStrategyController.Me.IsCurrentContextMode)
                ShowSecondary("context_exit");
            
            if (Held != null)
            {
                // skip marks a timer that cannot be thrown. It hides the throw hint and the
                // operate/move hints, but not the drop hint shown while shift is held.
                bool skip = false;

                if (Held is KitchenTimer timer)
                {
                    if (!timer.CanThrow)
                    {
                        skip = true;
                    }
                }
                
                // Both drop and throw use the pressed-scroll slot (middleLabel). Shift switches
                // the text from throw to drop.
                if (KitchenInput.Me.Shift && Player.Me.HasAbilityForSchool(PlayerActionAbility.Throw))
                {
                    ShowScroll("tut_drop", true);
                }
                else if(!skip && Player.Me.HasAbilityForSchool(PlayerActionAbility.Throw))
                {
                    ShowScroll("tut_throw", true);
                }
                
                // Shown only while standing still. Shift held, or an item that blocks hand
                // rotation, turns the shift hint into a vertical-move hint on the primary slot.
                if (!skip && !Player.Me.IsMoving)
                {
                    if (!KitchenInput.Me.Shift && !Held.BlockHandRotation)
                    {
                        ShowShift("tut_operate");
                    }
                    else
                    {
                        ShowPrimary("tut_move_vertically");
                    }
                }
                // Rotation is hinted for mouse control only, and only if the item allows hand
                // rotation.
                if (!JoyfulInput.IsJoystickControl && !Held.BlockHandRotation)
                {
                    ShowSecondary("tut_rotate");   
                }

                if (Held is Fork)
                {
                    var fork = Held as Fork;
                    if (fork.HoldsItem())
                    {
                        ShowAlternative("tut_forkRelease");
                    }
                }

                if (Held is Egg)
                {
                    ShowAlternative("tut_crackegg");
                }

                if (Held is MagicWand)
                {
                    ShowAlternative("tut_fairytouch");
                }
            }

            // The shop sort hint is shown only for input libraries other than the keyboard.
            if (GUIKitchen.Me.boxOfStuff.IsActive)
            {
                if (JoyfulInput.Library != InputLibrary.KEYBOARD)
                {
                    ShowShopSort("sortby_switch");
                }
            }

            if (Held is KitchenTimer)
            {
                var kitchenTimer = (KitchenTimer) Held;
                // The timer's alternative hint follows its state: calm while ringing, set while
                // idle, and start plus back while its time is being set.
                if (!kitchenTimer.IsSettingTime)
                {
                    if (kitchenTimer.IsRinging)
                    {
                        ShowAlternative("tut_timerCalm");
                    }
                    else
                    {
                        ShowAlternative("tut_timerSet");
                    }
                }
                else
                {
                    ShowAlternative("tut_timerStart");
                    ShowSecondary("tut_back");
                }
            }

            if (Held is Extinguisher)
            {
                var extinguisher = (Extinguisher) Held;
                
                // The alternative text follows the extinguisher's on/off state. While it is on,
                // the primary slot toggles its stop-fire mode.
                ShowAlternative(extinguisher.Active ? "tut_extinguisherOff" : "tut_extinguisherOn");

                if (extinguisher.Active)
                {
                    ShowPrimary(extinguisher.StopFireActive ? "tut_extinguisherStopFireOff" : "tut_extinguisherStopFireOn");
                }
            }

            if (Held is Blender)
            {
                ShowAlternative(((Blender) Held).MixActive ? "tut_blenderOff" : "tut_blenderOn");
            }
            
            if (Held is Blowtorch)
            {
                ShowAlternative(((Blowtorch) Held).IsActive ? "tut_blowtorchOff" : "tut_blowtorchOn");
            }

            if (Held is InfiniteFluidProduct)
            {
                var tempHeld = (InfiniteFluidProduct) Held;

                // Bottles without a cap object get no cap hint. Otherwise the text follows whether
                // the cap is currently active.
                if (tempHeld.capGameObject != null)
                    ShowAlternative(tempHeld.capGameObject.activeSelf ? "tut_bottleCapOff" : "tut_bottleCapOn");
            }

            var sponge = Held as Sponge;
            if (sponge != null)
            {
                if (sponge.IsCleanContextAvailable)
                {
                    ShowAlternative("tut_enterCleaning");
                }
            }
            
            // World objects are checked whether or not a hover hint was added above. When Hovered
            // is null every type test fails and nothing is added.
            if (Hovered is SinkSwitch)
            {
                ShowPrimary("tut_turn_left_right");
            }
            else if (Hovered is Door || Hovered is Drawer)
            {
                ShowPrimary("tut_openclose");
            }
            else if (Hovered is Switch && !(Hovered as Switch).OwnerDisabled)
            {
                ShowPrimary("tut_switch");
            }
            else if (Hovered is Radio)
            {
                if ((Hovered as Radio).TurnedOn)
                {
                    ShowPrimary("tut_nextst");
                    
                    if (Player.Me.ActiveMovable == null)
                    {
                        ShowSecondary("tut_turnoff");
                    }
                    
                    if ((Hovered as Radio).ActualMode == Radio.Mode.OwnMusic)
                    {
                        ShowScroll("tut_changemusic");
                    }
                    else
                    {
                        ShowKeyE("tut_nexttr");
                    }
                }
                else
                {
                    ShowPrimary("tut_turnon");
                }
            }
            else if (Hovered is WhetstoneStand)
            {
                ShowPrimary("tut_whetstart");
            }
            else if (Hovered is ScreenGUITrigger && !ScreenGUI.Me.IsActive)
            {
                ShowPrimary("tut_screenstart");
            }
            else if (Hovered is DartsShieldButton)
            {
                // While a darts game is running, the button only offers to abort it. Before that,
                // the button type decides between choosing and starting a game.
                if (DartsShield.Me.stage != DartsShield.GameStage.Started)
                {
                    if ((Hovered as DartsShieldButton).ActualButtonType == DartsShieldButton.ButtonTypes.Change_Game)
                    {
                        ShowPrimary("darts_choose_game");
                    }
                    else if ((Hovered as DartsShieldButton).ActualButtonType == DartsShieldButton.ButtonTypes.Start_Game)
                    {
                        ShowPrimary("darts_start_game");
                    }
                }
                else
                {
                    ShowPrimary("darts_abort_game");
                }
            }
            else if (Hovered is GUITrickNote)
            {
                ShowPrimary("tut_readnote");
            }
            else if (Hovered is CheckoutStandTrigger)
            {
                ShowPrimary("tut_openCheckout");
                ShowSecondary(string.Empty);
            }
            else if (Hovered is CheckoutPlateSpawner)
            {
                // The plate spawner hints only with empty hands.
                if (Player.Me.ActiveMovable == null)
                {
                    ShowPrimary("tut_openPlateSpawner");
                }
            }
            else if (Hovered is TrashSpawnPoint)
            {
                // The dump hint needs an item in hand that reports CanDump.
                if (Player.Me.ActiveMovable != null && Player.Me.ActiveMovable.CanDump)
                {
                    ShowPrimary("tut_dump");
                }
            }

            // The gravity hint appears in zero gravity except while cook school is active.
            if (PhysicManager.Me.GravityState == GravityState.NoGravity && !CookSchoolManager.Active)
            {
                ShowGravity("tut_gravity");
            }
        }

        // Marks where the locked hover part ends. The trim at the end of Update removes everything
        // added after this index.
        int lockedCount = currentlyShow.Count;

        // Everything from here on runs every frame even while hover hints are locked in, so these
        // hints add to the hover list for this frame rather than replacing it.
        if (!ContextStrategyController.Me.IsCurrentContextMode)
        {
            // The run hint needs the QuickSteps perk unlocked and usable, and no screen UI or
            // locked checkout tablet in the way.
            if (!ScreenGUI.Me.IsActive && !CheckoutStand.Me.Tablet.GUI.LockedOn)
            {
                if (SkillSystem.GetPerk<QuickSteps>().IsUnlock && SkillSystem.GetPerk<QuickSteps>().CanUsePerk())
                {
                    ShowRun("Run");
                }
            }
        }

        // The stacking hint appears when the hover window shows container rows with more than one
        // unstacked product.
        if (GUIKitchen.Me.hoverWindow.ContainerRowCount > 0 && GUIKitchen.Me.hoverWindow.ContainerLastDisplayedProductsCountUnstacked > 1)
        {
            ShowSort("container_stacking");
        }

        // While PickedNote converts to true, put and discard hints are added for the note.
        if ((bool) GUITrickNote.PickedNote)
        {
            ShowPrimary("tut_put");
            ShowSecondary("tut_discard");
        }

        // The generic context hint requires context control mode with no strategy chosen yet. The
        // hovered object must not be attached to the held item, and the available context must be
        // executable.
        if (IsContextControllMode && CurrentContextStrategy == null && Hovered != null && !Hovered.IsAttachedToMovableInHand)
        {
            if (ContextStrategyController.Me.IsAvailableContext())
            {
                if (ContextStrategyController.Me.CanExecuteAvailableContext())
                {
                    ShowPrimary("context_0");
                }
            }
        }
                
        if (CurrentContextStrategy != null)
        {
            // Each tutorial entry goes to a slot chosen by its integer type. ScrollWheel and
            // ScrollWheelPress both call ShowScroll and differ only in the press flag. An entry
            // whose type matches none of these tests adds nothing.
            foreach (var tutorial in CurrentContextStrategy.Strategy.Tutorials)
            {
                if (tutorial.TutorialType == (int)ContextTutorial.Tutorials.Primary)
                {
                    ShowPrimary(tutorial.TutorialValue);
                }
                if (tutorial.TutorialType == (int)ContextTutorial.Tutorials.Secondary)
                {
                    ShowSecondary(tutorial.TutorialValue);
                }
                if (tutorial.TutorialType == (int)ContextTutorial.Tutorials.Shift)
                {
                    ShowShift(tutorial.TutorialValue);
                }
                if (tutorial.TutorialType == (int)ContextTutorial.Tutorials.ScrollWheel)
                {
                    ShowScroll(tutorial.TutorialValue);
                }
                if (tutorial.TutorialType == (int)ContextTutorial.Tutorials.Alternative)
                {
                    ShowAlternative(tutorial.TutorialValue);
                }
                if (tutorial.TutorialType == (int)ContextTutorial.Tutorials.OneNine)
                {
                    ShowOneNine(tutorial.TutorialValue);
                }
                if (tutorial.TutorialType == (int)ContextTutorial.Tutorials.ScrollWheelPress)
                {
                    ShowScroll(tutorial.TutorialValue, true);
                }
                if (tutorial.TutorialType == (int)ContextTutorial.Tutorials.One)
                {
                    ShowOne(tutorial.TutorialValue);
                }
                if (tutorial.TutorialType == (int)ContextTutorial.Tutorials.Two)
                {
                    ShowTwo(tutorial.TutorialValue);
                }
                if (tutorial.TutorialType == (int)ContextTutorial.Tutorials.Three)
                {
                    ShowThree(tutorial.TutorialValue);
                }
                if (tutorial.TutorialType == (int)ContextTutorial.Tutorials.KeyW)
                {
                    ShowKeyW(tutorial.TutorialValue);
                }
                if (tutorial.TutorialType == (int)ContextTutorial.Tutorials.KeyS)
                {
                    ShowKeyS(tutorial.TutorialValue);
                }
                if (tutorial.TutorialType == (int)ContextTutorial.Tutorials.KeyA)
                {
                    ShowKeyA(tutorial.TutorialValue);
                }
                if (tutorial.TutorialType == (int)ContextTutorial.Tutorials.KeyD)
                {
                    ShowKeyD(tutorial.TutorialValue);
                }
                if (tutorial.TutorialType == (int)ContextTutorial.Tutorials.KeyQ)
                {
                    ShowKeyQ(tutorial.TutorialValue);
                }
                if (tutorial.TutorialType == (int)ContextTutorial.Tutorials.KeyE)
                {
                    ShowKeyE(tutorial.TutorialValue);
                }
                if (tutorial.TutorialType == (int)ContextTutorial.Tutorials.Taste)
                {
                    ShowTaste(tutorial.TutorialValue);
                }
                if (tutorial.TutorialType == (int)ContextTutorial.Tutorials.HAxis)
                {
                    ShowHAxis(tutorial.TutorialValue);
                }
                if (tutorial.TutorialType == (int)ContextTutorial.Tutorials.PickRange)
                {
                    ShowPickRange(tutorial.TutorialValue);
                }
                if (tutorial.TutorialType == (int)ContextTutorial.Tutorials.PickType)
                {
                    ShowPickType(tutorial.TutorialValue);
                }
                if (tutorial.TutorialType == (int)ContextTutorial.Tutorials.BlenderContextUp)
                {
                    ShowBlenderContextUp(tutorial.TutorialValue);
                }
                if (tutorial.TutorialType == (int)ContextTutorial.Tutorials.BlenderContextDown)
                {
                    ShowBlenderContextDown(tutorial.TutorialValue);
                }
                if (tutorial.TutorialType == (int)ContextTutorial.Tutorials.VAxis)
                {
                    ShowVAxis(tutorial.TutorialValue);
                }
                if (tutorial.TutorialType == (int) ContextTutorial.Tutorials.Left)
                {
                    ShowLeft(tutorial.TutorialValue);
                }
                if (tutorial.TutorialType == (int) ContextTutorial.Tutorials.Right)
                {
                    ShowRight(tutorial.TutorialValue);
                }
            }
        }

        // Draws the combined list of locked or rebuilt hover hints plus this frame's appended
        // hints.
        UpdateLabels();

        // Locked hover hints are kept; the per-frame hints above are dropped so they are rebuilt next frame.
        if (continuousObjectHovering)
        {
            // Example: with 2 locked hints and 3 appended this frame, the count is 5, so
            // RemoveRange(2, 3) leaves the 2 locked hints for the next frame.
            currentlyShow.RemoveRange(lockedCount, currentlyShow.Count - lockedCount);
        }
    }

    public void UpdateLabels()
    {
        // Any hint at all makes the panel slide in; an empty list makes it slide out.
        bool b = currentlyShow.Count > 0;
        // Unscaled time keeps the slide moving while the time scale is 0. At 60 frames per second
        // each frame moves about 0.0167 × 2.5 ≈ 0.042, so a full slide takes about 24 frames.
        showPercent += (b ? Time.unscaledDeltaTime : -Time.unscaledDeltaTime) * moveSpeed;
        showPercent = Mathf.Clamp01(showPercent);
        
        // Labels are refreshed only while there are hints. When the list empties, the labels keep
        // their last text while the panel slides away.
        if (b)
        {
            GetPressedKeys();
            
            // The dictionary collapses repeated labels, so when several hints target one slot the
            // last text added is the one drawn.
            Dictionary<GUITutorialLabel, string> t = new Dictionary<GUITutorialLabel, string>();
            foreach (var info in currentlyShow)
            {
                t[info.label] = info.text;
            }
            
            IEnumerable<GUITutorialLabel> l = t.Keys;

            // Labels not requested on this frame are hidden; each requested label is then shown
            // with its text and its pressed state.
            foreach (var tutorialLabel in allLabels)
            {
                if (!l.Contains(tutorialLabel))
                {
                    tutorialLabel.Hide();
                }
            }
            
            foreach (var pair in t)
            {
                pair.Key.Show(pair.Value, pressedLabels.Contains(pair.Key));
            }
        }
        
        RectTransform rectTransform = transform as RectTransform;
        // The eased progress drives a lerp that places the panel at hiddenX when it is 0 and at
        // startX when it is 1. The y position is left unchanged.
        float x = PresentationUtils.SinPow01WithMargins(showPercent, 0.6f);
        rectTransform.anchoredPosition = new Vector2(Mathf.Lerp(hiddenX, startX, x), rectTransform.anchoredPosition.y);
    }

    /// <summary>
    /// Called from outside. When a pick is possible, it clears the list and sets the lock, so
    /// Update leaves the hover part empty until HideHover runs.
    /// </summary>
    public void ShowHover(Product o)
    {
        if (CanPickUp(o))
        {
            Clear();
            continuousObjectHovering = true;
        }
    }

    /// <summary>
    /// Also needs the container-pickup school ability and excludes stand containers. After
    /// clearing, the single pick hint is kept locked.
    /// </summary>
    public void ShowHover(Container o)
    {
        if (CanPickUp(o) && Player.Me.HasAbilityForSchool(PlayerActionAbility.PickUpContainers) && (!(o is StandContainer)))
        {
            Clear();
            ShowPrimary("tut_pickcon");
            continuousObjectHovering = true;
        }
    }

    /// <summary>
    /// Only movable tools qualify. This overload adds its hint to whatever is already in the list
    /// instead of clearing first.
    /// </summary>
    public void ShowHover(Tool o)
    {
        if (o is MovableTool && CanPickUp(o as MovableTool))
        {
            ShowPrimary("tut_picktool");
            continuousObjectHovering = true;
        }
    }

    /// <summary>
    /// Only a box of stuff adds hints here. Any other dummy movable sets the lock without adding
    /// any.
    /// </summary>
    public void ShowHover(DummyMovable o)
    {
        if (CanPickUp(o))
        {
            if (o is BoxOfStuff)
            {
                ShowPrimary("tut_pickup");
                ShowAlternative("tut_buyitems");
            }

            continuousObjectHovering = true;
        }
    }

    /// <summary>
    /// After release, the next Update clears and rebuilds the hover part normally.
    /// </summary>
    public void HideHover()
    {
        if(continuousObjectHovering)
            continuousObjectHovering = false;
    }
    
    private void Clear() {
        currentlyShow.Clear();
    }

    /// <summary>
    /// Each Show helper appends one pair for its fixed slot. Where a slot sits on screen comes from
    /// the label itself, not from the order of calls.
    /// </summary>
    private void ShowPrimary(string label)
    {
        currentlyShow.Add(new TutorialLabelInfo(primaryLabel, label));
    }
    
    private void ShowSecondary(string label)
    {
        currentlyShow.Add(new TutorialLabelInfo(secondaryLabel, label));
    }

    private void ShowAlternative(string label) {
        currentlyShow.Add(new TutorialLabelInfo(alternativeLabel, label));
    }

    private void ShowTrash(string label) {
        currentlyShow.Add(new TutorialLabelInfo(trashLabel, label));
    }

    private void ShowSpace(string label) {
        currentlyShow.Add(new TutorialLabelInfo(spaceLabel, label));
    }

    private void ShowControl(string label)
    {
        currentlyShow.Add(new TutorialLabelInfo(ctrlLabel, label));
    }

    private void ShowTab(string label) {
        currentlyShow.Add(new TutorialLabelInfo(tabLabel, label));
    }

    /// <summary>
    /// press selects the middle-button slot instead of the scroll slot, so scroll and
    /// pressed-scroll hints can appear side by side.
    /// </summary>
    private void ShowScroll(string label, bool press = false)
    {
        currentlyShow.Add(new TutorialLabelInfo(press ? middleLabel : scrollLabel, label));
    }

    private void ShowShift(string label)
    {
        currentlyShow.Add(new TutorialLabelInfo(shiftLabel, label));
    }

    private void ShowOneNine(string label)
    {
        currentlyShow.Add(new TutorialLabelInfo(oneNine, label));
    }

    private void ShowSort(string label)
    {
        currentlyShow.Add(new TutorialLabelInfo(sortLabel, label));
    }
    
    private void ShowShopSort(string label)
    {
        currentlyShow.Add(new TutorialLabelInfo(ShopSort, label));
    }

    private void ShowOne(string label)
    {
        currentlyShow.Add(new TutorialLabelInfo(oneLabel, label));
    }

    private void ShowTwo(string label)
    {
        currentlyShow.Add(new TutorialLabelInfo(twoLabel, label));
    }

    private void ShowThree(string label)
    {
        currentlyShow.Add(new TutorialLabelInfo(threeLabel, label));
    }

    private void ShowKeyW(string label)
    {
        currentlyShow.Add(new TutorialLabelInfo(KeyW, label));
    }

    private void ShowKeyS(string label)
    {
        currentlyShow.Add(new TutorialLabelInfo(KeyS, label));
    }
    
    private void ShowKeyA(string label)
    {
        currentlyShow.Add(new TutorialLabelInfo(KeyA, label));
    }
    
    private void ShowKeyD(string label)
    {
        currentlyShow.Add(new TutorialLabelInfo(KeyD, label));
    }
    
    private void ShowKeyQ(string label)
    {
        currentlyShow.Add(new TutorialLabelInfo(KeyQ, label));
    }
    
    private void ShowKeyE(string label)
    {
        currentlyShow.Add(new TutorialLabelInfo(KeyE, label));
    }

    private void ShowTaste(string label)
    {
        currentlyShow.Add(new TutorialLabelInfo(Taste, label));
    }
    
    private void ShowEscape(string label)
    {
        currentlyShow.Add(new TutorialLabelInfo(escapeLabel, label));
    }
    private void ShowHAxis(string label)
    {
        currentlyShow.Add(new TutorialLabelInfo(HAxis, label));
    }
    
    private void ShowGravity(string label)
    {
        currentlyShow.Add(new TutorialLabelInfo(Gravity, label));
    }
    
    private void ShowPickRange(string label)
    {
        currentlyShow.Add(new TutorialLabelInfo(PickRange, label));
    }
    
    private void ShowPickType(string label)
    {
        currentlyShow.Add(new TutorialLabelInfo(PickType, label));
    }
    
    private void ShowBlenderContextUp(string label)
    {
        currentlyShow.Add(new TutorialLabelInfo(BlenderContextUp, label));
    }
    
    private void ShowBlenderContextDown(string label)
    {
        currentlyShow.Add(new TutorialLabelInfo(BlenderContextDown, label));
    }

    private void ShowVAxis(string label)
    {
        currentlyShow.Add(new TutorialLabelInfo(VAxis, label));
    }
    
    private void ShowLeft(string label)
    {
        currentlyShow.Add(new TutorialLabelInfo(Left, label));
    }
    
    private void ShowRight(string label)
    {
        currentlyShow.Add(new TutorialLabelInfo(Right, label));
    }

    /// <summary>
    /// Products can be picked with empty hands or with a container in hand. The other CanPickUp
    /// overloads require empty hands.
    /// </summary>
    public bool CanPickUp(Product p)
    {
        return p != null && (Held == null || Held is Container);
    }

    public bool CanPickUp(MovableTool t)
    {
        return t != null && Held == null;
    }

    public bool CanPickUp(DummyMovable dm)
    {
        return dm != null && Held == null;
    }
    
    public bool CanPickUp(Container c)
    {
        return c != null && Held == null;
    }

    private void ShowRun(string label)
    {
        currentlyShow.Add(new TutorialLabelInfo(Run, label));
    }

    /// <summary>
    /// Rebuilds pressedLabels from the raw input on this frame. One input can light several slots,
    /// and a label may be added twice, which UpdateLabels tolerates because it only tests
    /// membership.
    /// </summary>
    public void GetPressedKeys()
    {
        pressedLabels.Clear();
        
        if (JoyfulInput.GetButton("LeftClick", InputLibraryType.KEYBOARD))
        {
            pressedLabels.Add(primaryLabel);
        }
        
        // The joystick's LeftClick also lights the blender-down slot, so that hint appears pressed
        // on the same button.
        if (JoyfulInput.GetButton("LeftClick", InputLibraryType.JOYSTICK))
        {
            pressedLabels.AddRange(new List<GUITutorialLabel>{primaryLabel, BlenderContextDown});
        }
        
        if (JoyfulInput.GetButton("RightClick", InputLibraryType.BOTH))
        {
            pressedLabels.Add(secondaryLabel);
        }
        
        if (JoyfulInput.GetButton("AltClick", InputLibraryType.KEYBOARD))
        {
            pressedLabels.Add(alternativeLabel);
        }
        
        if (JoyfulInput.GetButton("AltClick", InputLibraryType.JOYSTICK))
        {
            // The joystick AltClick lights eleven slots at once, covering every hint that is
            // mapped to that one button.
            pressedLabels.AddRange(new List<GUITutorialLabel>{alternativeLabel, oneNine, oneLabel, twoLabel, threeLabel, KeyA, KeyS, KeyD, KeyW, Gravity, BlenderContextUp});
        }
        
        // The scroll slot lights for any mouse-wheel movement, or for either horizontal D-pad
        // direction on a joystick.
        if (JoyfulInput.GetAxis("Mouse ScrollWheel", InputLibraryType.KEYBOARD) != 0 || JoyfulInput.GetAxis("DPadX", InputLibraryType.JOYSTICK) != 0)
        {
            pressedLabels.Add(scrollLabel);
        }

        if (JoyfulInput.GetAxis("Shift", InputLibraryType.BOTH) > 0)
        {
            pressedLabels.Add(shiftLabel);
        }
        
        if (JoyfulInput.GetButton("Throw", InputLibraryType.BOTH))
        {
            pressedLabels.Add(middleLabel);
        }
        
        if (JoyfulInput.GetButton("Duck", InputLibraryType.KEYBOARD) || JoyfulInput.GetButton("RightTrigger", InputLibraryType.JOYSTICK))
        {
            pressedLabels.Add(ctrlLabel);
        }
        
        if (JoyfulInput.GetButton("Gravity", InputLibraryType.BOTH))
        {
            pressedLabels.Add(Gravity);
        }
        
        if (JoyfulInput.GetButton("Sort", InputLibraryType.KEYBOARD) || JoyfulInput.GetAxis("DPadY", InputLibraryType.JOYSTICK) < 0)
        {
            pressedLabels.Add(sortLabel);
        }

        // The keyboard AltClick also lights the taste slot, and lights KeyE further down as well.
        if (JoyfulInput.GetButton("AltClick", InputLibraryType.KEYBOARD) || JoyfulInput.GetButton("Trash", InputLibraryType.JOYSTICK))
        {
            pressedLabels.Add(Taste);
        }

        // The keyboard vertical axis lights W together with blender-up when positive, and S
        // together with blender-down when negative.
        if (JoyfulInput.GetAxis("Vertical", InputLibraryType.KEYBOARD) > 0)
        {
            pressedLabels.Add(KeyW);
            pressedLabels.Add(BlenderContextUp);
        }
        
        if (JoyfulInput.GetAxis("Vertical", InputLibraryType.KEYBOARD) < 0)
        {
            pressedLabels.Add(KeyS);
            pressedLabels.Add(BlenderContextDown);
        }

        float mouseX = JoyfulInput.GetAxis("Mouse X", InputLibraryType.BOTH);
        // With the keyboard library active, mouse motion counts only while LeftClick is held.
        // Plain cursor movement does not light Left, Right or VAxis.
        if (JoyfulInput.Library == InputLibrary.KEYBOARD && !JoyfulInput.GetButton("LeftClick", InputLibraryType.BOTH))
        {
            mouseX = 0;
        }
        
        // A negative x lights Left and a positive x lights Right; exactly zero lights neither.
        if (mouseX < 0) {
            pressedLabels.Add(Left);
        }else if(mouseX > 0) {
            pressedLabels.Add(Right);
        }

        // The horizontal-axis slot lights for either joystick scroll button or any keyboard
        // horizontal input.
        if (JoyfulInput.GetButton("ScrollUp", InputLibraryType.JOYSTICK) || 
            JoyfulInput.GetButton("ScrollDown", InputLibraryType.JOYSTICK) || 
            JoyfulInput.GetAxis("Horizontal", InputLibraryType.KEYBOARD) != 0)
        {
            pressedLabels.Add(HAxis);
        }

        float mouseY = JoyfulInput.GetAxis("Mouse Y", InputLibraryType.BOTH);
        if (JoyfulInput.Library == InputLibrary.KEYBOARD && !JoyfulInput.GetButton("LeftClick", InputLibraryType.BOTH))
        {
            mouseY = 0;
        }
        
        if (mouseY != 0)
        {
            pressedLabels.Add(VAxis);
        }

        // KeyE and KeyQ share their inputs with the joystick scroll buttons and with the keyboard
        // AltClick and Sort buttons.
        if (JoyfulInput.GetButton("ScrollDown", InputLibraryType.JOYSTICK) || JoyfulInput.GetButton("AltClick", InputLibraryType.KEYBOARD))
        {
            pressedLabels.Add(KeyE);
        }

        if (JoyfulInput.GetButton("ScrollUp", InputLibraryType.JOYSTICK) || JoyfulInput.GetButton("Sort", InputLibraryType.KEYBOARD))
        {
            pressedLabels.Add(KeyQ);
        }
        
        if (JoyfulInput.GetAxis("DPadX", InputLibraryType.JOYSTICK) != 0)
        {
            pressedLabels.Add(ShopSort);
        }

        // The run slot shows as pressed for as long as the player is running, not only when a key
        // goes down.
        if (Player.Me.IsRunning)
        {
            pressedLabels.Add(Run);
        }
    }
}
