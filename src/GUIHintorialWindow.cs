/*
 * Shows hint popups one at a time, fed by the Hintorial singleton. Init registers ReceiveArgs for
 * a fixed set of hint types and records each type, so OnDestroy can deregister the same set.
 * Incoming args go into a queue, and TrialUpdate opens the oldest one when nothing blocks it,
 * pausing game time first. OpenWindow fills the title, description and sprite from the args and
 * can place the window beside an anchor rect. HideWindow either chains to the next queued hint or
 * records the closing frame and resumes time.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using LanleTix;

public class GUIHintorialWindow : GUIGenericWindow, IFrameCountingWindow
{
	[SerializeField]
	private RectTransform rekt;

	[SerializeField]
	private AutoLocalizedText titleText;

	[SerializeField]
	private AutoLocalizedText contentText;

	[SerializeField]
	private Button closeButton;

	[SerializeField]
	private Image _image;

	public Sprite startSprite;

	private Queue<HintorialArgs> queue = new Queue<HintorialArgs>();

	private List<HintorialType> registered = new List<HintorialType>();

	public int OpeningFrameNumber { get; private set; }

	public int ClosingFrameNumber { get; private set; }

	public Sprite Sprite
	{
		get
		{
			return _image.sprite;
		}
		set
		{
			_image.sprite = value;
			if (_image.sprite == null)
			{
				_image.gameObject.SetActive(value: false);
				return;
			}
			_image.gameObject.SetActive(value: true);
			// This is the sprite's size in pixels: bounds size times pixelsPerUnit, so a 2 by 1
			// unit sprite at 100 pixels per unit gives 200 by 100.
			Vector2 vector = new Vector2(Sprite.bounds.size.x * Sprite.pixelsPerUnit, Sprite.bounds.size.y * Sprite.pixelsPerUnit);
			LayoutElement component = _image.GetComponent<LayoutElement>();
			// Keeps the sprite's aspect ratio against the layout's fixed preferred width: a width
			// of 300 with a 200 by 100 pixel sprite gives a height of 150.
			component.preferredHeight = component.preferredWidth * vector.y / vector.x;
		}
	}

	public string Title
	{
		get
		{
			return titleText.text;
		}
		set
		{
			// The value is a string ID that Reload localizes, so the getter returns the localized
			// text rather than the ID that was assigned.
			titleText.StringID = value;
			titleText.Reload();
		}
	}

	public string Description
	{
		get
		{
			return contentText.text;
		}
		set
		{
			contentText.StringID = value;
			contentText.Reload();
		}
	}

	public void PutAt(RectTransform t, Vector2 offset)
	{
		// The offset is added in the same scaled space that GUIKitchen reads the target rect's
		// position in.
		GUIKitchen.Me.SetScaledPositionOfRect(rekt, GUIKitchen.Me.GetScaledPositionOfRect(t) + offset);
	}

	public void PutAt(RectTransform t)
	{
		GUIKitchen.Me.SetScaledPositionOfRect(rekt, GUIKitchen.Me.GetScaledPositionOfRect(t));
	}

	public void PutAtScaledPosition(Vector2 position)
	{
		GUIKitchen.Me.SetScaledPositionOfRect(rekt, position);
	}

	public void PutAtWorldPosition(Vector2 position)
	{
		// The position is passed on unchanged, exactly as PutAtScaledPosition does.
		GUIKitchen.Me.SetScaledPositionOfRect(rekt, position);
	}

	/// <summary>
	/// Returns false and leaves the window where it is when the object has no RectTransform.
	/// </summary>
	public bool PutAt(GameObject go)
	{
		RectTransform component = go.GetComponent<RectTransform>();
		if (component)
		{
			PutAt(component);
			return true;
		}
		return false;
	}

	public bool PutAt(MonoBehaviour go)
	{
		return PutAt(go.gameObject);
	}

	public bool PutAt(Transform t)
	{
		RectTransform component = t.GetComponent<RectTransform>();
		if (component)
		{
			PutAt(component);
			return true;
		}
		return false;
	}

	public void Init()
	{
		Register(HintorialType.Start);
		Register(HintorialType.FirstCash);
		Register(HintorialType.FirstFame);
		Register(HintorialType.FirstPickProduct);
		Register(HintorialType.FirstPickTool);
		Register(HintorialType.RecipeStart);
		Register(HintorialType.Notification);
		Register(HintorialType.NotificationFamilyOrder);
		Register(HintorialType.NotificationBroken);
		Register(HintorialType.NotificationSocial);
		Register(HintorialType.NotificationOrderCancelled);
		Register(HintorialType.FirstFameLevel);
		// Runs after registration, so the window starts out showing startSprite; a null
		// startSprite hides the image.
		Sprite = startSprite;
	}

	private void Register(HintorialType type)
	{
		Singleton<Hintorial>.Me.Register(type, ReceiveArgs);
		// Duplicate registrations would be listed twice here and deregistered twice in OnDestroy.
		registered.Add(type);
	}

	private void Update()
	{
		// A gamepad RightClick acts like the close button, but only while that button is
		// interactable.
		if (JoyfulInput.IsJoystickControl && closeButton.interactable && JoyfulInput.GetButtonDown("RightClick", InputLibraryType.JOYSTICK))
		{
			CloseWindow();
		}
	}

	private void OnDestroy()
	{
		foreach (HintorialType item in registered)
		{
			Singleton<Hintorial>.Me.Deregister(item, ReceiveArgs);
		}
	}

	public void TrialUpdate()
	{
		// Opens the oldest queued hint when no hint is open. Hints that arrive while one is open
		// stay queued and are opened once it hides. A hint blocked by another window or photo
		// mode waits until the next call.
		if (queue.Count > 0 && !IsActive && !GUIGenericWindow.AnyWindowActive && (!Singleton<PhotoModeEffects>.Me || !Singleton<PhotoModeEffects>.Me.PhotoModeEnabled))
		{
			Singleton<GameManager>.Me.PauseTime();
			OpenWindow(queue.Dequeue());
		}
	}

	public void ReceiveArgs(HintorialArgs args)
	{
		queue.Enqueue(args);
		// If a hint is already open or another window blocks it, the args stay queued until a
		// later TrialUpdate or HideWindow.
		TrialUpdate();
	}

	public void OpenWindow(HintorialArgs args)
	{
		Title = args.title;
		Description = args.description;
		Sprite = args.spite;
		// Without a hinge, the window stays wherever it was last placed.
		if (args.hinge != null)
		{
			PutAt(args.hinge, args.hingeOffset);
		}
		closeButton.gameObject.SetActive(value: true);
		closeButton.interactable = true;
		// Set on every open, including hints chained from HideWindow, while ClosingFrameNumber is
		// set only when the queue runs dry.
		OpeningFrameNumber = Time.frameCount;
		base.OpenWindow();
	}

	/// <summary>
	/// Once the window is hidden (a close during the fade-in is refused, a fade-out ends first), a
	/// queued hint opens next and time stays paused; time resumes only after the last one closes.
	/// </summary>
	public override void HideWindow()
	{
		base.HideWindow();
		if (queue.Count > 0)
		{
			OpenWindow(queue.Dequeue());
			return;
		}
		ClosingFrameNumber = Time.frameCount;
		Singleton<GameManager>.Me.UnpauseTime();
	}
}
