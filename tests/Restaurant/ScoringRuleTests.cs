using System.Collections.Generic;
using Example;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    // How a served dish is scored: time and quality into the score and the stars; what the quality weighs
    // (temperature, the spices' taste, unwanted products); what the dish earns (profit, tip) by fame level.
    public class ScoringRuleTests : GameTest
    {
        [Theory]
        [InlineData(1f, 1f, false, 10)]
        [InlineData(1f, 0.5f, false, 6)]
        [InlineData(0f, 0.5f, false, 4)]
        [InlineData(1f, 0.5f, true, 3)]
        [InlineData(1f, 0f, false, 0)]
        public void ScoreIsAFifthRealizationAndFourFifthsQualityHalvedWhenUnhealthy(float realization, float quality, bool unhealthy, int stars)
        {
            Assert.Equal(stars, Constants.Me.GetStars(Recipe.GetScore(realization, quality, unhealthy)));
        }

        [Theory]
        [InlineData(-5f, 1f)]
        [InlineData(20f, 0.7f)]
        [InlineData(61f, 0f)]
        public void LateDishLosesRealizationUntilTheBackupTimeIsOver(float overrun, float realization)
        {
            var dish = RecipesManager.Me.GetRecipeTemplate(2).GetInstance();
            dish.currentTime = dish.estimatedTime + overrun;
            Assert.Equal(realization, dish.RealizationScore, 3);
        }

        [Theory]
        [InlineData(0, 10, 25f, 5f)]
        [InlineData(0, 4, 25f, 0f)]
        [InlineData(1, 8, 28.75f, 3f)]
        public void ProfitFollowsTheFameLevelAndTipTheStars(int fameLevel, int stars, float profit, float tip)
        {
            PlayerStats.Me.ChangeFameLevel(Constants.Me.GetFameLevelInfo(fameLevel), false);
            var dish = RecipesManager.Me.GetRecipeTemplate(2).GetInstance();
            dish.currentProfit = PlayerStats.Me.GetRecipeProfit(dish);
            dish.Stars = stars;
            Assert.Equal(profit, dish.currentProfit, 3);
            Assert.Equal(tip, PlayerStats.Me.GetRecipeTip(dish));
        }
    }

    public class DishQualityRuleTests : GameTest
    {
        public DishQualityRuleTests() => Hands.StartInKitchen();

        [Theory]
        [InlineData(30f, 0.5f)]
        [InlineData(75f, 1f)]
        public void SteakColderThanItsServingTemperatureScoresLess(float temperature, float score)
        {
            var dish = Checkout.Dish(2, 120);
            var component = dish.dishComponents[0];
            component.currentOwners[0].PhysicsController.temperature = temperature;
            Assert.Equal(score, component.TemperatureGoodness(out _), 3);
        }

        [Theory]
        [InlineData(0.02f, 1f, 1f)]
        [InlineData(0.018f, 0.7f, 1f)]
        [InlineData(0.035f, 0.3f, 0.5f)]
        [InlineData(0.05f, 0f, 0f)]
        public void SaltOnTheSeasonedSteakIsTastedAgainstItsTarget(float saltPerGram, float min, float max)
        {
            var dish = Checkout.Dish(7, 120);
            var steak = dish.dishComponents[0].currentOwners[0].stats;
            steak.takenFlavours[10] = saltPerGram * steak.quantity;
            Assert.InRange(steak.TasteGoodness(dish.dishComponents[0].qualityRequirements[0], out _), min, max);
        }

        // A toxic taste (soap) scores a part's taste 0, also where its component asks for no particular taste.
        [Fact]
        public void SoapOnTheSlicedTomatoScoresItsTasteZero()
        {
            var dish = Checkout.Dish(1, 100);
            var tomato = dish.dishComponents[0].currentOwners[0].stats;
            tomato.takenFlavours[999] = 1f;
            Assert.Equal(0f, tomato.TasteGoodness(dish.dishComponents[0].qualityRequirements[0], out _));
        }

        // An egg shell (5 g) nobody ordered, on a tomato (one component, 120 g) and on a steak with tomato (two
        // components, 250 g of them thermal): it counts once against the quantity the dish asks for.
        [Theory]
        [InlineData(1, new[] { 100 }, 0.00174f)]
        [InlineData(5, new[] { 120, 100 }, 0.0270f)]
        public void UnwantedProductCountsOnceAgainstTheDishsQuantity(int recipe, int[] products, float penalty)
        {
            var dish = Checkout.Dish(recipe, new List<int>(products) { 163 }.ToArray());
            Assert.InRange(dish.QualityScore, 0f, 1f);
            Assert.Equal(penalty, dish.QuantityPenalty, 3);
        }
    }
}
