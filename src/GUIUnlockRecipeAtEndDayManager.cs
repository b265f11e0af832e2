/*
 * End-of-day window that offers a few recipes as buttons; clicking any button closes it.
 * OpenWindow runs a fixed sequence: open, unlock the virtual cursor, choose the cursor mode for
 * the current device, size the panel by recipe count, replace old buttons with new ones, reset
 * their scale, compute target positions and start the slide-in coroutine. The virtual cursor is
 * gated by IsVirtualCursorLocked through the lambda passed in Awake, and device changes while the
 * window is open switch between the virtual and system cursors. Hovering a button fills
 * RecipesInfo, and Cancel or RightClick hides that panel again.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using LanleTix;

public class GUIUnlockRecipeAtEndDayManager : GUIGenericWindow
{
	[Header("GUIUnlockRecipeAtEndDayManager")]
	[SerializeField]
	private GUIVirtualCursor virtualCursor;

	[SerializeField]
	private UnityEngine.UI.GraphicRaycaster graphicRaycaster;

	public List<ScreenGUIRecipeButton> RecipeButtons;

	public ScreenGUIRecipeButton ButtonTemplate;

	public TVUIRecipeInfo RecipesInfo;

	public Transform ParentForRecipeButtons;

	public RectTransform MainRectTransform;

	public float SizeXPx = 1100f;

	public float MarginXPx = 50f;

	[Header("AnimationSettings")]
	public RectTransform StartPositionRecipeButton;

	public float TargetY;

	public float AnimationSpeed = 0.5f;

	public float PivotMultiplerForRecipesButton = 0.3f;

	public CanvasGroup fader;

	private List<Vector3> _targetPositionRecipeButton;

	public bool IsVirtualCursorLocked { get; set; }

	private void Awake()
	{
		// The lambda reads the property on every call, so later changes to IsVirtualCursorLocked
		// take effect without calling Init again; the cursor starts locked.
		virtualCursor.Init(graphicRaycaster, () => IsVirtualCursorLocked);
		IsVirtualCursorLocked = true;
	}

	private void Start()
	{
		Singleton<KitchenInput>.Me.OnJoystickChange += OnJoystickChange;
	}

	private void OnJoystickChange(InputLibrary inputLibrary)
	{
		if (IsActive)
		{
			if (inputLibrary == InputLibrary.KEYBOARD)
			{
				virtualCursor.Hide();
				Singleton<KitchenInput>.Me.SetCursor(locked: false, visible: true);
			}
			else
			{
				virtualCursor.Show();
				Singleton<KitchenInput>.Me.SetCursor(locked: true, visible: false);
			}
		}
	}

	public void OpenWindow(List<Recipe> recipesToShow)
	{
		OpenWindow();
		IsVirtualCursorLocked = false;
		SetController();
		// Must run before CalculateRecipeButtonPosition, which reads MainRectTransform.rect.width.
		SetWindowSize(recipesToShow.Count);
		ClearRecipeButtons();
		CreateRecipeButtons(recipesToShow);
		ResetRecipeButtonsScale();
		CalculateRecipeButtonPosition();
		StartCoroutine(StartShowAnimation());
	}

	private void SetController()
	{
		if (JoyfulInput.IsJoystickControl)
		{
			virtualCursor.ShowAtCenter();
			Singleton<KitchenInput>.Me.SetCursor(locked: true, visible: false);
		}
		else
		{
			virtualCursor.Hide();
			Singleton<KitchenInput>.Me.SetCursor(locked: false, visible: true);
		}
	}

	private void SetWindowSize(int recipeCount)
	{
		// Width scales with the share of the maximum count: if the maximum were 3, two recipes
		// would give 1100 × 2 / 3 ≈ 733 px; zero recipes give a width of 0.
		MainRectTransform.sizeDelta = new Vector2(SizeXPx * (float)recipeCount / (float)Constants.Me.MaxRecipesCountInUnlockRecipeAtEndDayManager, MainRectTransform.sizeDelta.y);
	}

	private void CreateRecipeButtons(List<Recipe> recipesToShow)
	{
		foreach (Recipe item in recipesToShow)
		{
			// Created without a parent; SetButtonReferences attaches it to this window.
			ScreenGUIRecipeButton screenGUIRecipeButton = UnityEngine.Object.Instantiate(ButtonTemplate);
			SetButtonReferences(ref screenGUIRecipeButton, item);
			RecipeButtons.Add(screenGUIRecipeButton);
		}
	}

	private void ClearRecipeButtons()
	{
		if (RecipeButtons != null && RecipeButtons.Count > 0)
		{
			for (int i = 0; i < RecipeButtons.Count; i++)
			{
				UnityEngine.Object.Destroy(RecipeButtons[i].gameObject);
			}
		}
		RecipeButtons = new List<ScreenGUIRecipeButton>();
	}

	private void SetButtonReferences(ref ScreenGUIRecipeButton button, Recipe r)
	{
		button.transform.SetParent(base.transform);
		// Captures r, so each button's hover shows its own recipe.
		Action<Recipe, bool> onMouseOver = delegate
		{
			RecipesInfo.SetData(r);
			RecipesInfo.gameObject.SetActive(value: true);
		};
		Action onMouseClick = delegate
		{
			EndUnlocking();
		};
		// The same close action is passed for both click callbacks.
		button.SetData(r, onMouseOver, onMouseClick, onMouseClick);
	}

	private void CalculateRecipeButtonPosition()
	{
		_targetPositionRecipeButton = new List<Vector3>();
		float width = MainRectTransform.rect.width;
		// Only one, two or three buttons have layouts; any other count logs an error and gets no
		// target positions.
		switch (RecipeButtons.Count)
		{
		case 1:
			_targetPositionRecipeButton.Add(new Vector3(0f, TargetY));
			break;
		case 2:
			// Two buttons sit symmetrically: with a width of 733 and a multiplier of 0.3, they
			// land at about ±220.
			_targetPositionRecipeButton.Add(new Vector3((0f - width) * PivotMultiplerForRecipesButton, TargetY));
			_targetPositionRecipeButton.Add(new Vector3(width * PivotMultiplerForRecipesButton, TargetY));
			break;
		case 3:
			// Three buttons sit at the centre and at ±(width / maximum − margin): with 1100, 3 and
			// 50, that is about ±316.7.
			_targetPositionRecipeButton.Add(new Vector3(0f - width / (float)Constants.Me.MaxRecipesCountInUnlockRecipeAtEndDayManager + MarginXPx, TargetY));
			_targetPositionRecipeButton.Add(new Vector3(0f, TargetY));
			_targetPositionRecipeButton.Add(new Vector3(width / (float)Constants.Me.MaxRecipesCountInUnlockRecipeAtEndDayManager - MarginXPx, TargetY));
			break;
		default:
			Debug.LogError("RecipeButtons positions are not specified " + RecipeButtons.Count, base.gameObject);
			break;
		}
	}

	private void ResetRecipeButtonsScale()
	{
		foreach (ScreenGUIRecipeButton recipeButton in RecipeButtons)
		{
			// SetParent keeps world position by default and adjusts localScale to match the
			// parent, so the scale is put back to one here.
			recipeButton.transform.localScale = Vector3.one;
		}
	}

	private void EndUnlocking()
	{
		// Locks and hides the virtual cursor before closing, so it stops moving once the window is
		// gone.
		IsVirtualCursorLocked = true;
		virtualCursor.Hide();
		Singleton<KitchenInput>.Me.SetCursor(locked: true, visible: false);
		CloseWindow();
	}

	private IEnumerator StartShowAnimation()
	{
		foreach (ScreenGUIRecipeButton recipeButton in RecipeButtons)
		{
			// All buttons start stacked at the same point and then spread out to their targets.
			recipeButton.transform.localPosition = StartPositionRecipeButton.localPosition;
		}
		float lerpTime = 0f;
		while (lerpTime < 1f)
		{
			for (int i = 0; i < RecipeButtons.Count; i++)
			{
				// Each frame lerps from the current position toward the target by an eased factor,
				// so movement compounds; the loop ends after 1 / AnimationSpeed seconds, which is
				// 2 s at 0.5.
				RecipeButtons[i].transform.localPosition = Vector3.Lerp(RecipeButtons[i].transform.localPosition, _targetPositionRecipeButton[i], PresentationUtils.SinPow01WithMargins(lerpTime));
			}
			lerpTime += Time.deltaTime * AnimationSpeed;
			yield return null;
		}
	}

	private void Update()
	{
		if (JoyfulInput.GetButtonDown("Cancel") || JoyfulInput.GetButtonDown("RightClick"))
		{
			CloseRecipeInfo();
		}
		// Any key press while not on a joystick brings the system cursor back.
		if (Input.anyKeyDown && !JoyfulInput.IsJoystickControl)
		{
			Singleton<KitchenInput>.Me.SetCursor(locked: false, visible: true);
		}
	}

	public void CloseRecipeInfo()
	{
		RecipesInfo.gameObject.SetActive(value: false);
	}
}
