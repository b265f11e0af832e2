/*
 * Stores a progress summary per key (day, money, time of day, fame and fame level) in a
 * dictionary. The indexer returns null for an unknown key instead of throwing.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class SaveSheet
{
	//just for serialization
	[SerializeField]
	public Dictionary<string, Thumbnail> thumbnails = new Dictionary<string, Thumbnail>();

	/// <summary>
	/// A null key throws from TryGetValue.
	/// </summary>
	public Thumbnail this[string key]
	{
		get
		{
			Thumbnail thumbnail = null;
			if (thumbnails.TryGetValue(key, out thumbnail))
			{
				return thumbnail;
			}
			return null;
		}
	}

	[Serializable]
	public class Thumbnail
	{
		[SerializeField]
		public int day;
		[SerializeField]
		public int fame;
		[SerializeField]
		public int fameLevel;
		[SerializeField]
		public float money;

		[SerializeField]
		public float dayTime;

		/// <summary>
		/// The parameter order differs from the field order: money and dayTime come before fame and
		/// fameLevel.
		/// </summary>
		public Thumbnail(int day, float money, float dayTime, int fame, int fameLevel)
		{
			this.day = day;
			this.money = money;
			this.dayTime = dayTime;
			this.fame = fame;
			this.fameLevel = fameLevel;
		}

		public Thumbnail()
		{
		}
	}
}
