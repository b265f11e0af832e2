/*
 * Runs a free-fly photo mode. Turning CameraEnabled on reparents the main camera under this
 * object, pauses the game, starts photo effects and hides the player; turning it off reverses
 * those steps. Update toggles the mode from keyboard or joystick with a five-frame debounce. While
 * the mode is enabled, it turns this object by mouse drag or joystick and moves it with a momentum
 * ramp on unscaled time. After each move, box colliders in bounds that overlap mySphereColl slide
 * the movement along their surface or cancel it.
 */
using System.Collections.Generic;
using UnityEngine;
using LanleTix;

public class PhotoModeCamera : MonoBehaviour
{
    private bool active;
    public bool CameraEnabled
    {
        get => active;
        set
        {
            // While a context mode is active the assignment is dropped, so both the flag and the
            // camera stay as they were.
            if (!Singleton<ContextStrategyController>.Me.IsCurrentContextMode)
            {
                active = value;
                if (active)
                {
                    ScreenGUI.Me.Locked = true;
                    TurnOn();
                }
                else
                {
                    ScreenGUI.Me.Locked = false;
                    TurnOff();
                }
            }
        }
    }

    /// <summary>
    /// When set, Update returns at once, ignoring toggles and movement.
    /// </summary>
    public bool isLocked;

    private float timeScaleBackup;


    /// <summary>
    /// Speed factor ramped between 0 and 1.
    /// </summary>
    public float momentum;
    /// <summary>
    /// Fraction of the slid displacement kept when a bound blocks movement.
    /// </summary>
    public float slideMult;
    /// <summary>
    /// Yaw and pitch in degrees; pitch is clamped to plus or minus 90.
    /// </summary>
    private float rotationX = 0.0f;
    private float rotationY = 0.0f;
    /// <summary>
    /// Position at the end of the previous enabled frame, used to tell whether this frame moved.
    /// </summary>
    private Vector3 lastPos;
    public float cameraSensitivity = 90;
    public float climbSpeed = 4;
    public float normalMoveSpeed = 10;

    /// <summary>
    /// The main camera's parent and world pose at switch-on, restored by RevertCameraTransform.
    /// </summary>
    public Transform cameraParentBackup;
    public Vector3 cameraPositionBackup;
    public Quaternion cameraRotationBackup;

    /// <summary>
    /// Holds Camera.main's own GameObject.
    /// </summary>
    private GameObject cameraCopy;

    /// <summary>
    /// Boxes the camera may not pass through; each overlap with mySphereColl adds a blocking
    /// direction.
    /// </summary>
    public List<BoxCollider> bounds;
    [SerializeField]
    private LayerMask _guiLayer;

    [SerializeField]
    private SphereCollider mySphereColl;

    private void TurnOn()
    {
        // The pose must be captured before reparenting, because the camera is then zeroed under
        // this object.
        cameraCopy = Camera.main.gameObject;
        cameraParentBackup = cameraCopy.transform.parent;
        cameraPositionBackup = cameraCopy.transform.position;
        cameraRotationBackup = cameraCopy.transform.rotation;
        cameraCopy.transform.parent = transform;
        cameraCopy.transform.localPosition = Vector3.zero;
        cameraCopy.transform.localRotation = Quaternion.identity;

        Singleton<GameManager>.Me.PauseTime();
        Singleton<PhotoModeEffects>.Me.TurnOn(cameraCopy.GetComponent<Camera>());
        GUIKitchen.Me.photoMode.SetTutorialControlsScheme(PhotoModeControlsScheme.GeneralPhotoMode); 

        // This object takes the camera's former pose, so the view does not jump when the camera
        // snaps to it.
        transform.position = cameraPositionBackup;
        transform.rotation = cameraRotationBackup;

        Player.Me.gameObject.SetActive(false);

        // Pitch is negated because Update applies it around Vector3.left. Euler x lies in 0..360:
        // looking up 30 degrees gives x 330 and rotationY -330, which the wrap turns into 30;
        // looking down 20 degrees gives -20.
        rotationX = transform.rotation.eulerAngles.y;
        rotationY = -transform.rotation.eulerAngles.x;

        if (rotationY < -90)
        {
            rotationY = 360 + rotationY;
        }

        lastPos = transform.position;
    }

    /// <summary>
    /// Restores the camera before unpausing and showing the player again.
    /// </summary>
    private void TurnOff()
    {
        RevertCameraTransform();
        Singleton<PhotoModeEffects>.Me.TurnOff();
        Singleton<GameManager>.Me.UnpauseTime();
        Player.Me.gameObject.SetActive(true);
    }

    /// <summary>
    /// With revertParent false, the camera keeps its current parent but still returns to the saved
    /// world pose.
    /// </summary>
    public void RevertCameraTransform(bool revertParent = true)
    {
        if (revertParent)
        {
            cameraCopy.transform.parent = cameraParentBackup;
        }
        cameraCopy.transform.position = cameraPositionBackup;
        cameraCopy.transform.rotation = cameraRotationBackup;
    }

    public bool CanBeOpened
    {
        get
        {
            // Any exception while reading these references, such as a missing singleton, is logged
            // and treated as not openable.
            try
            {
                return 
                    Time.timeScale > 0 &&
                    !ScreenGUI.Me.IsActive &&
                    !MainMenu.GameObject.activeSelf &&
                    GUITrickNote.PickedNote == null &&
                    !GUIKitchen.Me.pauseMenu.IsActive &&
                    !Singleton<PhotoModeEffects>.Me.PhotoModeEnabled &&
                    !Singleton<PhotoModeEffects>.Me.BlockPhotomode;
            }
            catch
            {
                Debug.LogError("PhotoMode not all refference are valid");
                return false;
            }
        }
    }

    private int lastSwitch;
    private bool canMove;

    void Update()
    {
        if (isLocked)
        {
            return;
        }

        // The D-pad test reads an axis, not a button-down, so holding it fires every frame; the
        // debounce below limits that. Example: after a switch on frame 100, frames 101 to 104
        // return early and frame 105 may switch again.
        if (JoyfulInput.GetButtonDown("PhotoMode", InputLibraryType.KEYBOARD) ||
            JoyfulInput.GetAxis("DPadY", InputLibraryType.JOYSTICK) > 0)
        {
            if (!CameraEnabled)
            {
                if (!GUIGenericWindow.AnyWindowActive && 
                    !CookSchoolManager.Active)
                {
                    if (Time.frameCount < lastSwitch + 5)
                    {
                        return;
                    }
                    lastSwitch = Time.frameCount;
                    if (CanBeOpened)
                    {
                        CameraEnabled = true;
                    }
                    // Returning here skips the close check and movement for this frame, whether or
                    // not opening succeeded.
                    return;
                }
            }
        }
        // Closing happens only when CanBeOpened reports false. A keyboard press while a window
        // blocked opening falls through to here with the mode off and does nothing.
        if (JoyfulInput.GetButtonDown("PhotoMode", InputLibraryType.KEYBOARD) ||
            JoyfulInput.GetButtonDown("RightClick", InputLibraryType.BOTH))
        {
            if (CameraEnabled)
            {
                if (Time.frameCount < lastSwitch + 5)
                {
                    return;
                }
                lastSwitch = Time.frameCount;
                if (!CanBeOpened)
                {
                    CameraEnabled = false;
                }
                return;
            }
        }

        if (CameraEnabled)
        {
            bool push = false;

            // On press, if the event system reports the pointer over UI, dragging is allowed only
            // when the raycast hit a Canvas; otherwise it is allowed. Releasing the button stops
            // dragging until the next press.
            if (Input.GetMouseButtonDown(0))
            {
                var r = Camera.main.ScreenPointToRay(Input.mousePosition);
                RaycastHit[] hits = Physics.RaycastAll(r, float.MaxValue, _guiLayer);

                bool hasCanvas = false;
                foreach (var h in hits)
                {
                    bool canv = h.transform.HasComponent<Canvas>();
                    if (canv)
                    {
                        hasCanvas = true;
                        break;
                    }
                }

                bool isHaveEventHandler = GUIKitchen.Me.eventSystem.IsPointerOverGameObject();
                if (isHaveEventHandler)
                {
                    canMove = hasCanvas;
                }
                else
                {
                    canMove = true;
                }
            }
            else if (Input.GetMouseButtonUp(0))
            {
                canMove = false;
            }
            
            // && binds before ||, so joystick control always rotates, while the mouse rotates only
            // when held with canMove set.
            if (JoyfulInput.IsJoystickControl || Input.GetMouseButton(0) && canMove)
            {
                Vector3 rot = new Vector3
                (
                    JoyfulInput.GetAxisRaw("Mouse X", InputLibraryType.BOTH),
                    JoyfulInput.GetAxisRaw("Mouse Y", InputLibraryType.BOTH),
                    0
                );
                // Input is turned by the camera's local rotation, which TurnOn sets to identity,
                // so normally it passes through unchanged.
                rot = cameraCopy.transform.localRotation * rot;
                rotationX += rot.x;
                rotationY += rot.y;
                rotationY = Mathf.Clamp(rotationY, -90, 90);

                if (Input.GetMouseButton(0))
                {
                    push = true;
                }
            }

            // Pose before this frame's move; the bound check slides or resets from it.
            Vector3 backupPos = transform.position;
            Quaternion backupRot = transform.rotation;

            // Yaw about world up, then pitch about the left axis.
            transform.localRotation = Quaternion.AngleAxis(rotationX, Vector3.up);
            transform.localRotation *= Quaternion.AngleAxis(rotationY, Vector3.left);

            // The Vertical axis drives forward motion and the Horizontal axis drives sideways
            // motion.
            float xTranslation = JoyfulInput.GetAxisRaw("Vertical", InputLibraryType.BOTH);
            float yTranslation = JoyfulInput.GetAxisRaw("Horizontal", InputLibraryType.BOTH);
            float zTranslation = 0;
            if (JoyfulInput.GetButton("AltClick", InputLibraryType.KEYBOARD) ||
                JoyfulInput.GetButton("Throw", InputLibraryType.JOYSTICK))
            {
                zTranslation = 1;
            }
            else if (JoyfulInput.GetButton("Sort", InputLibraryType.KEYBOARD) ||
                JoyfulInput.GetButton("LeftClick", InputLibraryType.JOYSTICK))
            {
                zTranslation = -1;
            }

            if (xTranslation != 0 || yTranslation != 0 || zTranslation != 0)
            {
                // At full input, momentum climbs 2 per second and reaches 1 after half a second;
                // with no input it falls 3 per second, so from 1 it stops in about a third of a
                // second.
                momentum += Mathf.Max(Mathf.Abs(xTranslation), Mathf.Abs(yTranslation), Mathf.Abs(zTranslation)) * Time.unscaledDeltaTime * 2;
                if (momentum > 1)
                {
                    momentum = 1;
                }
                else if (momentum < 0)
                {
                    momentum = 0;
                }
            }
            else
            {
                momentum -= Time.unscaledDeltaTime * 3;
                if (momentum < 0)
                {
                    momentum = 0;
                }
            }

            // The direction is normalised so diagonal input is no faster, and unscaled delta time
            // keeps motion going whatever Time.timeScale is.
            Vector3 move = (cameraCopy.transform.forward * xTranslation + cameraCopy.transform.right * yTranslation).normalized * normalMoveSpeed * momentum * Time.unscaledDeltaTime;
            transform.position += move;
            transform.position += zTranslation * cameraCopy.transform.up * momentum * climbSpeed * Time.unscaledDeltaTime;

            bool impulse = false;
            // Only real displacement sets impulse, so bounds are checked when the object moved,
            // not when a mouse drag only rotated it.
            if (Vector3.Distance(lastPos, transform.position) > 0)
            {
                push = true;
                impulse = true;
            }

            bool checkLocks = false;
            bool needSecondRide = false;
            Vector3 pushLockRot = Vector3.zero;
            if (push)
            {
                if (impulse)
                {
                    foreach (var bound in bounds)
                    {
                        if (bound != null)
                        {
                            // World box: the centre is the position plus the rotated center, and
                            // the half extents are size scaled by lossyScale, divided by two.
                            Vector3 sc = bound.size;
                            sc.Scale(bound.transform.lossyScale);
                            Collider[] coll = Physics.OverlapBox(bound.transform.position + bound.transform.rotation * bound.center, sc / 2, bound.transform.rotation);
                            for (int i = 0; i < coll.Length; i++)
                            {
                                if (coll[i] == mySphereColl)
                                {
                                    // A second overlapping bound marks the move as blocked from
                                    // two sides.
                                    if (checkLocks)
                                    {
                                        needSecondRide = true;
                                    }
                                    pushLockRot += bound.transform.up;
                                    checkLocks = true;
                                }
                            }
                        }
                    }
                }

                Singleton<KitchenInput>.Me.SetCursor(false);
                Singleton<PhotoModeEffects>.Me.LockUI = false;
            }
            else if (!Singleton<PhotoModeEffects>.Me.LockUI && Singleton<PhotoModeEffects>.Me.HideUI)
            {
                Singleton<KitchenInput>.Me.SetCursor(false, true);
            }

            // The attempted move is projected onto the plane perpendicular to the summed up
            // vectors and scaled by slideMult from the old position; with two or more overlaps,
            // the move is cancelled. Example: up (0,1,0), move (1,-1,0) and slideMult 0.5 give a
            // final shift of (0.5,0,0).
            if (checkLocks)
            {
                Vector3 path = Vector3.ProjectOnPlane(transform.position - backupPos, pushLockRot.normalized);
                if (!needSecondRide)
                {
                    transform.position = backupPos + path * slideMult;
                }
                else
                {
                    transform.position = backupPos;
                }
            }

            // Stored after any slide, so the next frame compares against the corrected position.
            lastPos = transform.position;
        }
    }
}
