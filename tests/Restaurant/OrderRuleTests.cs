using System.Linq;
using Example;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    // The rules around a running order: when it runs late, goes to overtime or fails; what a refund pays back;
    // what the skills and the time enhancer change; what a recipe costs to buy or upgrade; when the next order
    // is pulled forward.
    public class OrderRuleTests : GameTest
    {
        public OrderRuleTests() => Hands.StartInKitchen();

        [Theory]
        [InlineData(61f, true, Recipe.RecipeTimeStage.STARTED)]
        [InlineData(59f, true, Recipe.RecipeTimeStage.NEAR_END)]
        [InlineData(-1f, true, Recipe.RecipeTimeStage.OVERTIME)]
        [InlineData(-1f, false, Recipe.RecipeTimeStage.ENDED)]
        public void OrderStageFollowsTheTimeLeft(float timeLeft, bool overtimeAllowed, Recipe.RecipeTimeStage stage)
        {
            var order = Checkout.WaitForOrder();
            order.recipeModifiers = new RecipeModifiers(over: overtimeAllowed);
            order.currentTime = order.estimatedTime - timeLeft;
            Hands.Wait(0.15f);
            Assert.Equal(stage, order.timeStage);
            Assert.Equal(stage == Recipe.RecipeTimeStage.ENDED, PlayerStats.Me.recipesHistory.Any(h => h.failed));
        }

        // A steak (profit 25, plate 8) ended with the given stars, then settled as the final window does.
        [Theory]
        [InlineData(5, true, true, 8f)]
        [InlineData(6, true, false, 34f)]
        [InlineData(5, false, false, 33f)]
        public void PoorDishIsRefundedOnlyWithThePerkAndThenOnlyThePlateIsPaid(int stars, bool perk, bool refunded, float paid)
        {
            if (perk)
                SkillSystem.GetPerk<Refund>().Unlock();
            var dish = RecipesManager.Me.StartRecipe(2);
            dish.containerCost = 8;
            var history = RecipesManager.Me.EndRecipe(dish, false, stars)[0];
            float cash = PlayerStats.Me.Cash;
            history.Process(history.refundNeeded);
            Assert.Equal(refunded, history.refundNeeded);
            Assert.Equal(cash + paid, PlayerStats.Me.Cash);
        }

        [Theory]
        [InlineData(0, 300f)]
        [InlineData(2, 360f)]
        public void LongerRecipeTimeSkillLengthensNewOrders(int level, float time)
        {
            SkillSystem.GetSkill<LongerRecipeTime>().ForceSetUpgrade(level);
            Assert.Equal(time, RecipesManager.Me.StartRecipe(2).estimatedTime, 3);
        }

        [Theory]
        [InlineData(false, 60f)]
        [InlineData(true, 0f)]
        public void TimeEnhancerAddsAMinuteToOrdersNotInOvertime(bool overtime, float added)
        {
            var perk = SkillSystem.GetPerk<TimeEnhancerPerk>();
            perk.Unlock();
            var order = Checkout.WaitForOrder();
            float time = order.estimatedTime;
            if (overtime)
                order.timeStage = Recipe.RecipeTimeStage.OVERTIME;
            perk.Execute();
            Assert.Equal(time + added, order.estimatedTime);
            Assert.True(perk.WasUsed);
        }

        // Recipe 3 costs 20 cooking points, recipe 5 40 and a fame level; recipe 1 is known from the start.
        [Theory]
        [InlineData(3, 20, 0, 0, 20)]
        [InlineData(3, 19, 0, 0, 0)]
        [InlineData(3, 16, 0, 2, 16)]
        [InlineData(5, 40, 0, 0, 0)]
        [InlineData(5, 40, 1, 0, 40)]
        [InlineData(1, 50, 0, 0, 0)]
        public void RecipeIsBoughtOnlyWithEnoughPointsAndFame(int recipe, int points, int fameLevel, int pricesSkill, int paid)
        {
            PlayerStats.Me.AddCookingPoints(points);
            PlayerStats.Me.ChangeFameLevel(Constants.Me.GetFameLevelInfo(fameLevel), false);
            SkillSystem.GetSkill<BetterRecipePrices>().ForceSetUpgrade(pricesSkill);
            bool bought = RecipesManager.Me.UnlockRecipe(RecipesManager.Me.GetRecipeTemplate(recipe));
            Assert.Equal(paid > 0, bought);
            Assert.Equal(points - paid, PlayerStats.Me.cookingPoints);
        }

        [Theory]
        [InlineData(30, true)]
        [InlineData(29, false)]
        public void RecipeIsUpgradedForTheUpgradesPrice(int points, bool upgraded)
        {
            PlayerStats.Me.AddCookingPoints(points);
            RecipesManager.Me.UpgradeRecipe(RecipesManager.Me.GetRecipeTemplate(2));
            Assert.Equal(upgraded, RecipesManager.Me.knownRecipes.Any(r => r.ID == 7));
            Assert.Equal(upgraded, RecipesManager.Me.upgradedRecipes.Any(r => r.ID == 2));
            Assert.Equal(upgraded ? 0 : points, PlayerStats.Me.cookingPoints);
        }

        // At fame level 4 the first order comes 10 to 35 s into the serve: so does the next one when the kitchen
        // runs empty (not the 20 to 60 s of level 0).
        [Fact]
        public void EmptyKitchenPullsTheNextOrderInWithinTheFameLevelsFirstOrderDelay()
        {
            PlayerStats.Me.ChangeFameLevel(Constants.Me.GetFameLevelInfo(4), false);
            var manager = RecipesManager.Me;
            manager.forThisDayRecipes.Clear();
            var next = new RecipesManager.RecipeStart(manager.GetRecipeTemplate(2), manager.ServeTime + 80f);
            manager.forThisDayRecipes.Add(next);
            var order = manager.StartRecipe(1);
            manager.currentRecipes.RemoveAll(r => r != order);

            manager.EndRecipe(order, false);

            Assert.InRange(next.time - manager.ServeTime, 10f, 35f);
        }
    }
}
