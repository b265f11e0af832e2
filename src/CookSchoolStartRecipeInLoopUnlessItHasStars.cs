/*
 * Restarts a recipe in a loop until it has been completed with at least minimumStars.
 */
using System.Linq;
using UnityEngine;

public class CookSchoolStartRecipeInLoopUnlessItHasStars : MonoBehaviour
{
    public int recipeId;
    public int minimumStars;

    public float delay = 2f;
    private float delayTimePassed = 0f;

    public void Update()
    {
        var recipeNotStarted = !RecipesManager.Me.currentRecipes.Any(x => x.ID == recipeId);
        var recipeNotCompleted = !PlayerStats.Me.recipesHistory.Where(x => x.ID == recipeId).Any(x => x.stars >= minimumStars);

        if (recipeNotStarted && recipeNotCompleted)
        {
            // Counts scaled time only while the recipe is neither running nor passed. With delay
            // 2, a restart follows about 2 seconds later, after a skip to the next day phase.
            delayTimePassed += Time.deltaTime;
            if (delayTimePassed > delay)
            {
                delayTimePassed = 0f;
                TimeManager.Me.SkipToNextDayPhase();
                RecipesManager.Me.StartRecipe(recipeId, -1f, true);
                RecipesManager.Me.active = true;
            }
        }
    }
}
