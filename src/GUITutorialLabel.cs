/*
 * Tutorial prompt label that shows the input icon for the active device next to localized text. In
 * Start, each instance subscribes to KitchenInput's joystick-change event and joins a static set;
 * OnDestroy undoes both. SwitchToPad hides every icon in a lazily built device-to-icon map and
 * then shows the one that GetJoystickIcon picks. Text is set as a string ID and is reloaded only
 * when the ID changes.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using LanleTix;

internal class TutorialLabelInfo
{
	public GUITutorialLabel label;

	public string text;

	public TutorialLabelInfo(GUITutorialLabel label, string text)
	{
		this.label = label;
		this.text = text;
	}
}

public class GUITutorialLabel : MonoBehaviour
{
	[SerializeField]
	private Text labelText;

	[SerializeField]
	private GameObject keyboardImage;

	[SerializeField]
	private GameObject keyboardHighlight;

	[SerializeField]
	private GameObject xboxImage;

	[SerializeField]
	private GameObject xboxHighlight;

	[SerializeField]
	private GameObject xbox360Image;

	[SerializeField]
	private GameObject xbox360Highlight;

	[SerializeField]
	private GameObject psImage;

	[SerializeField]
	private GameObject psHighlight;

	/// <summary>
	/// Holds every started label, so that SetJoystickVersion can update all of them at once.
	/// </summary>
	private static HashSet<GUITutorialLabel> all = new HashSet<GUITutorialLabel>();

	private Dictionary<InputLibrary, GameObject> _joyDictionary;

	/// <summary>
	/// Holds the last ID given to SetText; passing the same ID again, including this initial value,
	/// does nothing.
	/// </summary>
	private string textID = "PlaceHolderText";

	private void Start()
	{
		Singleton<KitchenInput>.Me.OnJoystickChange += SwitchToPad;
		// Applies the current device at once instead of waiting for a change event.
		SwitchToPad(JoyfulInput.Library);
		all.Add(this);
	}

	public void SwitchToPad(InputLibrary type)
	{
		GameObject joystickIcon = GetJoystickIcon(type);
		// This relies on GetJoystickIcon having built the dictionary just above; without that
		// call, the loop would meet a null map.
		foreach (KeyValuePair<InputLibrary, GameObject> item in _joyDictionary)
		{
			if (item.Value != null)
			{
				item.Value.SetActive(false);
			}
		}
		if (joystickIcon != null)
		{
			// For the keyboard, GetJoystickIcon returns keyboardImage, which is first set inactive
			// here and then turned back on by the next line.
			joystickIcon.SetActive(type != InputLibrary.KEYBOARD);
			if (keyboardImage != null)
			{
				keyboardImage.SetActive(type == InputLibrary.KEYBOARD);
			}
		}
	}

	public void Hide()
	{
		if (base.gameObject.activeSelf)
		{
			base.gameObject.SetActive(value: false);
		}
	}

	public void Show()
	{
		if (!base.gameObject.activeSelf)
		{
			base.gameObject.SetActive(value: true);
		}
	}

	public void SetText(string text)
	{
		// Reload only runs when the ID differs from the last one set.
		if (labelText && text != textID)
		{
			textID = text;
			(labelText as AutoLocalizedText).StringID = text;
			(labelText as AutoLocalizedText).Reload();
		}
	}

	public void Show(string text, bool highlighted)
	{
		SetText(text);
		Show();
		// Every device's highlight is toggled, whichever icon is currently shown.
		if (keyboardHighlight)
		{
			keyboardHighlight.SetActive(highlighted);
		}
		if (xbox360Highlight)
		{
			xbox360Highlight.SetActive(highlighted);
		}
		if (xboxHighlight)
		{
			xboxHighlight.SetActive(highlighted);
		}
		if (psHighlight)
		{
			psHighlight.SetActive(highlighted);
		}
	}

	private GameObject GetJoystickIcon(InputLibrary type)
	{
		if (_joyDictionary == null)
		{
			_joyDictionary = new Dictionary<InputLibrary, GameObject>
			{
				{
					InputLibrary.KEYBOARD,
					keyboardImage
				},
				{
					InputLibrary.PS4,
					psImage
				},
				{
					InputLibrary.XONE,
					xboxImage
				},
				{
					InputLibrary.X360,
					xbox360Image
				}
			};
		}
		// Fallback order: the requested device, then the Xbox One icon, then the first assigned
		// entry, then keyboardImage; for example, PS4 with no psImage assigned yields xboxImage.
		if (_joyDictionary.TryGetValue(type, out var icon) && icon != null)
		{
			return icon;
		}
		if (_joyDictionary.TryGetValue(InputLibrary.XONE, out icon) && icon != null)
		{
			return icon;
		}
		foreach (KeyValuePair<InputLibrary, GameObject> item in _joyDictionary)
		{
			if (item.Value != null)
			{
				return item.Value;
			}
		}
		return keyboardImage;
	}

	public static void SetJoystickVersion()
	{
		foreach (GUITutorialLabel item in all)
		{
			// The previous device's icon is hidden before the current one is shown, so if both
			// pick the same object it ends up active.
			item.GetJoystickIcon(JoyfulInput.LastLibrary).SetActive(value: false);
			item.GetJoystickIcon(JoyfulInput.Library).SetActive(value: true);
		}
	}

	private void OnDestroy()
	{
		Singleton<KitchenInput>.Me.OnJoystickChange -= SwitchToPad;
		all.Remove(this);
	}
}
