using System.Linq;
using Example;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class GameEndTests : GameTest
    {
        static GameEndAnimation EndScreen => GUIKitchen.Me.GetComponentInChildren<GameEndAnimation>(true);

        [Fact]
        public void TheFifthStarOpensTheEndOfGameScreenAndThePlayerPlaysOn()
        {
            Hands.StartInKitchen();
            PlayerStats.Me.ChangeFameLevel(Constants.Me.GetFameLevelInfo(4), false);
            var order = Checkout.WaitForOrder();
            Checkout.PlateInHand(order);
            Checkout.Serve(order);

            // The dish passes the juror's exam (as JurorExam does): the star comes when its window is closed.
            PlayerStats.Me.ChangeFameLevel(Constants.Me.GetFameLevelInfo(5), true);
            GUIKitchen.Me.finalWindow.Accept();
            Hands.WaitUntil(() => EndScreen.IsActive, 5f, "the end of the game");

            Assert.Equal(PlayerStats.Me.recipesHistory.Count.ToString(), EndScreen.ordersCompleted.text);
            Assert.True(PlayerStats.Me.CheckMilestone(PlayerStats.Milestones.FifthStarEarned));
            EndScreen.GetComponentsInChildren<UnityEngine.UI.Button>(true).First(b => b.name == "Continue").onClick.Invoke();
            Hands.Step();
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
