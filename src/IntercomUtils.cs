/*
 * Looks up intercom text in Localization, choosing at random among numbered variants of a key.
 * IntercomAdvancedString pairs a key with format arguments.
 */
using UnityEngine;

public class IntercomAdvancedString
{
	public string textId;
	public object[] elements;
	public IntercomAdvancedString(string textId, params object[] elements)
	{
		this.textId = textId;
		this.elements = elements;
	}

	public string calculatedString { get { return IntercomUtils.GetIntercomText(this); } }
}

public class IntercomUtils : MonoBehaviour
{

	public static bool GetRandomizedLocalizationKey(string textId, out string result)
	{
		string languageTextId = string.Empty;

		if (!textId.Contains("intercom_")) textId = "intercom_" + textId;

		languageTextId = textId + "_";

		int n = 0;
		// Counts consecutive variants, key_0, key_1 and so on, stopping at the first gap.
		while (Localization.dictionary.ContainsKey(languageTextId + n))
		{
			n++;
		}

		if (n > 0)
		{
			// With n = 3, Random.value * 2 rounds to 0, 1 or 2, with 1 about twice as likely as
			// either end.
			result = languageTextId + Mathf.RoundToInt(UnityEngine.Random.value * (n - 1));
			return true;
		}

		// Without variants, the result is already localized text rather than a key, and the false
		// return tells callers to use it as is.
		result = Localization.Get(textId);

		return false;
	}

	public static string GetIntercomText(string textId)
	{
		string languageTextId = string.Empty;

		if(GetRandomizedLocalizationKey(textId, out languageTextId))
		{
			return Localization.Get(languageTextId); 
		}

		return languageTextId;
	}

	public static string GetIntercomText(IntercomAdvancedString data)
	{
		string languageTextId = string.Empty;

		if (GetRandomizedLocalizationKey(data.textId, out languageTextId))
		{
			string baseText = Localization.Get(languageTextId);
			string elementsString = $"{string.Format(baseText, data.elements)}";

			return elementsString;
		}

		// Text without numbered variants comes back without the elements formatted in.
		return languageTextId;
	}
}
