/*
 * Gamepad-driven on-screen cursor. It moves its RectTransform with the Horizontal and Vertical
 * axes and feeds the resulting screen position to a FakeCanvasPointer that Init builds over a
 * GraphicRaycaster. Movement is skipped while the optional lock condition returns true, and Start
 * hides the object unless Show was called first.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class GUIVirtualCursor : MonoBehaviour
{
	[SerializeField]
	protected RectTransform rekt;

	[SerializeField]
	protected GraphicRaycaster raycaster;

	protected FakeCanvasPointer pointer;

	protected Func<Vector2> resolutionGetter;

	protected Func<bool> lockCondition;

	private bool showRequested;

	public RectTransform Rect => rekt;

	public virtual void Init(GraphicRaycaster raycaster, Func<bool> lockCondition = null)
	{
		this.raycaster = raycaster;
		this.lockCondition = lockCondition;
		pointer = new FakeCanvasPointer(raycaster);
	}

	public virtual Vector2 GetPositionOnScreen()
	{
		// Anchor point in pixels plus the anchored offset scaled from reference units: for
		// example, a 1080-pixel-high screen with a reference height of 720 gives a factor of 1.5.
		Vector2 vector = new Vector2(rekt.anchorMin.x * (float)Screen.width, rekt.anchorMin.y * (float)Screen.height);
		return vector + rekt.anchoredPosition * ((float)Screen.height / GUIKitchen.Me.referenceHeight);
	}

	protected virtual void Start()
	{
		rekt = GetComponent<RectTransform>();
		if (!showRequested)
		{
			Hide();
		}
	}

	protected virtual void Update()
	{
		if (lockCondition != null && lockCondition())
		{
			return;
		}
		Vector2 anchoredPosition = rekt.anchoredPosition;
		// Uses unscaled time, so the cursor still moves while game time is paused, at up to 1000
		// units per second at full stick.
		anchoredPosition += new Vector2(JoyfulInput.GetAxis("Horizontal") * Time.unscaledDeltaTime * 1000f, JoyfulInput.GetAxis("Vertical") * Time.unscaledDeltaTime * 1000f);
		anchoredPosition.x = Mathf.Clamp(anchoredPosition.x, 0f, GUIKitchen.Me.actualWidth - 20f);
		// Keeps the cursor on a top-left anchored canvas with a 20-unit margin at the right and
		// bottom edges.
		anchoredPosition.y = Mathf.Clamp(anchoredPosition.y, (0f - GUIKitchen.Me.referenceHeight) + 20f, 0f);
		rekt.anchoredPosition = anchoredPosition;
		// The pointer stays null until Init runs.
		if (pointer != null)
		{
			pointer.Update(GetPositionOnScreen());
		}
	}

	public virtual void Hide()
	{
		base.gameObject.SetActive(value: false);
	}

	public virtual void Show()
	{
		if (rekt == null)
		{
			rekt = GetComponent<RectTransform>();
		}
		// Stops Start from hiding a cursor that was shown before its first frame.
		showRequested = true;
		base.gameObject.SetActive(value: true);
	}

	public virtual void ShowAtCenter()
	{
		Show();
		rekt.anchoredPosition = new Vector2(GUIKitchen.Me.actualWidth / 2f, (0f - GUIKitchen.Me.referenceHeight) / 2f);
	}
}
