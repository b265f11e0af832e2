/*
 * A once-per-day perk that, when unlocked, adds timeToAdd (60 by default) through
 * RecipesManager.AddTimeToCurrentRecipes and then marks itself used; a locked perk only logs.
 */
using UnityEngine;

public class TimeEnhancerPerk : OncePerDayPerk
{
    #region Private fields

    [SerializeField]
    private float timeToAdd = 60.0f;

    #endregion Private fields

    #region Public methods

    public void Execute()
    {
        if (IsUnlock == false)
        {
            Debug.Log("Perk not unlocked");
            return;
        }

        RecipesManager.Me.AddTimeToCurrentRecipes(timeToAdd);
        PerkUsed();
    }

    #endregion Public methods
}
