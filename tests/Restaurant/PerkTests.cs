/*
 * Unlocks kitchen perks and checks what each one changes: the refund of a poor dish, the TV's
 * once-a-day buttons that extend, reset or reroll an order, and the dish analyzer that previews a
 * plate without booking it. Perks are unlocked before the first order arrives. The perks' buttons
 * are private fields, so the Field helper reaches them through reflection and casts them to
 * Button.
 */
using System.Linq;
using Example;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    public class PerkTests : GameTest
    {
        public PerkTests() => Hands.StartInKitchen();

        /// <summary>
        /// A wrong name makes GetField return null and the call throw, so every name below must
        /// match a private field on the object's own type.
        /// </summary>
        static Button Field(object owner, string name)
            => (Button)owner.GetType().GetField(name, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(owner);

        [Fact]
        public void PoorDishIsRefundedWithTheRefundPerk()
        {
            SkillSystem.GetPerk<Refund>().Unlock();
            // A raw steak: a poor dish, yet not a worthless one.
            var order = Checkout.WaitForOrder(2);
            Checkout.PlateInHand(order);
            bool refunded = false;
            // Subscribing to OnRefund before serving proves the window raised its event, beyond
            // the cash change.
            GUIKitchen.Me.finalWindow.OnRefund += () => refunded = true;
            float cash = PlayerStats.Me.Cash;

            var dish = Checkout.Serve(order);
            var refund = Field(GUIKitchen.Me.finalWindow, "refundButton");
            // The refund button is shown only when the dish needs a refund, and both must hold
            // before it is clicked.
            Assert.True(dish.refundNeeded && refund.gameObject.activeSelf);
            Click(refund);

            Assert.True(refunded);
            // Worked example: the refund pays back the container cost but no profit, so the cash
            // rises by exactly containerCost.
            Assert.Equal(cash + dish.containerCost, PlayerStats.Me.Cash);
            Assert.True(PlayerStats.Me.CheckMilestone(PlayerStats.Milestones.Refund));
        }

        [Fact]
        public void TvPerksEnhanceResetAndRerollOrdersOncePerDay()
        {
            SkillSystem.GetPerk<TimeEnhancerPerk>().Unlock();
            SkillSystem.GetPerk<ResetDishTimePerk>().Unlock();
            SkillSystem.GetPerk<RerollPerk>().Unlock();
            // A steak: the reroll draws the tomatoes, which have the points then.
            var order = Checkout.WaitForOrder(2);
            // A one-second wait lets the order's clock run, so the reset below has elapsed time to
            // undo.
            Hands.Wait(1f);
            var tv = GameStart.TvOrders;
            TVUIOrderIcon Icon() => tv.gridParent.GetComponentsInChildren<TVUIOrderIcon>().Single(i => i.recipe == order);
            float estimated = order.estimatedTime;

            Click(Field(tv, "EnhanceTimeBtn"));
            // The enhance button adds 60 s to the order's estimated time.
            Assert.Equal(estimated + 60f, order.estimatedTime);

            Click(Field(tv, "ResetBtn"));
            // Reset and reroll are first armed on the TV and then aimed by clicking the icon of
            // the order they act on.
            Click(Field(Icon(), "button"));
            // Back to the start (the click's frame since).
            Assert.InRange(order.currentTime, 0f, 0.2f);

            Click(Field(tv, "RerollBtn"));
            Click(Field(Icon(), "button"));
            Assert.DoesNotContain(order, RecipesManager.Me.currentRecipes);
            // The reroll swaps the order out for one other recipe of the day.
            Assert.Single(RecipesManager.Me.forThisDayRecipes, r => r.id != order.ID);
            // After one use each, none of the three buttons can be clicked again, which is the
            // once-a-day rule.
            Assert.False(new[] { "EnhanceTimeBtn", "ResetBtn", "RerollBtn" }.Any(b => Field(tv, b).interactable));
        }

        [Fact]
        public void DishAnalyzerPreviewsTheDishBeforeItIsServed()
        {
            var perk = SkillSystem.GetPerk<DishAnalyzerPerk>();
            perk.Unlock();
            var order = Checkout.WaitForOrder();
            Checkout.PlateInHand(order);
            int dishes = PlayerStats.Me.recipesHistory.Count;
            int points = PlayerStats.Me.cookingPoints;
            // The analyzer works on the plate lying on the pass, so the plate is put there before
            // the tablet button is clicked.
            Checkout.PutOnPass();

            Click(Field(CheckoutStand.Me.Tablet.GUI, "dishAnalyzerBtn"));
            Checkout.Choose(order);
            var analyzer = GUIKitchen.Me.dishAnalyzerWindow;
            Hands.WaitUntil(() => analyzer.FullyVisible, 5f, "the analyzer");

            Assert.True(perk.WasUsed);
            // The preview leaves the order open and books nothing: the history length and points
            // are the same as before.
            Assert.Contains(order, RecipesManager.Me.currentRecipes);
            Assert.Equal(dishes, PlayerStats.Me.recipesHistory.Count);
            Assert.Equal(points, PlayerStats.Me.cookingPoints);
            Click(Field(analyzer, "okButton"));
            // Only after OK does the dish go on to the final window and into the history.
            Hands.WaitUntil(() => GUIKitchen.Me.finalWindow.FullyVisible, 20f, "the final window");
            Assert.Equal(order.ID, PlayerStats.Me.recipesHistory.Last().ID);
        }
    }
}
