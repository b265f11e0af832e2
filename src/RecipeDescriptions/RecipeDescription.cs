using System.Collections.Generic;
using UnityEngine;

namespace RecipeDescriptions
{
    /// <summary>
    /// Hand-written description of a recipe: one localization key per component row shown on the
    /// TV. Colors holds the rich-text colours used to highlight words in descriptions and quests.
    /// </summary>
    [CreateAssetMenu(fileName = "RecipeDescription", menuName = "RecipeDescription")]
    public class RecipeDescription : ScriptableObject
    {
        public static readonly Dictionary<TextColor, string> Colors = new Dictionary<TextColor, string>
        {
            { TextColor.Green, "#259D3A" },
            { TextColor.Orange, "#DD6624" },
            { TextColor.Grey, "#C4C4C4" }
        };

        public List<string> RecipeComponents = new List<string>();
    }
}
