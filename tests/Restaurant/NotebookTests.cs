/*
 * Exercises the notebook at the desk: buying and upgrading recipes with cooking points, and the
 * figures that the finance, restaurant, fame and dishes pages show after a day's orders.
 * OpenAtTheDesk is public and static, so other tests can reuse it. It returns only once the
 * notebook is active and game time is frozen. Private labels on the pages are read through
 * reflection by the Text helper.
 */
using System.Linq;
using Example;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    public class NotebookTests : GameTest
    {
        public NotebookTests() => Hands.StartInKitchen();

        /// <summary>The player clicks the notebook's desk; returns when the notebook is open in front of the camera
        /// (the game paused).</summary>
        public static void OpenAtTheDesk()
        {
            Hands.ClickOn(Object.FindObjectOfType<ScreenGUITrigger>());
            // The desk click takes effect over several frames, so the helper polls for up to 5 s
            // until both the active flag and a time scale of 0 hold.
            Hands.WaitUntil(() => ScreenGUI.Me.IsActive && Time.timeScale == 0f, 5f, "the notebook");
        }

        /// <summary>
        /// Single throws unless exactly one active row carries that recipe ID, so the tab listing
        /// it must be open first.
        /// </summary>
        static ScreenGUIRecipeButton Row(int recipe)
            => GameStart.RecipesPage.List.GetComponentsInChildren<ScreenGUIRecipeButton>().Single(b => b.Recipe.ID == recipe);

        /// <summary>
        /// The field is looked up as a private or protected instance field on the page's own type;
        /// a wrong name makes GetField return null and the call throw.
        /// </summary>
        static string Text(Component page, string field)
            => ((Text)page.GetType().GetField(field, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(page)).text;

        [Fact]
        public void RecipeIsBoughtThenAnotherUpgradedWithCookingPoints()
        {
            PlayerStats.Me.AddCookingPoints(50);
            OpenAtTheDesk();
            Click(GameStart.RecipesPageButton);
            Click(GameStart.RecipesNotOwnedTab);

            // Worked example: buying recipe 4 takes the 50 points down to 40, so it costs 10, and
            // it unlocks product 161.
            Click(Row(4).BuyRecipeButton.buyButton);
            Assert.Contains(RecipesManager.Me.knownRecipes, r => r.ID == 4);
            Assert.True(ProductsManager.Me.IsProductUnlocked(161));
            Assert.Equal(40, PlayerStats.Me.cookingPoints);

            // An owned recipe's upgrade: its details (the row's upgrade info), bought there.
            Click(GameStart.RecipesOwnedTab);
            // Recipe 2's upgrade info opens the details of recipe 7, the recipe it upgrades into.
            Click(Row(2).GetComponentsInChildren<Button>().Single(b => b.name == "UpgradeInfo"));
            var details = GameStart.RecipesPage.GetComponentInChildren<ScreenGUIRecipeInfoWrapper>();
            var info = details.GetComponentInChildren<TVUIRecipeInfo>();
            Assert.Equal(7, info.Recipe.ID);
            Assert.Equal(info.Recipe.profit.ToString(), Text(info, "recipeIncome"));
            // The upgrade replaces recipe 2 with recipe 7 among the known recipes and records 2 as
            // upgraded; it costs 30 points, from 40 down to 10.
            Click(details.GetComponentInChildren<BuyRecipeButton>().upgradeButton);
            Assert.Contains(RecipesManager.Me.upgradedRecipes, r => r.ID == 2);
            Assert.Contains(RecipesManager.Me.knownRecipes, r => r.ID == 7);
            Assert.DoesNotContain(RecipesManager.Me.knownRecipes, r => r.ID == 2);
            Assert.Equal(10, PlayerStats.Me.cookingPoints);
        }

        // A first order left to fail, the next served: the restaurant's page counts the one meal served.
        [Fact]
        public void ManagementPagesShowTheGamesFigures()
        {
            var failed = Checkout.WaitForOrder();
            Checkout.Accelerate(10f);
            // The first order is left to run out, so that the restaurant's page has a failed order
            // alongside the served one.
            GameStart.StepUntil(() => failed.timeStage == Recipe.RecipeTimeStage.ENDED, 90f, "the order to fail", 0.1f);
            var order = Checkout.WaitForOrder();
            Checkout.PlateInHand(order);
            var dish = Checkout.Serve(order);
            Checkout.Accept();

            OpenAtTheDesk();
            Click(GameStart.FinancePageButton);
            var balance = ScreenGUI.Me.GetComponentInChildren<ScreenGUIBalansPanel>();
            // The balance label shows the cash as it stands after the served dish was booked.
            Assert.Equal(PlayerStats.Me.Cash.ToString(), Text(balance, "currentBalanceText"));

            Click(GameStart.RestaurantInfoPageButton);
            var info = ScreenGUI.Me.GetComponentInChildren<ScreenGUIRestaurantInfo>();
            Assert.Equal("1", Text(info, "daysRunningNumber"));
            // Only the served meal is counted; the failed order adds nothing here.
            Assert.Equal("1", Text(info, "mealsServed"));
            // The highest tip is printed to two decimals, the format the label is compared in.
            Assert.Equal(dish.tip.ToString("F2"), Text(info, "highestTip"));
            Assert.Equal("2/7", Text(info, "txtUnlockedDishes"));

            // The fame graph: one point, today's fame; its month runs to day 28 (its days labelled every fourth).
            Click(GameStart.FamePageButton);
            var fame = ScreenGUI.Me.GetComponentInChildren<ScreenGUIFame>();
            Assert.Single(fame.GetComponentsInChildren<ScreenGUIBulletInGraph>());
            // Opening the fame page removes the restaurant page's component, so the pages don't
            // stack.
            Assert.Null(ScreenGUI.Me.GetComponentInChildren<ScreenGUIRestaurantInfo>());
            Click(fame.GetComponentsInChildren<Button>().Single(b => b.name == "Month"));
            Assert.Contains(fame.GetComponentsInChildren<Text>(), t => t.text == "28");

            // The dish sets: the plate, then the bowl.
            Click(GameStart.DishesPageButton);
            Assert.Equal(51, DishesSetMenager.Me.ActualPlate.id);
            Click(ScreenGUI.Me.GetComponentInChildren<ScreenGUIDishes>().GetComponentsInChildren<Button>().Single(b => b.name == "Next"));
            // The Next button moves the actual dish set on from id 51 to id 52.
            Assert.Equal(52, DishesSetMenager.Me.ActualPlate.id);
        }
    }
}
