/*
 * Serializable localization table row: a key kept in a one-element array plus one value per
 * language column, alongside an attribute carrying an optional enum name.
 */
using UnityEngine;

public class EnumFlagAttribute : PropertyAttribute
{
    public string enumName;

    public EnumFlagAttribute() { }

    public EnumFlagAttribute(string name)
    {
        enumName = name;
    }
}

[System.Serializable]
public struct LocKeys
{
    [SerializeField]
    private string[] key;
    public string Key
    {
        // Needs the array from the constructor or from serialization; a default struct has none.
        get => this.key[0];
        set => this.key[0] = value;
    }
    public string[] Values;

    public LocKeys(string key, string[] values)
    {
        this.key = new string[]{key};
        this.Values = values;
    }
}
