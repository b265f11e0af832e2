/*
 * Drives the photo-mode panel. Its buttons and sliders call these methods, which keep the chosen
 * filter, depth-of-field mode, frame and logo as indexes and pass each setting to the
 * PhotoModeEffects singleton. Parameter groups are shown one at a time through ShowCategory, which
 * also points d-pad navigation at the shown group's first control. Update handles click-to-focus,
 * reset and category scrolling while Active. A taken screenshot triggers a fading flash and the
 * save dialog.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class GUIPhotoMode : MonoBehaviour
{
	public Text filterName;
	public Text dofModeName;
	public Text frameName;
	public Text logoName;

	public Image frame;
	public Image logo;
	public Slider filterBlend;
	public Slider dofRange;
	public Slider dofDistance;
	public Slider cameraFov;
	public Slider cameraTilt;
	public Slider logoSize;

	[SerializeField] private GameObject[] parameterCategories;
	[SerializeField] private PhotoModeDPadNavigation[] parameterCategoriesStartObjects;
	[SerializeField] private GUICategoryAtPhotoModeButton[] categoryChoiceButtons;

	public GameObject joystickOnlyTuto;

	[SerializeField]
	private GUIPhotoModeScreenshotDialog screenshotDialog;

	[SerializeField]
	private CanvasGroup flashGroup;

	[SerializeField]
	private GameObject logoBorder;

	public bool Active { get; private set; }

	private PhotoModeEffects.DofMode currentDof;

	private float currentDofDistance = 0.5f;
	private float currentDofRange = 0.5f;
	private float currentLutBlend = 1.0f;

	private int currentFrame;
	private int currentLogo;
	private int currentLut;

	private int currentCategory;

	public Vector2 logoBaseSize;

	public PhotoModeEffects.DofMode CurrentDof => currentDof;

	#region Filter/Blend/Dof
	/// <summary>
	/// Slider values are set first; a Unity Slider fires onValueChanged when its value changes, so
	/// logoSize's listener from Start puts the logo back to logoBaseSize.
	/// </summary>
	public void ResetPhotoSettings()
	{
		filterBlend.value = 1.0f;
		dofRange.value = 0.5f;
		dofDistance.value = 0.25f;
		cameraFov.value = LanleTix.Singleton<PhotoModeEffects>.Me.GetCameraFov();
		cameraTilt.value = 0;
		logoSize.value = 1;

		currentLut = 0;
		currentDof = PhotoModeEffects.DofMode.Disabled;
		currentFrame = 0;
		currentLogo = 0;

		Active = true;

		SetLut();
		SetBlend(filterBlend.value);
		SetDof();
		SetFrame();
		SetLogo();
	}

	public void Hide()
	{
		ResetPhotoSettings();
		// Active must be cleared after ResetPhotoSettings, which sets it to true.
		Active = false;
		CancelScreenshotAction();
	}

	public void NextFilter()
	{
		currentLut++;
		// Indexes wrap around. For example, with three luts, Next from 2 goes to 0, and Prev from
		// 0 goes to 2.
		if (currentLut >= LanleTix.Singleton<PhotoModeEffects>.Me.luts.Count)
			currentLut = 0;

		SetLut();
	}

	public void PrevFilter()
	{
		currentLut--;
		if (currentLut < 0)
			currentLut = LanleTix.Singleton<PhotoModeEffects>.Me.luts.Count - 1;

		SetLut();
	}

	/// <summary>
	/// filterName must be an AutoLocalizedText; a null lut entry shows the none key.
	/// </summary>
	private void SetLut()
	{
		(filterName as AutoLocalizedText).StringID = LanleTix.Singleton<PhotoModeEffects>.Me.luts[currentLut] != null ? LanleTix.Singleton<PhotoModeEffects>.Me.luts[currentLut].name : "none";
		(filterName as AutoLocalizedText).Reload(string.Empty);
		// Replaces every space-zero pair, so Filter 01 becomes Filter 1.
		filterName.text = filterName.text.Replace(" 0", " ");
		LanleTix.Singleton<PhotoModeEffects>.Me.SetLut(currentLut);
	}

	public void SetBlend(float f)
	{
		LanleTix.Singleton<PhotoModeEffects>.Me.SetLutBlend(f);
	}

	public void NextDof()
	{
		currentDof = currentDof + 1;
		// Modes are stepped as ints 0 to 2. Going past 2 wraps to Disabled, and PrevDof wraps
		// below 0 to OnClick.
		if ((int)currentDof > 2)
			currentDof = PhotoModeEffects.DofMode.Disabled;

		SetDof();
	}

	public void PrevDof()
	{
		currentDof = currentDof - 1;
		if ((int)currentDof < 0)
			currentDof = PhotoModeEffects.DofMode.OnClick;

		SetDof();
	}

	public void SetDof()
	{
		// The key uses the lowercased enum name; OnClick gives dofmode_onclick.
		dofModeName.text = Localization.Get("dofmode_" + currentDof.ToString().ToLower());
		LanleTix.Singleton<PhotoModeEffects>.Me.SetDof(currentDof);
	}

	public void SetDofRange(float f)
	{
		LanleTix.Singleton<PhotoModeEffects>.Me.SetDofRange(f);
	}

	public void SetDofDistance(float f)
	{
		LanleTix.Singleton<PhotoModeEffects>.Me.SetDofDistance(f);
	}

	public void SetCameraFov(float f)
	{
		LanleTix.Singleton<PhotoModeEffects>.Me.SetCameraFov(f);
	}

	public void SetCameraTilt(float f)
	{
		LanleTix.Singleton<PhotoModeEffects>.Me.SetCameraTilt(f);
	}

	public void SetLogoSize(float f)
	{
		// Size is logoBaseSize times f; a base of 200 by 100 at f 1.5 gives 300 by 150.
		logo.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, logoBaseSize.x * f);
		logo.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, logoBaseSize.y * f);
	}

	public void NextFrame()
	{
		currentFrame++;
		if (currentFrame >= LanleTix.Singleton<PhotoModeEffects>.Me.frames.Count)
			currentFrame = 0;

		SetFrame();
	}

	public void PrevFrame()
	{
		currentFrame--;
		if (currentFrame < 0)
			currentFrame = LanleTix.Singleton<PhotoModeEffects>.Me.frames.Count - 1;

		SetFrame();
	}

	private void SetFrame()
	{
		frame.sprite = LanleTix.Singleton<PhotoModeEffects>.Me.frames[currentFrame];
		// A null entry in frames hides the frame image and shows the localized none text; SetLogo
		// does the same for logos.
		frame.gameObject.SetActive(frame.sprite != null);
		frameName.text = frame.sprite != null ? (frame.sprite.name) : Localization.Get("none");
	}

	public void NextLogo()
	{
		currentLogo++;
		if (currentLogo >= LanleTix.Singleton<PhotoModeEffects>.Me.logos.Count)
			currentLogo = 0;

		SetLogo();
	}

	public void PrevLogo()
	{
		currentLogo--;
		if (currentLogo < 0)
			currentLogo = LanleTix.Singleton<PhotoModeEffects>.Me.logos.Count - 1;

		SetLogo();
	}

	private void SetLogo()
	{
		logo.sprite = LanleTix.Singleton<PhotoModeEffects>.Me.logos[currentLogo];
		logo.gameObject.SetActive(logo.sprite != null);
		logoName.text = logo.sprite != null ? (logo.sprite.name) : Localization.Get("none");
	}

	void Start()
	{
		logoSize.onValueChanged.AddListener(SetLogoSize);
		ShowCategory(0);
	}
	#endregion

	void Update()
	{
		RaycastHit hit;

		if (Input.GetMouseButtonDown(0))
		{
			// Focus follows a click only when category 1 is shown, the DoF mode is OnClick, the
			// pointer is not over UI, and the ray hits a non-trigger collider.
			if (currentCategory == 1 &&
				CurrentDof == PhotoModeEffects.DofMode.OnClick &&
				!EventSystem.current.IsPointerOverGameObject() &&
				Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out hit, float.PositiveInfinity, -5, QueryTriggerInteraction.Ignore))
			{
				LanleTix.Singleton<PhotoModeEffects>.Me.SetDofPoint(hit.point);
			}
		}

		if (Active)
		{
			// Keyboard Throw, or any left-trigger pull, resets every setting, and the trigger
			// repeats this on each frame it is held.
			if (JoyfulInput.GetButtonDown("Throw", InputLibraryType.KEYBOARD) || JoyfulInput.GetAxis("LeftTrigger", InputLibraryType.JOYSTICK) > 0.0f)
				ResetPhotoSettings();

			if (JoyfulInput.GetButtonDown("ScrollUp", InputLibraryType.BOTH))
			{
				// ScrollUp and ScrollDown step through categories with wraparound.
				ShowCategoryClamped(currentCategory - 1);
			}
			else if (JoyfulInput.GetButtonDown("ScrollDown", InputLibraryType.BOTH))
			{
				ShowCategoryClamped(currentCategory + 1);
			}
		}

		// Unity's selection is cleared every frame, so d-pad selection lives only in
		// PhotoModeDPadNavigation.
		GUIKitchen.Me.eventSystem.SetSelectedGameObject(null);
		joystickOnlyTuto.SetActive(JoyfulInput.IsJoystickControl);
	}

	/// <summary>
	/// Wraps the index; with four categories, -1 becomes 3 and 4 becomes 0.
	/// </summary>
	public void ShowCategoryClamped(int id)
	{
		if (id < 0)
			id = parameterCategories.Length - 1;

		if (id > parameterCategories.Length - 1)
			id = 0;

		ShowCategory(id);
	}

	public void ShowCategory(int id)
	{
		// An id past the end shows every group at once and records category 0 without touching the
		// buttons.
		if (id >= parameterCategories.Length)
		{
			foreach (GameObject o in parameterCategories) o.SetActive(true);
			currentCategory = 0;
			return;
		}

		// categoryChoiceButtons and parameterCategoriesStartObjects are read by the same index, so
		// they need at least as many entries as parameterCategories.
		for (int c = 0; c < parameterCategories.Length; c++)
		{
			parameterCategories[c].SetActive(c == id);
			// A button is marked by its PickedID, not by its array position.
			categoryChoiceButtons[c].SetSelected(categoryChoiceButtons[c].PickedID == id);
			// Every button's down link points to the shown group's start control.
			categoryChoiceButtons[c].GetComponent<PhotoModeDPadNavigation>().down = parameterCategoriesStartObjects[id];

			if (c == id)
			{
				PhotoModeDPadNavigation.DehighlightNeighbors(parameterCategoriesStartObjects[c]);
				PhotoModeDPadNavigation.SetSelected(parameterCategoriesStartObjects[c]);

				// Without a joystick, the start control still becomes CurrentlySelected, but its
				// indicator is hidden.
				if (!JoyfulInput.IsJoystickControl)
					parameterCategoriesStartObjects[c].SetHighlight(false);
			}
		}

		currentCategory = id;
	}

	public void SetTutorialControlsScheme(PhotoModeControlsScheme scheme)
	{
		// Passing true includes inactive labels, so hidden labels can be shown again.
		GUIPhotoModeTutorialLabelCategory[] category = GetComponentsInChildren<GUIPhotoModeTutorialLabelCategory>(true);

		foreach (GUIPhotoModeTutorialLabelCategory labels in category)
		{
			// Labels that list Common stay visible under any scheme.
			labels.gameObject.SetActive(labels.schemes.Contains(scheme) || labels.schemes.Contains(PhotoModeControlsScheme.Common));
		}
	}

	public void OnScreenshotTaken(Texture2D tex)
	{
		StartCoroutine(Flash());
		screenshotDialog.Show(tex);
	}

	public void CancelScreenshotAction()
	{
		screenshotDialog.Hide();
		LanleTix.Singleton<PhotoModeEffects>.Me.WaitingForScreenshotAction = false;
	}

	System.Collections.IEnumerator Flash()
	{
		flashGroup.gameObject.SetActive(true);
		flashGroup.alpha = 1;

		// Alpha fades from 1 to 0 over half a second; at 0.25 s in, alpha is 0.5. Unscaled time
		// keeps it running when timeScale is 0.
		for (float f = 0.5f; f >= 0; f -= Time.unscaledDeltaTime)
		{
			flashGroup.alpha = f / 0.5f;
			yield return null;
		}

		flashGroup.alpha = 0;
		flashGroup.gameObject.SetActive(false);
	}
}
