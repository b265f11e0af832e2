// Darts on the kitchen's board: a game chosen and started with the board's buttons, counted as knives hit it
// and kept in the save; the rules of 501 (exactly to zero) and "0+" (two throws summed); the event's booth:
// practice, five scored throws and the board of the players' scores.
using System.IO;
using System.Linq;
using BELLATIX;
using Example;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using static DartsShield;

namespace Game.Tests
{
    public class DartsTests : ShellTest
    {
        static DartsShieldButton ModeButton => DartsShield.Me.GetComponentsInChildren<DartsShieldButton>().Single(b => b.ActualButtonType == DartsShieldButton.ButtonTypes.Change_Game);

        [Fact]
        public void ZeroPlusGameIsCountedAndKeptInTheSave()
        {
            StartCareer();
            Hands.ClickOn(ModeButton);
            Hands.ClickOn(GameStart.DartStart);
            Assert.Equal(GameType.G_0_PLUS, DartsShield.Me.game);
            Hands.ClickOn(GameStart.Knife);
            Hands.ThrowAtDartBoard(GameStart.DartField.GetComponent<Collider>());
            Assert.Equal((20, 1), (DartsShield.Me.Points, DartsShield.Me.throws));
            // Clicked from where it was thrown, the knife comes out of the board into the hand.
            Hands.LookAt(GameStart.Knife, Vector3.right, 0.6f);
            Hands.Click();
            Hands.WaitForMoves();
            Assert.Same(GameStart.Knife, Hands.Held);

            // F5 quicksaves; the quicksave loaded from the pause menu brings the game back.
            PressKey(KeyCode.F5);
            Press("Cancel");
            Click("Load");
            Click(GUISaveLoad.Me.GetComponentsInChildren<GUISaveLoadElement>().Single(e => e.FileName == "quicksave"));
            WaitForKitchen(() => Click("actionButton"));

            var board = DartsShield.Me;
            Assert.Equal((GameType.G_0_PLUS, GameStage.Started, 20, 1), (board.game, board.stage, board.Points, board.throws));
            GameStart.Step(0.6f);
            Assert.Equal("20", board.mainText.text);
        }

        // A hit on a running game (as a save restores it): 501 counts down and must end exactly at zero, "0+" sums
        // its throws; the last throw ends the game.
        [Theory]
        [InlineData(GameType.G_501, 20, 5, 20, 0, GameStage.Ended, "WIN!")]
        [InlineData(GameType.G_501, 10, 5, 20, -10, GameStage.Ended, "LOOSE")]
        [InlineData(GameType.G_501, 100, 1, 20, 80, GameStage.Ended, "LOOSE")]
        [InlineData(GameType.G_501, 100, 5, 20, 80, GameStage.Started, "80")]
        [InlineData(GameType.G_0_PLUS, 20, 1, 40, 60, GameStage.Ended, "END")]
        public void HitIsCountedByTheGamesRules(GameType game, int points, int throws, int hit, int after, GameStage stage, string shown)
        {
            new DartShieldSave { GameStarted = true, IDMode = (int)game, Score = points, Throws = throws }.AfterLoad();
            DartsShield.Me.Hit(hit, new GameObject("Knife"));
            GameStart.Step(0.6f);

            Assert.Equal((after, throws - 1, stage), (DartsShield.Me.Points, DartsShield.Me.throws, DartsShield.Me.stage));
            Assert.Equal(shown, DartsShield.Me.mainText.text);
        }

        [Fact]
        public void HitIsIgnoredUnlessAGameRunsAndThePlayerStandsBack()
        {
            DartsShield.Me.Hit(20, new GameObject("Knife"));
            Assert.Equal(GameStage.Idle, DartsShield.Me.stage);

            DartsShield.Me.StartGame();
            DartsShield.Me.PlayerOnPlace = false;
            DartsShield.Me.Hit(20, new GameObject("Knife"));
            Assert.Equal((501, 30), (DartsShield.Me.Points, DartsShield.Me.throws));
        }

        static string PlayersFile => Path.Combine(Application.persistentDataPath, "Game.dat");

        static void WritePlayers(params (string nick, int score)[] players)
        {
            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllText(PlayersFile, JsonUtility.ToJson(new DartsScoreSave { list = players.Select(p => new Person { nick = p.nick, score = p.score }).ToList() }));
        }

        static string[] Board()
        {
            SceneManager.LoadScene(GameStart.BellatixScene);
            GameStart.Step(0.1f);
            GameStart.Step(0.1f);
            return Object.FindObjectOfType<PlayersInfo>().text.text.Split('\n', System.StringSplitOptions.RemoveEmptyEntries);
        }

        // The next knife is handed over before the cook's hand (it goes into the hand, or the cook takes it).
        static void ThrowHandedKnife()
        {
            var handOver = Player.Me.transform.Find("KnifeSpawn").position;
            Hands.WaitUntil(() => Hands.Held is KnifeBetter || Object.FindObjectsOfType<KnifeBetter>().Any(k => k.transform.position == handOver), 5f, "a knife handed over");
            Hands.WaitForMoves();
            if (!(Hands.Held is KnifeBetter))
                Hands.ClickOn(Object.FindObjectsOfType<KnifeBetter>().OrderBy(k => (k.transform.position - handOver).sqrMagnitude).First());
            Hands.ThrowAtDartBoard(GameStart.DartField.GetComponent<Collider>());
        }

        [Fact]
        public void EventDartsPractiseThenFiveThrowsCountAndTheScoreJoinsThePlayersBoard()
        {
            WritePlayers(("Ace", 120), ("Rookie", 40));
            Assert.Equal(new[] { "Ace   0  120", "Rookie   0  40" }, Board());

            Click("StartDarts");
            Assert.Equal(GameType.PreBELLATIX, DartsShield.Me.game);
            ThrowHandedKnife();
            ThrowHandedKnife();
            Assert.Equal((GameType.BELLATIX, 0, 5), (DartsShield.Me.game, DartsShield.Me.Points, DartsShield.Me.throws));
            for (int i = 0; i < 5; i++)
                ThrowHandedKnife();
            var end = Object.FindObjectOfType<EndDartsScreen>();
            Hands.WaitUntil(() => SettingsTests.Field<GameObject>(end, "panel").activeSelf, 5f, "the score screen");
            Assert.Equal("100", SettingsTests.Field<UnityEngine.UI.Text>(end, "pointsText").text);

            SettingsTests.Field<UnityEngine.UI.InputField>(end, "nickField").text = "Chef";
            SettingsTests.Field<UnityEngine.UI.InputField>(end, "numberField").text = "123";
            Click("SaveScore");
            Assert.Equal(new[] { "Ace   0  120", "Chef   123  100", "Rookie   0  40" }, Board());
        }

        [Fact]
        public void PlayersBoardShowsTheFifteenBestFirst()
        {
            WritePlayers(Enumerable.Range(1, 16).Select(i => ("P" + i, i * 10)).ToArray());
            var shown = Board();
            Assert.Equal(15, shown.Length);
            Assert.StartsWith("P16 ", shown[0]);
            Assert.StartsWith("P2 ", shown[14]);
        }
    }
}
