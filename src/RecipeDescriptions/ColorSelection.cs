using System;

namespace RecipeDescriptions
{
    /// <summary>
    /// One entry of a ColorSelectionDictionary: a named text colour and its rich-text value, e.g.
    /// "#DD6624".
    /// </summary>
    [Serializable]
    public class ColorSelection
    {
        public TextColor Id;
        public string Color;
    }
}
