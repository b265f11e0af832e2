using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Numbers the phone can call.
/// </summary>
public class Phonebook : MonoBehaviour
{
    public List<PhonebookEntry> entries = new List<PhonebookEntry>();

    /// <summary>
    /// The entries that can be called: those with a label.
    /// </summary>
    public List<PhonebookEntry> GetPossibleEntries()
    {
        return entries.FindAll(e => e != null && !string.IsNullOrEmpty(e.Label));
    }
}
