/*
 * Editor-time diagnostics for UI text fonts: checkbox fields act as one-shot buttons that Update
 * polls, clears and sends to a report or fix-up routine. The reports count Text or
 * AutoLocalizedText components by font name or by GlobalFontType and log the totals. They scan
 * either every loaded object or the children of objectToCheck. AutoSetFonts writes a
 * GlobalFontType onto each AutoLocalizedText based on the name of its current font asset.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

/// <summary>
/// Lets Update run outside Play mode, so ticking a checkbox in the Inspector triggers its action
/// while editing.
/// </summary>
[ExecuteInEditMode]
public class FontCheck : MonoBehaviour
{
	public Transform objectToCheck;
	public TextType textType;
	public bool RunCheck;
	public bool RunCheckForSelectedObject;
	public bool PrintNotSetFonts;
	public bool CheckGlobalFonts;
	public bool AutoSetGlobalFonts;
	public bool AutoSetGlobalFontsForSelected;

	/// <summary>
	/// Each flag is cleared before its action runs, so one tick runs it once; several ticked flags
	/// all run in the order below within the same frame.
	/// </summary>
	void Update ()
	{
		if(RunCheck)
		{
			RunCheck = false;
			DoRunCheck();
		}
		if(RunCheckForSelectedObject)
		{
			RunCheckForSelectedObject = false;
			DoRunCheckOnSelected();
		}
		if(AutoSetGlobalFonts)
		{
			AutoSetGlobalFonts = false;
			AutoSetFonts();
		}
		if(AutoSetGlobalFontsForSelected)
		{
			AutoSetGlobalFontsForSelected = false;
			AutoSetFonts(true);
		}
		if(PrintNotSetFonts)
		{
			PrintNotSetFonts = false;
			PrintAutoLocalizedPaths();
		}
		if(CheckGlobalFonts)
		{
			CheckGlobalFonts = false;
			DoCheckGlobalFonts();
		}
	}

	void DoRunCheck ()
	{
		Dictionary<string, int> fonts = new Dictionary<string, int>();
		// FindObjectsOfTypeAll also returns inactive objects and loaded assets such as prefabs.
		// AutoLocalizedText results fit in a Text[] because that type derives from Text.
		Text[] allTexts = textType == TextType.Text
			? Resources.FindObjectsOfTypeAll<Text>()
			: Resources.FindObjectsOfTypeAll<AutoLocalizedText>();

		foreach(Text text in allTexts)
		{
			// In Text mode, localized texts are skipped so the tally covers only plain Text
			// components.
			if(textType == TextType.Text && text is AutoLocalizedText) continue;
			if(!fonts.ContainsKey(text.font.name))
			{
				fonts.Add(text.font.name, 1);
			}
			else
			{
				fonts[text.font.name]++;
			}
		}
		
		// One line per font name, e.g. two texts using font A give "A: 2".
		string total = string.Empty;
		foreach(KeyValuePair<string, int> pair in fonts)
		{
			total += pair.Key + ": " + pair.Value + "\n";
		}
		Debug.Log(total);
	}

	void DoRunCheckOnSelected ()
	{
		if(objectToCheck == null) return;
		
		Dictionary<string, int> fonts = new Dictionary<string, int>();
		// Passing true includes inactive children, and objectToCheck itself if it holds a matching
		// component.
		Text[] allTexts = textType == TextType.Text
			? objectToCheck.GetComponentsInChildren<Text>(true)
			: objectToCheck.GetComponentsInChildren<AutoLocalizedText>(true);

		foreach(Text text in allTexts)
		{
			if(textType == TextType.Text && text is AutoLocalizedText) continue;
			if(!fonts.ContainsKey(text.font.name))
			{
				fonts.Add(text.font.name, 1);
			}
			else
			{
				fonts[text.font.name]++;
			}
			// Unlike the scene-wide check, this also prints every matched text's object name and
			// content.
			print(text.name + ": " + text.text);
		}
		
		string total = string.Empty;
		foreach(KeyValuePair<string, int> pair in fonts)
		{
			total += pair.Key + ": " + pair.Value + "\n";
		}
		Debug.Log(total);
	}

	void DoCheckGlobalFonts ()
	{
		// Tallies by assigned GlobalFontType instead of by font asset, and logs the path of each
		// text still set to Sans.
		Dictionary<FontType, int> fonts = new Dictionary<FontType, int>();
		AutoLocalizedText[] allTexts = Resources.FindObjectsOfTypeAll<AutoLocalizedText>();

		foreach(AutoLocalizedText text in allTexts)
		{
			if(!fonts.ContainsKey(text.GlobalFontType))
			{
				fonts.Add(text.GlobalFontType, 1);
			}
			else
			{
				fonts[text.GlobalFontType]++;
			}

			if(text.GlobalFontType == FontType.Sans)
			{
				Debug.Log(text.gameObject.GetGameObjectPath());
			}
		}
		
		string total = string.Empty;
		foreach(KeyValuePair<FontType, int> pair in fonts)
		{
			total += pair.Key + ": " + pair.Value + "\n";
		}
		Debug.Log(total);
	}

	void PrintAutoLocalizedPaths ()
	{
		AutoLocalizedText[] allTexts = Resources.FindObjectsOfTypeAll<AutoLocalizedText>();

		foreach(AutoLocalizedText text in allTexts)
		{
			// Prints only paths, with no totals, for texts whose GlobalFontType is Sans.
			if(text.GlobalFontType == FontType.Sans)
			{
				print(text.gameObject.GetGameObjectPath());
			}
		}
	}

	void AutoSetFonts (bool forSelected = false)
	{
		// The selected variant does nothing without objectToCheck; the scene-wide variant needs no
		// target.
		if(forSelected && objectToCheck == null) return;
		
		
		AutoLocalizedText[] allTexts = forSelected
			? objectToCheck.GetComponentsInChildren<AutoLocalizedText>(true)
			: Resources.FindObjectsOfTypeAll<AutoLocalizedText>();
		
		foreach(AutoLocalizedText text in allTexts)
		{
			// Several names share a type: Merriweather Light and Regular both give Serif, and
			// Black and Bold both give SerifBold. Any unlisted font name falls back to Sans.
			switch(text.font.name)
			{
				case "NotoSans-Regular":
					text.GlobalFontType = FontType.Sans;
					break;
				case "NotoSans-Bold":
					text.GlobalFontType = FontType.SansBold;
					break;
				case "NotoSans-SemiBold":
					text.GlobalFontType = FontType.SansSemiBold;
					break;
				case "NotoSans-SemiBoldItalic":
					text.GlobalFontType = FontType.SansSemiBoldItalic;
					break;
				case "NotoSans-BoldItalic":
					text.GlobalFontType = FontType.SansBoldItalic;
					break;
				case "NotoSans-Italic":
					text.GlobalFontType = FontType.SansItalic;
					break;
				case "NotoSans-Black":
					text.GlobalFontType = FontType.SansSuperBold;
					break;
				case "NotoSans-BlackItalic":
					text.GlobalFontType = FontType.SansSuperBoldItalic;
					break;
					
				case "Merriweather-Regular":
					text.GlobalFontType = FontType.Serif;
					break;
				case "Merriweather-Black":
					text.GlobalFontType = FontType.SerifBold;
					break;
				case "Merriweather-Light":
					text.GlobalFontType = FontType.Serif;
					break;
				case "Merriweather-Bold":
					text.GlobalFontType = FontType.SerifBold;
					break;
				case "Merriweather-Italic":
					text.GlobalFontType = FontType.SerifItalic;
					break;
				case "Merriweather-BlackItalic":
					text.GlobalFontType = FontType.SerifSuperBoldItalic;
					break;
				case "Merriweather-BoldItalic":
					text.GlobalFontType = FontType.SerifBoldItalic;
					break;
				default:
					text.GlobalFontType = FontType.Sans;
					break;
			}
		}
		Debug.Log("Finished adjusting global font types");
	}
}
