using System.Linq;
using Example;
using UnityEngine;
using Xunit;

namespace Game.Tests.Kitchen
{
    public class FluidTests : GameTest
    {
        public FluidTests() => Hands.StartInKitchen();

        const int Water = 1, Oil = 2, Salt = 10, Tomato = 100, Soap = 999;

        // Takes the pot from the stove and sets it in the sink.
        static Container PotIntoTheSink()
        {
            var pot = Cooking.Pot;
            Cooking.LookFromFront(Cooking.Rim(pot));
            Hands.Click();
            Hands.WaitForMoves();
            Cooking.ClickFromFront(Cooking.Spot(GameStart.Sink.transform, "Basin"));
            Assert.Same(GameStart.Sink.transform.Find("Basin").GetComponent<SpawnPoint>(), pot.OwnerSpawnPoint);
            return pot;
        }

        // Takes a bottle from the shelf and, over the vessel (or food) clicked, holds the left button and moves the
        // mouse: a bottle tilts and pours, a shaker is shaken once per click.
        static void Season(InfiniteProduct bottle, Vector3 over, int shakes)
        {
            Cooking.ClickFromFront(bottle);
            Assert.Same(bottle, Hands.Held);
            Cooking.LookFromFront(over);
            Hands.Click();
            Hands.Wait(1f);
            for (int i = 0; i < shakes; i++)
            {
                Hands.Click();
                Hands.Wait(0.3f);
            }
        }

        // Right clicks (the first turns the bottle back) until the bottle is back in the hand.
        static void PutAside()
        {
            for (int i = 0; i < 3 && ContextStrategyController.Me.IsCurrentContextMode; i++)
            {
                Hands.Click(Hands.RightClick);
                Hands.Wait(1f);
            }
            Assert.False(ContextStrategyController.Me.IsCurrentContextMode);
        }

        [Fact]
        public void WarmTapFillsThePotInTheSinkAndTheSoapDispenserAddsSoap()
        {
            var pot = PotIntoTheSink();
            var sink = GameStart.Sink;
            Cooking.ClickFromFront(sink.swLeftMode);
            Cooking.Run(2f);
            Cooking.ClickFromFront(sink.swLeftMode);
            Cooking.Run(1f);
            float filled = pot.FluidsQuantity;
            Assert.InRange(filled, 500f, 2000f);
            Assert.Equal(60f, pot.FluidsTemperature, 0);
            Cooking.Run(1f);
            Assert.Equal(filled, pot.FluidsQuantity);

            Cooking.ClickFromFront(GameStart.Soap.sw);
            Assert.Equal(1, GameStart.Soap.sw.Mode);
            Cooking.Run(2f);
            Assert.Equal(0, GameStart.Soap.sw.Mode);
            Assert.True(Cooking.Fluid(pot, Soap) > 0f);
        }

        // The taps set the water's temperature (warm alone 60, cold alone 20, both half warm); water poured into
        // water takes the temperature of the mix by quantity.
        [Theory]
        [InlineData(true, false, 0f, 60f)]
        [InlineData(false, true, 0f, 20f)]
        [InlineData(true, true, 0f, 30f)]
        [InlineData(true, false, 1000f, 60f)]
        public void TapWaterTemperatureMixesInThePot(bool warm, bool cold, float already, float tap)
        {
            var sink = GameStart.Sink;
            if (warm)
                Cooking.ClickFromFront(sink.swLeftMode);
            if (cold)
                Cooking.ClickFromFront(sink.swRightMode);
            // What ran before both taps were open goes down the drain.
            Cooking.Run(2.5f);
            if (already > 0f)
                Cooking.Water(Cooking.Pot, already, 20f);
            var pot = PotIntoTheSink();
            Cooking.Run(1.5f);

            float poured = pot.FluidsQuantity - already;
            Assert.True(poured > 100f);
            Assert.Equal((20f * already + tap * poured) / (already + poured), pot.FluidsTemperature, 0);
        }

        // The bottle tilted over the vessel clicked (the pan or the pot beside it) pours into it, none beside it.
        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void OilPouredFromTheBottleGoesIntoTheVesselItIsTiltedOver(bool overPan)
        {
            var oil = Cooking.Bottle<InfiniteFluidProduct>(Oil);
            var vessel = overPan ? Cooking.Pan : Cooking.Pot;
            var beside = overPan ? Cooking.Pot : Cooking.Pan;
            float stock = oil.stats.quantity;
            Season(oil, Cooking.Rim(vessel), 0);
            Hands.Press(Hands.LeftClick);
            Hands.Axis("Mouse Y", -20f, 10);
            Hands.Wait(3f);
            // While it pours, the pouring monitor shows how much has come out of the bottle.
            Assert.Matches("^[0-9]+ml$", GUIKitchen.Me.pouring.instances[oil.gameObject].transform.Find("quantityText").GetComponent<UnityEngine.UI.Text>().text);
            Hands.Release(Hands.LeftClick);
            Hands.Wait(3f);
            PutAside();
            Assert.Same(oil, Hands.Held);

            Assert.InRange(vessel.FluidsQuantity, 10f, stock - oil.stats.quantity);
            Assert.Equal(0f, beside.FluidsQuantity);
            Assert.True(Cooking.Fluid(vessel, Oil) > 0f);
            Assert.Equal(20f, vessel.FluidsTemperature);
        }

        [Fact]
        public void SaltShakenOverASteakSeasonsIt()
        {
            var steak = Cooking.Put(120, Cooking.Pan.MainSpawnPoint);
            Season(Cooking.Bottle<InfiniteSpiceProduct>(Salt), steak.transform.position, 3);
            Assert.True(Cooking.Taken(steak, Salt) > 0f);
        }

        // Heated, the salted water boils the potato and passes it the salt and the water's taste; cold, it passes
        // nothing.
        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void PotatoInSaltedWaterTakesItsFlavourWhileItBoils(bool heated)
        {
            var pot = Cooking.Pot;
            Cooking.Water(pot, 1000f, 20f);
            Season(Cooking.Bottle<InfiniteSpiceProduct>(Salt), Cooking.Rim(pot), 3);
            Assert.True(Cooking.Fluid(pot, Salt) > 0f);
            PutAside();
            var potato = Cooking.Put(101, pot.MainSpawnPoint);
            if (heated)
                Cooking.ClickFromFront(GameStart.HotPlates[1].sw);

            Cooking.Cook(120f);
            Assert.Equal(heated ? 100f : 20f, pot.FluidsTemperature);
            Assert.Equal(heated, potato.stats.thermalGoodness.GetAverageValue(GoodnesType.ThermalBoiling) > 20f);
            Assert.Equal(heated, Cooking.Taken(potato, Salt) > 0f);
            Assert.Equal(heated, Cooking.Taken(potato, Water) > 0f);
        }

        [Fact]
        public void TippingAPotPoursItsWaterIntoThePanBelow()
        {
            var pot = Cooking.Pot;
            var pan = Cooking.Pan;
            Cooking.Water(pot, 400f, 20f);
            Cooking.LookFromFront(Cooking.Rim(pot));
            Hands.Click();
            Hands.WaitForMoves();
            // The cook steps aside until the pot hangs over the pan, then turns it with the right button held.
            var aside = pan.transform.position + new Vector3(0.05f, 0.3f, 0f) - pot.transform.position;
            Player.Me.transform.position += new Vector3(aside.x, 0f, aside.z);
            Hands.Wait(0.5f);
            Hands.Press(Hands.RightClick);
            Hands.Axis("Mouse X", -2f, 7);
            Hands.Wait(2f);
            Hands.Release(Hands.RightClick);

            Assert.True(pot.FluidsQuantity < 300f);
            Assert.True(pan.FluidsQuantity > 50f);
            Assert.True(pot.FluidsQuantity + pan.FluidsQuantity <= 400.01f);
        }

        [Fact]
        public void FoodProcessorBlendsATomatoIntoTheJug()
        {
            var jug = Cooking.Jug;
            Cooking.LookFromFront(Cooking.Rim(jug));
            Hands.Click();
            Hands.WaitForMoves();
            Cooking.ClickFromFront(Cooking.Spot(GameStart.Mixer.transform, "Base"));
            Assert.Same(GameStart.Mixer, jug.Owner);
            var tomato = Cooking.Put(Tomato, jug.MainSpawnPoint);
            Hands.Wait(1f);
            Cooking.ClickFromFront(GameStart.Mixer.transform.Find("OnButton").GetComponent<PushButton>());
            Assert.True(GameStart.Mixer.IsRunning);
            Cooking.Run(2f);

            Assert.True(tomato == null);
            Assert.Equal(120f * 1.053f, jug.FluidsQuantity, 1);
            Assert.True(Cooking.Fluid(jug, Tomato) > 0f);
            Cooking.ClickFromFront(GameStart.Mixer.transform.Find("OffButton").GetComponent<PushButton>());
            Assert.False(GameStart.Mixer.IsRunning);
        }

        // The hand blender taken and clicked on the pot goes in (its blades running) and blends the tomato into the
        // pot; a right click takes it out into the hand again.
        [Fact]
        public void HandBlenderBlendsATomatoInThePot()
        {
            var pot = Cooking.Pot;
            var tomato = Cooking.Put(Tomato, pot.MainSpawnPoint);
            var blender = GameStart.HandBlender;
            Hands.LookAt(blender, null, 1.3f);
            Hands.Click();
            Hands.WaitForMoves();
            Assert.Same(blender, Hands.Held);

            Cooking.LookFromFront(Cooking.Rim(pot));
            Hands.Click();
            Cooking.Run(2f);
            Assert.True(blender.MixActive);

            Assert.True(tomato == null);
            Assert.True(Cooking.Fluid(pot, Tomato) > 0f);
            PutAside();
            Assert.Same(blender, Hands.Held);
        }

        // A sip is the same whatever the water tastes of; each taste in it goes down by the sip's share.
        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void TastingAPotTakesASipAndShowsItsTaste(bool salted)
        {
            var pot = Cooking.Pot;
            Cooking.Water(pot, 500f, 20f);
            if (salted)
                pot.AddVirtualProductToContainer(ProductsManager.Me.GetProductGroup(Salt).stats.CloneToPartStats(Salt), 2f);
            float salt = Cooking.Fluid(pot, Salt);
            Cooking.LookFromFront(Cooking.Rim(pot));
            Hands.Click(Hands.AltClick);

            float sip = Constants.Me.fluidInfos.tasteContentValue;
            Assert.Equal(500f - sip, pot.FluidsQuantity, 1);
            Assert.Equal(salt * (1f - sip / 500f), Cooking.Fluid(pot, Salt), 1);
            var taste = GUIKitchen.Me.hoverWindow.GetComponentInChildren<GUIHoverTaste>(true);
            Assert.True(taste.isActiveAndEnabled);
            Assert.Same(pot, taste.HoveredContainer);
        }
    }
}
