/*
 * Drives the kitchen's heating appliances through simulated clicks and checks how a product's
 * cooking stats respond: a pan on a hot plate, the oil fryer, the microwave and eggs, ending with
 * the thermal goodness curve on its own. Products are spawned by ID at a spawn point and
 * appliances are operated from the front. Game time is then advanced while heat is applied.
 * Results are read back as a part's averaged goodness for one type, or as the heat and type the
 * part is taking at that moment.
 */
using System.Linq;
using Example;
using UnityEngine;
using Xunit;

namespace Game.Tests.Kitchen
{
    public class HeatingTests : GameTest
    {
        /// <summary>
        /// xUnit builds a fresh instance for every test, so each one begins with the hands set up
        /// in the kitchen.
        /// </summary>
        public HeatingTests() => Hands.StartInKitchen();

        /// <summary>
        /// Reads the averaged value of one goodness type only, because each assertion below
        /// compares a single type.
        /// </summary>
        static float Value(ProductPart part, GoodnesType type) => part.stats.thermalGoodness.GetAverageValue(type);

        [Fact]
        public void SteakInAPanOnASwitchedOnHotPlateCooksUntilItBurns()
        {
            // The test relies on the pan standing on the first hot plate, whose knob is clicked
            // next.
            var steak = Cooking.Put(120, Cooking.Pan.MainSpawnPoint);
            var knob = GameStart.HotPlates[0].sw;
            Cooking.ClickFromFront(knob);
            // One click takes the plate's heat straight to 1; the second click near the end of the
            // test turns it off again.
            Assert.Equal(1f, GameStart.HotPlates[0].Heat);

            Cooking.Cook(150f);
            var cooked = steak.stats.thermalGoodness.DominatingThermalGoodness;
            Assert.Equal(GoodnesType.ThermalFrying, cooked.Key);
            // After 150 s the value sits at exactly 100, the plateau that
            // ThermalGoodnessRisesThroughItsRanges shows being held until the value passes 120.
            Assert.Equal(100f, cooked.Value);
            Assert.True(steak.PhysicsController.temperature > 60f);

            Cooking.Cook(250f);
            float burnt = Value(steak, GoodnesType.ThermalFrying);
            // After 400 s in all, the value has left the plateau and is burning, but it is still
            // below the cap of 200.
            Assert.InRange(burnt, 130f, 199f);

            Cooking.ClickFromFront(knob);
            Cooking.Cook(50f);
            // With the knob off, 50 more seconds must leave the frying value exactly where it was.
            Assert.Equal(burnt, Value(steak, GoodnesType.ThermalFrying));
        }

        [Fact]
        public void FryerFilledWithOilDeepFriesAndDrainedOnlyBakes()
        {
            var fryer = GameStart.Fryer;
            // Spot finds the named child spot under the fryer, here its basket, so the potato is
            // in place before the oil comes.
            var potato = Cooking.Put(101, Cooking.Spot(fryer.transform, "Basket"));
            Cooking.ClickFromFront(fryer.transform.Find("FillButton").GetComponent<FrierButton>());
            // Filling takes time, so the fryer is switched on only after IsFilled turns true, with
            // up to 5 s allowed.
            Hands.WaitUntil(() => fryer.IsFilled, 5f, "the oil");
            Cooking.ClickFromFront(fryer.sw);

            Cooking.Cook(20f);
            // HeatTaken returns false when no heat is reaching the part; otherwise it gives the
            // heat and the goodness type. In the filled fryer these are 1 and deep frying.
            Assert.True(potato.PhysicsController.HeatTaken(out float heat, out GoodnesType type));
            Assert.Equal((1f, GoodnesType.ThermalDeepFrying), (heat, type));
            // 20 s at heat 1 gives between 15 and 20, a little under one point per second.
            Assert.InRange(Value(potato, GoodnesType.ThermalDeepFrying), 15f, 20f);
            Assert.True(fryer.OilWear > 0f);

            Cooking.ClickFromFront(fryer.transform.Find("DrainButton").GetComponent<FrierButton>());
            Hands.WaitUntil(() => !fryer.IsFilled, 5f, "the oil to drain");
            Hands.Step(2);
            // The dry basket still passes heat, but only 0.1 and as baking.
            Assert.True(potato.PhysicsController.HeatTaken(out heat, out type));
            Assert.Equal((0.1f, GoodnesType.ThermalBaking), (heat, type));
        }

        [Fact]
        public void MicrowaveWithItsDoorShutCountsDownAndHeats()
        {
            var microwave = GameStart.Microwave;
            // The door starts shut. This click opens it so that the turntable can be reached.
            Cooking.ClickFromFront(microwave.door);
            var potato = Cooking.Put(101, Player.Me.MainSpawnPoint);
            // The potato is spawned at the player's hand and placed by clicking the turntable; the
            // Owner check shows the microwave took it.
            Cooking.ClickFromFront(Cooking.Spot(microwave.transform, "Turntable"));
            Assert.Same(microwave, potato.Owner);
            Cooking.ClickFromFront(microwave.door);
            // One press of the time button sets 00:30, so 10 s later the display reads 00:20.
            Cooking.ClickFromFront(microwave.timeSwitch);
            Assert.True(microwave.isOn);

            Cooking.Run(10f);
            Assert.Equal("00:20", microwave.timeText.text);
            Assert.True(Value(potato, GoodnesType.ThermalMicrowave) > 4f);

            // Opening the door stops it; shut again it goes on until the time is out.
            Cooking.ClickFromFront(microwave.door);
            Assert.Equal(0f, microwave.Heat);
            Cooking.Run(5f);
            // While the door stays open the clock stays at 00:20, so the remaining time is kept
            // rather than lost.
            Assert.Equal("00:20", microwave.timeText.text);
            Cooking.ClickFromFront(microwave.door);
            // 25 s covers the remaining 20 s with margin. At 00:00 the microwave switches itself
            // off and the potato takes no more heat.
            Cooking.Run(25f);
            Assert.False(microwave.isOn);
            Assert.Equal("00:00", microwave.timeText.text);
            Assert.False(potato.PhysicsController.HeatTaken(out _, out _));
        }

        // Each press of the time button adds 30 s up to 10 minutes; the power knob's low, medium and high heat 1, 2, 3.
        [Theory]
        [InlineData(1, 0, "00:30", 1f)]
        [InlineData(2, 1, "01:00", 2f)]
        [InlineData(21, 2, "10:00", 3f)]
        public void MicrowaveTimeAndPowerAreSetByItsButtons(int timePresses, int powerPresses, string time, float heat)
        {
            // The door is open while the buttons are set, so heat stays 0 even though the display
            // already shows the time. Heat appears only once the door is shut.
            var microwave = GameStart.Microwave;
            Cooking.ClickFromFront(microwave.door);
            Hands.LookAt(microwave.timeSwitch, from: Cooking.Front);
            // Worked example: 21 presses would make 10:30, so the last row shows the 10-minute cap
            // holding at 10:00.
            for (int i = 0; i < timePresses; i++)
                Hands.Click();
            Hands.LookAt(microwave.powerSwitch, from: Cooking.Front);
            for (int i = 0; i < powerPresses; i++)
                Hands.Click();
            Assert.Equal(time, microwave.timeText.text);
            Assert.Equal(0f, microwave.Heat);

            Cooking.ClickFromFront(microwave.door);
            Assert.Equal(heat, microwave.Heat);
        }

        [Fact]
        public void EggBurstsInTheMicrowave()
        {
            // Two power presses give heat 3, and one time press sets 30 s, of which 25 s are run
            // before the checks.
            var microwave = GameStart.Microwave;
            Cooking.ClickFromFront(microwave.door);
            var egg = Cooking.Put(161, Cooking.Spot(microwave.transform, "Turntable"));
            Cooking.ClickFromFront(microwave.door);
            Hands.LookAt(microwave.powerSwitch, from: Cooking.Front);
            Hands.Click();
            Hands.Click();
            Cooking.ClickFromFront(microwave.timeSwitch);
            Assert.Equal(3f, microwave.Heat);

            Cooking.Run(25f);
            // Unity's overloaded equality reports a destroyed object as null, so this holds once
            // the egg is destroyed even though the variable still holds a reference.
            Assert.True(egg == null);
            // No product part is left anywhere in the scene, so the burst leaves no pieces behind.
            Assert.Empty(Object.FindObjectsOfType<ProductPart>());
        }

        [Fact]
        public void EggCrackedInTheHandGivesAFriedEggAndItsShells()
        {
            Cooking.Put(161, Player.Me.MainSpawnPoint);
            // An alt-click with the egg in hand cracks it. WaitForMoves lets the hand's moves
            // finish before anything is checked.
            Hands.Click(Hands.AltClick);
            Hands.WaitForMoves();

            Assert.Equal(160, ((ProductPart)Hands.Held).ID);
            Assert.Empty(Object.FindObjectsOfType<Egg>());
            // Only IDs above 162 are compared, so other parts in the scene don't disturb the
            // check. The sorted list must be exactly 163 and 164.
            Assert.Equal(new[] { 163, 164 }, Object.FindObjectsOfType<ProductPart>().Select(p => p.ID).Where(id => id > 162).OrderBy(id => id));
        }

        [Theory]
        [InlineData(5f, Egg.EggState.Raw)]
        [InlineData(30f, Egg.EggState.PartlyCoagulated)]
        [InlineData(90f, Egg.EggState.Coagulated)]
        public void EggSetsAsItFries(float seconds, Egg.EggState state)
        {
            // The cast holds only if product 161 spawns as an Egg, which is what makes
            // CurrentState available below.
            var egg = (Egg)Cooking.Put(161, Cooking.Pan.MainSpawnPoint);
            Cooking.ClickFromFront(GameStart.HotPlates[0].sw);
            Cooking.Cook(seconds);
            Assert.Equal(state, egg.CurrentState);
        }

        // Frying (heat 1 for the time given): the value rises at the steak's rate up to 100, is held there until
        // it passes 120, then burns at the slower rate up to 200.
        [Theory]
        [InlineData(50, 35f)]
        [InlineData(160, 100f)]
        [InlineData(200, 107.84f)]
        [InlineData(800, 200f)]
        public void ThermalGoodnessRisesThroughItsRanges(int seconds, float expected)
        {
            // The stats are cloned from product 120's group with no scene object behind them, so
            // only the goodness arithmetic is tested. CreateArea(true) is called before any
            // change.
            var stats = ProductsManager.Me.GetProductGroup(120).stats.CloneToPartStats(120);
            stats.thermalGoodness.CreateArea(true);
            // Each call applies one second at heat 1. At 50 calls the value is 35, so the rise
            // runs at 0.7 per call.
            for (int i = 0; i < seconds; i++)
                stats.thermalGoodness.ChangeValues(1f, GoodnesType.ThermalFrying);

            // The third argument is a precision in decimal places, so 107.84 is matched to one
            // decimal.
            Assert.Equal(expected, stats.thermalGoodness.GetAverageValue(GoodnesType.ThermalFrying), 1);
            // Frying must leave every other type untouched, so boiling stays 0.
            Assert.Equal(0f, stats.thermalGoodness.GetAverageValue(GoodnesType.ThermalBoiling));
        }
    }
}
