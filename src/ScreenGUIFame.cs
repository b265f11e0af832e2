/*
 * Feeds the stat window fame values: total fame for each past day and current fame for today. It
 * shows the week view when opened.
 */
using UnityEngine;

public class ScreenGUIFame : ScreenGUIStatWindow {

	protected override float Interpret(PlayerStats.DayHistory dh)
    {
        return dh.entireFame;
    }

    protected override float GetToday()
    {
        return PlayerStats.Me.fame;
    }

    public override void Show()
    {
        base.Show();
        ShowWeek();
    }

}
