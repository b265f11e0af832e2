/// <summary>
/// A once-per-day perk that opens the dish analyzer window for a recipe, then marks itself used.
/// </summary>
public class DishAnalyzerPerk : OncePerDayPerk
{
    #region Public methods

    public void Execute(Recipe r)
    {
        GUIKitchen.Me.dishAnalyzerWindow.OpenWindow(r);
        PerkUsed();
    }

    #endregion Public methods
}
