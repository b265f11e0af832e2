/*
 * A once-per-day perk that replaces a given recipe with a newly drawn one of the same workload
 * intensity. It also updates whichever event holds that recipe and swaps the recipes in
 * RecipesManager.
 */
using UnityEngine;
using TelteVel;

public class RerollPerk : OncePerDayPerk
{
    #region Public methods

    public void Execute(Recipe toReroll)
    {
        if (IsUnlock == false)
        {
            Debug.Log("Perk not unlocked");
            return;
        }

        // The draw uses the player's current fame level. A null result, or one with the same
        // recipe ID, leaves the original recipe in place.
        if (toReroll != null)
        {
            // Try To Draw reroll - with the same WorkloadIntensity
            RecipesManager.RecipeStart newRecipe = RecipesManager.Me.TryDrawRecipe(Constants.Me.GetFameLevelInfo(PlayerStats.Me.fameLevel), toReroll.WorkloadIntensity);

            // IF THE NEW RECIPE IS ALSO != null
            if (newRecipe != null && newRecipe.recipe.ID != toReroll.ID)
            {
                // SWITCH THE RECIPE !
                if (toReroll.IsJurorRecipe)
                {
                    // A juror recipe is replaced directly in EventsManager; any other recipe only
                    // updates the event that holds it, if one exists.
                    EventsManager.Me.SetJurorRecipe(newRecipe);
                }
                else
                {
                    BaseCsimEvent eventRecipe = EventsManager.Me.GetRecipeEvent(toReroll);
                    if (eventRecipe != null) eventRecipe.SetRecipe(newRecipe);
                }

                RecipesManager.Me.SwitchRecipes(newRecipe, toReroll);
            }

            // Incremented for every non-null recipe passed in, whether or not a different recipe
            // was drawn.
            GamingPlatformManager.Achievements.IncrementAchievement("REROLLS", 1, 0);
        }
        // The perk counts as used even when nothing was switched or toReroll was null.
        PerkUsed();
    }

    #endregion Public methods
}
