/*
 * Reads the "version" text asset from Resources. Version returns its raw text, or "0.0.0" if the
 * asset is absent, and GetVersion rebuilds a four-part version string.
 */
using UnityEngine;

public class VersionCheck
{
	public static string Version
	{
		get
		{
			TextAsset textAsset = Resources.Load("version") as TextAsset;
			string text = "0.0.0";
			if ((bool)textAsset && !textAsset.Equals(null))
			{
				text = textAsset.text;
			}
			return text;
		}
	}

	public static string GetVersion(string patch = null)
	{
		TextAsset textAsset = Resources.Load("version") as TextAsset;
		string text = "0.0.0.0";
		if ((bool)textAsset && !textAsset.Equals(null))
		{
			text = textAsset.text;
		}
		string[] array = text.Split('.');
		return string.Format("{0}.{1}.{2}.{3}", array[0], array[1], array[2], patch ?? array[3]);
	}
}
