/*
 * Exposes the supported language list and name lists derived from it. LanguagesInCommon and
 * LanguagesInNative are built from supportedLanguages on first read and then cached.
 * LocalizedLanguages copies Localization.knownLanguages in Start, or on a later read if it is
 * still empty.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;


public class ReadOnlyAttribute : PropertyAttribute {}

public class LanguageManager : LanleTix.Singleton<LanguageManager>
{
    [SerializeField]
    private List<Language> supportedLanguages;

	private List<string> languagesInCommon;

	private List<string> languagesInNative;

    [SerializeField]
    [ReadOnly]
    private List<string> localizedLanguages;

    public List<Language> SupportedLanguages { get { return this.supportedLanguages; } }

	/// <summary>
	/// Built once; later changes to supportedLanguages are not reflected, because the cached list
	/// is returned from then on.
	/// </summary>
	public List<string> LanguagesInCommon {
		get {
			if(this.languagesInCommon != null) return this.languagesInCommon;

			this.languagesInCommon = new List<string>();
			foreach(Language language in this.supportedLanguages)
			{
				this.languagesInCommon.Add(language.CommonName);
			}

			return this.languagesInCommon;
		}
	}

	public List<string> LanguagesInNative {
		get {
			if(this.languagesInNative != null) return this.languagesInNative;

			this.languagesInNative = new List<string>();
			foreach(Language language in this.supportedLanguages)
			{
				this.languagesInNative.Add(language.NativeName);
			}

			return this.languagesInNative;
		}
	}
    
    public List<string> LocalizedLanguages 
    {
        get
        {
            // An empty list counts as uninitialized, so the copy is retried on each read until
            // knownLanguages yields entries.
            if(this.localizedLanguages == null || this.localizedLanguages.Count == 0) InitLocalizedLanguages();
            return this.localizedLanguages;
        }
    }

    private void Start()
    {
        this.InitLocalizedLanguages();
    }

    private void InitLocalizedLanguages()
    {
        this.localizedLanguages = Localization.knownLanguages.ToList();
    }

}
