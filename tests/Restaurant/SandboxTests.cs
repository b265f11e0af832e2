using System.Linq;
using Example;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    public class SandboxTests : GameTest
    {
        [Fact]
        public void InTheSandboxAnyRecipeIsOrderedFromTheNotebook()
        {
            // The sandbox session (as the menu starts it): every recipe, money without end.
            MainMenu.Me.gameObject.SetActive(false);
            GameManager.Me.StartSandbox();
            GameStart.StepUntil(() => GameManager.DuringGame && SandboxManager.Me.IsSandBox, 30f, "the sandbox");
            Hands.Step();
            // Its kitchen layout brings the plates and tools to cook with.
            Assert.Contains(UnityEngine.Object.FindObjectsOfType<Container>(), c => c.id == 51);

            // The notebook's sandbox page lists every recipe; the steak with potatoes and onion is not known in a career.
            ScreenGUI.Me.GetComponentsInChildren<ScreenGUISideButton>(true).First(b => b.name == "SandboxButton").Click();
            Hands.Wait(0.5f);
            var page = ScreenGUI.Me.GetComponentInChildren<ScreenGUISandbox>();
            Assert.Equal(RecipesManager.Me.GetRecipes().Count(), page.GetComponentsInChildren<SandboxRecipeButton>().Length);
            Assert.DoesNotContain(RecipesManager.Me.knownRecipes, r => r.ID == 6);
            var tile = page.GetComponentsInChildren<SandboxRecipeButton>().First(t => t.GetComponentInChildren<AutoLocalizedText>().StringID == "recipe_6");
            tile.GetComponentsInChildren<Button>().First(b => b.name == "btnShowInfo").onClick.Invoke();
            Hands.Step();
            Assert.False(page.CanHide);
            page.GetComponentInChildren<ScreenGUISandboxDetailsView>().GetComponentsInChildren<Button>().First(b => b.name == "btnStartRecipe").onClick.Invoke();
            Hands.Wait(1f);

            var order = Assert.Single(RecipesManager.Me.currentRecipes);
            Assert.Equal(6, order.ID);
            Assert.Equal(Recipe.RecipeTimeStage.STARTED, order.timeStage);
            Assert.Equal(999999f, PlayerStats.Me.Cash);
        }
    }
}
