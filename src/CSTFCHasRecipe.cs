/*
 * Reports an unlock-recipe quest entry naming the recipe, then completes it and passes once the
 * recipe id appears among the known recipes.
 */
using System.Linq;
using CS.Quests;
using UnityEngine;

public class CSTFCHasRecipe : CSQuestCondition
{
    public int recipeId;
    public bool checkUpgrade = false;

    public override void Apply()
    {
        base.Apply();
        createdQuests.Add(QuestsPanel.Me.ReportStandardQuest(TargetStep, new[] {"quest_unlock_recipe"}, new[] {"recipe_" + recipeId}));
    }

    public override bool Check()
    {
        // With checkUpgrade set, the recipe must appear among the upgraded recipes instead of the
        // known ones.
        if (checkUpgrade)
        {
            if (RecipesManager.Me.upgradedRecipes.Any(x => x.ID == recipeId))
            {
                FinishQuests();
                return true;
            }
        }
        else
        {
            if (RecipesManager.Me.knownRecipes.Any(x => x.ID == recipeId))
            {
                FinishQuests();
                return true;
            }
        }

        return false;
    }
}
