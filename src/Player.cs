using System;
using System.Collections.Generic;
using UnityEngine;
using LanleTix;

/// <summary>
/// The first-person cook. Walks and looks around with the input axes, carries one item in its
/// hand spawn point and one page (order card, photo, note) in a hand. As a stand it is where the
/// camera sits while the player walks; locking the player brings the camera back from a work
/// stand.
/// </summary>
public class Player : Stand
{
    /// <summary>
    /// Mouse look: turns the player around the vertical axis and the camera up and down, easing
    /// towards the target rotations.
    /// </summary>
    [Serializable]
    public class MouseLook
    {
        public float XSensitivity = 2f;
        public float YSensitivity = 2f;
        public bool clampVerticalRotation = true;
        public float MinimumX = -90f;
        public float MaximumX = 90f;
        public bool smooth = true;
        public float smoothTime = 14f;

        private Quaternion characterTargetRot = Quaternion.identity;
        private Quaternion cameraTargetRot = Quaternion.identity;

        /// <summary>
        /// Takes the turn from the character and the pitch from the camera as the new targets.
        /// </summary>
        public void Init(Transform character, Transform camera)
        {
            characterTargetRot = Quaternion.Euler(0f, character.localEulerAngles.y, 0f);
            cameraTargetRot = Quaternion.Euler(ClampPitch(camera.localEulerAngles.x), 0f, 0f);
        }

        /// <summary>
        /// Sets the targets to the given pitch (camera) and yaw (character) in degrees.
        /// </summary>
        public void RotatePlayer(float pitch, float yaw)
        {
            characterTargetRot = Quaternion.Euler(0f, yaw, 0f);
            cameraTargetRot = Quaternion.Euler(ClampPitch(pitch), 0f, 0f);
        }

        /// <summary>
        /// Adds yRot degrees of turn and xRot degrees of looking up, then moves both transforms
        /// towards their targets.
        /// </summary>
        public void LookRotation(Transform character, Transform camera, float yRot, float xRot)
        {
            characterTargetRot *= Quaternion.Euler(0f, yRot, 0f);
            cameraTargetRot = Quaternion.Euler(ClampPitch(NormalizeAngle(cameraTargetRot.eulerAngles.x) - xRot), 0f, 0f);

            if (smooth)
            {
                character.localRotation = Quaternion.Slerp(character.localRotation, characterTargetRot, smoothTime * Time.deltaTime);
                camera.localRotation = Quaternion.Slerp(camera.localRotation, cameraTargetRot, smoothTime * Time.deltaTime);
            }
            else
            {
                character.localRotation = characterTargetRot;
                camera.localRotation = cameraTargetRot;
            }
        }

        private float ClampPitch(float angle)
        {
            angle = NormalizeAngle(angle);
            return clampVerticalRotation ? Mathf.Clamp(angle, MinimumX, MaximumX) : angle;
        }

        // Maps an angle to -180..180 degrees (350 becomes -10).
        private static float NormalizeAngle(float angle)
        {
            angle %= 360f;
            if (angle > 180f)
            {
                angle -= 360f;
            }
            else if (angle < -180f)
            {
                angle += 360f;
            }
            return angle;
        }
    }

    private static Player me;

    public static Player Me
    {
        get
        {
            if (me == null)
            {
                me = FindObjectOfType<Player>();
            }
            return me;
        }
    }

    [Header("Player")]
    [SerializeField]
    private PlayerHandSpawnPoint handSpawnPoint;

    /// <summary>
    /// Where held items hang; pages fly here unless another hand is given.
    /// </summary>
    public Transform rightHand;

    /// <summary>
    /// Hand in front of the eyes, used for notes that are read.
    /// </summary>
    public Transform centerHand;

    /// <summary>
    /// Where the player stands at the start of a day.
    /// </summary>
    public Transform playerDefaultPosition;

    public MouseLook m_MouseLook = new MouseLook();

    public float eyeHeight = 1.7f;
    public float walkSpeed = 2.5f;
    public float runSpeed = 4.5f;

    /// <summary>
    /// How fast currentWalkAcc goes from 0 to 1 (and back), per second.
    /// </summary>
    public float walkAcceleration = 4f;

    /// <summary>
    /// Scroll steps from no group picking to the full range.
    /// </summary>
    public int hoverRangeSteps = 5;

    /// <summary>
    /// Share of the walking speed reached, 0 when standing.
    /// </summary>
    [HideInInspector]
    public float currentWalkAcc;

    /// <summary>
    /// The page in the hand, if any.
    /// </summary>
    [HideInInspector]
    public Page currentPage;

    private readonly HashSet<PlayerActionAbility> lockedAbilities = new HashSet<PlayerActionAbility>();

    private Vector3 moveDirection;

    public PlayerHandSpawnPoint HandSpawnPoint
    {
        get { return handSpawnPoint; }
    }

    public SpawnPoint MainSpawnPoint
    {
        get { return handSpawnPoint; }
    }

    /// <summary>
    /// The item in the hand; null when the hand is empty or the item was destroyed.
    /// </summary>
    public IMovable ActiveMovable
    {
        get
        {
            if (handSpawnPoint == null)
            {
                return null;
            }
            UnityEngine.Object held = handSpawnPoint.spawn as UnityEngine.Object;
            return held != null ? handSpawnPoint.spawn : null;
        }
    }

    public Tool ActiveTool
    {
        get { return ActiveMovable as Tool; }
    }

    public Container ActiveContainer
    {
        get { return ActiveMovable as Container; }
    }

    /// <summary>
    /// Where the player faces, turned around the vertical axis only.
    /// </summary>
    public Quaternion LookRotation
    {
        get { return Quaternion.Euler(0f, transform.eulerAngles.y, 0f); }
    }

    /// <summary>
    /// The look rotation upside down (rolled half a turn), for items lying on their other side.
    /// </summary>
    public Quaternion InverseLookRotation
    {
        get { return LookRotation * Quaternion.Euler(0f, 0f, 180f); }
    }

    public bool IsMoving { get; private set; }

    public bool IsRunning { get; private set; }

    public override void Awake()
    {
        base.Awake();
        me = this;
        if (LockedStand == null)
        {
            LockedStand = this;
        }

        if (handSpawnPoint == null)
        {
            handSpawnPoint = GetComponentInChildren<PlayerHandSpawnPoint>(true);
        }
        if (handSpawnPoint != null)
        {
            // Items in the hand belong to the player.
            handSpawnPoint.Owner = this;
        }

        if (cameraPoint == null)
        {
            cameraPoint = new GameObject("CameraPoint").transform;
            cameraPoint.SetParent(transform, false);
            cameraPoint.localPosition = new Vector3(0f, eyeHeight, 0f);
        }

        if (rightHand == null && handSpawnPoint != null)
        {
            rightHand = handSpawnPoint.transform;
        }
        if (centerHand == null)
        {
            centerHand = rightHand;
        }
    }

    /// <summary>
    /// The camera sits in the player's head; also run again after a load to put it back.
    /// </summary>
    public override void Start()
    {
        base.Start();

        LockedStand = this;
        locking = false;
        if (Camera.main != null)
        {
            AttachCamera(Camera.main.transform, CameraPoint);
        }
    }

    protected override void AttachCamera(Transform cam, Transform point)
    {
        cam.SetParent(point, false);
        cam.localPosition = Vector3.zero;
        cam.localRotation = Quaternion.identity;
        m_MouseLook.Init(transform, cam);
    }

    private void Update()
    {
        // The player moves only while the camera is in its head and the input lets it.
        KitchenInput input = Singleton<KitchenInput>.Me;
        bool free = LockedStand == this && !locking
            && input != null && input.PlayerMovementEnabled && !input.IsLocked;

        Look(free);
        Walk(free);
    }

    private void Look(bool free)
    {
        Transform cam = Camera.main != null ? Camera.main.transform : null;
        if (!free || cam == null || cam.parent != CameraPoint || !HasAbilityForSchool(PlayerActionAbility.RotateCamera))
        {
            return;
        }

        float sensitivity = Singleton<KitchenInput>.Me.mouseSensitivity;
        float yRot = JoyfulInput.ProcessAxis(JoyfulInput.GetAxis(JoyfulInput.MouseX, InputLibraryType.BOTH), JoyfulInput.MouseX) * m_MouseLook.XSensitivity * sensitivity;
        float xRot = JoyfulInput.ProcessAxis(JoyfulInput.GetAxis(JoyfulInput.MouseY, InputLibraryType.BOTH), JoyfulInput.MouseY) * m_MouseLook.YSensitivity * sensitivity;
        m_MouseLook.LookRotation(transform, cam, yRot, xRot);
    }

    private void Walk(bool free)
    {
        Vector3 axes = Vector3.zero;
        if (free && HasAbilityForSchool(PlayerActionAbility.Walk))
        {
            axes = new Vector3(JoyfulInput.GetAxis(JoyfulInput.Horizontal, InputLibraryType.BOTH), 0f, JoyfulInput.GetAxis(JoyfulInput.Vertical, InputLibraryType.BOTH));
            if (axes.sqrMagnitude > 1f)
            {
                axes.Normalize();
            }
        }

        bool pressed = axes.sqrMagnitude > 0.0001f;
        if (pressed)
        {
            moveDirection = LookRotation * axes;
        }

        // Speeds up and slows down instead of starting and stopping at once.
        currentWalkAcc = Mathf.MoveTowards(currentWalkAcc, pressed ? 1f : 0f, walkAcceleration * Time.deltaTime);

        bool wasRunning = IsRunning;
        IsRunning = pressed && JoyfulInput.GetButton(JoyfulInput.Run, InputLibraryType.BOTH);

        Vector3 step = moveDirection * (IsRunning ? runSpeed : walkSpeed) * currentWalkAcc * Time.deltaTime;
        IsMoving = step.sqrMagnitude > 0f;
        if (IsMoving)
        {
            transform.position += step;
            PlayerStats.Me.ChangeDistance(step.magnitude);
        }

        if (IsRunning && !wasRunning)
        {
            // Starts the check of the running achievement.
            AchievementsManager achievements = Singleton<AchievementsManager>.Me;
            if (achievements != null && !achievements.isRunning)
            {
                achievements.ExecuteEvent(AchievementsManager.Action.Run);
            }
        }
    }

    public void SetCameraSmooth(float smoothSpeed)
    {
        m_MouseLook.smooth = smoothSpeed > 0f;
        m_MouseLook.smoothTime = smoothSpeed;
    }

    /// <summary>
    /// A scroll nothing hovered took: the held item gets it first; with a container in the hand it
    /// widens (next) or narrows the range of picking items together.
    /// </summary>
    public override bool OnScroll(bool next)
    {
        IMovable held = ActiveMovable;
        if (held == null)
        {
            return false;
        }
        if (held.OnScroll(next))
        {
            return true;
        }

        KitchenInput input = Singleton<KitchenInput>.Me;
        if (ActiveContainer != null && input != null && hoverRangeSteps > 0)
        {
            float step = input.maxHoverRange / hoverRangeSteps;
            input.RefreshHover(Mathf.Clamp(input.hoverRange + (next ? step : -step), 0f, input.maxHoverRange));
            return true;
        }
        return false;
    }

    #region Pages
    /// <summary>
    /// Takes the page into the hand (the right one unless given), putting back the page held
    /// before.
    /// </summary>
    public void PickPage(Page page, Transform hand = null)
    {
        if (page == null || page == currentPage)
        {
            return;
        }
        if (currentPage != null)
        {
            DropPage(currentPage);
        }

        currentPage = page;
        page.CreateBackup();
        page.OnPickStart();
        page.MoveIntoHand(hand != null ? hand : (rightHand != null ? rightHand : CameraPoint));
    }

    /// <summary>
    /// Puts the page (the held one when null) back where it was taken from.
    /// </summary>
    public void DropPage(Page page = null, Action onDropEnd = null)
    {
        if (page == null)
        {
            page = currentPage;
        }
        if (page == null)
        {
            return;
        }
        if (page == currentPage)
        {
            currentPage = null;
        }

        page.OnDropStart();
        page.MoveToBackup(onDropEnd);
    }
    #endregion

    #region School abilities
    /// <summary>
    /// Outside a cook school lesson every ability is there; in a lesson only those not locked.
    /// </summary>
    public bool HasAbilityForSchool(PlayerActionAbility ability)
    {
        return !CookSchoolManager.Active || !lockedAbilities.Contains(ability);
    }

    public void LockAbilityForSchool(PlayerActionAbility ability)
    {
        lockedAbilities.Add(ability);
    }

    public void UnlockAbilityForSchool(PlayerActionAbility ability)
    {
        lockedAbilities.Remove(ability);
    }

    public void LockAllAbilitiesForSchool()
    {
        foreach (PlayerActionAbility ability in Enum.GetValues(typeof(PlayerActionAbility)))
        {
            lockedAbilities.Add(ability);
        }
    }

    public void UnlockAllAbilitiesForSchool()
    {
        lockedAbilities.Clear();
    }
    #endregion
}
