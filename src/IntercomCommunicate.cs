/*
 * Holds one intercom message with its speaker, attitude, priority and extra display time. It
 * carries either a localization id or an IntercomAdvancedString and turns it into display text
 * when Intercom shows it.
 */
using System;
using System.Text.RegularExpressions;
using LanleTix;

[System.Serializable]
public class IntercomCommunicate
{
	public string stringId = string.Empty;
	public Intercom.Speaker speaker;
	public Intercom.Attitude attitude;

	public IntercomAdvancedString advancedString = null;

	public float additionalTime = 0;
	public sbyte priority = 0;

	public string[] textParams = null;

	private IntercomCommunicate(Intercom.Speaker speaker, Intercom.Attitude attitude, float additionalTime = 0)
	{
		this.speaker = speaker;
		this.attitude = attitude;
		this.additionalTime = additionalTime;
	}
	public IntercomCommunicate(Intercom.Speaker speaker, Intercom.Attitude attitude, string textId, float additionalTime = 0) : this(speaker, attitude, additionalTime) { stringId = textId; }
	public IntercomCommunicate(Intercom.Speaker speaker, Intercom.Attitude attitude, IntercomAdvancedString advString, float additionalTime = 0) : this(speaker, attitude, additionalTime) { advancedString = advString; }

	public const string SpriteRegex = @"(.*)\[sprite:(\w+)[.](\w+)\](.*)$";
	private static Regex reg = new Regex(@"(.*)\[sprite:(\w+)[.](\w+)\](.*)$", RegexOptions.Singleline);

	public string CalculateText()
	{
		string txt;

		if (advancedString != null)
		{
			txt = IntercomUtils.GetIntercomText(advancedString);
		}
		else
		{
			txt = IntercomUtils.GetIntercomText(stringId);
		}

		txt.TryFormat(out string result, textParams);
		txt = result;

		// The greedy first group makes each match hit the last [sprite:path.element] tag. The span
		// from group 1's end to group 4's start is replaced with the TextIconsBank result, and the
		// search repeats until no tag is left. Singleline lets the groups span line breaks.
		Match m = reg.Match(txt);
		while (m.Success)
		{
			var path = m.Groups[2].Captures[0].Value;
			var element = m.Groups[3].Captures[0].Value;

			txt = txt.Remove(m.Groups[1].Length, m.Groups[4].Index - m.Groups[1].Length)
				.Insert(m.Groups[1].Length, TextIconsBank.GetSpriteFromAsset(path, element, 1));
			m = reg.Match(txt);
		}


		return txt;
    }
}
