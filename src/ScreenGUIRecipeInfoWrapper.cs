/*
 * Shows the details of one recipe on the recipe screen. Show activates the panel and fills it with
 * either the recipe or its upgrade template. It also binds the buy button so that buying or
 * upgrading returns to the list. SetInfoButtonData makes the info button call Show again with the
 * flag inverted, toggling between the base and upgraded views.
 */
using UnityEngine;

public class ScreenGUIRecipeInfoWrapper : MonoBehaviour
{
    [SerializeField]
    private TVUIRecipeInfo recipeInfo = null;
    [SerializeField]
    private SelectedDeselectedSpriteSwitcher backSwitcher = null;

    private RecipeBuyButton rbb = null;

    [SerializeField]
    private ScreenGUIRecipesList recipeList = null;

    [SerializeField]
    private BuyRecipeButton buyRecipeButton = null;

    public bool IsActive
    {
        get { return gameObject.activeSelf; }
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }

    public void Show(Recipe r, bool showUpgraded)
    {
        gameObject.SetActive(true);

        if (showUpgraded)
            recipeInfo.SetData(RecipesManager.Me.GetRecipeTemplate(r.UpgradeID));
        else
            recipeInfo.SetData(r);

        backSwitcher.SetSelected(false);

        // No owner entry is passed; both the buy and the upgrade callback go back to the list.
        buyRecipeButton.Init(r, null, ScreenGUIRecipes.Me.BackFromDetails, ScreenGUIRecipes.Me.BackFromDetails);

        SetInfoButtonData(r, showUpgraded);
    }

    public void SetInfoButtonData(Recipe r, bool showsUpgraded)
    {
        buyRecipeButton.SetInfoButtonOnClick(() => Show(r, !showsUpgraded), showsUpgraded);
    }

    private void Update()
    {
        if (rbb != null)
            rbb.Update();
    }
}
