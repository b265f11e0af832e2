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

        [Fact]
        public void DumpingIntoTheTrashCountsTowardsAnAchievementOnThePlatform()
        {
            StartCareer();
            Hands.ClickOn(GameStart.Tomatoes);
            Hands.ClickOn(GameStart.Trash);

            SteamUserStats.StoredStats.TryGetValue("S_DUMP", out int dumps);
            Assert.Equal(OnSteam, dumps > 0);
        }

        [Fact]
        public void LeaderboardsAnswerNothingWhileNoneIsSetUp()
        {
            var boards = GamingPlatformManager.Leaderboards;
            var answers = new List<object>();
            boards.RequestedLeaderboard += answers.Add;
            boards.SubmitScoreResult += (ok, id) => answers.Add(ok);

            boards.SubmitScore("darts", 300);
            boards.RequestForLeaderboards("darts", LeaderboardColectionType.Public, LeaderboardTimeSpan.AllTime);
            GameStart.Step(0.1f);

            Assert.Empty(answers);
            Assert.Empty(GamingPlatformSettings.Instance.leaderboards);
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
            var desk = Object.FindObjectOfType<ScreenGUITrigger>();
            Hands.ClickOn(desk);
            Hands.WaitUntil(() => ScreenGUI.Me.IsActive, 5f, "the notebook");

            string name = GamingPlatformManager.UserInformation.GetUserName();
            Assert.Equal(OnSteam ? SteamFriends.GetPersonaName() : "", name);
            var side = SettingsTests.Field<ScreenGUISideMenu>(ScreenGUI.Me, "sideMenu");
            Assert.Equal(SteamFriends.GetPersonaName(), SettingsTests.Field<UnityEngine.UI.Text>(side, "playerName").text);
            Assert.False(SettingsTests.Field<UnityEngine.UI.Image>(side, "playerAvatar").enabled);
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
