/*
 * Runs the in-world notebook screen: it opens and closes a set of windows, keeps a clock label
 * updated, and moves the camera stand to suit the screen shape. Show and Hide switch `IsActive`,
 * lock or unlock the `starter` trigger, swap the quest and daily-quest panels, and refresh the
 * cursor state. While the screen is active, a right click closes it, but only if every window
 * allows hiding. Each frame it measures how much of the screen height the canvas covers. `Awake`
 * builds a plane from the `top` and `topForward` transforms, and `Start` hands that plane and the
 * shared virtual cursor to the tooltips.
 */
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class ScreenGUI : MonoBehaviour, ISimpleHideable
{
    [SerializeField] private Vector2 _resolution;
    public Vector2 Resolution { get { return _resolution; } }

    public float ScreenHeightCoverage { get; private set; } // Normalized to screen height. 0.9 => 90% of screen is covering by canvas

    [SerializeField] private List<ScreenGUIWindowBase> allWindows;
    [SerializeField] private Transform top, topForward, bottom;
    [SerializeField] private ScreenGUITrigger starter;
    [SerializeField] private GraphicRaycaster gRaycaster;
    [SerializeField] private Text timerText;
    [SerializeField] private GameObject locker;
    public WorldSpaceVirtualCursor virtualCursor;

    [SerializeField] private GUITutorialLabel tutorialClose;
    public Transform iconHinge;
    [SerializeField] private ScreenGUISideMenu sideMenu;

    private Plane aimingPlane;

    [SerializeField] private TooltipAgentWithVirtualCursor[] tooltips;

    [SerializeField] private Transform standTransform;
    private const float cameraDistanceAt16by9 = -0.0650f; //Distance which equal to 1920x1080
    private const float cameraDistanceAt5by4 = -0.1500f;

    public Sprite restaurantLogo;

    public UnityEngine.UI.GraphicRaycaster Raycaster { get { return gRaycaster; } }

    public static ScreenGUI Me { get; private set; }

    public bool IsActive { get; private set; }

    /// <summary>
    /// Locking is shown by the `locker` object being active, so the object's active state is the
    /// only store for this flag.
    /// </summary>
    public bool Locked
    {
        get
        {
            return locker.gameObject.activeSelf;
        }
        set
        {
            locker.gameObject.SetActive(value);
        }
    }

    private void Awake()
    {
        // The singleton and the aiming plane are set in Awake so that other components' Start, and
        // this class's own Start, can already use them.
        Me = this;
        // The plane passes through `top`, and its normal points from `top` toward `topForward`.
        aimingPlane = new Plane((topForward.position - top.position).normalized, top.position);
    }

    // Use this for initialization
    void Start()
    {
        starter.Unlock(true);
        IsActive = false;
        TimeManager.Me.Register(TimeEventType.NextMinute, UpdateTime);
        // Called once here so the label shows the current time before the first NextMinute event
        // arrives.
        UpdateTime(TimeManager.Me);

        // Passed as lambdas so the cursor reads the current resolution and lock state on each
        // call, not the values at this moment.
        virtualCursor.Init(Raycaster, () => Resolution, () => Locked);

        foreach (var tooltip in tooltips)
        {
            tooltip.plane = aimingPlane;
            tooltip.virtualCursor = virtualCursor;
        }

        sideMenu.RefreshView(false);
    }

    void OnDestroy()
    {
        // Balances the registration made in Start.
        TimeManager.Me.Unregister(TimeEventType.NextMinute, UpdateTime);
    }

    void Update()
    {
        if (IsActive && Player.Me.HasAbilityForSchool(PlayerActionAbility.RightClickNotebook))
        {
            tutorialClose.Show();

            if (JoyfulInput.GetButtonDown("RightClick", InputLibraryType.BOTH))
            {
                // TrueForAll returns true for an empty list, so with no windows a right click
                // always closes the screen.
                if (allWindows.TrueForAll(x => x.CanHide))
                {
                    Hide();
                }
            }
        }
        else
        {
            tutorialClose.Hide();
        }

        Vector3 topPos = Camera.main.WorldToScreenPoint(top.position);
        Vector3 bottomPos = Camera.main.WorldToScreenPoint(bottom.position);
        // Example: if top projects to y=1000 and bottom to y=100 on a 1000-pixel-high screen,
        // coverage is 0.9.
        ScreenHeightCoverage = (topPos.y - bottomPos.y) / Screen.height;
    }

    /// <summary>
    /// Делает только одну вкладку активной
    /// </summary>
    public void ShowOneWindow(ScreenGUIWindowBase windowToShow)
    {
        // With a null target, every active window is hidden. Otherwise the target gets Show even
        // if it is already open, and the other active windows are hidden. Null entries are
        // skipped.
        foreach (var window in allWindows)
        {
            if (window != null)
            {
                if (windowToShow == null && window.IsActive)
                {
                    window.Hide();
                }
                else
                {
                    if (window == windowToShow)
                    {
                        window.Show();
                    }
                    else
                    {
                        if (window.IsActive)
                        {
                            window.Hide();
                        }
                    }
                }
            }
        }
    }

    public void RefreshOpened()
    {
        foreach (var window in allWindows)
        {
            if (window.IsActive)
            {
                // Hiding and reshowing each open window makes it rebuild its view.
                window.Hide();
                window.Show();
            }
        }
    }

    public void Show()
    {
        if (LanleTix.Singleton<CS.DailyQuests.DailyQuestsManager>.Me.HasQuests)
        {
            CS.DailyQuests.DailyQuestsPanel.Me.Toggle(false);
        }

        // The callback pauses the time scale and refreshes the side menu, and it is passed
        // together with 0.3f. IsActive is already true before that callback runs.
        starter.Lock(() =>
        {
            LanleTix.Singleton<GameManager>.Me.PauseTimeScale();
            sideMenu.RefreshView(true);
        }, 0.3f);
        IsActive = true;

        MatchCameraPositionToAspectRatio();

        GUIGenericWindow.CheckCursor();

        CS.Quests.QuestsPanel.Me.MinimizeToLastState();
    }

    public void Hide()
    {
        // While the locked stand is locking, the screen stays open. Even then, the locker is set
        // and the daily quest panel is toggled.
        if (!Stand.LockedStand.locking)
        {
            starter.Unlock(false);
            IsActive = false;

            GUIGenericWindow.CheckCursor();

            CS.Quests.QuestsPanel.Me.MaximizeToLastState();

            // Closes all open windows once the screen itself is closed.
            ShowOneWindow(null);
        }

        Locked = true;

        if (LanleTix.Singleton<CS.DailyQuests.DailyQuestsManager>.Me.HasQuests)
        {
            CS.DailyQuests.DailyQuestsPanel.Me.Toggle(true);
        }
    }

    public void Toggle()
    {
        if (IsActive)
        {
            Hide();
        }
        else
        {
            Show();
        }
    }

    public void MatchCameraPositionToAspectRatio()
    {
        float aspect = (float)Screen.width / (float)Screen.height;

        // Defining maximum aspect ratio as 16x9
        Vector3 localPosition = standTransform.localPosition;
        // Example at 4:3: aspect 1.333 gives a factor of (1.777−1.333)/0.577 ≈ 0.769, so z ≈
        // −0.065 + 0.769 × (−0.085) ≈ −0.130. The factor reaches 1 at aspect 1.2 and goes past 1
        // below that, so LerpUnclamped extrapolates the distance.
        if (aspect >= 1.777f)
        {
            localPosition.z = cameraDistanceAt16by9;
        }
        else
        {
            // Defining minimum aspect ratio as 1x1
            if (aspect < 1f)
            {
                // Aspects narrower than square are clamped, so portrait screens get the same
                // distance as 1:1.
                aspect = 1f;
            }

            float lerpFactor = (1.777f - aspect) / 0.5769999f;
            localPosition.z = Mathf.LerpUnclamped(cameraDistanceAt16by9, cameraDistanceAt5by4, lerpFactor);
        }

        standTransform.localPosition = localPosition;
    }

    private void UpdateTime(TimeManager tm)
    {
        timerText.text = tm.GetHourMinuteString();
    }

    static public Vector3 CastScreenSpaceOnPlane(Plane plane, Vector3 position)
    {
        Ray ray = Camera.main.ScreenPointToRay(position);
        float distance;
        // The bool result of Raycast is not checked. Under Unity's Plane.Raycast rules, a parallel
        // ray gives distance 0 and returns the ray origin, and a plane behind the camera gives a
        // negative distance.
        plane.Raycast(ray, out distance);
        return ray.origin + ray.direction * distance;
    }
}
