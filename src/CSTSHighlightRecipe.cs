/*
 * Asks the recipes screen list to highlight or unhighlight recipe recipeID, optionally including
 * its buy button, as set by on and highlightBuyButton.
 */
using UnityEngine;

public class CSTSHighlightRecipe : MonoBehaviour, ICookSchoolTaskSetupOrFinaleElement, ICookSchoolTaskSetupElement
{
    public int recipeID;

    public bool highlightBuyButton;
    
    public bool on;

    public bool atFinale;

    public bool AtFinale => atFinale;
    
    public void Apply()
    {
        ScreenGUIRecipes.Me.List.HighlightRecipe(recipeID, on, highlightBuyButton);
    }
}
