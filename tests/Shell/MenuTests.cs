using System.Linq;
using System.Text.RegularExpressions;
using Example;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    public class MenuTests : ShellTest
    {
        // The credits roll up from the file's lines (headers, name rows, centred lines) and close at their end,
        // or at once on Escape.
        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void CreditsRollAndClose(bool escape)
        {
            Click("Credits");
            var credits = MainMenu.Me.GetComponentInChildren<GUICredits>();

            Assert.Equal(2, credits.grid.GetComponentsInChildren<GUICreditsRow>().Length);
            Assert.Contains(credits.grid.GetComponentsInChildren<Text>(), t => t.text == "The kitchen team");
            Assert.Contains(credits.grid.GetComponentsInChildren<AutoLocalizedText>(), t => t.StringID == "credits_team");
            Assert.Single(credits.grid.GetComponentsInChildren<TMPro.TextMeshProUGUI>());

            if (escape)
                Press("Cancel");
            else
                GameStart.StepUntil(() => !credits.gameObject.activeSelf, 120f, "the credits to end", 0.25f);

            Assert.False(credits.gameObject.activeSelf);
            Assert.True(MainMenu.GameObject.activeInHierarchy);
        }

        [Fact]
        public void LoadingScreenVersionLabelAndErrorWindow()
        {
            var version = MainMenu.Me.GetComponentInChildren<GUIVersionLabel>().GetComponent<Text>();
            Assert.Equal(TelteVel.GamingPlatformManager.GetPlatformType() + " v.1.0.0.0", version.text);

            var error = Resources.FindObjectsOfTypeAll<ErrorWindow>().Single();
            error.gameObject.SetActive(true);
            Click("Ok");
            Assert.False(error.gameObject.activeSelf);

            // The loading screen shows a hint while the kitchen loads, and goes once it is shown.
            WaitForKitchen(() =>
            {
                Click("NewGame");
                var hint = Object.FindObjectOfType<GUILoad>().GetComponentInChildren<AutoLocalizedText>();
                Assert.Matches(new Regex("^loading_hint_[0-9]+$"), hint.StringID);
            });
            Assert.Null(Object.FindObjectOfType<GUILoad>());
        }

        // The developer console never opens (nothing shows it) and the FPS meter measures nothing.
        [Fact]
        public void ConsoleAndFpsMeterStayInert()
        {
            StartCareer();

            foreach (var key in new[] { KeyCode.BackQuote, KeyCode.F1, KeyCode.Return })
                PressKey(key);

            Assert.NotNull(Object.FindObjectOfType<KitchenConsole>());
            Assert.True(KitchenInput.Me.CursorLocked);
            Assert.Equal(0, FPSMeasureManager.Me.AvgFps);
        }
    }
}
