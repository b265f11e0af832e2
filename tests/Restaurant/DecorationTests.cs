using System.Linq;
using Example;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class DecorationTests : GameTest
    {
        ScreenGUIDecoration OpenDecorationPage()
        {
            Hands.StartInKitchen();
            NotebookTests.OpenAtTheDesk();
            Click(ScreenGUI.Me.GetComponentsInChildren<ScreenGUISideButton>().First(b => b.name == "DecorationButton"));
            return ScreenGUI.Me.GetComponentInChildren<ScreenGUIDecoration>();
        }

        static TMPButton BuyButton(ScreenGUIDecoration page) => page.GetComponentsInChildren<TMPButton>(true).First(b => b.name == "Buy");

        /// <summary>The page's tab, filter or other button of that name.</summary>
        public static UnityEngine.UI.Button Control(ScreenGUIDecoration page, string name)
            => page.GetComponentsInChildren<UnityEngine.UI.Button>().Single(b => b.name == name);

        /// <summary>A choice of the list shown.</summary>
        public static ScreenGUIButtonOfDecorationChoice Choice(ScreenGUIDecoration page, int id)
            => page.GetComponentsInChildren<ScreenGUIButtonOfDecorationChoice>().Single(b => b.Decoration.ID == id);

        [Fact]
        public void BuyingAWallDecorationPaysItsPriceAndPutsItOnTheWalls()
        {
            var page = OpenDecorationPage();
            float cash = PlayerStats.Me.Cash;

            // The list of what is not owned yet, its first buyable decoration, then the buy button.
            Click(Control(page, "btnFilterNotOwned"));
            Click(BuyButton(page));
            Hands.Wait(2f);

            var walls = KitchenSceneSetter.Me.KitchenDecoration.First(d => d.type == KitchenSceneDecoration.DecorationType.WALL_0);
            Assert.Equal(cash - 500, PlayerStats.Me.Cash);
            Assert.True(DecorationManager.Me.IsDecorationBought(2));
            Assert.Equal(2, walls.CurrentLevel.ID);
            Assert.Same(walls.CurrentLevel.Material, walls.renderers[0].sharedMaterial);
            // The page is unlocked again and lists the owned decorations, the new one among them.
            Assert.False(ScreenGUI.Me.Locked);
            Assert.True(page.FilterShowOwned);
        }

        // The price less the decoration-price skill's discount (10 % a level); the cash must cover it (equal is enough).
        [Theory]
        [InlineData(0, 500f, 500, true)]
        [InlineData(1, 449f, 450, false)]
        [InlineData(3, 350f, 350, true)]
        public void ThePriceFollowsTheSkillAndTheCashMustCoverIt(int skillLevel, float cash, int price, bool canBuy)
        {
            GameStart.NewGame();
            GameStart.SkipTutorial();
            SkillSystem.GetSkill<BetterDecorationPrices>().UpgradeLevel = skillLevel;
            PlayerStats.Me.ForceSetCash(cash);

            var level = DecorationManager.Me.GetByID(2);
            Assert.Equal(price, level.RealPrice);
            Assert.Equal(canBuy, DecorationManager.Me.CanBuyDecoration(2));
        }

        [Fact]
        public void ALockedDecorationCannotBeBoughtAndABoughtOneIsChargedOnce()
        {
            var page = OpenDecorationPage();
            PlayerStats.Me.ForceSetCash(5000f);

            // The brick walls come with experience level 1: listed, but not to be chosen yet; a click beside the
            // choices drops the one chosen, so nothing is to be bought.
            Click(Control(page, "btnFilterNotOwned"));
            Click(Choice(page, 3).GetComponentInChildren<TextButton>());
            Assert.False(Choice(page, 3).IsSelected);
            Click(Control(page, "Deselect"));
            Assert.False(BuyButton(page).gameObject.activeSelf);

            DecorationManager.Me.BuyDecoration(DecorationManager.Me.GetByID(2));
            DecorationManager.Me.BuyDecoration(DecorationManager.Me.GetByID(2));
            Assert.Equal(4500f, PlayerStats.Me.Cash);
        }
    }
}
