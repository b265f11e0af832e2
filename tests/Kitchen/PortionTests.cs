using Example;
using Xunit;

namespace Game.Tests.Kitchen
{
    public class PortionTests : GameTest
    {
        public PortionTests() => Hands.StartInKitchen();

        [Fact]
        public void ATomatoFromTheCrateIsPaidAndInTheHand()
        {
            float cash = PlayerStats.Me.Cash;
            float price = PresentationUtils.GetPrice(GameStart.Tomatoes);

            Hands.ClickOn(GameStart.Tomatoes);

            var tomato = Assert.IsType<ProductPart>(Hands.Held);
            Assert.Equal(100, tomato.ID);
            Assert.Equal(120f, tomato.stats.quantity);
            Assert.True(price > 0f);
            Assert.Equal(cash - price, PlayerStats.Me.Cash, 3);
            Assert.True(GameStart.Tomatoes.gameObject.activeInHierarchy);
        }

        // With less money than the price nothing is taken and nothing paid; with just enough it is.
        [Theory]
        [InlineData(-0.01f, false)]
        [InlineData(0f, true)]
        public void APortionNeedsTheMoneyForIt(float spare, bool taken)
        {
            float price = PresentationUtils.GetPrice(GameStart.Tomatoes);
            PlayerStats.Me.ChangeCash(price + spare - PlayerStats.Me.Cash, PlayerStats.CashType.PRODUCTS);

            Hands.ClickOn(GameStart.Tomatoes);

            Assert.Equal(taken, Hands.Held is ProductPart);
            Assert.Equal(taken ? spare : price + spare, PlayerStats.Me.Cash, 3);
            // The crate stays the only tomato source (a refused portion leaves no copy of it behind).
            Assert.Single(UnityEngine.Object.FindObjectsOfType<Product>(), p => p.group != null && p.ID == 100);
        }
    }
}
