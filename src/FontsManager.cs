/*
 * Holds per-language font sets and answers lookups for a font or size multiplier by language name
 * and FontType. Each lookup scans fontsPerLanguage for an entry whose Language string matches
 * exactly. On a miss it logs an error and returns the default Sans or Serif font, or a multiplier
 * of 1. GetFont also hands out Chinese and Korean sans fonts in rotation from fallback arrays,
 * using static counters shared by every caller.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;


/// <summary>
/// One language's sans and serif font sets, keyed by the Language string that every lookup compares
/// against.
/// </summary>
[Serializable]
public class FontPack
{
	public string Language;
	public FontCollection sansFont;
	public FontCollection serifFont;
}

[Serializable]
public class FontCollection
{
	public Font regular;
	public Font bold;
	public Font italic;
	public Font boldItalic;
	public Font semiBold;
	public Font semiBoldItalic;
	public Font superBold;
	public Font superBoldItalic;
	/// <summary>
	/// Defaults to 1, the same value the lookups return when a language is missing.
	/// </summary>
	public float sizeMultiplier = 1;
}

public class FontsManager : LanleTix.Singleton<FontsManager>
{
	public FontCollection defaultSans;
    public FontCollection defaultSerif;
    public bool fillWithDefaultFonts;
    public bool forceFillWithDefaultFonts;
	public List<FontPack> fontsPerLanguage;

	[Header("Font exception [Chinese]")]
	[Tooltip("Font exception [Chinese]: Add as many copied fonts as needed to create more dynamic textures.")]
	public Font[] chineseFontFallbacks;

	[Header("Font exception [Korean]")]
	[Tooltip("Font exception [Korean]: Add as many copied fonts as needed to create more dynamic textures.")]
	public Font[] koreanFontFallbacks;
    /// <summary>
    /// Static, so the rotation position is shared across instances and carries on from call to
    /// call.
    /// </summary>
    private static int koreanFontCounter;

    private List<GameObject> allK = new List<GameObject>();

    private static int chineseFontCounter = 0;


	/// <summary>
	/// Returns the regular sans font of the first entry whose Language equals the argument,
	/// otherwise defaultSans.regular.
	/// </summary>
	public Font SansFont(string language)
	{
		for(int i = 0; i < fontsPerLanguage.Count; i++)
		{
			if(fontsPerLanguage[i].Language == language)
			{
				return fontsPerLanguage[i].sansFont.regular;
			}
		}

        Debug.LogError("Language <" + language + "> is not supported - using default Sans font. Check for mistypes.");
		return defaultSans.regular;
	}

    /// <summary>
    /// Same scan as SansFont, but returns the sans multiplier, or 1 after logging when no entry
    /// matches.
    /// </summary>
    public float SansSizeMultiplier(string language)
	{
		for(int i = 0; i < fontsPerLanguage.Count; i++)
		{
			if(fontsPerLanguage[i].Language == language)
			{
				return fontsPerLanguage[i].sansFont.sizeMultiplier;
			}
		}

        Debug.LogError("Language <" + language + "> is not supported - using default Sans font. Check for mistypes.");
		return 1;
	}

    public Font SerifFont(string language)
    {
        for(int i = 0; i < fontsPerLanguage.Count; i++)
        {
            if(fontsPerLanguage[i].Language == language)
            {
                return fontsPerLanguage[i].serifFont.regular;
            }
        }

        Debug.LogError("Language <" + language + "> is not supported - using default Serif font. Check for mistypes.");
        return defaultSerif.regular;
    }

    public float SerifSizeMultiplier(string language)
    {
        for(int i = 0; i < fontsPerLanguage.Count; i++)
        {
            if(fontsPerLanguage[i].Language == language)
            {
                return fontsPerLanguage[i].serifFont.sizeMultiplier;
            }
        }

        Debug.LogError("Language <" + language + "> is not supported - using default Serif font. Check for mistypes.");
        return 1;
    }

    public Font GetFont(string language, FontType type, GameObject go)
    {
        Font font = null;
        // The family comes from the enum name: every FontType whose name contains "Sans" counts as
        // sans and the rest as serif.
        bool isSans = type.ToString().Contains("Sans");

		for(int i = 0; i < fontsPerLanguage.Count; i++)
		{
			if(language == "Chinese" && isSans)
			{
				// The counter is incremented before use, so with three fallbacks successive calls
				// return indexes 1, 2, 0, 1 and so on. This branch and the Korean one return
				// before any entry's Language is compared.
				chineseFontCounter++;
				return chineseFontFallbacks[chineseFontCounter % chineseFontFallbacks.Length];
			}

			if(language == "Korean" && isSans)
			{
				koreanFontCounter++;
				this.allK.Add(go);
				return koreanFontFallbacks[koreanFontCounter % koreanFontFallbacks.Length];
			}

			if(fontsPerLanguage[i].Language == language)	// Case sensitive
			{
				switch(type)
				{
					case FontType.Sans:
						font = fontsPerLanguage[i].sansFont.regular;
						break;
					case FontType.SansBold:
						font = fontsPerLanguage[i].sansFont.bold;
						break;
					case FontType.SansItalic:
						font = fontsPerLanguage[i].sansFont.italic;
						break;
					case FontType.SansBoldItalic:
						font = fontsPerLanguage[i].sansFont.boldItalic;
						break;
					case FontType.SansSemiBold:
						font = fontsPerLanguage[i].sansFont.semiBold;
						break;
					case FontType.SansSemiBoldItalic:
						font = fontsPerLanguage[i].sansFont.semiBoldItalic;
						break;
					case FontType.SansSuperBold:
						font = fontsPerLanguage[i].sansFont.superBold;
						break;
					case FontType.SansSuperBoldItalic:
						font = fontsPerLanguage[i].sansFont.superBoldItalic;
						break;

					case FontType.Serif:
						font = fontsPerLanguage[i].serifFont.regular;
						break;
					case FontType.SerifBold:
						font = fontsPerLanguage[i].serifFont.bold;
						break;
					case FontType.SerifItalic:
						font = fontsPerLanguage[i].serifFont.italic;
						break;
					case FontType.SerifBoldItalic:
						font = fontsPerLanguage[i].serifFont.boldItalic;
						break;
					case FontType.SerifSemiBold:
						font = fontsPerLanguage[i].serifFont.semiBold;
						break;
					case FontType.SerifSemiBoldItalic:
						font = fontsPerLanguage[i].serifFont.semiBoldItalic;
						break;
					case FontType.SerifSuperBold:
						font = fontsPerLanguage[i].serifFont.superBold;
						break;
					case FontType.SerifSuperBoldItalic:
						font = fontsPerLanguage[i].serifFont.superBoldItalic;
						break;
					default:
						font = defaultSans.regular;
						break;
				}

                // A slot left empty in the inspector falls back to the same family's regular font,
                // e.g. a missing sansFont.semiBold returns sansFont.regular.
                if(font == null)
                {
                    if(isSans) font = fontsPerLanguage[i].sansFont.regular;
                    else font = fontsPerLanguage[i].serifFont.regular;
                }
				return font;
			}
		}

        Debug.LogError("Language <" + language + "> is not supported by FontManager.");
        return isSans ? defaultSans.regular : defaultSerif.regular;	// Non-existing font or language missing from array - present default font as fallback
    }

    /// <summary>
    /// Only the regular, bold, italic and bold-italic types map to a family multiplier; semi-bold
    /// and super-bold types get 1 even when the language is found.
    /// </summary>
    public float GetSizeMultiplier(string language, FontType type)
	{
		for(int i = 0; i < fontsPerLanguage.Count; i++)
		{
			if(fontsPerLanguage[i].Language == language)	// Case sensitive
			{
				switch(type)
				{
					case FontType.Sans:
					case FontType.SansBold:
					case FontType.SansItalic:
					case FontType.SansBoldItalic:
						return fontsPerLanguage[i].sansFont.sizeMultiplier;
					case FontType.Serif:
					case FontType.SerifBold:
					case FontType.SerifItalic:
					case FontType.SerifBoldItalic:
						return fontsPerLanguage[i].serifFont.sizeMultiplier;
					default:
						return 1;
				}
			}
		}

        Debug.LogError("Language <" + language + "> is not supported by FontManager.");
		return 1;	// Non-existing font or language missing from array - present default font as fallback
	}
}
