using System;

/// <summary>
/// One number in the phonebook, shown by its localization key.
/// </summary>
[Serializable]
public class PhonebookEntry
{
    public string Label;

    /// <summary>
    /// A separate copy, so the entry handed to a call does not change the phonebook.
    /// </summary>
    public PhonebookEntry Clone()
    {
        return (PhonebookEntry)MemberwiseClone();
    }
}
