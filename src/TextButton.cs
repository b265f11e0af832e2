/*
 * A Button that also tints a legacy Text label with its own ColorBlock as the selection state
 * changes. InstantClearState resets the text to white, and DoStateTransition picks the colour for
 * the new state and cross-fades to it. SetText routes through AutoLocalizedText when the label is
 * one, and Refresh applies the current state's colour again.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A button with separable text color with text itself.
/// </summary>
public class TextButton : Button
{
	[SerializeField]
	private Text targetText;

	[SerializeField]
	private ColorBlock textColors = new ColorBlock() { normalColor = Color.white, highlightedColor = Color.white, pressedColor = Color.white, disabledColor = Color.grey, colorMultiplier = 1.0f, fadeDuration = 0f };

	[SerializeField]
	private Selectable.Transition textTransition = Selectable.Transition.ColorTint;

	public Text Text { get { return targetText; } private set { targetText = value; } }

	public ColorBlock TextColors { get { return textColors; } set { textColors = value; } }

	public Color TextBaseColor { get { return textColors.normalColor; } set { textColors.normalColor = value; } }

	public Selectable.Transition TextTransition { get { return textTransition; } private set { textTransition = value; } }

	protected override void InstantClearState()
	{
		base.InstantClearState();
		Selectable.Transition transition = TextTransition;
		if (transition != Selectable.Transition.ColorTint)
		{
			return;
		}
		// On a state reset the text snaps to white, not to the normal colour.
		this.StartColorTween(Color.white, true);
	}

	protected override void DoStateTransition(Selectable.SelectionState state, bool instant)
	{
		base.DoStateTransition(state, instant);
		Color color;
		switch (state)
		{
			case Selectable.SelectionState.Normal:
				color = this.TextColors.normalColor;
				break;
			case Selectable.SelectionState.Highlighted:
				color = this.TextColors.highlightedColor;
				break;
			case Selectable.SelectionState.Pressed:
				color = this.TextColors.pressedColor;
				break;
			case Selectable.SelectionState.Disabled:
				color = this.TextColors.disabledColor;
				break;
			// Any state other than the four listed tints the text black.
			default:
				color = Color.black;
				break;
		}
		// Only active objects tween, and only under the ColorTint text transition.
		if (base.gameObject.activeInHierarchy)
		{
			Selectable.Transition transition = this.textTransition;
			if (transition != Selectable.Transition.ColorTint)
			{
				return;
			}
			// The multiplier scales every channel of the chosen colour, alpha included.
			this.StartColorTween(color * this.TextColors.colorMultiplier, instant);
		}
	}

	void StartColorTween(Color targetColor, bool instant)
	{
		if (Text == null)
		{
			return;
		}
		// Instant transitions use zero duration; the trues make the fade ignore time scale and
		// include alpha.
		Text.CrossFadeColor(targetColor, (!instant) ? this.TextColors.fadeDuration : 0f, true, true);
	}

	public void SetText(string text)
	{
		// A localized label gets its StringID from the looked-up string and is reloaded; a plain
		// Text label gets the string as is.
		if (Text is AutoLocalizedText)
		{
			(Text as AutoLocalizedText).StringID = Localization.Get(text);
			(Text as AutoLocalizedText).Reload(string.Empty);
		}
		else
		{
			Text.text = text;
		}
	}

	public void Refresh()
	{
		// Re-running the transition for the current state with instant set snaps the text to that
		// state's colour, for example after TextColors has been changed.
		DoStateTransition(currentSelectionState, true);
	}
}
