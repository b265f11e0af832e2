using Example;
using UnityEngine;
using Xunit;

namespace Game.Tests.Kitchen
{
    // The gas stove of the hazards corner wears while its burner burns and when hit; the phone on the wall calls a
    // repair company (the first of the list: full price, normal speed). Things are thrown from close by: a thrown
    // thing hits what it is against when it leaves the hand.
    public class BreakAndRepairTests : GameTest
    {
        readonly DestructibleBase stove;
        readonly Repairable repairable;
        readonly Switch knob;

        public BreakAndRepairTests()
        {
            Hands.StartInKitchen();
            Hands.FrameTime = 0.25f;
            stove = GameStart.GasBurner.GetComponentInParent<DestructibleBase>();
            repairable = stove.GetComponent<Repairable>();
            knob = GameStart.GasBurner.sw;
        }

        // Takes the phone (repair mode) and aims it at the stove.
        void PhoneAtTheStove()
        {
            Hands.LookAt((Phone)GameStart.PhoneHolder.spawn, null, 1.3f);
            Hands.Click();
            Hands.WaitForMoves();
            Hands.LookAt(stove.GetComponent<Collider>().bounds.center, null, 1.2f);
        }

        // The phone taken from the wall puts the player in repair mode, thrown away it ends it; a click on its empty
        // holder with empty hands hangs it back.
        [Fact]
        public void PhoneThrownAwayIsHungBackOnItsHolder()
        {
            var phone = (Phone)GameStart.PhoneHolder.spawn;
            Hands.LookAt(phone, null, 1.3f);
            Hands.Click();
            Hands.WaitForMoves();
            Assert.True(RepairMode.Me.IsActive);
            Hands.LookAt(GameStart.CornerTable.transform.position, Vector3.back + Vector3.up);
            Hands.ThrowHeld(0.3f);
            Assert.False(RepairMode.Me.IsActive);
            Assert.Null(GameStart.PhoneHolder.spawn);

            Hands.ClickOn(GameStart.PhoneHolder);

            Assert.Same(phone, GameStart.PhoneHolder.spawn);
            Assert.Equal(GameStart.PhoneHolder.transform.position, phone.transform.position);
        }

        [Fact]
        public void StoveWornOutByUseBreaksAndGoesOff()
        {
            Hands.ClickOn(knob);
            Hands.Wait(10f);
            Assert.InRange(stove.CurrentHP, 750f, 850f);

            Hands.WaitUntil(() => stove.IsDestroyed, 90f, "the stove to break");
            Assert.Equal(0f, GameStart.GasBurner.Heat);
            Assert.Contains(stove.gameObject, StandsManager.Me.BrokenStands);
            // Its knob no longer lights it.
            Hands.ClickOn(knob);
            Assert.Equal(0f, GameStart.GasBurner.Heat);
        }

        // Takes the item and throws it (charged `charge` s; 1.5 s is full) at the point, facing it the way `from` points.
        static void ThrowAt(Component item, Vector3 point, Vector3 from, float charge = 1.5f)
        {
            Hands.LookAt(item, null, 1.3f);
            Hands.Click();
            Hands.WaitForMoves();
            Hands.LookAt(point, from, 0.5f);
            Hands.ThrowHeld(charge);
        }

        // A hit over 4 m/s (with over 0.5 kg) takes speed times mass off the stove's condition: the 4 kg
        // extinguisher thrown at 8 m/s about 32; at 2 m/s nothing.
        [Theory]
        [InlineData(1.5f, true)]
        [InlineData(0.3f, false)]
        public void HardHitDamagesTheStove(float charge, bool damaged)
        {
            var front = stove.GetComponent<Collider>().bounds;
            ThrowAt((Extinguisher)GameStart.ExtinguisherHolder.spawn, new Vector3(front.center.x, 0.6f, front.min.z), Vector3.back, charge);

            if (damaged)
                Assert.InRange(stove.CurrentHP, stove.MaxHP - 40f, stove.MaxHP - 30f);
            else
                Assert.Equal(stove.MaxHP, stove.CurrentHP);
        }

        [Fact]
        public void PlateThrownAtTheWallBreaksIntoPieces()
        {
            var plate = GameStart.Plate;
            var broken = PlayerStats.Me.dailyBrokenPlates;

            ThrowAt(plate, GameStart.Backsplash.transform.position + new Vector3(0.6f, -0.1f, -0.05f), Vector3.back);

            Assert.True(plate == null);
            Assert.Equal(broken + 1, PlayerStats.Me.dailyBrokenPlates);
            Assert.Equal(3, StandsManager.Me.FracturedObjects.Count);
        }

        // The extinguisher thrown hard at the fuse box: the lights' fuses blow (it smokes), the power is cut and
        // the lights go off.
        [Fact]
        public void HitOnTheFuseBoxCutsThePowerAndTheLightsGoOff()
        {
            var box = GameStart.FuseBox.GetComponentInChildren<PowerDestructionBox>().GetComponent<Collider>().bounds;
            Assert.True(GameStart.CornerLights.TurnedOn);
            try
            {
                var extinguisher = (Extinguisher)GameStart.ExtinguisherHolder.spawn;
                Hands.LookAt(extinguisher, null, 1.3f);
                Hands.Click();
                Hands.WaitForMoves();
                // Thrown from 0.3 m in front of the box; its flight (which the stand-in's physics does not carry) is
                // a move of 0.35 m along its velocity, into the cover.
                Hands.LookAt(box.center, Vector3.back, 0.5f);
                var held = extinguisher.GetComponent<Collider>().bounds;
                Hands.MoveBy(new Vector3(box.center.x, box.center.y, box.min.z - held.extents.z - 0.3f) - held.center);
                Hands.ThrowHeld(1.5f);
                var body = extinguisher.PhysicsController.ThrowRigidbody;
                body.position += body.velocity.normalized * 0.35f;
                Hands.Step(2);

                Assert.True(PowerDestruction.groupIsDestroyed[0]);
                Assert.True(GameStart.FuseBox.Smoking[0].activeSelf);
                Assert.False(PowerManager.Me.Power);
                Assert.False(GameStart.CornerLights.TurnedOn);
            }
            finally
            {
                PowerDestruction.groupIsDestroyed = new bool[2];
            }
        }

        [Fact]
        public void BrokenStoveIsRepairedForPayByTheCompanyCalled()
        {
            Hands.ClickOn(knob);
            Hands.WaitUntil(() => stove.IsDestroyed, 90f, "the stove to break");
            float cash = PlayerStats.Me.Cash;

            PhoneAtTheStove();
            Hands.Click();

            Assert.True(repairable.DuringRepair);
            Assert.Equal(cash - 500f, PlayerStats.Me.Cash);
            Hands.WaitUntil(() => !repairable.DuringRepair, 60f, "the repair");
            Assert.Equal(stove.MaxHP, stove.CurrentHP);
            Assert.False(stove.IsDestroyed);
            Assert.Contains(stove.gameObject, StandsManager.Me.WorkingStands);
            Hands.ClickOn(knob);
            Assert.Equal(4f, GameStart.GasBurner.Heat);
        }

        // The fridge worn by a hit on its side is mended the same way, the phone aimed at its body.
        [Fact]
        public void FridgeWornByAHitIsRepairedThroughThePhone()
        {
            var fridge = GameStart.Fridge.GetComponent<DestructibleBase>();
            var side = fridge.transform.position + new Vector3(0.4f, 0.9f, 0f);
            ThrowAt((Extinguisher)GameStart.ExtinguisherHolder.spawn, side - new Vector3(0f, 0.3f, 0f), Vector3.right);
            Assert.True(fridge.CurrentHP < fridge.MaxHP);

            Hands.LookAt((Phone)GameStart.PhoneHolder.spawn, null, 1.3f);
            Hands.Click();
            Hands.WaitForMoves();
            Hands.LookAt(side, Vector3.right, 1.2f);
            Hands.Click();

            Assert.True(fridge.GetComponent<Repairable>().DuringRepair);
            Hands.WaitUntil(() => !fridge.GetComponent<Repairable>().DuringRepair, 60f, "the repair");
            Assert.Equal(fridge.MaxHP, fridge.CurrentHP);
        }

        [Fact]
        public void BrokenStoveStaysBrokenOverASaveAndLoad()
        {
            Hands.ClickOn(knob);
            Hands.WaitUntil(() => stove.IsDestroyed, 90f, "the stove to break");

            SaveLoadManager.Me.Save("stove");
            bool shown = false;
            GameManager.Me.OnLoadSceneComplete += () => shown = true;
            GameManager.Me.LoadGame(SaveLoadManager.Me.SavePath + "/stove", false);
            Hands.WaitUntil(() => shown, 30f, "the kitchen to load");

            var loaded = GameStart.GasBurner.GetComponentInParent<DestructibleBase>();
            Assert.NotSame(stove, loaded);
            Assert.True(loaded.IsDestroyed);
            Assert.Equal(0f, loaded.CurrentHP);
            Hands.ClickOn(GameStart.GasBurner.sw);
            Assert.Equal(0f, GameStart.GasBurner.Heat);
        }

        // The price is 5 per missing percent of condition (times the company's and the skill's factors); the
        // player must have more cash than that.
        [Theory]
        [InlineData(false, 0f, true)]
        [InlineData(true, 0f, true)]
        [InlineData(true, 600f, false)]
        public void RepairCostsFivePerMissingPercentWhenThePlayerCanPay(bool broken, float spent, bool repaired)
        {
            Hands.ClickOn(knob);
            Hands.WaitUntil(() => broken ? stove.IsDestroyed : stove.CurrentHP <= 500f, 90f, "the wear");
            if (!broken)
                Hands.ClickOn(knob);
            PlayerStats.Me.ChangeCash(-spent, PlayerStats.CashType.REPAIR);
            float cash = PlayerStats.Me.Cash;
            int price = (int)((1f - stove.PercentageCondition) * 100f * 5f);

            PhoneAtTheStove();
            Hands.Click();

            Assert.InRange(price, broken ? 500 : 250, broken ? 500 : 300);
            Assert.Equal(repaired, repairable.DuringRepair);
            Assert.Equal(repaired ? RepairMode.IconMode.Repair : RepairMode.IconMode.CantAfford, RepairMode.Me.iconMode);
            Assert.Equal(repaired ? cash - price : cash, PlayerStats.Me.Cash);
        }
    }
}
