/*
 * A Button that also tints a TextMeshPro label with its own ColorBlock on each selection state
 * change. It sets the label either to literal text or from a localization key, and picks a font
 * per language. It subscribes to language changes in Awake and unsubscribes in OnDestroy. A change
 * that arrives while the object is inactive is held back until OnEnable.
 */
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A button with separable text color with text itself but for TMP.
/// Allows localization as well.
/// </summary>
public class TMPButton : Button
{
	[SerializeField]
	private TextMeshProUGUI targetText;

	/// <summary>
	/// The key is kept so that a language change can fetch the text again.
	/// </summary>
	private string textID;

	private bool useLocalization;

	private bool reloadOnEnable;

	[SerializeField]
	private ColorBlock textColors = new ColorBlock() { normalColor = Color.white, highlightedColor = Color.white, pressedColor = Color.white, disabledColor = Color.grey, colorMultiplier = 1.0f, fadeDuration = 0f };

	[SerializeField]
	private Transition textTransition = Transition.ColorTint;

	public TextMeshProUGUI Text { get { return targetText; } private set { targetText = value; } }

	public ColorBlock TextColors { get { return textColors; } set { textColors = value; } }

	public Color TextBaseColor { get { return textColors.normalColor; } set { textColors.normalColor = value; } }

	public Transition TextTransition { get { return textTransition; } private set { textTransition = value; } }

	protected override void InstantClearState()
	{
		base.InstantClearState();
		Transition transition = TextTransition;
		if (transition != Transition.ColorTint)
		{
			return;
		}
		// On a state reset the text snaps to plain white, not to the normal colour.
		StartColorTween(Color.white, true);
	}

	protected override void DoStateTransition(SelectionState state, bool instant)
	{
		base.DoStateTransition(state, instant);
		Color color;
		switch (state)
		{
			case SelectionState.Normal:
				color = TextColors.normalColor;
				break;
			case SelectionState.Highlighted:
				color = TextColors.highlightedColor;
				break;
			case SelectionState.Pressed:
				color = TextColors.pressedColor;
				break;
			case SelectionState.Disabled:
				color = TextColors.disabledColor;
				break;
			// Any state value other than the four above tints the text black.
			default:
				color = Color.black;
				break;
		}
		// Inactive objects start no tween.
		if (base.gameObject.activeInHierarchy)
		{
			Transition transition = textTransition;
			if (transition != Transition.ColorTint)
			{
				return;
			}
			// The multiplier scales every channel, alpha included.
			StartColorTween(color * TextColors.colorMultiplier, instant);
		}
	}

	void StartColorTween(Color targetColor, bool instant)
	{
		if (Text == null)
		{
			return;
		}
		// Instant changes use zero duration; the two trues make the fade ignore time scale and
		// include alpha.
		Text.CrossFadeColor(targetColor, (!instant) ? TextColors.fadeDuration : 0f, true, true);
	}

	public void SetText(string text, bool isLocKey = false)
	{
		useLocalization = isLocKey;
		if (useLocalization)
		{
			textID = text;
			ReloadText(Localization.language);
		}
		else
		{
			// Literal text still gets the current language's font so its glyphs can render.
			ReloadFont(Localization.language);
			Text.SetText(useLocalization ? Localization.Get(text) : text);
		}
	}

	private void ReloadText(string language)
	{
		if (!useLocalization)
			return;
		ReloadFont(language);
		Text.SetText(Localization.Get(textID));
	}

	private void ReloadFont(string language)
	{
		switch (language)
		{
			// Chinese and Korean take their own asset pack's sans font; every other language uses
			// the "Latin" pack.
			case "Chinese":
			case "Korean":
				Text.font = TMPCreator.Me.AssetPacks.FirstOrDefault(x => x.Language == language).SansFont;
				break;
			default:
				Text.font = TMPCreator.Me.AssetPacks.FirstOrDefault(x => x.Language == "Latin").SansFont;
				break;
		}
	}

	/// <summary>
	/// This is the language-change handler. An inactive button only sets the flag, and OnEnable
	/// does the reload later.
	/// </summary>
	private void ReadyForReload(string language)
	{
		if (gameObject.activeInHierarchy)
		{
			ReloadText(language);
		}
		else
		{
			reloadOnEnable = true;
		}
	}

	protected override void Awake()
	{
		base.Awake();
		Localization.OnLanguageChange += ReadyForReload;
	}

	protected override void OnEnable()
	{
		base.OnEnable();
		if (reloadOnEnable)
		{
			reloadOnEnable = false;
			ReloadText(Localization.language);
		}
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();
		Localization.OnLanguageChange -= ReadyForReload;
	}
}
