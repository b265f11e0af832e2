using System.Linq;
using Example;
using Xunit;

namespace Game.Tests.Kitchen
{
    public class CutTests : GameTest
    {
        public CutTests() => Hands.StartInKitchen();

        // A tomato on the board, the knife taken, a click on the tomato: the knife goes down on the board and
        // chops; a right click ends the cutting and the knife is back in the hand.
        [Fact]
        public void AKnifeStrokeOnTheBoardLeavesPartsAddingUpToTheTomato()
        {
            var board = GameStart.Board;
            Hands.ClickOn(GameStart.Tomatoes);
            var tomato = (ProductPart)Hands.Held;
            Hands.ClickOn(board);
            Assert.Same(board, tomato.Owner);
            Hands.ClickOn(GameStart.Knife);
            int cuts = 0;
            KnifeBetter.OnCut += part => cuts++;

            Hands.LookAt(tomato);
            Hands.Click();
            Hands.WaitUntil(() => board.parts.Count >= 2, 10f, "a cut");
            Hands.Click(Hands.RightClick);
            Hands.WaitUntil(() => !ContextStrategyController.Me.IsUseContextControll && Hands.Held != null, 10f, "the cutting to end");

            Assert.Same(GameStart.Knife, Hands.Held);
            Assert.True(cuts >= 1);
            var parts = board.parts.ToList();
            Assert.True(parts.Count >= 2);
            Assert.All(parts, p => Assert.InRange(p.stats.quantity, 1f, 119f));
            Assert.Equal(120f, parts.Sum(p => p.stats.quantity), 1);
        }
    }
}
