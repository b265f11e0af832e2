// The start: boots the game, starts a new career as the main menu's New game does and plays the given
// number of days (1 by default), printing what a player sees change: the day's phase and clock, orders
// arriving and ending, money, fame and experience, and each day's summary.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Example
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            int days = args.Length > 0 ? int.Parse(args[0]) : 1;

            GameStart.Boot();
            Print("boot: bundles loaded, platform " + TelteVel.GamingPlatformManager.GetPlatformType()
                + ", quality " + QualityManager.CurrentQualityPreset.QualityType + ", version " + Resources.Load<TextAsset>("version").text.Trim());

            GameStart.NewGame();
            Print("new career game: the kitchen is loaded; the player skips the tutorial");
            Watch();
            GameStart.SkipTutorial();

            for (int day = 0; day < days; day++)
                GameStart.PlayDay(FrameTime, Poll);
            return 0;
        }

        // A frame of the example is a tenth of a second: a day (real length as the game's data sets it) runs
        // in a few seconds of the host's time.
        const float FrameTime = 0.1f;

        static string phase;
        static Dictionary<PlayerStats.CashType, float> booked = new Dictionary<PlayerStats.CashType, float>();
        static float cash, fame, fameLevel, experience, expLevel;

        static void Print(string line) => Console.WriteLine(line);

        // The day shown moves on when the next day's preparation (or, on the first day, serve) begins, so the
        // cleaning and the day's end still count as that day.
        static int shownDay;

        static string Clock => "day " + shownDay + " " + TimeManager.Me.GetHourMinuteString();

        // Reads the game's own state and events; prints a line for each change a player would see.
        static void Watch()
        {
            var stats = PlayerStats.Me;
            shownDay = stats.DayNum + 1;
            cash = stats.Cash; fame = stats.fame; fameLevel = stats.fameLevel; experience = stats.experience; expLevel = stats.expLevel;
            Print("money " + cash + ", fame " + fame + " (level " + fameLevel + "), experience " + experience + " (level " + expLevel + ")");

            RecipesManager.Me.OnRecipeStart += r =>
                Print(Clock + "  order: " + Localization.Get(r) + " (" + Mathf.RoundToInt(r.estimatedTime) + " s to serve)");
            RecipesManager.Me.OnRecipeEnd += r =>
            {
                var h = PlayerStats.Me.recipesHistory.LastOrDefault(x => x.ID == r.ID);
                Print(Clock + "  order " + (h == null || h.failed ? "failed" : "served, " + h.stars + " stars") + ": " + Localization.Get(r)
                    + (h != null ? ", fame " + h.fameDelta.ToString("+0;-0;0") : ""));
            };
            GameManager.Me.OnNextDay += () =>
            {
                var d = PlayerStats.Me.LastDay;
                Print("day " + (d.dayNum + 1) + " summary: " + d.ordersReceived + " orders, " + d.ordersFinished + " served; money "
                    + d.entireCash + ", fame " + d.entireFame + ", experience " + PlayerStats.Me.experience + " (level " + PlayerStats.Me.expLevel + ")");
            };
        }

        // After each frame: the phase (with the clock on each game hour), money, fame and experience.
        static void Poll()
        {
            var time = TimeManager.Me;
            var stats = PlayerStats.Me;
            if (time.currentDayTime == DayTimeType.Preparation || time.currentDayTime == DayTimeType.Serve)
                shownDay = stats.DayNum + 1;
            string now = time.currentDayTime + " " + time.Hour;
            if (now != phase)
            {
                Print(Clock + "  " + time.currentDayTime);
                phase = now;
            }
            if (stats.Cash != cash)
            {
                // What the money went to or came from: the day's books by kind.
                var kinds = stats.DailyCash.Where(k => k.Value != (booked.TryGetValue(k.Key, out var v) ? v : 0f))
                    .Select(k => k.Key + " " + (k.Value - (booked.TryGetValue(k.Key, out var v) ? v : 0f)).ToString("+0.##;-0.##"));
                Print(Clock + "  money " + cash + " -> " + stats.Cash + " (" + string.Join(", ", kinds) + ")");
                cash = stats.Cash;
            }
            booked = new Dictionary<PlayerStats.CashType, float>(stats.DailyCash);
            if (stats.fame != fame || stats.fameLevel != fameLevel)
            {
                Print(Clock + "  fame " + fame + " -> " + stats.fame + " (level " + stats.fameLevel + ")");
                fame = stats.fame;
                fameLevel = stats.fameLevel;
            }
            if (stats.experience != experience || stats.expLevel != expLevel)
            {
                Print(Clock + "  experience " + experience + " -> " + stats.experience + " (level " + stats.expLevel + ")");
                experience = stats.experience;
                expLevel = stats.expLevel;
            }
        }
    }
}
