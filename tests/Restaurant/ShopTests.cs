using System.Linq;
using Example;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    // The box of stuff in the kitchen opens its shop: store tabs products, spices, liquids and utensils (containers
    // and tools); a row is chosen, then bought with the buy button (or the AltClick key) into the empty hand.
    public class ShopTests : GameTest
    {
        static GUIBoxOfStuff Shop => GUIKitchen.Me.boxOfStuff;

        static void OpenShop()
        {
            Hands.StartInKitchen();
            Hands.ClickOn(Object.FindObjectOfType<BoxOfStuff>());
            Assert.True(Shop.IsActive);
        }

        static GUIBoxOfStuffTabContols Tabs => Shop.GetComponentsInChildren<GUIBoxOfStuffTabContols>().First(t => t.Mode == GUIBoxOfStuffTabContols.TabsType.Store);

        static UnityEngine.UI.Button BuyButton => Shop.GetComponentsInChildren<UnityEngine.UI.Button>().First(b => b.name == "buyButton");

        // Clicks the tab's header, then the row.
        static void Choose(int tab, string row)
        {
            Click(Tabs.transform.Find("Tab" + tab));
            Click(Shop.GetComponentsInChildren<GUIBoxOfStuffButton>().First(b => b.LabelID == row).button);
        }

        static int HeldId => Hands.Held is ProductPart p ? p.ID : Hands.Held is Tool t ? t.id : Hands.Held is Container c ? c.id : -1;

        [Fact]
        public void ATomatoBoughtFromTheBoxOfStuffLandsInTheHandAndIsPaidFor()
        {
            OpenShop();
            float cash = PlayerStats.Me.Cash;
            // The arrows step through the tabs (left from the products round to the utensils); a sort button orders the rows.
            Click(Tabs.leftButton);
            Assert.Equal(3, Tabs.CurrentTab);
            Click(Tabs.rightButton);
            Click(Shop.GetComponentsInChildren<SlidingOutButton>().First(b => b.name == "PriceDescending"));
            var prices = Shop.GetComponentsInChildren<GUIBoxOfStuffButton>().Select(b => b.DisplayedPrice).ToList();
            Assert.Equal(prices.OrderByDescending(p => p), prices);

            Choose(0, "product_100");
            Click(BuyButton);
            Hands.WaitForMoves();

            Assert.Equal(100, HeldId);
            Assert.Equal(cash - 2f, PlayerStats.Me.Cash);
            Assert.False(Shop.IsActive);
        }

        // Each kind of row is made by its own manager and booked as its own spending; a row the money does not
        // cover shows a disabled buy button and its key buys nothing.
        [Theory]
        [InlineData(3, "tool_21", 750f, 21, 15f, PlayerStats.CashType.TOOLS)]
        [InlineData(3, "container_53", 750f, 53, 25f, PlayerStats.CashType.CONTAINERS)]
        [InlineData(0, "product_120", 7f, -1, 0f, PlayerStats.CashType.PRODUCTS)]
        public void TheAltClickKeyBuysTheChosenRowWhenTheMoneyCoversIt(int tab, string row, float cash, int bought, float price, PlayerStats.CashType booked)
        {
            OpenShop();
            PlayerStats.Me.ForceSetCash(cash);
            float spentBefore = PlayerStats.Me.DailyCash.TryGetValue(booked, out var v) ? v : 0f;

            Choose(tab, row);
            Assert.Equal(bought >= 0, BuyButton.interactable);
            Hands.Click(Hands.AltClick);
            Hands.WaitForMoves();

            Assert.Equal(bought, HeldId);
            Assert.Equal(cash - price, PlayerStats.Me.Cash);
            Assert.Equal(spentBefore - price, PlayerStats.Me.DailyCash.TryGetValue(booked, out v) ? v : 0f);
        }
    }
}
