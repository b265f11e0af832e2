using System.Linq;
using Example;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class GameEndTests : GameTest
    {
        static GameEndAnimation EndScreen => GUIKitchen.Me.GetComponentInChildren<GameEndAnimation>(true);

        // At the fourth star with the fame of the fifth, the juror comes the next day; the dish the player serves
        // the juror passes the exam, and the star comes when its window is closed: the game is won.
        [Fact]
        public void TheJurorsPassedExamAtTheFourthStarBringsTheFifthAndTheEndOfGameScreen()
        {
            GameStart.NewGame();
            PlayerStats.Me.ChangeFameLevel(Constants.Me.GetFameLevelInfo(4), false);
            PlayerStats.Me.ChangeFame(Constants.Me.GetFameLevelInfo(5).minFame);
            // What the day before's end sets when the fame has passed the next floor.
            PlayerStats.Me.jurorToAppear = true;
            // Only the steak on the menu: the dish this test cooks to ten half-stars.
            RecipesManager.Me.knownRecipes.RemoveAll(r => r.ID != 2);
            GameStart.SkipTutorial();
            GameStart.StepUntil(() => EventsManager.Me.IsJurorDay, 10f, "the juror's day", 1f);

            GameStart.StepUntil(() => RecipesManager.Me.currentRecipes.Any(r => r.IsJurorRecipe), 600f, "the juror's order", 0.1f,
                () => Checkout.Accelerate(30f));
            Checkout.Accelerate(1f);
            var order = RecipesManager.Me.currentRecipes.First(r => r.IsJurorRecipe);
            Assert.Equal(2, order.ID);
            var plate = Checkout.PlateInHand(order);
            foreach (var steak in plate.parts.Where(p => p.ID == 120))
            {
                steak.stats.thermalGoodness.SetAverageValue(GoodnesType.ThermalFrying, 100f, int.MaxValue);
                steak.PhysicsController.temperature = 80f;
            }
            var dish = Checkout.Serve(order);
            Checkout.Accept();
            Hands.WaitUntil(() => EndScreen.IsActive, 5f, "the end of the game");

            Assert.True(dish.scoredByJuror);
            Assert.Equal(5, PlayerStats.Me.fameLevel);
            Assert.Equal(PlayerStats.Me.recipesHistory.Count.ToString(), EndScreen.ordersCompleted.text);
            Assert.True(PlayerStats.Me.CheckMilestone(PlayerStats.Milestones.FifthStarEarned));
            Click(EndScreen.GetComponentsInChildren<UnityEngine.UI.Button>().First(b => b.name == "Continue"));
            Assert.False(EndScreen.IsActive);
            Assert.True(GameManager.DuringGame);
        }

        // Only the last fame level wins, and only once.
        [Theory]
        [InlineData(4, false, false)]
        [InlineData(5, false, true)]
        [InlineData(5, true, false)]
        public void OnlyTheFirstArrivalAtTheLastFameLevelWins(int level, bool wonBefore, bool opens)
        {
            Hands.StartInKitchen();
            if (wonBefore)
                PlayerStats.Me.AchieveMilestone(PlayerStats.Milestones.FifthStarEarned);
            PlayerStats.Me.ChangeFameLevel(Constants.Me.GetFameLevelInfo(level), false);

            PlayerStats.Me.CheckWin();

            Assert.Equal(opens, EndScreen.IsActive);
        }
    }
}
