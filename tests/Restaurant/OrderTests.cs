/*
 * Follows customer orders from arrival to their end: the recipe is drawn from the known recipes
 * within the limits of the current fame level, and its TV icon can show the recipe's details. An
 * unserved order runs through its time stages to failure. A served dish is scored and booked into
 * cash and cooking points.
 */
using System.Collections.Generic;
using System.Linq;
using Example;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class OrderTests : GameTest
    {
        public OrderTests() => Hands.StartInKitchen();

        [Fact]
        public void OrderArrivesInServeFromKnownRecipesAtFameLevel()
        {
            var order = Checkout.WaitForOrder();

            // The fame level's info supplies the limits checked below: the first order's time
            // window, the dish intensity cap and the profit multiplier.
            var fame = Constants.Me.GetFameLevelInfo(PlayerStats.Me.fameLevel);
            Assert.Equal(DayTimeType.Serve, TimeManager.Me.currentDayTime);
            // The serve time must fall within the fame level's window for the first recipe, with
            // one second of slack above its maximum.
            Assert.InRange(RecipesManager.Me.ServeTime, fame.firstRecipeMin, fame.firstRecipeMax + 1f);
            Assert.Contains(RecipesManager.Me.knownRecipes, r => r.ID == order.ID);
            Assert.InRange(order.WorkloadIntensity, 0f, fame.maxDishIntensity);
            Assert.Equal(Recipe.RecipeTimeStage.STARTED, order.timeStage);
            // Worked example: the order's profit is the recipe template's profit times the fame
            // level's multiplier, so a multiplier of 1 leaves it unchanged.
            Assert.Equal(RecipesManager.Me.GetRecipeTemplate(order.ID).profit * fame.recipeProfitMultiplier, order.currentProfit);
            Assert.Contains(CheckoutStand.Me.currentOrders, o => o.recipe == order);
            Assert.Equal(1, GameStart.TvOrders.Count);
        }

        // A click on an order's icon on the TV shows the order's recipe there; its Back shows the orders again.
        [Fact]
        public void AClickOnAnOrdersIconShowsItsRecipeOnTheTv()
        {
            var order = Checkout.WaitForOrder();
            var icon = GameStart.TvOrders.gridParent.GetComponentsInChildren<TVUIOrderIcon>().Single(i => i.recipe == order);

            // The icon holds a single button, which opens the recipe's details in place of the
            // order grid.
            Click(icon.GetComponentsInChildren<UnityEngine.UI.Button>().Single());
            var info = GameStart.TvOrders.transform.parent.GetComponentInChildren<TVUIRecipeInfo>();
            Assert.Same(order, info.Recipe);
            Assert.Contains(info.GetComponentsInChildren<UnityEngine.UI.Text>(), t => t.text == "Main");
            Assert.True(TVUI.ShowingRecipeInfoInAnyTV);
            Assert.False(GameStart.TvOrders.gameObject.activeSelf);

            Click(info.GetComponentsInChildren<UnityEngine.UI.Button>().Single(b => b.name == "Back"));
            Assert.False(TVUI.ShowingRecipeInfoInAnyTV);
            Assert.True(GameStart.TvOrders.gameObject.activeSelf);
        }

        [Fact]
        public void UnservedOrderRunsLateThenOvertimeThenFails()
        {
            var order = Checkout.WaitForOrder();
            Checkout.Accelerate(10f);
            var stages = new List<Recipe.RecipeTimeStage>();
            GameStart.StepUntil(() =>
            {
                if (!stages.Contains(order.timeStage))
                    stages.Add(order.timeStage);
                // A stage is recorded only the first time it appears, so the list gives the order
                // in which stages were reached without repeats.
                return order.timeStage == Recipe.RecipeTimeStage.ENDED;
            }, 90f, "the order to fail", 0.1f);

            // The failure is announced: the cancelled notice shows the dish alone, no time ribbon.
            var notice = GUIKitchen.Me.notifications.GetComponentsInChildren<GUINotificationWithOrders>().Single(n => n.Type == OrderNotificationType.Cancelled);
            // The cancelled notice holds no text elements, which is how the absence of a time
            // ribbon is checked.
            Assert.Empty(notice.GetComponentsInChildren<UnityEngine.UI.Text>());
            Assert.Equal(new[] { Recipe.RecipeTimeStage.STARTED, Recipe.RecipeTimeStage.NEAR_END, Recipe.RecipeTimeStage.OVERTIME, Recipe.RecipeTimeStage.ENDED }, stages);
            // The order ends between 10 and 31 s beyond its estimated time plus the player's safe
            // time.
            Assert.InRange(order.currentTime - order.estimatedTime, PlayerStats.Me.safeTime + 10f, PlayerStats.Me.safeTime + 31f);
            var dish = PlayerStats.Me.recipesHistory.Last();
            Assert.True(dish.failed);
            Assert.Equal(0f, dish.profit);
            // A failed dish's fame change is the order's base fame gain times the first fameAdd
            // entry of fame level 0, rounded down.
            Assert.Equal(Mathf.FloorToInt(order.baseFameGain * Constants.Me.GetFameLevelInfo(0).fameAdd[0]), dish.fameDelta);
            // The failed order's icon is gone, so the TV holds exactly one icon per current order.
            Assert.Equal(RecipesManager.Me.currentRecipes.Count, GameStart.TvOrders.Count);
        }

        [Fact]
        public void ServedDishIsScoredAndBooked()
        {
            var order = Checkout.WaitForOrder();
            Checkout.PlateInHand(order);
            // Cash and points are taken after the plate is in hand, so the deltas below measure
            // only what the serving books.
            float cash = PlayerStats.Me.Cash;
            int points = PlayerStats.Me.cookingPoints;

            var dish = Checkout.Serve(order);
            Checkout.Accept();

            Assert.False(dish.failed);
            Assert.Equal(order.ID, dish.ID);
            Assert.DoesNotContain(order, RecipesManager.Me.currentRecipes);
            Assert.InRange(dish.tasteScore, 0.01f, 1f);
            Assert.Equal(Constants.Me.GetStars(dish.finalScore), dish.stars);
            // The cash grows by the container cost plus the profit; a refund, in PerkTests, pays
            // back only the container cost.
            Assert.Equal(cash + dish.containerCost + dish.profit, PlayerStats.Me.Cash);
            Assert.Equal(points + dish.expDelta, PlayerStats.Me.cookingPoints);
        }
    }
}
