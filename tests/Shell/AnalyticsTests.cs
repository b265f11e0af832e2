// Analytics (both services on in the scene): the machine's description once per machine, the figures of each
// day at its end, and every error the game logs.
using System.Linq;
using Example;
using UnityEngine;
using UnityEngine.Analytics;
using Xunit;

namespace Game.Tests
{
    public class AnalyticsTests : ShellTest
    {
        static DeltaDNA.DDNA DeltaDna => DeltaDNA.Singleton<DeltaDNA.DDNA>.Instance;

        [Fact]
        public void HardwareIsReportedOnceAndEachDaysFiguresAtItsEnd()
        {
            Assert.Single(Analytics.RecordedEvents, e => e.Key == "HardwareSpecification");
            Assert.Contains(DeltaDna.RecordedEvents, e => e.Name == "hardwareSpecification");
            SettingsTests.Restart();
            Assert.DoesNotContain(Analytics.RecordedEvents, e => e.Key == "HardwareSpecification");

            // At the day's end its figures go to both services.
            GameStart.NewGame();
            GameStart.SkipTutorial();
            var day = GameStart.PlayDay(0.1f, () => StandsManager.Me.simTickTimeMod = 30f);
            var unity = Analytics.RecordedEvents.Single(e => e.Key == "PlayerInfoEvent").Value;
            Assert.Equal(day.dayNum, unity["player_day_number"]);
            Assert.Equal(day.entireCash, unity["player_entire_cash"]);
            var deltaDna = DeltaDna.RecordedEvents.Single(e => e.Name == "playerInfoEvent").Parameters;
            Assert.Equal(day.ordersReceived, deltaDna["playerOrdersReceived"]);
        }

        [Fact]
        public void AnErrorTheGameLogsIsReported()
        {
            Debug.LogError("LOAD: Missing Radio");

            var sent = Analytics.RecordedEvents.Last(e => e.Key == "HandleLogErrorEvent").Value;
            Assert.Equal("LOAD: Missing Radio", sent["log_error"]);
            Assert.Equal(VersionCheck.Version, sent["game_version"]);
        }
    }
}
