/*
 * A once-per-day perk that, when unlocked, resets a recipe's time if one is given and marks itself
 * used either way.
 */
using UnityEngine;

public class ResetDishTimePerk : OncePerDayPerk
{
    #region Public methods

    public void Execute(Recipe toReset)
    {
        if (IsUnlock == false)
        {
            Debug.Log("Perk not unlocked");
            return;
        }

        if (toReset != null)
        {
            RecipesManager.Me.ResetRecipeTime(toReset);
        }
        PerkUsed();
    }

    #endregion Public methods
}
