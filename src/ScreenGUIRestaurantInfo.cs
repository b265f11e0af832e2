/*
 * Fills the restaurant summary each time the window opens: day count, meals, distance, highest
 * tip, star and fame masks, and unlocked-over-total counts for dishes, three product categories
 * and decorations. Product counts filter the templates into categories and drop ignored IDs.
 * Outside sandbox they also drop IDs that no recipe needs, and the rest is then intersected with
 * the available products. Sandbox reports dishes and decorations as fully unlocked.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class ScreenGUIRestaurantInfo : ScreenGUIWindowBase
{
    [SerializeField] private Text daysRunningNumber;
    [SerializeField] private Text mealsServed;
    [SerializeField] private Text highestTip;
    [SerializeField] private Text distanceTaveled;
    [SerializeField] private Image avgStarsMask;
    [SerializeField] private Image highestRatingMask;

    [SerializeField] private Text txtUnlockedDishes;
    [SerializeField] private Text txtUnlockedProducts;
    [SerializeField] private Text txtUnlockedLiquids;
    [SerializeField] private Text txtUnlockedSpices;
    [SerializeField] private Text txtUnlockedDecos;

    [SerializeField] private Image imgUnlockedDishes;
    [SerializeField] private Image imgUnlockedProducts;
    [SerializeField] private Image imgUnlockedLiquids;
    [SerializeField] private Image imgUnlockedSpices;
    [SerializeField] private Image imgUnlockedDecos;

    public override void Show()
    {
        base.Show();

        // DayNum is shown plus one, so DayNum 0 reads 1.
        daysRunningNumber.text = (PlayerStats.Me.DayNum + 1).ToString();
        mealsServed.text = PlayerStats.Me.TotalMealsServed.ToString();

        // Stars map onto a 0 to 10 scale. For example, an average of 6 gives 0.6.
        avgStarsMask.fillAmount = PlayerStats.Me.GetAverageRecipeStars() * 1f / (5 * 2);
        // Fame level is divided by 5. For example, level 3 fills 0.6.
        highestRatingMask.fillAmount = PlayerStats.Me.GetMaxFameLevel() * 1f / 5;

        // Metres become kilometres with two decimals. For example, 1500 m prints 1.50, followed by
        // the upper-cased localized unit.
        distanceTaveled.text = (PlayerStats.Me.GetTotalDistanceTravelledInMeters() * 1E-03f).ToString("F2") + " " +
                               Localization.Get("distance_km").ToUpper();

        highestTip.text = PlayerStats.Me.GetHighestTip().ToString("F2");

        if (!SandboxManager.Me.IsSandBox)
        {
            // Known plus upgraded recipes are counted over all recipes. For example, 8 + 2 of 20
            // gives "10/20" and a fill of 0.5.
            txtUnlockedDishes.text =
                (RecipesManager.Me.knownRecipes.Count + RecipesManager.Me.upgradedRecipes.Count).ToString() + "/" +
                RecipesManager.Me.GetRecipes().Count;
            imgUnlockedDishes.fillAmount =
                (RecipesManager.Me.knownRecipes.Count + RecipesManager.Me.upgradedRecipes.Count) * 1f /
                RecipesManager.Me.GetRecipes().Count;
        }
        else
        {
            // Sandbox reports every recipe as unlocked, so the text reads N/N and the fill is 1.
            txtUnlockedDishes.text = RecipesManager.Me.GetRecipes().Count.ToString() + "/" +
                                     RecipesManager.Me.GetRecipes().Count;
            imgUnlockedDishes.fillAmount = RecipesManager.Me.GetRecipes().Count * 1f /
                                           RecipesManager.Me.GetRecipes().Count;
        }

        // These queries are deferred LINQ, so each Count() below re-runs its chain against the
        // managers' current data.
        var productGroupsTemplates = ProductsManager.Me.GetProductGroupsTemplates();
        var productsUnlocks = ProductsManager.Me.listOfAvailableProductsIDs
            .Except(GUIKitchen.Me.boxOfStuff.productsToIgnore);

        // Basic means neither fluid nor spice. A template with both flags would count both as a
        // liquid and as a spice.
        var basicProductIDs = productGroupsTemplates.Where(x => !x.fluid && !x.spice).Select(x => x.id)
            .Except(GUIKitchen.Me.boxOfStuff.productsToIgnore);

        if (!SandboxManager.Me.IsSandBox)
        {
            // Outside sandbox, the total counts only products that some recipe needs.
            basicProductIDs = HideUnusedProducts(basicProductIDs);
        }

        // Unlocked means both in this category and available. Intersect also removes duplicate
        // IDs.
        var basicProductsUnlocks = basicProductIDs.Intersect(productsUnlocks);


        var liquidProductIDs =
            productGroupsTemplates.Where(x => x.fluid).Select(x => x.id)
                .Except(GUIKitchen.Me.boxOfStuff.productsToIgnore);
        if (!SandboxManager.Me.IsSandBox)
        {
            liquidProductIDs = HideUnusedProducts(liquidProductIDs);
        }

        var liquidProductsUnlocks = liquidProductIDs.Intersect(productsUnlocks);

        var spiceProductIDs = productGroupsTemplates.Where(x => x.spice).Select(x => x.id)
            .Except(GUIKitchen.Me.boxOfStuff.productsToIgnore);
        if (!SandboxManager.Me.IsSandBox)
        {
            spiceProductIDs = HideUnusedProducts(spiceProductIDs);
        }

        var spiceProductsUnlocks = spiceProductIDs.Intersect(productsUnlocks);

        // Each category prints unlocked/total and fills by their ratio. For example, 4 of 10 gives
        // "4/10" and 0.4.
        txtUnlockedProducts.text = basicProductsUnlocks.Count().ToString() + "/" + basicProductIDs.Count().ToString();
        imgUnlockedProducts.fillAmount = basicProductsUnlocks.Count() * 1f / basicProductIDs.Count();

        txtUnlockedLiquids.text = liquidProductsUnlocks.Count().ToString() + "/" + liquidProductIDs.Count().ToString();
        imgUnlockedLiquids.fillAmount = liquidProductsUnlocks.Count() * 1f / liquidProductIDs.Count();

        txtUnlockedSpices.text = spiceProductsUnlocks.Count().ToString() + "/" + spiceProductIDs.Count().ToString();
        imgUnlockedSpices.fillAmount = spiceProductsUnlocks.Count() * 1f / spiceProductIDs.Count();

        if (!SandboxManager.Me.IsSandBox)
        {
            // The total is the first kitchen decoration's level count times 5, so 3 levels gives
            // 15. KitchenSceneDecorations therefore needs at least one entry.
            txtUnlockedDecos.text = DecorationManager.Me.GetBoughtDecorations().Count.ToString() + "/" +
                                    (DecorationManager.Me.KitchenSceneDecorations[0].levels.Count * 5).ToString();
            imgUnlockedDecos.fillAmount = DecorationManager.Me.GetBoughtDecorations().Count * 1f /
                                          (DecorationManager.Me.KitchenSceneDecorations[0].levels.Count * 5);
        }
        else
        {
            // Sandbox shows all decorations as owned, with text N/N and a fill of 1.
            txtUnlockedDecos.text = (DecorationManager.Me.KitchenSceneDecorations[0].levels.Count * 5).ToString() +
                                    "/" + (DecorationManager.Me.KitchenSceneDecorations[0].levels.Count * 5).ToString();
            imgUnlockedDecos.fillAmount = (DecorationManager.Me.KitchenSceneDecorations[0].levels.Count * 5) * 1f /
                                          (DecorationManager.Me.KitchenSceneDecorations[0].levels.Count * 5);
        }
    }

    /// <summary>
    /// Returns the given IDs that any recipe lists as needed, in input order. The recipe scan runs
    /// when the method is called, while the intersection runs lazily when the result is enumerated.
    /// </summary>
    private IEnumerable<int> HideUnusedProducts(IEnumerable<int> allBasicProducts)
    {
        var recipesProducts = new List<int>();
        foreach (Recipe r in RecipesManager.Me.GetRecipes())
        {
            recipesProducts.AddRange(r.GetRecipeNeededProducts());
        }

        var usedProductsThatAreUnlocked = recipesProducts.Distinct();

        return allBasicProducts.Intersect(usedProductsThatAreUnlocked);
    }
}
