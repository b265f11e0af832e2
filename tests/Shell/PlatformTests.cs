// The gaming platform (GamingPlatformManager): the Null platform of the default build answers nothing and owns
// nothing; built with PLATFORM_STEAM the same tests check the Steam implementation on the Steamworks stand-in.
using System.Collections.Generic;
using System.Linq;
using Example;
using Steamworks;
using TelteVel;
using TelteVel.Interface;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class PlatformTests : ShellTest
    {
        static bool OnSteam => GamingPlatformManager.GetPlatformType() == GamingPlatformType.Steam;

        // A tomato dumped in the trash counts a stat up by one; the first dish served unlocks an achievement and sets
        // the recipe's bit among the served ones (stored with the platform's next update).
        [Fact]
        public void DumpingAndServingCountTowardsAchievementsOnThePlatform()
        {
            StartCareer();
            Hands.ClickOn(GameStart.Tomatoes);
            Hands.ClickOn(GameStart.Trash);
            var order = Checkout.WaitForOrder();
            Checkout.PlateInHand(order);
            Checkout.Serve(order);
            GameStart.Step(0.1f);

            var stats = SteamUserStats.StoredStats;
            stats.TryGetValue("S_DUMP", out int dumps);
            stats.TryGetValue("A_DISHES_" + order.ID / 32, out int served);
            Assert.Equal((OnSteam, OnSteam, OnSteam), (dumps == 1, SteamUserStats.StoredAchievements.Contains("DISH_FIRST_N"), (served >> order.ID % 32 & 1) == 1));
        }

        // A board named in the platform's settings: Steam keeps the best score, adds a delta to it and reads the
        // player's row back; the Null platform answers nothing.
        [Fact]
        public void LeaderboardKeepsTheBestScoreAddsADeltaAndReadsItBack()
        {
            GamingPlatformSettings.Instance.leaderboards = new[] { "darts" };
            GamingPlatformManager.Me.ManuallyInit();
            // The boards are looked up on a worker thread; each answer comes with the platform's next update.
            GameStart.StepUntil(() => !OnSteam || SettingsTests.Field<System.Collections.IDictionary>(GamingPlatformManager.Leaderboards, "leaderboards").Contains("darts"), 5f, "the board");
            GameStart.Step(0.1f);
            var boards = GamingPlatformManager.Leaderboards;
            var rows = new List<LeaderboardScore>();
            boards.RequestedLeaderboard += board => rows.AddRange(board.Scores);

            foreach (var (score, delta) in new[] { (300, false), (200, false), (50, true) })
            {
                boards.SubmitScore("darts", score, delta);
                GameStart.Step(0.1f);
            }
            boards.RequestForLeaderboards("darts", LeaderboardColectionType.Public, LeaderboardTimeSpan.AllTime);
            GameStart.Step(0.1f);
            boards.ShowNativeAllLeaderboardsUi();

            var expected = OnSteam ? new[] { (GamingPlatformManager.UserInformation.GetUserId(), 1, 350L) } : new (string, int, long)[0];
            Assert.Equal(expected, rows.Select(r => (r.PlayerId, r.Rank, r.Score)));
            Assert.Equal(OnSteam ? "stats" : null, SteamFriends.LastActivatedOverlay);
        }

        [Fact]
        public void NoContentIsOwnedOrBought()
        {
            var shop = GamingPlatformManager.InAppPurchases;
            bool? bought = null;
            shop.TransactionCallback = (id, ok) => bought = ok;
            // Only this test's own call on the platform stand-in could make something owned.
            SteamApps.TestSetDlcInstalled(new AppId_t(1), true);

            Assert.False(shop.IsDlcPurchased("1"));
            shop.BuyDlc("1");
            Assert.NotEqual(true, bought);
            Assert.False(shop.IsDlcPurchased("1"));
        }

        [Fact]
        public void NotebookShowsThePlayersPlatformName()
        {
            StartCareer();
            NotebookTests.OpenAtTheDesk();

            string name = GamingPlatformManager.UserInformation.GetUserName();
            Assert.Equal(OnSteam ? SteamFriends.GetPersonaName() : "", name);
            var side = SettingsTests.Field<ScreenGUISideMenu>(ScreenGUI.Me, "sideMenu");
            // The persona name (the stand-in's: the system's user name) and the user's large avatar (184 x 184)
            // are shown on Steam only.
            Assert.Equal(OnSteam ? System.Environment.UserName : "", SettingsTests.Field<UnityEngine.UI.Text>(side, "playerName").text);
            var avatar = SettingsTests.Field<UnityEngine.UI.Image>(side, "playerAvatar");
            Assert.Equal("Level 0", SettingsTests.Field<UnityEngine.UI.Text>(side, "playerLevel").text);
            Assert.Equal(OnSteam ? 184 : 0, avatar.enabled ? avatar.sprite.texture.width : 0);
        }

        [Fact]
        public void CloudSavesAreOfferedButKeepNothing()
        {
            var cloud = GamingPlatformManager.GameSaves;
            var answers = new List<object>();
            cloud.GameSavesDescriptionsLoaded += answers.Add;
            cloud.SaveGameResult += (ok, title) => answers.Add(ok);
            cloud.LoadGameSaveResult += answers.Add;

            cloud.SaveGame(new GameSave { Data = new byte[] { 1, 2, 3 } });
            cloud.RequestForGameSavesDescriptions();
            cloud.LoadGame("quicksave");
            GameStart.Step(0.1f);

            Assert.Empty(answers);
            Assert.False(cloud.Synchronizing);
        }
    }
}
