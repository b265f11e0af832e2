namespace RecipeDescriptions
{
    /// <summary>
    /// Highlight colours for words in descriptions and quests (see RecipeDescription.Colors).
    /// </summary>
    public enum TextColor
    {
        Green,
        Orange,
        Grey
    }
}
