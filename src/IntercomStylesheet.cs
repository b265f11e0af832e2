/*
 * Asset holding the intercom's sprites: backgrounds and borders per attitude, single- and
 * multiline panel backgrounds, and a portrait set for each speaker.
 */
using System.Collections.Generic;
using UnityEngine;

public class IntercomStylesheet : ScriptableObject
{
	public Sprite multilineBackground;
	public Sprite singlelineBackground;

	public List<Sprite> attitudesBackgrounds;
	public List<Sprite> attitudesBorders;
	public List<SpeakerAttitudes> speakersAndAttitudes;

	public Sprite GetBorder(Intercom.Attitude att)
	{
		// An attitude's byte value is its list index (Neutral 0, Negative 1, Positive 2); a
		// shorter list yields null.
		int a = (byte)att;

		if (a >= attitudesBorders.Count)
			return null;

		return attitudesBorders[(int)att];
	}
	public Sprite GetBackground(Intercom.Attitude att)
	{
		int a = (byte)att;

		if (a >= attitudesBackgrounds.Count)
			return null;

		return attitudesBackgrounds[(int)att];
	}
	/// <summary>
	/// The first matching entry wins; the result is null when the speaker has no entry.
	/// </summary>
	public SpeakerAttitudes GetSpeaker(Intercom.Speaker speaker)
	{
		foreach (var item in speakersAndAttitudes)
		{
			if (item.speaker == speaker)
				return item;
		}
		return null;
	}

	[System.Serializable]
	public class SpeakerAttitudes
	{
		public Intercom.Speaker speaker;
		public Sprite neutral;
		public Sprite negative;
		public Sprite positive;

		public Sprite Get(Intercom.Attitude att)
		{
			switch (att)
			{
				case Intercom.Attitude.Neutral:
					return neutral;
				case Intercom.Attitude.Negative:
					return negative;
				case Intercom.Attitude.Positive:
					return positive;
				default:
					return null;
			}
		}
	}
}
