/*
 * Serializable dictionaries that Unity can show in the inspector. Each one keeps its entries in a
 * list field and rebuilds the dictionary from that list during serialization callbacks.
 * InputLibraryStringDictionary maps an input library to a string. InputIconCollectionDictionary
 * maps an icon id to one of those per-library dictionaries. TextIconsBank uses the pair to find a
 * button icon name per controller type.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public struct InputLibraryStringStruct
{
    public InputLibrary Type;
    public string Text;

    public InputLibraryStringStruct(InputLibrary type, string text)
    {
        Type = type;
        Text = text;
    }
}

[Serializable]
public class InputLibraryStringDictionary : Dictionary<InputLibrary, string>, ISerializationCallbackReceiver
{
    // save the pairs for the inspector
    [SerializeField]
    public List<InputLibraryStringStruct> icons;

    /// <summary>
    /// Rebuilds the dictionary from the list when the list came back non-null.
    /// </summary>
    public void OnAfterDeserialize()
    { if (icons != null) OnBeforeSerialize(); }

    /// <summary>
    /// Empties the dictionary, then refills it from icons. If a library appears more than once,
    /// only its first entry is kept. A null list is replaced by an empty one, which leaves the
    /// dictionary empty.
    /// </summary>
    public void OnBeforeSerialize()
    {
        Clear();

        if (icons == null) icons = new List<InputLibraryStringStruct>();
        for (int i = 0; i < icons.Count; i++)
            if (!ContainsKey(icons[i].Type))
                Add(icons[i].Type, icons[i].Text);
    }
}

[Serializable]
public struct InputIconCollection
{
    public string ID;
    public InputLibraryStringDictionary Dictionary;

    public InputIconCollection(string id, InputLibraryStringDictionary dictionary)
    {
        ID = id;
        Dictionary = dictionary;
    }
}

[Serializable]
public class InputIconCollectionDictionary : Dictionary<string, InputLibraryStringDictionary>, ISerializationCallbackReceiver
{
    // save the pairs for the inspector
    [SerializeField]
    List<InputIconCollection> iconsCollection;

    public void OnAfterDeserialize()
    { if (iconsCollection != null) OnBeforeSerialize(); }

    /// <summary>
    /// Same rebuild as above, keyed by ID: the first collection with a given ID wins, and later
    /// duplicates are ignored.
    /// </summary>
    public void OnBeforeSerialize()
    {
        Clear();

        if (iconsCollection == null) iconsCollection = new List<InputIconCollection>();
        for (int i = 0; i < iconsCollection.Count; i++)
            if (!ContainsKey(iconsCollection[i].ID))
                Add(iconsCollection[i].ID, iconsCollection[i].Dictionary);
    }
}
