/*
 * Base graph window. Subclasses override Interpret and GetToday, and ShowDays feeds the graph
 * per-day values keyed by day number.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using System;

public class ScreenGUIStatWindow : ScreenGUIWindowBase
{
    [SerializeField] protected ScreenGUIGraph graph;

    protected virtual float Interpret(PlayerStats.DayHistory dh)
    {
        return 0f;
    }

    protected virtual float GetToday()
    {
        return 0f;
    }

    public void ShowDays(int days)
    {
        var playerDays = TakeLastDays(days);
        var graphDays = new Dictionary<int, float>();
        foreach (var dayHistory in playerDays)
        {
            var localDayNum = dayHistory.dayNum;
            graphDays[localDayNum] = Interpret(dayHistory);
        }

        var todayDayNum = PlayerStats.Me.DayNum;
        // Today's live value is written last, so it overwrites any history entry with the same day
        // number.
        graphDays[todayDayNum] = GetToday();
        int add = 1;
        // Pads with negative infinity for each missing day after today. For example, 7 days with 3
        // entries adds DayNum+1 through DayNum+4.
        for (int i = 0; i < (days - playerDays.Count()); i++)
        {
            var hideDayNum = todayDayNum + add;
            graphDays[hideDayNum] = float.NegativeInfinity;
            add += 1;
        }

        graph.UpdateGraph(graphDays, true);
    }

    public void ShowWeek()
    {
        ShowDays(7);
    }

    public void ShowMonth()
    {
        ShowDays(28);
    }

    public List<PlayerStats.DayHistory> TakeLastDays(int days)
    {
        // Keeps the last N entries. For example, 30 entries and 7 days skips 23, and fewer than N
        // entries returns all of them.
        return PlayerStats.Me.dayHistory.Skip(Math.Max(0, PlayerStats.Me.dayHistory.Count() - days)).ToList();
    }
}
