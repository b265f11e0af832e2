/*
 * Analog clock stand whose arms follow TimeManager. Start registers NextSecond for per-second
 * events and OnDestroy unregisters it, and each event passes the current time to SetTime. Clicks
 * do nothing, and outside sandbox mode the hover highlight is passed on only during preparation.
 */
using System;
using UnityEngine;

public class Clock : Stand
{
    [SerializeField, Header("Clock")]
    private Transform hourArm;

    [SerializeField]
    private Transform minuteArm;

    [SerializeField]
    private Transform secondArm;

    [SerializeField]
    private Transform SpawnPoint;

    public bool demoMode = false;

    public TimeSpan CurrentTime { get { return _current; } set { SetTime(value); } }
    private TimeSpan _current = new TimeSpan();

    public void SetTime(TimeSpan ts)
    {
        SetTime(ts.Hours, ts.Minutes, ts.Seconds);
    }

    public void SetTime(int hour, int minute, int second = 0)
    {
        // Inputs wrap, so 25:61:00 becomes 1:01:00; CurrentTime keeps the 24-hour value while the
        // arms use hour mod 12 below.
        hour %= 24;
        minute %= 60;
        second %= 60;

        // Nothing is redrawn when the time is unchanged, and the tick sound plays only when the
        // minute changes.
        if (CurrentTime.Hours != hour || CurrentTime.Minutes != minute || CurrentTime.Seconds != second)
        {
            if (CurrentTime.Minutes != minute)
            {
                DarkTonic.MasterAudio.MasterAudio.PlaySound3DAtTransform("ClockTick", transform);
            }

            _current = new TimeSpan(hour, minute, second);
            hour %= 12;

            if (secondArm.gameObject.activeSelf)
                secondArm.localEulerAngles = -new Vector3(0, second * 6, 0);
            if (minuteArm.gameObject.activeSelf)
                minuteArm.localEulerAngles = -new Vector3(0, minute * 6 + second * 0.1f, 0);
            // Arms turn negatively about Y, and the hour and minute arms creep with the smaller
            // unit: at 3:30:00 the hour arm sits at 3 × 30 + 30 × 0.5 = 105 degrees and the minute
            // arm at 180. Inactive arms are skipped.
            if (hourArm.gameObject.activeSelf)
                hourArm.localEulerAngles = -new Vector3(0, hour * 30 + minute * 0.5f, 0);
        }
    }

    public override void Start()
    {
        TimeManager.Me.Register(TimeEventType.NextSecond, NextSecond);
    }

    void NextSecond(TimeManager tm)
    {
        SetTime(tm.Hour, tm.Minute, tm.Second);
    }

    private void Update()
    {
    }

    void OnDestroy()
    {
        TimeManager.Me.Unregister(TimeEventType.NextSecond, NextSecond);
    }

    public override void OnLeftClick()
    {
        return;
    }

    public override void OnRightClick()
    {
        return;
    }

    public override void OnHover(bool over, bool beforeClick, bool lookForRange = true)
    {
        // In sandbox mode the base hover is not called at all; otherwise it is forced off outside
        // preparation.
        if (!SandboxManager.Me.IsSandBox)
        {
            if (TimeManager.Me.GetCurrentDayTime == DayTimeType.Preparation)
            {
                base.OnHover(over, beforeClick);
            }
            else
            {
                base.OnHover(false, beforeClick);
            }
        }

    }
}
