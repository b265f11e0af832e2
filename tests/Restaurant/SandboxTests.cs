using System.Linq;
using Example;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    public class SandboxTests : GameTest
    {
        // The sandbox session (as the menu starts it): every recipe, every perk at will, money without end; the player
        // at the notebook's desk.
        static void StartSandboxAtTheDesk()
        {
            MainMenu.Me.gameObject.SetActive(false);
            GameManager.Me.StartSandbox();
            GameStart.StepUntil(() => GameManager.DuringGame && SandboxManager.Me.IsSandBox, 30f, "the sandbox");
            Hands.Step();
            // Its kitchen layout brings the plates and tools to cook with.
            Assert.Contains(UnityEngine.Object.FindObjectsOfType<Container>(), c => c.id == 51);
            NotebookTests.OpenAtTheDesk();
        }

        [Fact]
        public void InTheSandboxAnyRecipeIsOrderedFromTheNotebook()
        {
            StartSandboxAtTheDesk();

            // The notebook's sandbox page lists every recipe; the steak with potatoes and onion is not known in a career.
            Click(ScreenGUI.Me.GetComponentsInChildren<ScreenGUISideButton>().First(b => b.name == "SandboxButton"));
            Hands.Wait(0.5f);
            var page = ScreenGUI.Me.GetComponentInChildren<ScreenGUISandbox>();
            Assert.Equal(RecipesManager.Me.GetRecipes().Count(), page.GetComponentsInChildren<SandboxRecipeButton>().Length);
            Assert.DoesNotContain(RecipesManager.Me.knownRecipes, r => r.ID == 6);
            // Ordered from its tile, then again from its details.
            var tile = page.GetComponentsInChildren<SandboxRecipeButton>().First(t => t.GetComponentInChildren<AutoLocalizedText>().StringID == "recipe_6");
            Click(tile.GetComponentsInChildren<Button>().First(b => b.name == "btnStartRecipe"));
            Click(tile.GetComponentsInChildren<Button>().First(b => b.name == "btnShowInfo"));
            Assert.False(page.CanHide);
            Click(page.GetComponentInChildren<ScreenGUISandboxDetailsView>().GetComponentsInChildren<Button>().First(b => b.name == "btnStartRecipe"));
            Hands.Wait(1f);

            Assert.Equal(2, RecipesManager.Me.currentRecipes.Count);
            Assert.All(RecipesManager.Me.currentRecipes, order => Assert.Equal((6, Recipe.RecipeTimeStage.STARTED), (order.ID, order.timeStage)));
            Assert.Equal(999999f, PlayerStats.Me.Cash);
        }

        // The notebook's perks page lists every perk in the sandbox; a press on a card switches its perk.
        [Fact]
        public void InTheSandboxAPerkCardSwitchesItsPerk()
        {
            StartSandboxAtTheDesk();
            Click(GameStart.PerksPageButton);
            GUIPerkItem Card<T>() where T : BasicPerk => GameStart.PerksPage.GetComponentsInChildren<GUIPerkItem>().Single(c => c.Perk is T);
            Assert.Equal(SkillSystem.Me.GetAllPerks().Count, GameStart.PerksPage.GetComponentsInChildren<GUIPerkItem>().Length);
            Assert.False(SkillSystem.GetPerk<Refund>().IsUnlock);

            Click(Card<Refund>());
            Assert.True(SkillSystem.GetPerk<Refund>().IsUnlock);
            Click(Card<BusyDay>());
            Click(Card<Refund>());
            Assert.False(SkillSystem.GetPerk<Refund>().IsUnlock);
            Assert.True(SkillSystem.GetPerk<BusyDay>().IsUnlock);
        }
    }
}
