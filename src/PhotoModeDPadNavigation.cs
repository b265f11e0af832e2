/*
 * Links photo-mode controls into a d-pad grid through up, down, left and right neighbours. While
 * photo mode is Active, only the static CurrentlySelected node reads the d-pad each frame. It
 * moves the selection, nudges its slider, or clicks its buttons.
 */
using UnityEngine;
using UnityEngine.UI;

public class PhotoModeDPadNavigation : MonoBehaviour
{
	public PhotoModeDPadNavigation up;
	public PhotoModeDPadNavigation down;
	public PhotoModeDPadNavigation left;
	public PhotoModeDPadNavigation right;

	public GameObject selectionIndicator;

	public Button leftButton;
	public Button rightButton;
	public Button button;

	public Slider slider;

	public static PhotoModeDPadNavigation CurrentlySelected { get; private set; }
	public bool Selected { get; private set; }

	private float previousAxisY;
	private float previousAxisX;

	private void Update()
	{
		if (!GUIKitchen.Me.photoMode.Active) return;

		if (CurrentlySelected == this)
		{
			float axisY = JoyfulInput.GetAxis("DPadY", InputLibraryType.JOYSTICK);
			// Moves happen only on the frame the axis leaves zero, so holding the pad moves one
			// step.
			if (previousAxisY == 0)
			{
				if (axisY > 0)
				{
					SetSelected(up);
				}
				else if (axisY < 0)
				{
					SetSelected(down);
				}
			}
			previousAxisY = axisY;

			float axisX = JoyfulInput.GetAxis("DPadX", InputLibraryType.JOYSTICK);
			{
				if (axisX != 0)
				{
					if (slider)
					{
						// Sliders move continuously across their full range per second at full
						// tilt; a 0 to 2 slider at axis 1 and 0.016 s gains 0.032.
						slider.value += axisX * (slider.maxValue - slider.minValue) * Time.unscaledDeltaTime;
					}
					else if(previousAxisX == 0)
					{
						if (axisX > 0)
						{
							SetSelected(right);
						}
						else if (axisX < 0)
						{
							SetSelected(left);
						}

						// Arrow buttons are clicked together with the move, left for a negative
						// axis.
						if (leftButton && rightButton)
						{
							if (axisX < 0)
								leftButton.onClick.Invoke();
							else
								rightButton.onClick.Invoke();
						}
					}
				}
			}
			previousAxisX = axisX;

			if (button != null && JoyfulInput.GetButtonDown("AltClick", InputLibraryType.JOYSTICK))
				button.onClick.Invoke();
		}
	}

	/// <summary>
	/// Shared by all nodes, so the selection changes at most once per frame, and a newly selected
	/// node cannot pass it on within that same frame.
	/// </summary>
	private static int lastSwitchFrame = 0;

	public void SetHighlight(bool highlight)
	{
		Selected = highlight;
		if (selectionIndicator)
			selectionIndicator.SetActive(highlight);
	}

	public static void DehighlightNeighbors(PhotoModeDPadNavigation target)
	{
		// Walks each straight chain from the target to its end, clearing highlights.
		PhotoModeDPadNavigation next = target.up;

		while (next != null)
		{
			next.SetHighlight(false);
			next = next.up;
		}

		next = target.down;

		while (next != null)
		{
			next.SetHighlight(false);
			next = next.down;
		}

		next = target.left;

		while (next != null)
		{
			next.SetHighlight(false);
			next = next.left;
		}

		next = target.right;

		while (next != null)
		{
			next.SetHighlight(false);
			next = next.right;
		}
	}

	public static bool SetSelected(PhotoModeDPadNavigation next)
	{
		// A null target, or a second switch in the same frame, returns false with no change.
		if (next == null || Time.frameCount == lastSwitchFrame) return false;

		lastSwitchFrame = Time.frameCount;
		if (CurrentlySelected != null)
			CurrentlySelected.SetHighlight(false);

		next.SetHighlight(true);
		// The new node stores the current axes, so a held direction is not read as a fresh press.
		next.previousAxisY = JoyfulInput.GetAxis("DPadY", InputLibraryType.JOYSTICK);
		next.previousAxisX = JoyfulInput.GetAxis("DPadX", InputLibraryType.JOYSTICK);
		CurrentlySelected = next;
		return true;
	}
}
