using System.Linq;
using Example;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class DayEndRecipeTests : GameTest
    {
        // After a good day (from the second on) with few recipes known, the day's end offers affordable
        // recipes; the player buys one of them.
        [Fact]
        public void GoodDayEndsWithRecipesOfferedAndThePickedOneIsBought()
        {
            Hands.StartInKitchen();
            GameStart.PlayDay(0.1f, () => Checkout.Accelerate(30f));
            var offer = GUIKitchen.Me.unlockRecipeAtEndDay;
            // The second day: every order is served as it comes, a sliced tomato whole, a steak fried and hot.
            while (!offer.IsActive)
            {
                Checkout.Accelerate(10f);
                var order = RecipesManager.Me.currentRecipes.FirstOrDefault(r => !r.duringCheckout);
                if (order == null || GameManager.Me.DuringNextDayCoroutine)
                {
                    GameStart.Step(0.1f);
                    continue;
                }
                var plate = Checkout.PlateInHand(order);
                foreach (var steak in plate.parts.Where(p => p.ID == 120))
                {
                    steak.stats.thermalGoodness.SetAverageValue(GoodnesType.ThermalFrying, 100f, int.MaxValue);
                    steak.PhysicsController.temperature = 80f;
                }
                Assert.InRange(Checkout.Serve(order).stars, 6, 10);
                Checkout.Accept();
            }
            Hands.WaitUntil(() => offer.FullyVisible, 5f, "the offer");
            int points = PlayerStats.Me.cookingPoints;

            // A click on a row shows its recipe; its buy button buys it.
            var row = offer.RecipeButtons.First();
            Click(row);
            Assert.Same(row.Recipe, offer.RecipesInfo.Recipe);
            Click(row.BuyRecipeButton.buyButton);

            Assert.Contains(row.Recipe, RecipesManager.Me.knownRecipes);
            Assert.Equal(points - row.Recipe.UnlockCost, PlayerStats.Me.cookingPoints);
            Assert.All(offer.RecipeButtons, b => Assert.True(b.Recipe.UnlockCost <= points && b.Recipe.UnlockFame <= PlayerStats.Me.fameLevel));
            Hands.WaitUntil(() => !GameManager.Me.DuringNextDayCoroutine, 60f, "the next day");
        }
    }
}
