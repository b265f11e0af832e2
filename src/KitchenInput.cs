/*
 * Per-frame input hub for the kitchen scene. Update raycasts from the camera, or from the mouse
 * when the cursor is free, to find the hovered Clickable. It moves hover outlines with
 * RefreshHover and RefreshCustomHover, and routes clicks, scrolls, D-pad presses, throw charging,
 * quicksave and the pause menu. Cursor state is two flag pairs, internal and external, that
 * RefreshCursorLocked combines. A coroutine polls joystick names every half second, and
 * force-feedback calls go to a ForceFeedback component on the same object.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using LanleTix;

public class KitchenInput : Singleton<KitchenInput>
{
    private bool clickEnabled = true;
    private bool playerMovementEnabled = true;
    /// <summary>
    /// The cursor locks only when both the internal and external flags are true, and shows when
    /// either visible flag is true; see RefreshCursorLocked.
    /// </summary>
    private bool internalCursorLocked = true;
    private bool externalCursorLocked = true;

    public float mouseSensitivity = 1f;
    public float maxHoverRange = 0.5f;
    public float HoverRangeStep = 0.1f;
    public LayerMask clickableLayer;

    public Clickable CurrentHovered { get => hoveredClickable; }
    public Clickable LastHovered { get => lastHoveredClickable; }
    public Clickable CurrentHoveredCustomOutlineClickable { get => hoveredCustomOutlineClickable; }
    public Clickable LastHoveredCustomOutlineClickable { get => lastHoveredCustomOutlineClickable; }
    /// <summary>
    /// When true, all four ForceFeedback methods return without doing anything.
    /// </summary>
    public bool IsForceFeedbackLocked { get; set; }

    public Clickable hoveredClickable;
    /// <summary>
    /// Holds the previous frame's hovered target, so Update can tell when the hover changed and
    /// RefreshHover can turn off the old outline.
    /// </summary>
    public Clickable lastHoveredClickable;

    public Clickable hoveredCustomOutlineClickable;
    public Clickable lastHoveredCustomOutlineClickable;

    public Vector3 hoveredHitPoint;
    /// <summary>
    /// Receives the hit point from the second raycast, the one for custom-outline targets, and is
    /// not read in this class.
    /// </summary>
    public Vector3 temphoveredHitPoint;

    /// <summary>
    /// Both refresh methods clear it, and the HoverAllTypes setter hides the outline on each entry
    /// first.
    /// </summary>
    public List<Clickable> hoveredRangeClickables = new List<Clickable>();

    public bool IsLocked;
    public DPadControls dPad;

    private ForceFeedback _forceFeedback;

    public bool ClickEnabled => clickEnabled;
    public bool PlayerMovementEnabled { get => playerMovementEnabled; set => playerMovementEnabled = value; }
    /// <summary>
    /// The getter reads Unity's actual cursor state rather than the flags. The setter overwrites
    /// both lock flags, so it also overrides any internal toggle.
    /// </summary>
    public bool CursorLocked
    {
        get => Cursor.lockState == CursorLockMode.Locked;
        set
        {
            externalCursorLocked = value;
            internalCursorLocked = value;
            RefreshCursorLocked();
        }
    }
    public bool CursorVisible
    {
        get => Cursor.visible;
        set
        {
            externalCursorVisible = value;
            internalCursorVisible = value;
            RefreshCursorLocked();
        }
    }
    public bool InternalCursorLocked => internalCursorLocked;

    public bool IsJoystickEnabled { get; private set; }
    /// <summary>
    /// When set, Raycast uses a range of 0, so nothing can be hovered.
    /// </summary>
    public bool HoverIsLocked;

    /// <summary>
    /// The setter passes the current hoverRange to RefreshHover, so the range stays as it is while
    /// the outlines are redrawn.
    /// </summary>
    public bool HoverAllTypes
    {
        get => _hoverAllTypes;
        set
        {
            _hoverAllTypes = value;

            foreach (var item in hoveredRangeClickables)
            {
                item.ShowOutline(false);
            }

            RefreshHover(hoverRange);
        }
    }
    public static readonly KeyCode[] keyCodes = new KeyCode[]
    {
        KeyCode.LeftControl,
        KeyCode.RightControl,
    };

    private bool internalCursorVisible;
    private bool externalCursorVisible;

    /// <summary>
    /// Raised only from InvokeJoystickChange, and only when JoyfulInput reports that the input
    /// library changed.
    /// </summary>
    public Action<InputLibrary> OnJoystickChange;

    /// <summary>
    /// Starts the joystick polling loop, which runs for the object's lifetime, and then caches the
    /// photo camera.
    /// </summary>
    protected override void Init()
    {
        StartCoroutine(SetupJoystickLibrary());
        ReInit();
    }

    protected override void ReInit()
    {
        base.ReInit();

        // Update returns early whenever this camera is enabled, so photo mode suppresses all
        // kitchen input.
        PhotoCamera = FindObjectOfType<PhotoModeCamera>();
    }

    public void ForceFeedbackVibration(float force)
    {
        if (IsForceFeedbackLocked) return;

        var feedback = GetForceFeedback();
        feedback.Vibration(force);
    }

    public void ForceFeedbackVibration(float forceH, float forceL)
    {
        if (IsForceFeedbackLocked) return;

        var feedback = GetForceFeedback();
        feedback.Vibration(forceH, forceL);
    }

    public void ForceFeedbackImpulse(float force, float time)
    {
        if (IsForceFeedbackLocked) return;

        var feedback = GetForceFeedback();
        feedback.Impulse(force, time);
    }

    public void ForceFeedbackImpulse(float forceH, float forceL, float time)
    {
        if (IsForceFeedbackLocked) return;

        var feedback = GetForceFeedback();
        feedback.Impulse(forceH, forceL, time);
    }

    /// <summary>
    /// Falls back to looking up the component on this GameObject on every call without storing it.
    /// Callers assume the component exists.
    /// </summary>
    private ForceFeedback GetForceFeedback()
    {
        if (_forceFeedback != null)
        {
            return _forceFeedback;
        }
        
        return GetComponent<ForceFeedback>();
    }

    public string LastConnectedControllerName { get; private set; }

    /// <summary>
    /// Polls every 0.5 s of real time, so a paused timeScale does not stop it. Example:
    /// ["A"]→["A","B"] changes the count, so the name is cleared and axes reset; then "B" is new
    /// and becomes the name. ["A"]→["B"] only sets "B". ["A","B"]→["A"] leaves the name null.
    /// </summary>
    private IEnumerator SetupJoystickLibrary()
    {
        // Input starts in keyboard mode, whatever controllers are connected.
        JoyfulInput.Library = InputLibrary.KEYBOARD;

        while (true)
        {
            string[] names = Input.GetJoystickNames();
            // Blank entries in Unity's joystick list are dropped, and duplicate names collapse
            // into one.
            List<string> values = names.Where(value => !string.IsNullOrEmpty(value)).Distinct().ToList();
            List<string> difrence = values.Except(_prevJoystickNames).ToList();

            if (values.Count != _prevJoystickNames.Count())
            {
                LastConnectedControllerName = null;
                Input.ResetInputAxes();
            }

            _prevJoystickNames = values.ToArray();

            if (difrence.Any())
            {
                LastConnectedControllerName = difrence.FirstOrDefault();
            }

            IsJoystickEnabled = values.Any();

            yield return new WaitForSecondsRealtime(0.5f);
        }
    }

    public void InvokeJoystickChange()
    {
        if (JoyfulInput.IsLibraryChanged())
        {
            OnJoystickChange?.Invoke(JoyfulInput.Library);
        }
    }

    /// <summary>
    /// Removes the outline and clears both hover targets, so the next Update sees a change once
    /// clicking is enabled again.
    /// </summary>
    public void DisableClick()
    {
        clickEnabled = false;

        if (hoveredClickable != null)
        {
            hoveredClickable.OnHover(false, true);
            hoveredCustomOutlineClickable.OnHover(false, true);
            hoveredClickable = null;
            hoveredCustomOutlineClickable = null;
        }
    }

    public void EnableClick()
    {
        clickEnabled = true;
    }

    /// <summary>
    /// Unlike EnableClick, this can put back a saved flag value.
    /// </summary>
    public void RestoreClick(bool value = true)
    {
        clickEnabled = value;
    }

    private void RefreshCursorLocked()
    {
        Cursor.lockState = externalCursorLocked && internalCursorLocked ? CursorLockMode.Locked : CursorLockMode.None;
        Cursor.visible = externalCursorVisible || internalCursorVisible;
        // Player movement is allowed exactly when the cursor ends up locked.
        PlayerMovementEnabled = externalCursorLocked && internalCursorLocked;
    }

    /// <summary>
    /// Under joystick control the arguments are ignored and the cursor is forced locked and hidden.
    /// </summary>
    public void SetCursor(bool locked, bool visible = false)
    {
        if (JoyfulInput.IsJoystickControl)
        {
            externalCursorLocked = true;
            externalCursorVisible = false;
            internalCursorLocked = true;
            internalCursorVisible = false;
        }
        else 
        {
            externalCursorLocked = locked;
            externalCursorVisible = visible;
            internalCursorLocked = locked;
            internalCursorVisible = visible;
        }

        RefreshCursorLocked();
    }

    /// <summary>
    /// Same as SetCursor without the joystick override.
    /// </summary>
    public void ForceSetCursor(bool locked, bool visible)
    {
        externalCursorLocked = locked;
        externalCursorVisible = visible;
        internalCursorLocked = locked;
        internalCursorVisible = visible;
        RefreshCursorLocked();
    }

    /// <summary>
    /// Flips only the internal pair, so the cursor unlocks only if the external flag is also true.
    /// </summary>
    public void ToggleCursorInternal()
    {
        if (JoyfulInput.IsJoystickControl)
        {
            internalCursorLocked = true;
            internalCursorVisible = false;
        }
        else
        {
            internalCursorLocked = !internalCursorLocked;
            internalCursorVisible = !internalCursorVisible;
        }

        RefreshCursorLocked();
    }

    public bool Shift { get; private set; }
    /// <summary>
    /// Starts at 0.5, then is reset to throwForceMin after each throw.
    /// </summary>
    private float throwForce = 0.5f;
    public float throwForceAddSpeed;
    public float throwForceMin;
    public float throwForceMax;
    public float ThrowForce => throwForce;
    public PhotoModeCamera PhotoCamera { get; private set; }

    /// <summary>
    /// Clicks are blocked while the locked stand is locking or is an IInputLocking, or while any
    /// GUI window is open.
    /// </summary>
    public bool ClickLocked => Stand.LockedStand.locking || Stand.LockedStand is IInputLocking || GUIGenericWindow.AnyWindowActive;

    /// <summary>
    /// Stored so D-pad presses act once per press: an axis acts only on frames where its previous
    /// value was exactly zero.
    /// </summary>
    private Vector2 _prevDPadAxisValue = Vector2.zero;
    private float _dPadYPrevValue = 0f;
    [SerializeField]
    private bool _hoverAllTypes;
    private string[] _prevJoystickNames = new string[0];

    /// <summary>
    /// Under joystick control, the first frame after input becomes active again is skipped, so one
    /// frame passes before hovering resumes.
    /// </summary>
    private bool lastActive;
    /// <summary>
    /// While true, Update only charges the throw and returns early.
    /// </summary>
    private bool throwDown;

    /// <summary>
    /// The gates run in order: global lock, then photo camera, then throw charging, then pause
    /// cancel, then click availability. Each one that applies returns before hover and click
    /// handling.
    /// </summary>
    private void Update()
    {
        if (IsLocked) return;

        if (PhotoCamera != null && PhotoCamera.CameraEnabled) return;

        if (throwDown)
        {
            // The throw ends on release or when nothing is held anymore. A throw happens only if
            // an object is still held.
            if (JoyfulInput.GetButtonUp("Throw") || Player.Me.ActiveMovable == null)
            {
                if (Player.Me.ActiveMovable != null)
                {
                    ActionsManager.Me.Throw(Player.Me.ActiveMovable, true);
                }

                throwDown = false;
                throwForce = throwForceMin;
                GUIKitchen.Me.throwProgressBar.gameObject.SetActive(false);
            }

            // This also runs on the release frame, after the reset. Example: min 0.2, speed 2,
            // deltaTime 0.02 leaves 0.24 for the next charge.
            throwForce += Time.deltaTime * throwForceAddSpeed;
            throwForce = Mathf.Clamp(throwForce, throwForceMin, throwForceMax);
            GUIKitchen.Me.throwProgressBar.Fill(throwForceMin, throwForceMax, ThrowForce);


            return;
        }

        // Returning here keeps the later Cancel check from reopening the menu in the same frame.
        if (JoyfulInput.GetButtonDown("Cancel") && GUIKitchen.Me.pauseMenu.IsActive)
        {
            GUIKitchen.Me.pauseMenu.BackToGame();
            return;
        }

        Shift = JoyfulInput.GetAxis("Shift") > 0f;

        // && binds tighter than ||, so a pointer over UI blocks input only while a GUI window is
        // active.
        if (!ClickEnabled || EventSystem.current == null || EventSystem.current.IsPointerOverGameObject() && GUIGenericWindow.AnyWindowActive)
        {
            lastActive = false;
            return;
        }

        if (JoyfulInput.IsJoystickControl && !lastActive)
        {
            lastActive = true;
            return;
        }

        lastHoveredClickable = hoveredClickable;
        lastHoveredCustomOutlineClickable = hoveredCustomOutlineClickable;

        var firstTryClickables = new List<Clickable>();

        // Passing a list selects Raycast's mode that returns the nearest qualifying hit and
        // collects every further one into that list.
        hoveredClickable = Raycast(out hoveredHitPoint, additionalClickables: firstTryClickables);
        if (hoveredClickable != lastHoveredClickable || (!(Stand.LockedStand is SliceContainer) && hoveredClickable != lastHoveredClickable))
        {
            // Outlines the current custom-outline target again before RefreshHover turns off the
            // outline of the previously hovered object.
            if (CurrentHovered != CurrentHoveredCustomOutlineClickable &&
                !(hoveredClickable is TableSpawnPoint) && 
                hoveredCustomOutlineClickable != null)
            {
                hoveredCustomOutlineClickable.OnHover(true, false);
            }

            RefreshHover();
        }

        // Returns the nearest CustomOutline hit. When there is none, Raycast falls through to its
        // plain search, so this can hold the same object as hoveredClickable.
        hoveredCustomOutlineClickable = Raycast(out temphoveredHitPoint, true);
        if (hoveredCustomOutlineClickable != lastHoveredCustomOutlineClickable)
        {
            RefreshCustomHover();
        }

        // Nothing is clicked while a SliceContainer is the locked stand.
        if (hoveredClickable != null && !(Stand.LockedStand is SliceContainer))
        {
            if (!ClickLocked)
            {
                if (JoyfulInput.GetButtonDown("LeftClick"))
                {
                    // The outline is removed before the click is dispatched. Both hover targets
                    // are cleared afterwards, so the next raycast counts as a change and outlines
                    // again.
                    hoveredClickable.OnHover(false, true);
                    hoveredCustomOutlineClickable.OnHover(false, true);

                    // The hc handler gets the click first; the clickable handles it only if hc is
                    // null or returns false. With Shift held, OnLeftHold is tried and OnLeftClick
                    // is the fallback when it returns false.
                    if (hoveredClickable.hc == null || hoveredClickable.hc != null && !hoveredClickable.hc.OnLeftClick()) 
                    {
                        if (Shift)
                        {
                            if (!hoveredClickable.OnLeftHold()) hoveredClickable.OnLeftClick();
                        }
                        else
                        {
                            hoveredClickable.OnLeftClick();
                        }
                    }

                    hoveredClickable = null;
                    hoveredCustomOutlineClickable = null;
                }
                else if (JoyfulInput.GetButtonDown("RightClick"))
                {
                    hoveredClickable.OnHover(false, true);
                    hoveredCustomOutlineClickable.OnHover(false, true);

                    // Same dispatch order as the left click, using the right-hand handlers.
                    if (hoveredClickable.hc == null || hoveredClickable.hc != null && !hoveredClickable.hc.OnRightClick())
                    {
                        if (Shift)
                        {
                            if (!hoveredClickable.OnRightHold()) hoveredClickable.OnRightClick();
                        }
                        else
                        {
                            hoveredClickable.OnRightClick();
                        }
                    }

                    hoveredClickable = null;
                    hoveredCustomOutlineClickable = null;
                }
            }
        }

        if (!Stand.LockedStand.locking)
        {
            if (JoyfulInput.IsJoystickControl)
            {
                float xAxisValue = JoyfulInput.GetAxis("DPadX", InputLibraryType.JOYSTICK);
                float yAxisValue = JoyfulInput.GetAxis("DPadY", InputLibraryType.JOYSTICK);

                // Right on the D-pad scrolls with false and left with true. The hovered clickable
                // gets the scroll first, and the player takes it when the clickable is null or
                // returns false.
                if (_prevDPadAxisValue.x == 0f)
                {
                    if (xAxisValue > 0f)
                    {
                        if (hoveredClickable == null || !hoveredClickable.OnScroll(false))
                        {
                            Player.Me.OnScroll(false);
                        }
                    }

                    if (xAxisValue < 0f)
                    {
                        if (hoveredClickable == null || !hoveredClickable.OnScroll(true))
                        {
                            Player.Me.OnScroll(true);
                        }
                    }
                }

                if (_prevDPadAxisValue.y == 0f)
                {
                    // Down on the D-pad toggles hover-all-types, except while a Container is
                    // hovered.
                    if (yAxisValue < 0f && !(hoveredClickable is Container))
                    {
                        HoverAllTypes = !HoverAllTypes;
                    }
                }

                _prevDPadAxisValue = new Vector2(xAxisValue, yAxisValue);
            }
            else
            {
                // Wheel up maps to OnScroll(false) and wheel down to OnScroll(true), matching
                // D-pad right and left.
                var scroll = JoyfulInput.GetAxis("Mouse ScrollWheel", InputLibraryType.KEYBOARD);

                if (scroll > 0f)
                {
                    if (hoveredClickable == null || !hoveredClickable.OnScroll(false))
                    {
                        Player.Me.OnScroll(false);
                    }
                }
                else if (scroll < 0f)
                {
                    if (hoveredClickable == null || !hoveredClickable.OnScroll(true))
                    {
                        Player.Me.OnScroll(true);
                    }
                }

                float yAxisValue = JoyfulInput.GetAxis("DPadY", InputLibraryType.JOYSTICK);

                // The Sort key, or a D-pad down press whose last stored value was zero, toggles
                // the mode unless the container hover window is showing. The D-pad value is stored
                // only when the toggle happens.
                if (JoyfulInput.GetButtonDown("Sort", InputLibraryType.KEYBOARD) || (yAxisValue < 0f && Mathf.Approximately(_dPadYPrevValue, 0f)))
                {
                    if (!GUIKitchen.Me.hoverWindow.LastDisplayedContainerHover.gameObject.activeSelf)
                    {
                        HoverAllTypes = !HoverAllTypes;
                        _dPadYPrevValue = yAxisValue;
                    }
                }
            }

            // Charging starts only with the throw ability and a held movable. Later frames go to
            // the throwDown branch at the top.
            if (JoyfulInput.GetButtonDown("Throw") && Player.Me.HasAbilityForSchool(PlayerActionAbility.Throw) &&
                Player.Me.ActiveMovable != null)
            {
                GUIKitchen.Me.throwProgressBar.gameObject.SetActive(true);
                throwDown = true;
            }
        }

        // F5 is read straight from Unity's Input, so it works whatever JoyfulInput mode is active.
        if (Input.GetKeyDown(KeyCode.F5))
        {
            SaveLoadManager.Me.QuickSave();
        }

        if (JoyfulInput.GetButtonDown("Cancel"))
        {
            // Equivalent to "not both in context-control mode and using it".
            if (!ContextStrategyController.Me.IsContextControllMode || (ContextStrategyController.Me.IsContextControllMode && !ContextStrategyController.Me.IsUseContextControll))
            {
                if (!PhotoModeEffects.Me.PhotoModeEnabled && !GUIKitchen.Me.pauseMenu.IsActive && !GUIGenericWindow.AnyWindowActive)
                {
                    GUIKitchen.Me.pauseMenu.OpenWindow();
                }
            }
        }

        // Dropping the held object resets the hover range to zero.
        if (Player.Me.ActiveMovable.IsNull()) hoverRange = 0f;
    }

    /// <summary>
    /// On regaining focus the cursor is freed if a window is open, or locked and hidden during a
    /// game. Losing focus changes nothing.
    /// </summary>
    private void OnApplicationFocus(bool focus)
    {
        if (focus)
        {
            if (GUIGenericWindow.AnyWindowActive)
            {
                SetCursor(false, true);
            }
            else if (GameManager.DuringGame)
            {
                SetCursor(true, false);
            }
        }
    }

    public Clickable secondHovered { get; private set; }

    /// <summary>
    /// Outlines the first of the others and turns off the previous second target, unless that is
    /// the main hovered object. A null or empty list clears the second target.
    /// </summary>
    private void HoverTheThingBehindTheDoor(Clickable main, List<Clickable> others)
    {
        if (others != null && others.Count > 0)
        {
            if (others[0] != secondHovered)
            {
                if (secondHovered != null && secondHovered != CurrentHovered)
                {
                    secondHovered.OnHover(false, true);
                }
                secondHovered = others[0];
                secondHovered.OnHover(true, true);
            }
        }
        else
        {
            if (secondHovered != null)
            {
                if (secondHovered != CurrentHovered)
                {
                    secondHovered.OnHover(false, true);
                }
                secondHovered = null;
            }
        }
    }

    /// <summary>
    /// Changed only in RefreshHover's deferred callback when a non-negative range is passed; the
    /// default of -1 leaves it as it is.
    /// </summary>
    public float hoverRange = 0.0f;

    /// <summary>
    /// Runs immediately, unlike RefreshHover: it turns off the old custom-outline target and turns
    /// on the new one. It does nothing while slicing or in photo mode.
    /// </summary>
    public void RefreshCustomHover(float newHoverRange = -1f)
    {
        hoveredRangeClickables.Clear();

        if (!(Stand.LockedStand is SliceContainer) && !PhotoModeEffects.Me.PhotoModeEnabled)
        {
            if (lastHoveredCustomOutlineClickable != null)
            {
                lastHoveredCustomOutlineClickable.OnHover(false, false);
            }

            if (hoveredCustomOutlineClickable != null && hoveredCustomOutlineClickable.gameObject != null)
            {
                hoveredCustomOutlineClickable.OnHover(true, false);
            }
        }
    }

    public void RefreshHover(float newHoverRange = -1f)
    {
        hoveredRangeClickables.Clear();

        if (!(Stand.LockedStand is SliceContainer) && !PhotoModeEffects.Me.PhotoModeEnabled)
        {
            if (lastHoveredClickable != null)
            {
                lastHoveredClickable.OnHover(false, false);
            }

            // Turning the new outline on waits until the end of the frame. The callback reads
            // hoveredClickable at that point, not at call time.
            CoroutineManager.Me.StartWaitForEndOfFrame(() =>
            {
                if (newHoverRange >= 0f)
                {
                    hoverRange = newHoverRange;
                }

                if (hoveredClickable != null && hoveredClickable.gameObject != null)
                {
                    hoveredClickable.OnHover(true, false);
                }
            });
        }
    }

    /// <summary>
    /// Returns null with a zero point when there is no main camera, photo mode is on, the checkout
    /// tablet is not idle, the game is paused, or clicking is locked. The range is 2 units, times
    /// the LongRange multiplier when unlocked, and 0 when HoverIsLocked.
    /// </summary>
    private Clickable Raycast(out Vector3 hitPoint, bool lookAtCustomOutlineClickable = false, List<Clickable> additionalClickables = null)
    {
        if (Camera.main == null || PhotoModeEffects.Me.PhotoModeEnabled || !CheckoutStandTablet.Idle || GameManager.Paused|| !Player.Me.HasAbilityForSchool(PlayerActionAbility.Clicking))
        {
            hitPoint = Vector3.zero;
            return null;
        }

        RaycastHit[] hits;
        List<Clickable> unsortedClickables = new List<Clickable>();
        List<Vector3> hitPoints = new List<Vector3>();
        var maxRange = 2f;

        if (SkillSystem.GetPerk<LongRange>().IsUnlock)
        {
            maxRange *= PerksConstants.Me.LongRangeMultipler;
        }

        if (HoverIsLocked)
        {
            maxRange = 0f;
        }

        // A locked cursor casts from the screen centre along the camera's forward axis; a free
        // cursor casts through the mouse position.
        if (CursorLocked)
        {
            hits = Physics.RaycastAll(Camera.main.transform.position,
                Camera.main.transform.forward, maxRange, clickableLayer);
        }
        else
        {
            hits = Physics.RaycastAll(Camera.main.ScreenPointToRay(Input.mousePosition), maxRange, clickableLayer);
        }

        // Trigger colliders are ignored, and hits are sorted nearest first.
        var ordered = hits.Where(hh => !hh.collider.isTrigger).OrderBy(hh => hh.distance);

        var counter = 0;

        foreach (var hit in ordered)
        {
            // Only the nearest solid hit is tested for the wall tag; a wall behind other hits does
            // not block them.
            if (hit.collider.CompareTag("CookSchoolWall") && counter == 0)
            {
                hitPoint = Vector3.zero;
                return null;
            }

            counter++;

            Clickable clickable = null;

            // Objects on the default layer count only through an EmptyClickable component.
            if (hit.collider.gameObject.layer == 0)
            {
                clickable = hit.collider.gameObject.GetComponent<EmptyClickable>();
            }
            else
            {
                clickable = hit.collider.gameObject.TryGetComponent<Clickable>();
            }

            if (clickable != null)
            {
                ProductPart pp = clickable as ProductPart;

                // Parts attached to the container the player holds are skipped.
                if (pp == null || pp.AttachedMovable == null || !pp.AttachedMovable.Equals(Player.Me.ActiveContainer))
                {
                    unsortedClickables.Add(clickable);
                    hitPoints.Add(hit.point);
                }
            }
        }


        // counter2 indexes hitPoints in step with unsortedClickables, because both lists were
        // filled together.
        int counter2 = 0;
        if (lookAtCustomOutlineClickable)
        {
            foreach (var item in unsortedClickables)
            {
                if (item is CustomOutline)
                {
                    hitPoint = hitPoints[counter2];
                    return item;
                }

                counter2++;
            }
        }

        counter2 = 0;
        // The nearest clickable that is not an outline target and not held is returned. Every
        // later one, in distance order, goes into the caller's list.
        if (additionalClickables != null)
        {
            Clickable nu = null;
            hitPoint = Vector3.zero;
            foreach (var item in unsortedClickables)
            {
                if (!(item is CustomOutline))
                {
                    if (!(item is IMovable) || !IsInPlayerHand(item as IMovable))
                    {
                        if (nu == null)
                        {
                            hitPoint = hitPoints[counter2];
                            nu = item;
                        }
                        else
                        {
                            additionalClickables.Add(item);
                        }
                    }
                }

                counter2++;
            }

            return nu;
        }

        // Default mode: the nearest clickable that is not a CustomOutline and not held by the
        // player.
        foreach (var item in unsortedClickables)
        {
            if (!(item is CustomOutline) && (!(item is IMovable) || !IsInPlayerHand(item as IMovable)))
            {
                hitPoint = hitPoints[counter2];
                return item;
            }

            counter2++;
        }

        hitPoint = Vector3.zero;
        return null;
    }

    public static bool IsInPlayerHand(IMovable c) => IsInPlayerHandRecursive(c);

    /// <summary>
    /// Follows the chain of containers that hold the object, returning true if any link is the
    /// player's active movable. The chain must end, or the recursion never stops.
    /// </summary>
    private static bool IsInPlayerHandRecursive(IMovable c)
    {
        if (Player.Me.ActiveMovable == c) return true;

        if (c is Container && c.PhysicsController.ContainsTriggerContainer != null)
            return IsInPlayerHandRecursive(c.PhysicsController.ContainsTriggerContainer);

        return Player.Me.ActiveMovable == c;
    }

    /// <summary>
    /// Removes the outlines without clearing the hover fields.
    /// </summary>
    public void TurnOffHover()
    {
        if (CurrentHovered != null) CurrentHovered.OnHover(false, false);
        if (LastHovered != null) LastHovered.OnHover(false, false);
    }
}
