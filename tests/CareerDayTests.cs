using System.Linq;
using Example;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class CareerDayTests : GameTest
    {
        [Fact]
        public void FirstDayEndsWithOrdersServedOrFailed()
        {
            GameStart.NewGame();
            GameStart.SkipTutorial();

            var day = GameStart.PlayDay(0.25f);

            Assert.Equal(0, day.dayNum);
            Assert.Equal(1, PlayerStats.Me.DayNum);
            var orders = PlayerStats.Me.recipesHistory.Where(h => h.dayNum == 0).ToList();
            Assert.NotEmpty(orders);
            Assert.Equal(orders.Count, day.ordersReceived);
            Assert.Equal(orders.Count(h => !h.failed), day.ordersFinished);
            Assert.Empty(RecipesManager.Me.currentRecipes);
        }
    }
}
