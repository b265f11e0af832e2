/*
 * Details view for one sandbox recipe. Show fills the info and binds the start button to start
 * that recipe.
 */
using UnityEngine;
using UnityEngine.UI;

public class ScreenGUISandboxDetailsView : MonoBehaviour
{
    [SerializeField]
    private ScreenGUISandbox windowManager = null;

    [SerializeField]
    private TVUIRecipeInfo recipeInfo = null;
    [SerializeField]
    private Button btnStartRecipe = null;
    [SerializeField]
    private SelectedDeselectedSpriteSwitcher btnBack = null;

    public void Show(Recipe r)
    {
        gameObject.SetActive(true);
        recipeInfo.SetData(r);
        // Clears earlier handlers so a click starts only the recipe shown now.
        btnStartRecipe.onClick.RemoveAllListeners();
        btnStartRecipe.onClick.AddListener(() =>
        {
            RecipesManager.Me.StartRecipe(r, -1, true);
        });
    }

    public void Hide()
    {
        gameObject.SetActive(false);
        btnBack.Deselect();
    }
}
