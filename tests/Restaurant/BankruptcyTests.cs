using System.Linq;
using Example;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    // The kitchen starts with two plates (the cheapest costs 5); an order needs a plate to be served on.
    public class BankruptcyTests : GameTest
    {
        static void BreakThePlates()
        {
            foreach (var plate in Object.FindObjectsOfType<Container>().Where(c => c.PhysicsController.CanBreak))
                Object.Destroy(plate.gameObject);
        }

        [Fact]
        public void WithNoPlateAndNoMoneyForOneTheNextOrderBankruptsTheRestaurant()
        {
            Hands.StartInKitchen();
            // The plates get broken and the money is spent.
            BreakThePlates();
            PlayerStats.Me.ForceSetCash(4f);

            Checkout.WaitForOrder();

            Assert.True(BankruptAnimation.Me.gameObject.activeSelf);
            Assert.True(KitchenInput.Me.IsLocked);
            // The bankrupt screen gives way to the main menu.
            GameStart.StepUntil(() => MainMenu.GameObject.activeInHierarchy, 30f, "the main menu", 0.25f);
            Assert.False(GameManager.DuringGame);
            Assert.False(KitchenInput.Me.IsLocked);
        }

        [Theory]
        [InlineData(true, 0f, false)]
        [InlineData(false, 5f, false)]
        [InlineData(false, 4.9f, true)]
        public void BankruptOnlyWithNoPlateInTheKitchenAndNoMoneyForTheCheapest(bool plateLeft, float cash, bool bankrupt)
        {
            Hands.StartInKitchen();
            if (!plateLeft)
                BreakThePlates();
            Hands.Step();
            PlayerStats.Me.ForceSetCash(cash);

            BankruptManager.Me.CheckConditionsAndExecute();

            Assert.Equal(!bankrupt, PlateCounter.Me.IsPossibleToTakePlate());
            Assert.Equal(bankrupt, BankruptAnimation.Me.gameObject.activeSelf);
            Assert.Equal(bankrupt, KitchenInput.Me.IsLocked);
        }
    }
}
