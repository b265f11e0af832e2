/*
 * Builds a localized display string from a string id plus an optional fixed prefix and suffix,
 * then pushes it with the current language to whatever callbacks the owner assigned. Setting
 * StringID, Before or After rebuilds the text at once.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

[Serializable]
public class AutoLocalizationUtility
{
    [SerializeField] private string before = string.Empty;
    [SerializeField] private string after = string.Empty;

    [SerializeField] private string stringID;
    public string StringID
    {
        get { return stringID; }
        set
        {
            stringID = value;
            UpdateText();
        }
    }

    public CaseType CustomCasing;

    public Action<string> SetTextValue;
    public Action<string> SetFont;
    public Action<string> SetFontSize;

    /// <summary>
    /// The argument is ignored because UpdateText reads the language itself.
    /// </summary>
    private void onLanguageChange(string newLang)
    {
        UpdateText();
    }

   /// <summary>
   /// Casing applies to the joined text, so before "[", a translation "Score", after "]" and Upper
   /// give "[SCORE]". The font callbacks receive the language, not the text.
   /// </summary>
   public void UpdateText()
    {
        string text = Localization.Get(stringID);
        if (Before.Length > 0)
        {
            text = Before + text;
        }
        if (After.Length > 0)
        {
            text += After;
        }

        switch (CustomCasing)
        {
            case CaseType.Upper:
                text = text.ToUpper();
                break;
            case CaseType.Lower:
                text = text.ToLower();
                break;
        }
        if (SetTextValue != null) SetTextValue(text);
        if (SetFont != null) SetFont(Localization.language);
        if (SetFontSize != null) SetFontSize(Localization.language);
    }

    public string Before
    {
        get
        {
            return before;
        }
        set
        {
            before = value;
            UpdateText();
        }
    }

    public string After
    {
        get
        {
            return after;
        }
        set
        {
            after = value;
            UpdateText();
        }
    }
}
