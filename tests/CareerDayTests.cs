/*
 * Plays a new game, with the tutorial skipped, through two career days and checks each day's
 * record, the order of its phases and the end-of-day summary window. The Play callback given to
 * PlayDay records the day phase each time it changes.
 */
using System.Collections.Generic;
using System.Linq;
using Example;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class CareerDayTests : GameTest
    {
        [Fact]
        public void DaysRunThroughTheirPhasesAndEndWithASummary()
        {
            GameStart.NewGame();
            GameStart.SkipTutorial();
            var phases = new List<DayTimeType>();
            // The game's time acceleration (thirty game seconds a second) kept on.
            void Play()
            {
                StandsManager.Me.simTickTimeMod = 30f;
                if (phases.LastOrDefault() != TimeManager.Me.currentDayTime)
                    phases.Add(TimeManager.Me.currentDayTime);
            }

            var day = GameStart.PlayDay(0.1f, Play);

            Assert.Equal(0, day.dayNum);
            // The day record counts from 0, while PlayerStats.DayNum already holds the next day,
            // 1.
            Assert.Equal(1, PlayerStats.Me.DayNum);
            var orders = PlayerStats.Me.recipesHistory.Where(h => h.dayNum == 0).ToList();
            Assert.NotEmpty(orders);
            Assert.Equal(orders.Count, day.ordersReceived);
            Assert.Equal(orders.Count(h => !h.failed), day.ordersFinished);
            Assert.Empty(RecipesManager.Me.currentRecipes);

            // The second day starts with its preparation (skipped with the TV's button); its summary shows the day's
            // figures.
            phases.Clear();
            // The list is seeded because Play adds a phase only when it changes, so the starting
            // Preparation would otherwise be missing.
            phases.Add(TimeManager.Me.currentDayTime);
            GameStart.Step(0.1f);
            Click("SkipTime");
            Assert.Equal(DayTimeType.Serve, TimeManager.Me.currentDayTime);
            day = GameStart.PlayDay(0.1f, Play);
            // The closing Preparation belongs to the next day, so PlayDay is still calling Play
            // once that day has begun.
            Assert.Equal(new[] { DayTimeType.Preparation, DayTimeType.Serve, DayTimeType.Clean, DayTimeType.EndDay, DayTimeType.Preparation }, phases);
            var summary = GUIKitchen.Me.daySummary;
            Assert.Same(day, summary.DayHistory);
            Assert.Equal(day.ordersReceived.ToString(), Text(summary, "ordersText"));
            Assert.Equal("Day " + (day.dayNum + 1), Text(summary, "title"));
            Assert.Equal(2, PlayerStats.Me.DayNum);
        }

        /// <summary>
        /// Reads a non-public instance field of the window by name and returns the text of the Text
        /// it holds; a wrong name ends in a NullReferenceException.
        /// </summary>
        static string Text(object window, string field)
            => ((UnityEngine.UI.Text)window.GetType().GetField(field, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(window)).text;
    }
}
