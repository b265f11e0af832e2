using System.Collections.Generic;
using UnityEngine;

namespace RecipeDescriptions
{
    /// <summary>
    /// ColorSelectionDictionary extends Dictionary class 
    /// to provide additional functionality for serialization and deserialization.
    /// It handles conversion between a List of ColorSelection objects and a Dictionary.
    /// Implements ISerializationCallbackReceiver for custom serialization logic.
    /// </summary>
    [System.Serializable]
    public class ColorSelectionDictionary:Dictionary<TextColor,string>, ISerializationCallbackReceiver
    {
        /// <summary>
        /// A list of ColorSelection used for serialization.
        /// This field is visible in the Unity Inspector despite being private.
        /// </summary>
        [SerializeField]
        List<ColorSelection> colors;

        /// <summary>
        /// Default constructor for Unity Serialization.
        /// </summary>
        public ColorSelectionDictionary() { }

        public void OnAfterDeserialize()
        {
            OnBeforeSerialize();  // Rebuild the dictionary from the deserialized list.
        }

        /// <summary>
        /// Called before Unity serializes this object.
        /// Rebuilds the dictionary from the list of ColorSelection entries.
        /// </summary>
        public void OnBeforeSerialize()
        {
            // This drops keys whose entries were removed from the list.
            Clear();  // Clear existing entries in the dictionary.
            // A missing list becomes empty, so the loop never sees null and the list is never left
            // null.
            if (colors == null)
            {
                colors = new List<ColorSelection>();
            }
            foreach (var entry in colors)
            {
                // Only the first entry for each colour is kept, since Add throws on a duplicate
                // key. Later entries with the same Id are skipped but stay in the list.
                if (!ContainsKey(entry.Id))
                {
                    Add(entry.Id, entry.Color);  // Populate the dictionary from the list.
                }
            }
        }
    }
}
