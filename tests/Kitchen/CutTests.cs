using System.Linq;
using Example;
using Xunit;

namespace Game.Tests.Kitchen
{
    public class CutTests : GameTest
    {
        public CutTests() => Hands.StartInKitchen();

        // A tomato on the board, the knife taken, a click on the tomato: the knife is held over the board and
        // cuts nothing by itself; each click is one stroke and one cut (the knife moved aside between the two); a
        // right click ends the cutting and the knife is back in the hand.
        [Fact]
        public void EachClickWithTheKnifeOnTheBoardCutsTheTomatoOnce()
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
            Hands.Wait(2f);
            Assert.True(ContextStrategyController.Me.IsUseContextControll);
            Assert.Equal(0, cuts);
            Assert.Single(board.parts);

            Hands.Click();
            Hands.Wait(2f);
            Assert.Equal(1, cuts);
            Assert.Equal(2, board.parts.Count);

            Hands.Axis("Mouse X", 1f, 3);
            Hands.Click();
            Hands.Wait(2f);
            Assert.Equal(2, cuts);
            Assert.Equal(3, board.parts.Count);

            Hands.Click(Hands.RightClick);
            Hands.WaitUntil(() => !ContextStrategyController.Me.IsUseContextControll && Hands.Held != null, 10f, "the cutting to end");

            Assert.Same(GameStart.Knife, Hands.Held);
            var parts = board.parts.ToList();
            Assert.All(parts, p => Assert.InRange(p.stats.quantity, 1f, 119f));
            Assert.Equal(120f, parts.Sum(p => p.stats.quantity), 1);
        }
    }
}
