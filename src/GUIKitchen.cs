/*
 * Acts as the scene-wide access point for the kitchen's in-game GUI: Awake stores the instance in
 * a static field read through Me, and the serialized fields give other code direct references to
 * each panel, fader and helper. Start hides the world-space virtual cursor, starts polling the
 * hintorial, spawns PhotoModeEffects when none exists yet and loads the saved settings. The other
 * members convert between screen pixels and the canvas reference resolution, toggle the UI fader,
 * drive the photo-mode faders and leave the game for the main menu.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Definitive standkeeping entity for all the things that are ingame GUI that is a part of the kitchen and not part
/// of the stand.
/// </summary>
public class GUIKitchen : MonoBehaviour
{
	private static GUIKitchen me;
	public EventSystem eventSystem;

	[Header("GUI Elements")]

	public GUIHoverWindow hoverWindow;
	public CustomCursorsController customCursors;

	public GUITutorial tutorial;
	public GUIFinalWindow finalWindow;
	public GUIDishAnalyzer dishAnalyzerWindow;
	public GUINowPlaying nowPlaying;
	public GUIHintorialWindow hintorial;
	public GUIPhoneCallWindow phoneCall;
	public WorldSpaceVirtualCursor worldSpaceVirtualCursor;
	public GUIPauseMenu pauseMenu;
	public GUIBoxOfStuff boxOfStuff;
	public GUIRangeProgressBar throwProgressBar;
	public GUINotificationsPanel notifications;
	public GUIMoneyMonitor money;
	public GUIDaySummary daySummary;
	public GUIContestSummary contestSummary;
	public RadioMP3Player mp3List;
	public GUIPouringMonitor pouring;
	public Intercom intercom;
	public CheckoutDebug checkoutDebug;
	public GUIRepairMode repairMode;
	public GUISettings settings;
	public FirstPlayChoice firstPlayChoice;
	public GUIUnlockRecipeAtEndDayManager unlockRecipeAtEndDay;
	public ExperienceSummaryController experienceController;
	public GUIFader totalFader;
	public GUIFader fadeOutPhotoMode;
	public GUIFader cursorDotFader;
	public GUIFader fadeInPhotoMode;
	public GUIFader fadeInPhotoMode2;
	public GUIPhotoMode photoMode;
	public FadeController FadeController;
	public DayendFader dayend;
	public GameObject baseGUIMenu;
	public GameObject baseGUIButton;
	public Image playerDot;

	[SerializeField]
	private CanvasScaler scaler;

	[Header("Common colors")]
	[SerializeField]
	private Color activeTextColor;

	[SerializeField]
	private Color disabledTextColor;

    [Header("Things to spawn if they didn't init")]
    [SerializeField]
    private PhotoModeEffects photoModeEffectsPrefab;
	public NoGravityAnimation NoGravityAnimation;

	public static GUIKitchen Me => me;

	public float referenceWidth => scaler.referenceResolution.x;
	public float referenceHeight => scaler.referenceResolution.y;
	public float Scale => Screen.height / scaler.referenceResolution.y;
	/// <summary>
	/// Simplifies to referenceHeight times AspectRatio: with a 1920x1080 reference on a 2560x1080
	/// screen, 1080 × 2.37 gives about 2560 reference units of width.
	/// </summary>
	public float actualWidth => referenceWidth * AspectRatio / (referenceWidth / referenceHeight);

	public float AspectRatio => (float)Screen.width / (float)Screen.height;

	public Color ActiveTextColor => activeTextColor;
	public Color DisabledTextColor => disabledTextColor;

	public bool EventsEnabled
	{
		get
		{
			return eventSystem.enabled;
		}
		set
		{
			eventSystem.enabled = value;
		}
	}

	UIOutlineController uIOutlineController;
	public UIOutlineController UIOutlineController
	{
		get
		{
			if (uIOutlineController == null)
				uIOutlineController = new UIOutlineController();
			return uIOutlineController;
		}
	}

	private void Awake()
	{
		// Every Awake in a loaded scene runs before any Start, so other objects can read Me from
		// their Start onwards.
		me = this;
	}

	private void Start()
	{
		worldSpaceVirtualCursor.gameObject.SetActive(false);
		// StartCoroutine runs PollHintorial up to its first yield at once, so the first
		// TrialUpdate call happens before hintorial.Init on the next line.
		StartCoroutine(PollHintorial());
		hintorial.Init();
        if (PhotoModeEffects.Me == null)
            Instantiate(photoModeEffectsPrefab);
        settings.InitSettings();
        settings.LoadAndApplySettings();
    }


    /// <summary>
    /// Each call flips the global fader between hidden and shown; the call does nothing while photo
    /// mode is active.
    /// </summary>
    public void HideUI()
    {
		if (!photoMode.Active)
			totalFader.ToFadeOut = !totalFader.ToFadeOut;
    }

	public void QuitToMenu()
    {
		var rs = FindObjectOfType<Radio>();
		rs.TurnOff();

		if (GameManager.Me)
            GameManager.Me.OpenMainMenu(() => FpsCamera.Me.SetCameraActive(false));
		else
            Debug.Log("NO GAME MANAGER");
    }

    private static int entryCounter = 100;

    public void BlockPauseMenu(bool val)
    {
        pauseMenu.Blocked = val;
    }

    /// <summary>
    /// The fade-in faders are activated before their targets are set; entering photo mode fades the
    /// normal overlays out and these in, and leaving does the reverse, hides the photo panel and
    /// schedules a check that may turn them off.
    /// </summary>
    public void PhotoMode(bool enabled)
    {
        fadeInPhotoMode.gameObject.SetActive(true);
        fadeInPhotoMode2.gameObject.SetActive(true);


        fadeOutPhotoMode.ToFadeOut = enabled;
        EnviroGUI.Me.screenshotMode.ToFadeOut = enabled;
        cursorDotFader.ToFadeOut = enabled;
        fadeInPhotoMode.ToFadeOut = !enabled;
        fadeInPhotoMode2.ToFadeOut = !enabled;

        if (enabled)
            photoMode.ResetPhotoSettings();
        else
        {
            photoMode.Hide();
            StartCoroutine(DeactivatePhotoModeAfterTime());
        }
    }

    /// <summary>
    /// Waits 0.6 s of real time, so it also finishes while timeScale is zero; if fadeOutPhotoMode's
    /// alpha is still below 0.01 the fade-in faders stay active, otherwise they are deactivated.
    /// </summary>
    IEnumerator DeactivatePhotoModeAfterTime()
    {
        yield return new WaitForSecondsRealtime(.6f);
        
        if (fadeOutPhotoMode.Alpha < .01)
        {
            fadeInPhotoMode.gameObject.SetActive(true);
            fadeInPhotoMode2.gameObject.SetActive(true);
        }
        else
        {
            fadeInPhotoMode.gameObject.SetActive(false);
            fadeInPhotoMode2.gameObject.SetActive(false);
        }

    }

	/// <summary>
	/// Scales pixels into reference units by referenceHeight / Screen.height alone: with a 1080
	/// reference on a 720-pixel screen, (100, 200) becomes (150, 300).
	/// </summary>
	public Vector2 WorldPositionToGUIPosition(Vector2 worldPosition)
	{
		var result = worldPosition * (referenceHeight / Screen.height);
		return result;
	}

	/// <summary>
	/// Inverse of WorldPositionToGUIPosition: at the same 1080/720 ratio, (150, 300) returns (100,
	/// 200).
	/// </summary>
	public Vector2 GUIPositionToWorldPosition(Vector2 guiPosition)
	{
		var result = guiPosition / (referenceHeight / Screen.height); 
		return result;
	}

	public Vector2 MousePositionToScaledPosition(Vector2 mousePosition)
	{
		return WorldPositionToGUIPosition(mousePosition);
	}

	public bool SideMenusShouldBeHidden => ScreenGUI.Me.IsActive;

	public Vector2 GetScaledPositionOfRect(RectTransform rekt)
	{
		return WorldPositionToGUIPosition(rekt.position);
	}

	public void SetScaledPositionOfRect(RectTransform rekt, Vector2 newPos)
	{
		rekt.position = GUIPositionToWorldPosition(newPos);
	}

	/// <summary>
	/// Calls TrialUpdate every 0.25 s of real time while the hintorial exists, and ends once the
	/// reference is missing or destroyed.
	/// </summary>
	IEnumerator PollHintorial()
	{
		while (true)
		{
			if (hintorial)
			{
				hintorial.TrialUpdate();
				yield return new WaitForSecondsRealtime(.25f);
			}
			else
				yield break;

		}
	}


}
