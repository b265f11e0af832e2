using Example;
using UnityEngine;
using Xunit;

namespace Game.Tests.Kitchen
{
    // K13 and K14: food carried with the tongs or the spatula, and a dish arranged on the checkout plate and served.
    public class UtensilTests : GameTest
    {
        public UtensilTests() => Hands.StartInKitchen();

        // A tomato from the crate put down on the counter.
        static ProductPart TomatoOnCounter()
        {
            Hands.ClickOn(GameStart.Tomatoes);
            var tomato = (ProductPart)Hands.Held;
            Hands.PutDownAt(GameStart.Counter.transform.position + new Vector3(0.6f, 0f, -0.2f));
            return tomato;
        }

        // The tongs in the hand close on the tomato clicked; held over the container the alternate click lets
        // it go into it.
        static void CarryWithTongs(ProductPart tomato, Container into)
        {
            Hands.ClickOn(GameStart.Fork);
            Hands.ClickOn(tomato);
            Hands.WaitUntil(() => GameStart.Fork.HoldsItem(), 5f, "the tongs to close");
            Hands.LookAt(into);
            Hands.MoveBy(into.transform.position + new Vector3(0f, 0.03f, 0f) - tomato.transform.position);
            Hands.Step(2);
            Hands.Click(Hands.AltClick);
            Hands.Wait(0.5f);
        }

        [Fact]
        public void TongsCarryATomatoIntoThePlate()
        {
            var tomato = TomatoOnCounter();

            CarryWithTongs(tomato, GameStart.Plate);

            Assert.Same(GameStart.Fork, Hands.Held);
            Assert.False(GameStart.Fork.HoldsItem());
            Assert.Contains(tomato, GameStart.Plate.parts);
        }

        // The spatula in the hand takes the tomato clicked onto its blade and carries it as the player walks away.
        [Fact]
        public void SpatulaCarriesATomatoAway()
        {
            var tomato = TomatoOnCounter();
            Hands.ClickOn(GameStart.Spatula);
            Hands.ClickOn(tomato);
            var from = tomato.transform.position;

            Hands.MoveBy(Vector3.left);
            Hands.Wait(1f);

            Assert.Same(GameStart.Spatula, Hands.Held);
            Assert.True(Vector3.Distance(from + Vector3.left, tomato.transform.position) < 0.01f);
        }

        [Fact]
        public void ATomatoArrangedOnTheCheckoutPlateIsServed()
        {
            var tomato = TomatoOnCounter();
            CarryWithTongs(tomato, GameStart.CheckoutPlate);
            Assert.Contains(tomato, GameStart.CheckoutPlate.parts);
            Hands.PutDownAt(GameStart.SideTable.transform.position + new Vector3(0.2f, 0f, -0.8f));
            var order = Checkout.WaitForOrder(1);
            Hands.ClickOn(GameStart.CheckoutPlate, new Vector3(0.1f, 0f, 0f));

            var dish = Checkout.Serve(order);

            Assert.Equal(1, dish.ID);
            Assert.True(dish.profit > 0f);
            Assert.DoesNotContain(order, RecipesManager.Me.currentRecipes);
        }
    }
}
