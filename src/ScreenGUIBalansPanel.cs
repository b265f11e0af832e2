/*
 * Shows the player's current cash and graphs cash per day. Buttons unlock by day count for 7, 28
 * or 112 day views. ShowDays builds a day-to-cash dictionary from the player's day history and
 * hands it to ScreenGUIGraph. It pads the dictionary so each view has a fixed number of x slots.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System.Linq;
using System;

public class ScreenGUIBalansPanel : MonoBehaviour
{
    [SerializeField] private Text currentBalanceText;
    [SerializeField] private Button btnWeek, btnMonth, btnAll;
    [SerializeField] private Text btnWeekText, btnMonthText, btnAllText;

    private int currentDay;

    [SerializeField] protected ScreenGUIGraph graph;

    void Start()
    {
    }

    void Update()
    {
    }

    private void OnEnable()
    {
        // DayNum is offset by one because day 0 in the graph is reserved for the starting cash.
        currentDay = PlayerStats.Me.DayNum + 1;
        currentBalanceText.text = CurrentMoney().ToString();
        RefreshButtons();
        RefreshGraph();
    }

    public void RefreshButtons()
    {
        btnWeek.interactable = currentDay >= 1;
        btnMonth.interactable = currentDay >= 7;
        btnAll.interactable = currentDay >= 28;
    }

    public void RefreshGraph()
    {
        ShowWeek();
    }

    public void ShowWeek()
    {
        ShowDays(7);
    }
    public void ShowMonth()
    {
        ShowDays(28);
    }

    public void ShowAll()
    {
        ShowDays(112);
    }
    
    public void ShowDays(int days)
    {
        List<PlayerStats.DayHistory> taken = TakeLastDays(days);
        Dictionary<int, float> XYPoints = new Dictionary<int, float>();
        // Day 0 is a fixed starting point of StartCash.
        XYPoints[0] = PlayerStats.StartCash;
        foreach (var item in taken)
        {
            // History entries are shifted by one like the current day, so an entry whose dayNum +
            // 1 equals the current day is overwritten with live cash below.
            int day = item.dayNum + 1;
            XYPoints[day] = MoneyAfterDay(item);
        }

        int currentDay = PlayerStats.Me.DayNum + 1;
        XYPoints[currentDay] = CurrentMoney();
        int i = 1;
        // Each missing history day adds a negative-infinity placeholder after the current day,
        // e.g. 7 days with 3 entries adds 4. The graph gives placeholders an x slot and label but
        // no point.
        for (int k = 0; k < days - taken.Count; k++)
        {
            int day = currentDay + i;
            XYPoints[day] = Mathf.NegativeInfinity;
            ++i;
        }

        graph.UpdateGraph(XYPoints, true);

    }

    protected float MoneyAfterDay(PlayerStats.DayHistory dh)
    {
        return dh.entireCash;
    }
    protected float CurrentMoney()
    {
       return PlayerStats.Me.Cash;
    }

    public List<PlayerStats.DayHistory> TakeLastDays(int days)
    {
        // Skip keeps only the last `days` entries; Math.Max(0, ...) keeps every entry when there
        // are fewer than requested.
        return PlayerStats.Me.dayHistory.Skip(Math.Max(0, PlayerStats.Me.dayHistory.Count() - days)).ToList();
    }
}
