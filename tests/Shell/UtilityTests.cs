using System;
using System.Linq;
using CS.DailyQuests;
using Example;
using SolmeLia;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class UtilityTests : ShellTest
    {
        // A daily quest's type is kept in its data by name and comes back as the type the quest is made from; a
        // name that no longer resolves reads as none.
        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void QuestTypeRoundTripsByName(bool renamed)
        {
            string json = JsonUtility.ToJson(new SerializableSystemType(typeof(EarnSomeMoneyQuest)));
            if (renamed)
                json = json.Replace("EarnSomeMoneyQuest", "RemovedQuest");

            var type = JsonUtility.FromJson<SerializableSystemType>(json);

            if (renamed)
                Assert.Null(type.SystemType);
            else
                Assert.IsType<EarnSomeMoneyQuest>(Activator.CreateInstance(type));
        }

        [Fact]
        public void TypesSortByTheirShortName()
        {
            var types = new SerializableSystemType[] { typeof(UpgradeRecipeQuest), typeof(EarnSomeMoneyQuest), typeof(GetCookingPointsQuest) }.ToList();

            types.Sort(new SerializableSystemTypeComparer());

            Assert.Equal(new[] { "EarnSomeMoneyQuest", "GetCookingPointsQuest", "UpgradeRecipeQuest" }, types.Select(t => t.Name));
        }

        // Scheduled actions while the game is paused: game-time waits hold until it goes on, real-time waits
        // and frame counts run.
        [Theory]
        [InlineData("seconds", false)]
        [InlineData("realtime", true)]
        [InlineData("frames", true)]
        public void ScheduledActionsAndThePause(string wait, bool runsWhilePaused)
        {
            int calls = 0;
            GameManager.Me.PauseTime();
            if (wait == "seconds")
                CoroutineManager.Me.StartWaitForSeconds(() => calls++, 1f);
            else if (wait == "realtime")
                CoroutineManager.Me.StartWaitForSecondsRealtime(() => calls++, 1f);
            else
                CoroutineManager.Me.StartWaitForFrames(3, () => calls++);

            for (int i = 0; i < 10; i++)
                GameStart.Step(0.25f);
            Assert.Equal(runsWhilePaused ? 1 : 0, calls);

            GameManager.Me.UnpauseTime();
            for (int i = 0; i < 10; i++)
                GameStart.Step(0.25f);
            Assert.Equal(1, calls);
        }

        // A wait paused partway keeps what was left of it: resumed, it runs only for the rest.
        [Fact]
        public void APausedWaitRunsOnlyForWhatWasLeftOfIt()
        {
            int calls = 0;
            CoroutineManager.Me.StartWaitForSeconds(() => calls++, 2f);
            for (int i = 0; i < 4; i++)
                GameStart.Step(0.25f);
            CoroutineManager.Me.PauseWFSCoroutines();
            for (int i = 0; i < 12; i++)
                GameStart.Step(0.25f);
            Assert.Equal(0, calls);

            CoroutineManager.Me.UnpauseWFSCoroutines();
            for (int i = 0; i < 5; i++)
                GameStart.Step(0.25f);
            Assert.Equal(1, calls);
        }
    }
}
