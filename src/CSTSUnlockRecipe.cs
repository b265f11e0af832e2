/*
 * Cook-school setup step that unlocks one recipe by ID through RecipesManager.
 */
using System.Linq;
using UnityEngine;

public class CSTSUnlockRecipe : MonoBehaviour, ICookSchoolTaskSetupElement
{
    [SerializeField]
    private int recipeToUnlock;

    public void Apply()
    {
        Recipe unlockedRecipe = LanleTix.Singleton<RecipesManager>.Me.lockedRecipes.FirstOrDefault(x => recipeToUnlock == x.ID);
        // With no locked recipe of that ID, nothing changes.
        if (unlockedRecipe != null)
        {
            LanleTix.Singleton<RecipesManager>.Me.UnlockRecipe(unlockedRecipe, false);
        }
    }
}
