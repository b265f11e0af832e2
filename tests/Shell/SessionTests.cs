/*
 * Walks one game session through the shell: boot to the main menu, a new career or a cook school
 * lesson, the first-play choice, pausing with Cancel, going back to the menu, and the end of a
 * day. BootShowsTheMainMenu takes no action of its own, so it checks the state every test starts
 * from. Time moves only through explicit GameStart.Step and StepUntil calls, so each check that
 * depends on time comes after a counted number of steps. Pausing is checked through Time.timeScale
 * and the clock string.
 */
using System.IO;
using System.Linq;
using Example;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class SessionTests : ShellTest
    {
        [Fact]
        public void BootShowsTheMainMenu()
        {
            Assert.True(MainMenu.GameObject.activeInHierarchy);
            Assert.True(AssetBundleManager.Me.BundlesLoaded);
            // FirstLaunch is read with a default of 1, so a 0 means boot has already stored that
            // the first launch happened.
            Assert.Equal(0, PlayerPrefs.GetInt("FirstLaunch", 1));
            // The platform layer is up; a run that names the platform it was built for checks it is that one.
            Assert.True(TelteVel.GamingPlatformManager.Initialized);
            // When GAME_TEST_PLATFORM is unset, only Initialized is checked and the platform type
            // is not compared.
            string platform = System.Environment.GetEnvironmentVariable("GAME_TEST_PLATFORM");
            if (platform != null)
                Assert.Equal(platform, TelteVel.GamingPlatformManager.GetPlatformType().ToString());
        }

        [Fact]
        public void NewGameLoadsTheFreshKitchen()
        {
            // Cash is set to 5 first, so the later StartCash check shows New Game resets the cash
            // and does not carry it over.
            PlayerStats.Me.ForceSetCash(5);

            WaitForKitchen(() => Click("NewGame"));
            // Fails with the label "the first-play choice" if the choice is not active within the
            // 5f limit.
            GameStart.StepUntil(() => GUIKitchen.Me.firstPlayChoice.IsActive, 5f, "the first-play choice");

            Assert.False(MainMenu.GameObject.activeInHierarchy);
            Assert.True(GameManager.DuringGame);
            Assert.Equal(PlayerStats.StartCash, PlayerStats.Me.Cash);
            Assert.Equal(0, PlayerStats.Me.DayNum);
            Assert.False(FirstPlayTutorial.Me.FirstPlayFinished);
            // The game stays paused while the first-play choice waits for an answer.
            Assert.True(GameManager.Paused);
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void FirstPlayChoiceTakesOrSkipsTheTutorial(bool take)
        {
            // Calling NewGame directly leaves the first-play choice open without going through the
            // menu.
            GameStart.NewGame();

            Click(take ? "Tutorial" : "Skip");
            // 30 steps of 0.1 give 3 seconds for the choice to close and the game to unpause.
            for (int i = 0; i < 30; i++)
                GameStart.Step(0.1f);

            Assert.False(GameManager.Paused);
            // take=true gives an active, unfinished tutorial, and false gives a finished one. The
            // Movables lookup uses FindObjectsOfTypeAll, which also returns inactive objects, and
            // Single fails unless exactly one object has that name.
            Assert.Equal(take, FirstPlayTutorial.Active);
            Assert.Equal(!take, FirstPlayTutorial.Me.FirstPlayFinished);
            // Skipping it puts out the kitchen's starting things.
            Assert.Equal(!take, Resources.FindObjectsOfTypeAll<GameObject>().Single(g => g.name == "Movables").activeSelf);
        }

        [Fact]
        public void EscapePausesAndResumeGoesOn()
        {
            StartCareer();

            Press("Cancel");
            // The clock is read after Cancel and then 20 steps of 0.25 (5 seconds) run, so an
            // unchanged string shows time stood still.
            string clock = TimeManager.Me.GetHourMinuteString();
            for (int i = 0; i < 20; i++)
                GameStart.Step(0.25f);

            Assert.True(GUIKitchen.Me.pauseMenu.IsActive);
            Assert.True(GameManager.Paused);
            Assert.Equal(0f, Time.timeScale);
            Assert.Equal(clock, TimeManager.Me.GetHourMinuteString());

            Click("Resume");
            for (int i = 0; i < 20; i++)
                GameStart.Step(0.25f);

            Assert.False(GUIKitchen.Me.pauseMenu.IsActive);
            Assert.False(GameManager.Paused);
            Assert.Equal(1f, Time.timeScale);
            // The same 5 seconds after Resume must move the hour-minute string.
            Assert.NotEqual(clock, TimeManager.Me.GetHourMinuteString());
        }

        // The pause menu does not open while the day's end runs, nor over another window.
        [Theory]
        [InlineData("dayEnd")]
        [InlineData("window")]
        public void EscapeDoesNotPauseWhenBlocked(string blocker)
        {
            StartCareer();
            // "dayEnd" blocks the pause menu directly; any other value opens the first-play window
            // over the kitchen.
            if (blocker == "dayEnd")
                GUIKitchen.Me.BlockPauseMenu(true);
            else
                GUIKitchen.Me.firstPlayChoice.OpenWindow();
            // One step lets the block or the window take effect before Cancel is pressed.
            GameStart.Step(0.1f);

            Press("Cancel");

            Assert.False(GUIKitchen.Me.pauseMenu.IsActive);
        }

        [Fact]
        public void BackToMenuEndsTheSession()
        {
            StartCareer();
            // Cancel opens the pause menu, where the BackToMenu button sits.
            Press("Cancel");

            Click("BackToMenu");
            // Waits up to 30 for every GUILoad to be gone, meaning loading has finished.
            GameStart.StepUntil(() => Object.FindObjectOfType<GUILoad>() == null, 30f, "the menu to load");

            Assert.True(MainMenu.GameObject.activeInHierarchy);
            Assert.False(GameManager.DuringGame);
            Assert.False(GameManager.Paused);
            Assert.Equal(1f, Time.timeScale);
            Assert.False(GUIKitchen.Me.pauseMenu.IsActive);
        }

        // The cook school's lesson picker: a lesson below 100 is played as a tutorial, 100 and above in the
        // sandbox (unlimited money).
        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void CookSchoolStartsALessonOrTheSandbox(bool sandbox)
        {
            Click("CookSchool");
            var choice = MainMenu.Me.GetComponentInChildren<GUICookSchoolChoice>();
            // >= binds tighter than ==, so this picks the first row where (LessonId >= 100) equals
            // sandbox; for example, LessonId 100 is taken only when sandbox is true. First throws
            // if no row matches.
            var row = choice.GetComponentsInChildren<GUICookSchoolChoiceElement>().First(r => r.LessonId >= 100 == sandbox);
            Click(row);
            for (int i = 0; i < 6; i++)
                GameStart.Step(0.1f);

            WaitForKitchen(() => Click("openButton"));

            Assert.True(GameManager.DuringGame);
            // IsSandBox holds for both lessons and the sandbox, so only the cash tells them apart.
            Assert.True(SandboxManager.Me.IsSandBox);
            Assert.Equal(row.LessonId, CookSchoolManager.Me.CurrentClass.id);
            Assert.Equal(sandbox, PlayerStats.Me.Cash == 999999f);
        }

        [Fact]
        public void DayEndSummarisesAndAutosaves()
        {
            StartCareer();
            // The experience is read before the day so the gain can be compared.
            float experience = PlayerStats.Me.experience;

            GameStart.PlayDay(0.25f);

            Assert.Equal(1, PlayerStats.Me.DayNum);
            Assert.True(PlayerStats.Me.experience > experience);
            // The sheet's quicksave thumbnail must record day 1; a missing key fails the test.
            var sheet = JObject.Parse(File.ReadAllText(Path.Combine(SaveLoadManager.Me.SavePath, "sheet_v1.json")));
            Assert.Equal(1, (int)sheet["thumbnails"]["quicksave"]["day"]);
            Assert.True(File.Exists(Path.Combine(SaveLoadManager.Me.SavePath, "quicksave.cssave")));
        }
    }
}
