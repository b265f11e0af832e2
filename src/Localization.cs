using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using LanleTix;

/// <summary>
/// The game's texts in every language, read from the Resources text asset "Localization".
/// The file is the table LocalizationMerger writes: one row per line, fields separated by ';',
/// the first row "KEY;English;Polish;..." naming the languages, then "key;text;text;...".
/// A field holding ';' or '"' is quoted with inner quotes doubled; a line break is written \n.
/// </summary>
public static class Localization
{
    /// <summary>
    /// Resources path of the table.
    /// </summary>
    public const string FileName = "Localization";

    private const string LanguagePrefsKey = "Language";

    private static Dictionary<string, string[]> table;
    private static string[] languages;
    private static string currentLanguage;

    /// <summary>
    /// Raised with the new language each time the language is set.
    /// </summary>
    public static event Action<string> OnLanguageChange;

    /// <summary>
    /// Every key with its texts, one per known language (in knownLanguages order).
    /// </summary>
    public static Dictionary<string, string[]> dictionary
    {
        get
        {
            Load();
            return table;
        }
    }

    /// <summary>
    /// The table as loaded from the game's file (the same table as dictionary).
    /// </summary>
    public static Dictionary<string, string[]> BaseDictionary
    {
        get { return dictionary; }
    }

    /// <summary>
    /// Languages of the table, e.g. "English", "Polish".
    /// </summary>
    public static string[] knownLanguages
    {
        get
        {
            Load();
            return languages;
        }
    }

    /// <summary>
    /// Current language; the last one set (kept in PlayerPrefs), else the table's first language.
    /// Setting it raises OnLanguageChange.
    /// </summary>
    public static string language
    {
        get
        {
            if (currentLanguage == null)
            {
                Load();
                currentLanguage = PlayerPrefs.GetString(LanguagePrefsKey, languages[0]);
            }

            return currentLanguage;
        }
        set
        {
            currentLanguage = value;
            PlayerPrefs.SetString(LanguagePrefsKey, value);

            if (OnLanguageChange != null)
            {
                OnLanguageChange(value);
            }
        }
    }

    /// <summary>
    /// The text of key in the current language; when that is empty the first language's text,
    /// and the key itself when the table has no text for it.
    /// </summary>
    public static string Get(string key)
    {
        if (string.IsNullOrEmpty(key))
        {
            return string.Empty;
        }

        string[] values;
        if (!dictionary.TryGetValue(key, out values))
        {
            return key;
        }

        int index = Array.IndexOf(languages, language);
        if (index >= 0 && index < values.Length && !string.IsNullOrEmpty(values[index]))
        {
            return values[index];
        }

        return values.Length > 0 && !string.IsNullOrEmpty(values[0]) ? values[0] : key;
    }

    public static string Get(Recipe recipe)
    {
        return recipe == null ? string.Empty : Get("recipe_" + recipe.ID);
    }

    public static string Get(ProductGroup group)
    {
        return group == null ? string.Empty : Get("product_" + group.id);
    }

    public static string Get(Product product)
    {
        return product == null ? string.Empty : Get("product_" + product.ID);
    }

    public static string Get(ProductPartStats stats)
    {
        return stats == null ? string.Empty : Get("product_" + stats.productID);
    }

    /// <summary>
    /// Name of a work stand; a container gets its container name.
    /// </summary>
    public static string Get(WorkStand workStand)
    {
        if (workStand == null)
        {
            return string.Empty;
        }

        var container = workStand as Container;
        return container != null ? Get((IMovable)container) : Get("workstand_" + workStand.id);
    }

    /// <summary>
    /// Name of a movable by its kind and id: product, container, tool or dummy; any other
    /// movable gets its object's name.
    /// </summary>
    public static string Get(IMovable movable)
    {
        if (movable.IsNull())
        {
            return string.Empty;
        }

        var product = movable as Product;
        if (product != null)
        {
            return Get(product);
        }

        var part = movable as ProductPart;
        if (part != null)
        {
            return Get("product_" + part.ID);
        }

        var burnPart = movable as BurnPart;
        if (burnPart != null)
        {
            return Get("product_" + burnPart.ID);
        }

        var container = movable as Container;
        if (container != null)
        {
            return Get("container_" + container.id);
        }

        var tool = movable as Tool;
        if (tool != null)
        {
            return Get("tool_" + tool.id);
        }

        var dummy = movable as DummyMovable;
        if (dummy != null)
        {
            return Get("dummy_" + dummy.id);
        }

        return movable.gameObject.name;
    }

    /// <summary>
    /// Reads the table on first use; without the file the table is empty with English only.
    /// </summary>
    private static void Load()
    {
        if (table != null)
        {
            return;
        }

        table = new Dictionary<string, string[]>();
        languages = new[] { "English" };

        var asset = Resources.Load<TextAsset>(FileName);
        if (asset == null || string.IsNullOrEmpty(asset.text))
        {
            Debug.LogWarning("Localization: no Resources/" + FileName + " table.");
            return;
        }

        bool header = true;
        foreach (string line in asset.text.Split(new[] { "\r\n", "\n", "\r" }, StringSplitOptions.None))
        {
            if (line.Trim().Length == 0)
            {
                continue;
            }

            List<string> fields = ParseLine(line);
            string key = fields[0];
            fields.RemoveAt(0);

            if (header)
            {
                header = false;
                if (key == "KEY" && fields.Count > 0)
                {
                    languages = fields.ToArray();
                    continue;
                }
            }

            // Rows are padded to one text per language; a repeated key keeps its first row.
            while (fields.Count < languages.Length)
            {
                fields.Add(string.Empty);
            }

            if (!table.ContainsKey(key))
            {
                table.Add(key, fields.ToArray());
            }
        }
    }

    /// <summary>
    /// Splits a row at ';' outside quotes, undoing the quoting and the \n escapes.
    /// </summary>
    private static List<string> ParseLine(string line)
    {
        var fields = new List<string>();
        var field = new StringBuilder();
        bool quoted = false;

        for (int i = 0; i < line.Length; i++)
        {
            char c = line[i];
            if (quoted)
            {
                if (c != '"')
                {
                    field.Append(c);
                }
                else if (i + 1 < line.Length && line[i + 1] == '"')
                {
                    field.Append('"');
                    i++;
                }
                else
                {
                    quoted = false;
                }
            }
            else if (c == '"' && field.Length == 0)
            {
                quoted = true;
            }
            else if (c == ';')
            {
                fields.Add(field.ToString().Replace("\\n", "\n"));
                field.Length = 0;
            }
            else
            {
                field.Append(c);
            }
        }

        fields.Add(field.ToString().Replace("\\n", "\n"));
        return fields;
    }
}
