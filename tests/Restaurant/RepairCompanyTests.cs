using Example;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    // The phone's repair screen scrolls through the companies (Resources/RepairCompanies): Handy Fix (full price,
    // normal speed), Quick Serve (1.5 times the price, twice as fast), Cheap Hands (0.6 times, half as fast, one
    // repair at a time).
    public class RepairCompanyTests : GameTest
    {
        [Theory]
        [InlineData(-1, "Quick Serve", 1.5f)]
        [InlineData(1, "Cheap Hands", 0.6f)]
        [InlineData(-3, "Handy Fix", 1f)]
        public void TheCompanyChosenOnThePhoneRepairsAtItsPriceAndSpeed(int wheel, string company, float priceFactor)
        {
            Hands.StartInKitchen();
            Hands.FrameTime = 0.25f;
            var stove = GameStart.GasBurner.GetComponentInParent<DestructibleBase>();
            var repairable = stove.GetComponent<Repairable>();
            // The stove wears while its burner burns, then is turned off.
            Hands.ClickOn(GameStart.GasBurner.sw);
            Hands.Wait(10f);
            Hands.ClickOn(GameStart.GasBurner.sw);

            // The phone from its holder, aimed at the stove; the wheel scrolls through the companies (down: the next
            // one, up: the one before), round the list. A frame is a simulation tick, as the repair's pace counts them.
            Hands.FrameTime = 0.1f;
            Hands.LookAt((Phone)GameStart.PhoneHolder.spawn, null, 1.3f);
            Hands.Click();
            Hands.WaitForMoves();
            Hands.LookAt(stove.GetComponent<Collider>().bounds.center, null, 1.2f);
            for (int i = 0; i < Mathf.Abs(wheel); i++)
            {
                Hands.Wheel(System.Math.Sign(wheel));
                Hands.Wait(0.5f);
            }
            var hired = RepairCompanyList.Me.SelectedToHire;
            float cash = PlayerStats.Me.Cash;
            int price = (int)((1f - stove.PercentageCondition) * 100f * 5f * priceFactor);
            float duration = RepairMode.Me.GetRepairTime(hired, repairable);
            Hands.Click();
            float started = Time.time;

            Assert.Equal(company, hired.Name);
            Assert.True(repairable.DuringRepair);
            Assert.Equal(cash - price, PlayerStats.Me.Cash);
            Hands.WaitUntil(() => !repairable.DuringRepair, 60f, "the repair");
            Assert.InRange(Time.time - started, duration - 1f, duration + 1f);
            Assert.Equal(stove.MaxHP, stove.CurrentHP);
            Assert.Equal(hired.WearingRatioAfterRepair, stove.WearingRatio);
        }
    }
}
