/*
 * Generates placeholder "fake" translations so text layout can be tested with longer strings and
 * non-Latin glyphs. CreateFakeTranslation takes one semicolon-separated line and a language key
 * from the languages table. It pads the text with a prefix of that language's sample characters,
 * sized by AdditionalCharacters from the text's length. Instance finds the scene's FakeLocalizer
 * lazily.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;
using UnityEngine;

[Serializable]
public class LanguageTranslation
{
    public string Common;
    public string Native;

    public LanguageTranslation(string common, string native)
    {
        this.Common = common;
        this.Native = native;
    }
}

public class FakeLocalizer : MonoBehaviour
{
    private static FakeLocalizer instance;

    [SerializeField]
    private bool CreateFake = false;
    public TextAsset localizationFile;
    public bool UseFakeLocalization;

    /// <summary>
    /// Keys compare by reference, because LanguageTranslation does not override Equals or
    /// GetHashCode. A lookup with languages[lt] therefore needs one of these exact key instances,
    /// not a new object with the same strings.
    /// </summary>
    Dictionary<LanguageTranslation, string> languages = new Dictionary<LanguageTranslation, string>
        {
            { new LanguageTranslation("French", "Français"),    "àâæéèêëîïôœùûüçÀÂÆÉÈÊËÎÏÔŒÙÛÜÇ" },
            { new LanguageTranslation("German", "Deutsch"),     "ÄÖÜẞäöüß‚„" },
            { new LanguageTranslation("Italian", "Italiano"),   "àéèìòùÀÉÈÌÒÙªº" },
            { new LanguageTranslation("Polish", "Polski"),      "ąćęłńóśżźĄĆĘŁŃÓŚŻŹ‚„" },
            { new LanguageTranslation("Portuguese", "Português"),"àáâãçéêíóôõúüÀÁÂÃÇÉÊÍÓÔÕÚÜ" },
            { new LanguageTranslation("Russian", "Русский"),   "абвгдеёжзийклмнопрстуфхцчшщъыьэюяАБВГДЕЁЖЗИЙКЛМНОПРСТУФХЦЧШЩЪЫЬЭЮЯ" },
            { new LanguageTranslation("Spanish", "Español"),    "áéíóúüñÁÉÍÓÚÜÑ¿¡ªº" },
            { new LanguageTranslation("Chinese", "简体中文"),    "做个好测试者" },
            { new LanguageTranslation("Japanese", "日本語"),    "良いテスターになるように" },
            { new LanguageTranslation("Korean", "한국어"),      "좋은 시험자가되다" }
        };

    /// <summary>
    /// Searches the scene only while the cached reference is null. It keeps returning null when no
    /// FakeLocalizer exists.
    /// </summary>
    public static FakeLocalizer Instance
    {
        get
        {
            if (instance == null)
            {
                instance = FindObjectOfType<FakeLocalizer>();
            }
            return instance;
        }
    }

    /// <summary>
    /// Only columns[1] is used; column 0 and any later columns are dropped from the result.
    /// Example: "key;Hello world" has text length 11, so the target is (int)(11*0.4)=4. The builder
    /// starts as ";" (length 1), so characters at sample indexes 1, 2 and 3 are appended. The
    /// result is ";" + 3 sample chars + "_" + "Hello world".
    /// </summary>
    private string CreateFakeTranslation(string line, LanguageTranslation lt)
    {
        string[] columns = Regex.Split(line, ";");

        // A line with no separator yields ";" if it is longer than one character, and an empty
        // string otherwise.
        if (columns.Length == 1)
        {
            return columns[0].Length > 1 ? ";" : string.Empty;
        }

        int stringLength = columns[1].Length;
        int additionalCharacters = AdditionalCharacters(stringLength);
        StringBuilder fakeLocalizationString = new StringBuilder();
        fakeLocalizationString.Append(";");

        // The leading ";" counts toward the target, so at most target-1 sample characters are
        // added. The modulo wraps around short sample strings.
        while (fakeLocalizationString.Length < additionalCharacters)
        {
            fakeLocalizationString.Append(languages[lt][fakeLocalizationString.Length % languages[lt].Length]);
        }

        if (fakeLocalizationString.Length > 0)
        {
            fakeLocalizationString.Append("_");
        }

        // For Chinese, Japanese and Korean the source text is left out, so the output is only
        // separator, sample glyphs and "_".
        if (lt.Common != "Chinese" && lt.Common != "Japanese" && lt.Common != "Korean")
        {
            fakeLocalizationString.Append(columns[1]);
        }

        return fakeLocalizationString.ToString();
    }

    /// <summary>
    /// Returns a share of the length that shrinks as the text grows: 50% up to 10, 40% up to 20,
    /// and 30% above 20, each truncated. For example 6→3, 15→6, 30→9, and 0 or a negative length
    /// gives 0.
    /// </summary>
    private int AdditionalCharacters(int length)
    {
        int additionalCharacters = 0;

        if (length > 0 && length <= 10)
        {
            additionalCharacters = (int)(length * 0.5f);
        }
        else if (length > 10 && length <= 20)
        {
            additionalCharacters = (int)(length * 0.4f);
        }
        else if (length > 20)
        {
            additionalCharacters = (int)(length * 0.3f);
        }

        return additionalCharacters;
    }
}
