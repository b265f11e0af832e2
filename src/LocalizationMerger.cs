/*
 * Editor tool that merges per-language text assets into one table of LocKeys rows through
 * context-menu commands. Row 0 is a "KEY" header whose values are the language names, and every
 * other row stores its translations in that column order. LanguageIndex, AddKeyToLocalization and
 * the duplicate fill all depend on this header. Load Localizations needs the header, from Fill
 * Languages, Reset or Reload, and the file list from Find Localization Assets.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using Ionic.Zip;
using LanleTix;


public class LocalizationMerger : MonoBehaviour 
{
    [Header("Merge Params")]
	[SerializeField] private string recourceLocalizationDirectory;
	[SerializeField] private TextAsset targetLocalizationFile;
    [SerializeField] private TextAsset[] LocalizationFiles;
    [SerializeField] private int editorViewRange = 40;
	[SerializeField] private int printRangeMin;
	[SerializeField] private int printRangeMax;
	[SerializeField] private string[] ignoreIDs;
    [SerializeField] private string[] localizationMistakes;
    /// <summary>
    /// Split uses this with a limit of 2, so only the first ';' separates id from value, e.g.
    /// "A;B;C" gives id A and value B;C.
    /// </summary>
    private char[] separator = {';'};
    
    [Header("Localization Dictionary")]
    public LocKeysDictionary LocKeysDictionary;

	[ContextMenu("Fill Languages")]
	public void FillLanguages()
	{
		// The column order here defines every row's value order; LanguageIndex matches file
		// languages against these names.
		this.LocKeysDictionary.LocKeys.Add(new LocKeys("KEY", new string[]{"English","German","Russian","Spanish","Portuguese","French","Polish","Italian","Turkish","Chinese","Korean"}));
	}

	[ContextMenu("Find Localization Assets")]
    public void FindLocalizationAssets()
    {
        TextAsset[] files = Resources.LoadAll<TextAsset>(this.recourceLocalizationDirectory);
		// Only assets whose name contains "Localization" are merged, not the game's own table.
		this.LocalizationFiles = files.Where(file => file.name.Contains("Localization") && file.name != Localization.FileName).ToArray();
        Debug.LogFormat("Loaded {0} text assets, {1} localization assets.", files.Count(), this.LocalizationFiles.Length);
    }

	[ContextMenu("Load Localizations")]
	public void LoadLocalizations()
	{
		Regex regex = new Regex(this.LocalizationMistakesRegex());
		foreach(TextAsset file in this.LocalizationFiles)
        {
            string fileContent = file.text;
            string[] lines = Regex.Split(fileContent, "\r\n|\n\r|\r|\n");
			// The language comes from the second '_'-separated part of the asset name, e.g.
			// "Localization_German" gives German; a name without '_' throws here.
			string language = file.name.Split('_')[1];

			int newKeys = 0;
			int newEntries = 0;
			List<string> notTranslated = new List<string>();

			for (int i = 0; i < lines.Length; i++)
			{
				string[] parts = lines[i].Split(separator, 2);
				if (parts.Length == 0 || string.IsNullOrEmpty(parts[0])) continue;
				// A line with an id but no value is recorded as not translated unless the id is
				// ignored, and it is not added to the table.
				if(parts.Length == 1 || string.IsNullOrEmpty(parts[1]))
				{
					if(parts[0].Length > 0 && !ignoreIDs.Contains(parts[0]))
					{
						notTranslated.Add(parts[0]);
						parts = new string[]{ parts[0], string.Empty};
					}
					else continue;
				}
				else if(regex.IsMatch(parts[0]))
				{
					// Ids that match a listed mistake pattern are treated as several space-joined
					// ids, each getting the same value. With no patterns the regex is empty and
					// matches every id.
					string[] splitted = parts[0].Split(' ');

					foreach(string id in splitted)
					{
						if(!string.IsNullOrEmpty(id) && !ignoreIDs.Contains(id))
						{
							newKeys += AddKeyToLocalization(id) ? 1 : 0;
							newEntries += InsertValueToLocalization(id, language, parts[1]) ? 1 : 0;
						}
					}
				}
				else 
				{
					// Only one trailing space is trimmed from a plain id, e.g. "Title " becomes
					// "Title".
					if(parts[0][parts[0].Length-1] == ' ')
					{
						parts[0] = parts[0].Substring(0, parts[0].Length-1);
					}

					if(!ignoreIDs.Contains(parts[0]))
					{
						newKeys += AddKeyToLocalization(parts[0]) ? 1 : 0;
						newEntries += InsertValueToLocalization(parts[0], language, parts[1]) ? 1 : 0;
					}
				}

				
			}
			if(newKeys != 0 || newEntries != 0 || notTranslated.Count != 0) 
				Debug.LogFormat("Loaded language {3}. New keys: {0}. New entries: {1}. Not translated: {2}", newKeys, newEntries, notTranslated.Count, file.name.Split('_')[1].ToTitleCase());
			if(notTranslated.Count != 0)
			{
				string notTranslatedString = string.Empty;
				foreach(string item in notTranslated)
				{
					notTranslatedString += "\n" + item;
				}

				Debug.LogFormat("Not translated: {0}", notTranslatedString);
			}
        }
	}

	[ContextMenu("Fill Localization With Duplicates")]
	public void FillLocalizationWithDuplicates()
	{
		int fills = 0;
		// Walks each column over the header row's length; a row with an empty cell copies that
		// column from another row whose first-column text is identical. Writing through the struct
		// copy changes the stored row because Values is an array. E.g. rows A and B both read "OK"
		// in the first column and B lacks German: B takes A's German text.
		for(int i = 0; i < this.LocKeysDictionary.LocKeys[0].Values.Length; i++)
        {
            foreach(LocKeys keys in this.LocKeysDictionary.LocKeys)
            {
                if(string.IsNullOrEmpty(keys.Values[i]))
                {
                    List<LocKeys> lookLocKeys = this.LocKeysDictionary.LocKeys.FindAll(x => !string.IsNullOrEmpty(x.Values[0]) && x.Values[0] == keys.Values[0]);
                    foreach(LocKeys found in lookLocKeys)
                    {
                        if(!string.IsNullOrEmpty(found.Values[i]))
                        {
                            keys.Values[i] = found.Values[i];
							fills++;
                            break;
                        }
                    }
                }
            }
        }
		Debug.LogFormat("Filled {0} missing translations with duplicates.", fills);
	}

	[ContextMenu("Sort Keys")]
	public void SortKeys()
	{
		// The header row is taken out before sorting and put back at index 0 so column lookups
		// keep working. The other rows sort by key with string.CompareTo, which is
		// culture-sensitive.
		LocKeys firstKey = this.LocKeysDictionary.LocKeys[0];
		this.LocKeysDictionary.LocKeys.RemoveAt(0);

		this.LocKeysDictionary.LocKeys.Sort(delegate(LocKeys x, LocKeys y) 
        {
            return x.Key.CompareTo(y.Key);
        });
		
		this.LocKeysDictionary.LocKeys.Insert(0, firstKey);
		Debug.LogFormat("Sorted dictionary");
	}

	[ContextMenu("Reset Localization")]
	public void ResetLocalization()
	{
		this.LocKeysDictionary.Clear();
		this.LocKeysDictionary.LocKeys = new List<LocKeys>();
		this.FillLanguages();
	}

	[ContextMenu("Reload from Target File")]
	public void ReloadFromLocalziationFile()
	{
		this.ResetLocalization();
		foreach(KeyValuePair<string, string[]> kvp in Localization.dictionary)
		{
			this.LocKeysDictionary.LocKeys.Add(new LocKeys(kvp.Key, kvp.Value));
		}
	}

	[ContextMenu("Print Localization Part")]
	public void PrintLocalizationPart()
	{
		StringBuilder stringBuilder = new StringBuilder();
		// Prints rows from printRangeMin up to but not including printRangeMax, stopping at the
		// dictionary's count. It reads the dictionary, which matches the row list only after
		// OnBeforeSerialize rebuilds it.
		for(int i = this.printRangeMin; i < this.printRangeMax && i < this.LocKeysDictionary.Count; i++)
		{
			stringBuilder.Append(LocLineToString(this.LocKeysDictionary.ElementAt(i)));
		}
		Debug.Log(stringBuilder.ToString());
	}

    private string LocalizationMistakesRegex()
    {
        StringBuilder stringBuilder = new StringBuilder();
        // Entries are joined as regex alternatives, e.g. ["a b", "c"] gives "a b|c"; they are used
        // as raw, unescaped patterns.
        foreach(string mistake in localizationMistakes)
        {
            stringBuilder.Append(mistake);
            stringBuilder.Append('|');
        }
        if(stringBuilder.Length > 0) stringBuilder.Remove(stringBuilder.Length - 1, 1);
		Debug.Log(stringBuilder.ToString());
        return stringBuilder.ToString();
    }

	private string LocToString()
	{
		StringBuilder stringBuilder = new StringBuilder();
		for(int i = 0; i < this.LocKeysDictionary.Count; i++)
		{
			KeyValuePair<string, string[]> line = this.LocKeysDictionary.ElementAt(i);
			stringBuilder.Append(LocLineToString(line));
		}

		return stringBuilder.ToString();
	}

	/// <summary>
	/// Writes the key, then ';' before each value. Empty values leave just the separator, values
	/// holding ';' or '"' are quoted with inner quotes doubled, and newlines become a literal \n.
	/// E.g. key X with values ["a;b", "", "c"] gives X;"a;b";;c.
	/// </summary>
	private string LocLineToString(KeyValuePair<string, string[]> kvp)
    {
        StringBuilder stringBuilder = new StringBuilder();
        stringBuilder.Append(kvp.Key);
        for(int i = 0; i < kvp.Value.Length; i++)
        {
            stringBuilder.Append(';');
            if(string.IsNullOrEmpty(kvp.Value[i])) continue;
            if(kvp.Value[i].Contains(';') || kvp.Value[i].Contains('"'))
            {
                stringBuilder.Append('"');
                stringBuilder.Append(kvp.Value[i].Replace("\"", "\"\"").Replace("\n", "\\n"));
                stringBuilder.Append('"');
            }
            else
            {
                stringBuilder.Append(kvp.Value[i].Replace("\n", "\\n"));
            }
        }

        stringBuilder.Append('\n');
        return stringBuilder.ToString();
    }

	private string LocLineToString(LocKeys kvp)
    {
        StringBuilder stringBuilder = new StringBuilder();
        stringBuilder.Append(kvp.Key);
        for(int i = 0; i < kvp.Values.Length; i++)
        {
            stringBuilder.Append(';');
            if(string.IsNullOrEmpty(kvp.Values[i])) continue;
            if(kvp.Values[i].Contains(';') || kvp.Values[i].Contains('"'))
            {
                stringBuilder.Append('"');
                stringBuilder.Append(kvp.Values[i].Replace("\"", "\"\"").Replace("\n", "\\n"));
                stringBuilder.Append('"');
            }
            else
            {
                stringBuilder.Append(kvp.Values[i].Replace("\n", "\\n"));
            }
        }

        stringBuilder.Append('\n');
        return stringBuilder.ToString();
    }

	private bool AddKeyToLocalization(string key)
	{
		// A new row gets an empty array as long as the header row, so every language column
		// exists; returns false for an existing key.
		if(!this.LocKeysDictionary.LocKeys.Any(x => x.Key == key))
		{
			this.LocKeysDictionary.LocKeys.Add(new LocKeys(key, new string[this.LocKeysDictionary.LocKeys[0].Values.Length]));
			return true;
		}
		else return false;
	}

	private bool InsertValueToLocalization(string id, string language, string value)
	{
		// The header row is never overwritten.
		if(id == "KEY") return false;

		// First throws if the key is missing, so callers add the key beforehand. The row is a
		// struct copy but shares its Values array. A value counts as a new entry only when the
		// cell was empty and the new value is not.
		LocKeys toEdit = this.LocKeysDictionary.LocKeys.First(x => x.Key == id);
		bool newEntry = string.IsNullOrEmpty(toEdit.Values[this.LanguageIndex(language)]) && !string.IsNullOrEmpty(value);
		toEdit.Values[this.LanguageIndex(language)] = value;
		return newEntry;
	}

	private int LanguageIndex(string language)
	{
		// Returns -1 when the ToTitleCase form of the name is not in the header row.
		return Array.IndexOf(this.LocKeysDictionary.LocKeys[0].Values, language.ToTitleCase());
	}
}
